/*
 * Exercises the actions as Nintex joins them: the feature registers the actions and their
 * web.config entries, the designer adapters build, validate, publish and read back configuration,
 * and a published workflow runs in a WorkflowRuntime. Activate adds the feature definition and
 * activates it on the portal web application; Set and Bind write a parameter's literal value or
 * variable binding through the config's parameter helpers. Runs that reach the service end at its
 * licence refusal, so the tests check how that refusal surfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Nintex.Workflow;
using Nintex.Workflow.Activities.Adapters;
using Xunit;

namespace ERPConnectServices.NintexWorkflowActions.Tests
{
    /// <summary>
    /// The feature, the designer's adapters and a workflow run from its start, as Nintex joins them.
    /// </summary>
    public class DesignerTests : NintexFixture
    {
        private static readonly Guid FeatureId = new Guid("914fc494-d0db-4e72-a29c-d97d21f3fb3b");

        private static SPWebApplication Activate()
        {
            // The definition is added from the hive the fixture points ECS_SHAREPOINT_ROOT at, and
            // must be added before the web application can activate it.
            SPFarm.Local.FeatureDefinitions.Add(@"ECSNWA\Feature.xml", Guid.Empty, false);
            SPWebApplication webApplication = new SPSite("http://portal").WebApplication;
            webApplication.Features.Add(FeatureId);
            return webApplication;
        }

        private static void Set(NWActionConfig config, string name, string value)
        {
            config.GetParameterHelpers()[name].Parameter.PrimitiveValue.Value = value;
        }

        private static void Bind(NWActionConfig config, string name, string variable)
        {
            config.GetParameterHelpers()[name].Parameter.Variable = new NWWorkflowVariable { Name = variable };
        }

        [Fact]
        public void FeatureAddsAndRemovesTheActions()
        {
            SPWebApplication webApplication = Activate();

            var callBAPI = ActivityReferenceCollection.FindByAdapter(typeof(CallBAPIAdapter).FullName, typeof(CallBAPIAdapter).Assembly.FullName);
            Assert.Equal("/_layouts/ERPConnectServices.NintexWorkflowActions/CallBAPIDialog.aspx", callBAPI.ConfigPage);
            Assert.NotNull(ActivityReferenceCollection.FindByAdapter(new ExecuteXQLAdapter()));
            Assert.NotNull(ActivityReferenceCollection.FindByAdapter(new ReadTableAdapter()));
            // Activation adds one web.config entry per activity type plus one with TypeName '*';
            // sorting makes the check independent of the order they were added.
            Assert.Equal(new[] { "*", "CallBAPIActivity", "ExecuteXQLActivity", "ReadTableActivity" },
                webApplication.WebConfigModifications.Select(m => System.Xml.Linq.XElement.Parse(m.Value).Attribute("TypeName").Value).OrderBy(n => n));

            webApplication.Features.Remove(FeatureId);

            // Deactivation removes both the action registrations and every web.config
            // modification.
            Assert.Null(ActivityReferenceCollection.FindByAdapter(new ReadTableAdapter()));
            Assert.Empty(new SPSite("http://portal").WebApplication.WebConfigModifications);
        }

        [Fact]
        public void AdaptersPublishAndReadBackAndTheRunEndsAtTheRefusal()
        {
            Activate();
            var workflow = new TestWorkflow();
            var callBAPI = new CallBAPIAdapter();

            NWActionConfig config = callBAPI.GetDefaultConfig(new GetDefaultConfigContext());
            Assert.Equal("Call SAP function module", config.TLabel);
            // A default config fails validation, and the only error listed is the missing
            // FunctionName value.
            Assert.False(callBAPI.ValidateConfig(new ActivityContext { Configuration = config }));
            Assert.Equal(new[] { "FunctionName: NoPrimitiveValue" }, callBAPI.ValidationSummary.Errors);

            Set(config, "FunctionName", "BAPI_AIRLINE_GETLIST");
            Set(config, "Signature", "exports.CURRENCY=EUR");
            Set(config, "Commit", "No");
            Set(config, "BeginScope", "No");
            Set(config, "EndScope", "No");
            Bind(config, "ResultOutput", "Result");
            // Error capture writes into the workflow's ErrorOccurred and ErrorMessage variables,
            // which the run below reads.
            config.ErrorHandling = new ErrorHandling { CaptureErrors = true, ErrorOccurredOutput = new NWWorkflowVariable { Name = "ErrorOccurred" }, ErrorMessageOutput = new NWWorkflowVariable { Name = "ErrorMessage" } };
            config.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "output.RETURN.TYPE", VariableName = "Value", VariableType = "Text" });
            Assert.True(callBAPI.ValidateConfig(new ActivityContext { Configuration = config }));
            // Publishing returns null here and appends a CallBAPIActivity as the workflow's only
            // child.
            Assert.Null(callBAPI.AddActivityToWorkflow(new PublishContext { Config = config, ParentWorkflow = workflow, ParentActivity = workflow }));

            var published = (CallBAPIActivity)workflow.Activities.Single();
            Assert.Equal("BAPI_AIRLINE_GETLIST", published.FunctionName);
            Assert.Equal("Call SAP function module", published.Description);
            // Reading the published activity back must restore each setting made above: literal,
            // variable binding, error handling and output mapping.
            NWActionConfig readBack = callBAPI.GetConfig(new RetrieveConfigContext { Activity = published, Variables = new List<NWWorkflowVariable>() });
            Assert.Equal("exports.CURRENCY=EUR", readBack.GetParameterHelpers()["Signature"].Value);
            Assert.Equal("Result", readBack.GetParameterHelpers()["ResultOutput"].Parameter.Variable.Name);
            Assert.Equal("ErrorMessage", readBack.ErrorHandling.ErrorMessageOutput.Name);
            Assert.True(readBack.ErrorHandling.CaptureErrors);
            Assert.Equal("output.RETURN.TYPE", readBack.MultiOutputInfo.ValueStorageItems.Single().ValueIdentifier);
            Assert.Equal("Calling function module BAPI_AIRLINE_GETLIST", callBAPI.BuildSummary(new ActivityContext { Configuration = readBack }).ToString());

            var readTable = new ReadTableAdapter();
            NWActionConfig tableConfig = readTable.GetDefaultConfig(new GetDefaultConfigContext());
            Set(tableConfig, "TableName", "SCARR");
            // A second action is published; Service.Executed staying empty shows neither action
            // executed a function.
            readTable.AddActivityToWorkflow(new PublishContext { Config = tableConfig, ParentWorkflow = workflow, ParentActivity = workflow });

            var runtime = new WorkflowRuntime();
            Exception terminated = null;
            // Keeps the exception that terminated the instance, to compare with the captured
            // message.
            runtime.WorkflowTerminated += (sender, e) => terminated = e.Exception;
            runtime.CreateWorkflow(workflow).Start();

            // With CaptureErrors on, the message lands in the variables, yet the instance is still
            // expected to terminate with the same message.
            Assert.True(workflow.ErrorOccurred);
            Assert.Equal("No licenses available.", workflow.ErrorMessage);
            Assert.Equal("No licenses available.", terminated.Message);
            Assert.Empty(Service.Executed);
        }

        [Fact]
        public void RunNowEndsAtTheRefusalAndActionsRunOnlyWhenActivated()
        {
            var adapter = new ExecuteXQLAdapter();
            var workflow = new TestWorkflow();
            var activity = new ExecuteXQLActivity { CaptureErrors = true };
            workflow.Activities.Add(activity);
            // These bindings point the activity at the workflow's context, list and item
            // properties of the same names.
            activity.SetBinding(ExecuteXQLActivity.__ContextProperty, new ActivityBind("Workflow1", "__context"));
            activity.SetBinding(ExecuteXQLActivity.__ListIdProperty, new ActivityBind("Workflow1", "__list"));
            activity.SetBinding(ExecuteXQLActivity.__ListItemProperty, new ActivityBind("Workflow1", "__item"));
            new WorkflowRuntime().CreateWorkflow(workflow).Start();
            // Before Activate the action is not registered in the farm, so the run ends with this
            // message in ErrorMessageOutput.
            Assert.Equal("The workflow action 'ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity' is not activated in this farm.", activity.ErrorMessageOutput);

            Activate();
            NWActionConfig config = adapter.GetDefaultConfig(new GetDefaultConfigContext());
            Set(config, "XQLQuery", "SELECT * FROM SCARR");
            // The parameter at index 1 is marked as required for Run Now.
            Assert.True(config.Parameters[1].RunNowOptions.Required);
            var context = new RunNowContext { ParameterHelpers = config.GetParameterHelpers(), Site = new SPSite("http://portal") };
            // The service context scope gives the run-now call the site's service context, where
            // the service's licence check refuses.
            using (new SPServiceContextScope(SPServiceContext.GetContext(context.Site)))
                Assert.Equal("No licenses available.", Assert.ThrowsAny<Exception>(() => adapter.ExecuteRunNow(context)).Message);
        }
    }
}
