/*
 * Reads SAP metadata through SAPHelper: it searches functions and tables by pattern, builds
 * function and table activities and checks that they generate the expected client calls.
 * Connection gives the test logon, and its password can be replaced to make the logon fail.
 */
using System;
using System.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// SAP metadata from the SAP stand-in (stubs/ERPConnect/SapSystem.xml).
    /// </summary>
    public class SapTests
    {
        /// <summary>
        /// Each call returns a new connection; only the password varies, and "Welcome1" is the one
        /// expected to log on.
        /// </summary>
        internal static SAPConnection Connection(string password = "Welcome1")
        {
            return new SAPConnection
            {
                Client = "800",
                Language = "EN",
                Username = "ECSUSER",
                Password = password,
                ConnectionType = ConnectionTypes.ApplicationServer,
                Host = "localhost",
                System = "00"
            };
        }

        [Fact]
        public void SearchFunctionsAndTables()
        {
            // Function searches use "%" as the wildcard, and the result includes descriptions.
            var functions = SAPHelper.SearchFunction(Connection(), "BAPI_AIRLINE%");
            Assert.Contains(functions, f => f.Name == "BAPI_AIRLINE_GETLIST" && f.Description == "List of airlines");
            Assert.DoesNotContain(functions, f => f.Name == "RFC_READ_TABLE");

            // Table searches use "*" as the wildcard; SFLIGHT doesn't match "SCAR*".
            var tables = SAPHelper.SearchTables(Connection(), "SCAR*");
            Assert.Contains(tables, t => t.Name == "SCARR" && t.Description == "Airlines");
            Assert.DoesNotContain(tables, t => t.Name == "SFLIGHT");

            // An empty pattern is cancelled instead of searched.
            Assert.Throws<OperationCanceledException>(() => SAPHelper.SearchFunction(Connection(), string.Empty));
            // A wrong password fails with some exception, whatever its type.
            Assert.ThrowsAny<Exception>(() => SAPHelper.SearchFunction(Connection("wrong"), "BAPI%"));
        }

        [Fact]
        public void BuildFunctionAndTableActivitiesFromSap()
        {
            // The built activity lists the function's exports, imports and tables by name.
            var function = SAPHelper.CreateFunctionActivityInfo(Connection(), "BAPI_AIRLINE_GETLIST", "List of airlines");
            Assert.Contains(function.Exports, e => e.Name == "AIRLINE");
            Assert.Contains(function.Imports, i => i.Name == "RETURN");
            Assert.Contains(function.Tables, t => t.Name == "AIRLINE_LIST");

            var table = SAPHelper.CreateTableActivityInfo(Connection(), "SCARR", "Airlines");
            Assert.Contains(table.Fields, f => f.Name == "CARRID");
            Assert.Contains(table.Fields, f => f.Name == "CURRCODE");

            var package = TestData.LoadOrders();
            var operation = package.WebService.Operations[0];
            operation.Activities.Add(function);
            operation.Activities.Add(table);
            // Adding the activities to GetTotal makes the generated service call the function and
            // the table query through its client.
            string service = package.GenerateSourceCodes(false)[@"ISAPI\Orders.svc"];
            Assert.Contains("client.CreateFunction(\"BAPI_AIRLINE_GETLIST\")", service);
            Assert.Contains("client.ExecuteTableQuery(\"SCARR\"", service);
        }
    }
}
