/*
 * Drives the Call BAPI action's private ExecuteClient step against the fixture's in-process
 * service, which records each function it executes and echoes Z_ECHO's exports back as imports.
 * Action builds a Z_ECHO activity with all options off and adds it to a workflow; Run invokes the
 * step with a fresh client. Tests then compare what reached the service (Service.Executed,
 * Service.Calls) with what the action wrote to ResultOutput, MultiOutput and the bound scope
 * variable.
 */
using System;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Xml.Linq;
using ERPConnectServices.NintexWorkflowActions.Common;
using Nintex.Workflow.Activities.Adapters;
using Xunit;

namespace ERPConnectServices.NintexWorkflowActions.Tests
{
    /// <summary>
    /// Call BAPI behind the licence check: ExecuteClient with a client of the test's service application.
    /// </summary>
    public class CallBAPITests : NintexFixture
    {
        /// <summary>
        /// The activity must be added to the workflow: Context casts activity.Parent to
        /// TestWorkflow, and activities added to one workflow share its variables, which the scope
        /// test relies on.
        /// </summary>
        private static CallBAPIActivity Action(TestWorkflow workflow, string signature, string outputTable = "", string xmlInput = "")
        {
            var activity = new CallBAPIActivity
            {
                FunctionName = "Z_ECHO", Signature = signature, XmlInput = xmlInput, OutputTable = outputTable,
                Commit = "No", BeginScope = "No", EndScope = "No", ConnectionScope = ""
            };
            workflow.Activities.Add(activity);
            return activity;
        }

        private void Run(CallBAPIActivity activity)
        {
            // The client is passed as ExecuteClient's last argument and disposed after the run, so
            // the run starts after the licence check.
            using (var client = Client())
                Invoke(activity, "ExecuteClient", null, Context(activity), client);
        }

        [Fact]
        public void SignatureAndXmlInputFillTheFunctionAndResultsGoToOutputs()
        {
            var workflow = new TestWorkflow { Value = "V1" };
            // The test expects {WorkflowVariable:Value} to resolve to V1, 1.234,56 to read as
            // 1234.56, %COMMA% to become a comma and the changing C to be trimmed to c. NOPE
            // parameters, the NOPE table and entries without '=' or a dot do not fail the run.
            // Table values split on commas into rows, so A=a1,a2 with B=b1 gives rows a1|b1 and
            // a2|, and the XmlInput row x1 follows, its ZZ column and OTHER element ignored.
            var activity = Action(workflow,
                "exports.P={WorkflowVariable:Value};exports.AMOUNT=1.234,56;exports.S.F=x%COMMA%y;exports.S.N=2.5;exports.NOPE=1;exports.S.NOPE=1;"
                + "changings.C= c ;tables.T.A=a1,a2;tables.T.B=b1;tables.NOPE.X=1;no-entry;nodot=1",
                "T",
                "<TABLES><TABLE name=\"T\"><T><A>x1</A><B></B><ZZ>1</ZZ></T><OTHER /></TABLE><TABLE name=\"NOPE\"><NOPE /></TABLE></TABLES>");
            activity.MultiOutputInfo = new MultiOutputValueInfo();
            activity.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "output.E", VariableName = "Value", VariableType = "Text" });
            activity.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "output.ES.F", VariableName = "Result", VariableType = "Text" });
            activity.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "changings.C", VariableName = "Scope", VariableType = "Text" });
            // output.ES names a whole structure and is expected to produce no value, which is why
            // MultiOutput holds three entries, not four.
            activity.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "output.ES", VariableName = "Nothing", VariableType = "Text" });

            Run(activity);

            ERPFunction sent = Service.Executed.Single();
            Assert.Equal("V1", sent.Exports["P"].ParamValue);
            Assert.Equal(1234.56m, sent.Exports["AMOUNT"].ParamValue);
            Assert.Equal("x,y", sent.Exports["S"].ToStructure()["F"]);
            Assert.Equal(2.5m, sent.Exports["S"].ToStructure()["N"]);
            Assert.Equal("c", Service.SentChanging);
            Assert.Equal(new[] { "a1|b1", "a2|", "x1|" }, sent.Tables["T"].Select(r => ((string)r["A"]).Trim() + "|" + ((string)r["B"]).Trim()));

            // ResultOutput is wrapped in a TABLES element to parse it as one document; with
            // OutputTable T it holds table T's rows.
            var rows = XElement.Parse("<TABLES>" + activity.ResultOutput + "</TABLES>").Elements("TABLE").Single(t => (string)t.Attribute("name") == "T").Elements("T");
            Assert.Equal(new[] { "a1", "a2", "x1" }, rows.Select(r => ((string)r.Element("A")).Trim()));
            Assert.Equal(3, activity.MultiOutput.Count);
            Assert.Equal("V1", activity.MultiOutput["Value"]);
            Assert.Equal("x,y", activity.MultiOutput["Result"]);
            // Scope receives the changing after execution, with the '!' the service appended.
            Assert.Equal("c!", activity.MultiOutput["Scope"]);
        }

        [Fact]
        public void OutputTableAllNoneAndBadInput()
        {
            // All is expected to write filled tables and leave out EMPTY, which nothing fills;
            // None leaves ResultOutput empty.
            var all = Action(new TestWorkflow(), "tables.T.A=a1", "All");
            Run(all);
            Assert.Contains("<TABLE name=\"T\">", all.ResultOutput);
            Assert.DoesNotContain("EMPTY", all.ResultOutput);

            var none = Action(new TestWorkflow(), "tables.T.A=a1", "None");
            Run(none);
            Assert.Equal("", none.ResultOutput);

            var textVariable = Action(new TestWorkflow(), "", "T");
            textVariable.MultiOutputInfo = new MultiOutputValueInfo();
            textVariable.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "output.NOPE", VariableName = "ErrorOccurred", VariableType = "Boolean" });
            // A Boolean variable mapped to a parameter output fails the run with this message.
            Assert.Equal("Workflow variable 'ErrorOccurred' must be a text type for parameter 'NOPE'.", Assert.Throws<InvalidOperationException>(() => Run(textVariable)).Message);

            var twoRoots = Action(new TestWorkflow(), "", "T", "<X><TABLES /><TABLES /></X>");
            Assert.Equal("Invalid XML! Multiple root elements found.", Assert.Throws<InvalidOperationException>(() => Run(twoRoots)).Message);
        }

        [Fact]
        public void ScopesSpanActionsThroughTheScopeVariable()
        {
            var workflow = new TestWorkflow();
            var begin = Action(workflow, "exports.P=1");
            begin.BeginScope = "Yes";
            begin.Commit = "Yes";
            var end = Action(workflow, "exports.P=2");
            end.EndScope = "Yes";
            // Both activities bind ConnectionScope to the workflow's Scope, so the first hands its
            // open scope to the second through that variable.
            foreach (CallBAPIActivity activity in new[] { begin, end })
                activity.SetBinding(CallBAPIActivity.ConnectionScopeProperty, new ActivityBind("Workflow1", "Scope"));

            Run(begin);
            Assert.Equal("<ID>S1</ID><EndpointAddress>http://127.0.0.1/scope</EndpointAddress>", workflow.Scope);
            Assert.Equal("S1", ConnectionScopeHelper.DeserializeERPConnectionScopeFromSoap(workflow.Scope).ID);
            Run(end);
            Assert.Equal("", workflow.Scope);
            // The commit runs in scope S1 right after the function, and the scope stays open until
            // the second action ends it.
            Assert.Equal(new[]
            {
                "BeginConnectionScope S1", "CreateFunction Z_ECHO S1", "ExecuteFunction Z_ECHO S1",
                "CreateFunction BAPI_TRANSACTION_COMMIT S1", "ExecuteFunction BAPI_TRANSACTION_COMMIT S1",
                "CreateFunction Z_ECHO S1", "ExecuteFunction Z_ECHO S1", "EndConnectionScope S1"
            }, Service.Calls);

            var endAgain = Action(workflow, "");
            endAgain.EndScope = "Yes";
            // Scope is now empty, so EndScope alone has no scope to end and fails.
            Assert.StartsWith("Connection Scope could not be ended", Assert.ThrowsAny<Exception>(() => Run(endAgain)).Message);

            Service.Calls.Clear();
            // Commit without BeginScope opens its own scope, numbered S2 because the service's
            // counter continues, and ends it after the commit.
            var commitOnly = Action(workflow, "");
            commitOnly.Commit = "Yes";
            Run(commitOnly);
            Assert.Equal(new[]
            {
                "BeginConnectionScope S2", "CreateFunction Z_ECHO S2", "ExecuteFunction Z_ECHO S2",
                "CreateFunction BAPI_TRANSACTION_COMMIT S2", "ExecuteFunction BAPI_TRANSACTION_COMMIT S2", "EndConnectionScope S2"
            }, Service.Calls);
        }
    }
}
