/*
 * Tests how Execute XQL turns query results into workflow outputs without running a query.
 * ConvertDataTableToString serialises a DataTable, and the private HandleResults receives a
 * NameValueCollection of result names to strings as the service's answer. The RETVAL entry becomes
 * ResultOutput, and each MultiOutput mapping looks up its @-prefixed identifier in the same
 * collection.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using ERPConnectServices.NintexWorkflowActions.Common;
using Nintex.Workflow.Activities.Adapters;
using Xunit;

namespace ERPConnectServices.NintexWorkflowActions.Tests
{
    /// <summary>
    /// Execute XQL behind the licence check: the result set of a query into the workflow's outputs.
    /// </summary>
    public class ExecuteXQLTests : NintexFixture
    {
        [Fact]
        public void ResultSetGoesToResultOutputAndVariables()
        {
            var table = new DataTable("RETVAL");
            table.Columns.Add("CARRID");
            table.Rows.Add("LH");
            string xml = ExecuteXQLHelper.ConvertDataTableToString(table);
            Assert.StartsWith("<TABLE>", xml);
            Assert.Contains("<CARRID>LH</CARRID>", xml);
            // A null table yields the literal OK.
            Assert.Equal("OK", ExecuteXQLHelper.ConvertDataTableToString(null));

            var workflow = new TestWorkflow { Value = "COUNT" };
            var activity = new ExecuteXQLActivity { MultiOutputInfo = new MultiOutputValueInfo() };
            workflow.Activities.Add(activity);
            // The identifier may embed a workflow variable: with Value set to COUNT it resolves to
            // @COUNT, so Value receives 1.
            activity.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "@{WorkflowVariable:Value}", VariableName = "Value", VariableType = "Text" });
            // A name absent from the results gives an empty string rather than an error.
            activity.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "@MISSING", VariableName = "Scope", VariableType = "Text" });
            var results = new NameValueCollection { { "RETVAL", xml }, { "COUNT", "1" } };

            Invoke(activity, "HandleResults", Context(activity), results);

            Assert.Equal(xml, activity.ResultOutput);
            Assert.Equal("1", activity.MultiOutput["Value"]);
            Assert.Equal("", activity.MultiOutput["Scope"]);

            // Mapping to a Boolean variable fails the whole call, even for a result that exists.
            activity.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "@COUNT", VariableName = "ErrorOccurred", VariableType = "Boolean" });
            var wrongType = Assert.Throws<InvalidOperationException>(() => Invoke(activity, "HandleResults", Context(activity), results));
            Assert.Equal("Workflow variable 'ErrorOccurred' must be a text type for XQL parameter '@COUNT'.", wrongType.Message);
        }
    }
}
