/*
 * Runs the Read Table workflow action twice against the fixture's service and checks the table
 * query built from its string settings and the XML it returns. The first run traces a mixed
 * signature, a padded row count and a custom-function flag. The second shows the defaults used
 * when every setting is empty or zero.
 */
using System.Linq;
using Xunit;

namespace ERPConnectServices.NintexWorkflowActions.Tests
{
    /// <summary>
    /// Read Table behind the licence check: the query settings from the action's settings.
    /// </summary>
    public class ReadTableTests : NintexFixture
    {
        [Fact]
        public void FieldsWhereClauseRowsAndCustomFunction()
        {
            // Only name=X pairs of the signature become fields. CARRID and URL pass, while
            // CARRNAME= (empty), bad (no '=') and A=X=Y are dropped. MaxRows " 5 " is read as 5
            // after trimming.
            var activity = new ReadTableActivity
            {
                TableName = "SCARR", Signature = "CARRID=X;CARRNAME=;URL=X;bad;A=X=Y", WhereClause = "CURRCODE = 'EUR'", MaxRows = " 5 ", CustomFunction = "X"
            };
            using (var client = Client())
                Invoke(activity, "ExecuteClient", client);

            Assert.Equal(new[] { "CARRID", "URL" }, Service.TableQuery.Fields.OrderBy(f => f));
            Assert.Equal(5, Service.TableQuery.RowCount);
            Assert.Equal("CURRCODE = 'EUR'", Service.TableQuery.WhereClause);
            Assert.Equal("Z_XTRACT_IS_TABLE", Service.TableQuery.CustomFunction);
            Assert.StartsWith("<TABLE name=\"SCARR\">", activity.ResultOutput);
            Assert.Contains("<URL>URL1</URL>", activity.ResultOutput);

            var defaults = new ReadTableActivity { TableName = "SCARR", Signature = "", WhereClause = "", MaxRows = "0", CustomFunction = "" };
            using (var client = Client())
                Invoke(defaults, "ExecuteClient", client);
            Assert.Empty(Service.TableQuery.Fields);
            // A MaxRows of 0 falls back to 1000, and an empty where clause or custom function
            // reaches the query as null.
            Assert.Equal(1000, Service.TableQuery.RowCount);
            Assert.Null(Service.TableQuery.CustomFunction);
            Assert.Null(Service.TableQuery.WhereClause);
            Assert.Equal("", defaults.ResultOutput);
        }
    }
}
