// Nintex workflow host example: the part of Nintex Workflow and WF3 that installs, configures and
// runs the ERPConnect Services actions, and no more. It loads the farm (the file ECS_FARM_FILE
// names) that the farm host example provisioned, installs the feature ECSNWA from the hive (this
// program's folder) and activates it on the web application of ECS_SITE_URL (http://localhost/),
// which puts the three actions into Nintex's catalogue. Then, as the Nintex designer does, it
// configures one workflow through the actions' adapters (GetDefaultConfig, ValidateConfig,
// AddActivityToWorkflow, GetConfig, BuildSummary), runs it with a workflow context of the site
// (each activity's Execute, as a Nintex workflow would), prints the workflow's variables, runs
// Execute XQL's Run Now inside a request of the site, and deactivates the feature again.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using ERPConnectServices.NintexWorkflowActions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WorkflowActions;
using Nintex.Workflow;
using Nintex.Workflow.Activities.Adapters;

namespace ERPConnectServices.NintexWorkflowHost
{
    /// <summary>
    /// The workflow as the Nintex designer compiles it: its context and its variables.
    /// </summary>
    internal sealed class AirlineWorkflow : CompositeActivity
    {
        internal static readonly string[] TextVariables = { "Currency", "Airline", "Scope", "AirlinesXml", "ReturnType", "CarrierName", "XqlResult", "FlightsXml", "ErrorMessage" };
        private static readonly Dictionary<string, DependencyProperty> Variables = TextVariables.ToDictionary(v => v, v => DependencyProperty.Register(v, typeof(string), typeof(AirlineWorkflow)));
        private static readonly DependencyProperty ErrorOccurredProperty = DependencyProperty.Register("ErrorOccurred", typeof(bool), typeof(AirlineWorkflow));

        public AirlineWorkflow(string siteUrl)
        {
            Name = "AirlineWorkflow";
            __context = new WorkflowContext(new SPSite(siteUrl).RootWeb);
            __item = new SPItemKey(1);
            __list = Guid.NewGuid().ToString();
        }

        public WorkflowContext __context { get; set; }
        public SPItemKey __item { get; set; }
        public string __list { get; set; }

        public string Currency { get { return this["Currency"]; } set { this["Currency"] = value; } }
        public string Airline { get { return this["Airline"]; } set { this["Airline"] = value; } }
        public string Scope { get { return this["Scope"]; } set { this["Scope"] = value; } }
        public string AirlinesXml { get { return this["AirlinesXml"]; } set { this["AirlinesXml"] = value; } }
        public string ReturnType { get { return this["ReturnType"]; } set { this["ReturnType"] = value; } }
        public string CarrierName { get { return this["CarrierName"]; } set { this["CarrierName"] = value; } }
        public string XqlResult { get { return this["XqlResult"]; } set { this["XqlResult"] = value; } }
        public string FlightsXml { get { return this["FlightsXml"]; } set { this["FlightsXml"] = value; } }
        public string ErrorMessage { get { return this["ErrorMessage"]; } set { this["ErrorMessage"] = value; } }
        public bool ErrorOccurred { get { return (bool)GetValue(ErrorOccurredProperty); } set { SetValue(ErrorOccurredProperty, value); } }

        private string this[string variable]
        {
            get { return (string)GetValue(Variables[variable]); }
            set { SetValue(Variables[variable], value); }
        }
    }

    internal static class Program
    {
        private static readonly Guid FeatureId = new Guid("914fc494-d0db-4e72-a29c-d97d21f3fb3b");

        private static int Main()
        {
            // The farm file named by SPFarm.FarmFileVariable belongs to the stub farm;
            // SharePoint's SPFarm has no such member and finds its farm through the server's
            // configuration database.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(SPFarm.FarmFileVariable)))
            {
                Console.Error.WriteLine("Set " + SPFarm.FarmFileVariable + " to the farm file of the farm host.");
                return 2;
            }
            Trace.Listeners.Add(new ConsoleTraceListener());
            string siteUrl = Environment.GetEnvironmentVariable("ECS_SITE_URL") ?? "http://localhost/";
            var site = new SPSite(siteUrl);

            Console.WriteLine("== Feature activation on " + site.Url);
            SPFeatureDefinition definition = SPFarm.Local.FeatureDefinitions.Add(@"ECSNWA\Feature.xml", Guid.Empty, true);
            Console.WriteLine(SPUtility.GetLocalizedString(definition.Name, null, 1033) + " (" + definition.Scope + ")");
            SPWebApplication webApplication = site.WebApplication;
            if (webApplication.Features[FeatureId] == null)
                webApplication.Features.Add(FeatureId);
            foreach (var adapter in new GenericRenderingAction[] { new CallBAPIAdapter(), new ExecuteXQLAdapter(), new ReadTableAdapter() })
            {
                ActivityReference action = ActivityReferenceCollection.FindByAdapter(adapter);
                Console.WriteLine("action " + action.ActivityId + ": " + action.Name + " [" + action.Category + "] dialog " + action.ConfigPage);
            }
            foreach (SPWebConfigModification modification in webApplication.WebConfigModifications)
                Console.WriteLine("web.config: " + modification.Value);

            Console.WriteLine("== Designer");
            var workflow = new AirlineWorkflow(siteUrl) { Currency = "EUR", Airline = "LH" };
            Publish(workflow, new CallBAPIAdapter(), true, config =>
            {
                Set(config, "FunctionName", "BAPI_AIRLINE_GETLIST");
                Set(config, "Signature", "exports.CURRENCY={WorkflowVariable:Currency};exports.MAX_ROWS=10");
                Set(config, "Commit", "No");
                Set(config, "BeginScope", "Yes");
                Set(config, "EndScope", "No");
                Set(config, "OutputTable", "AIRLINE_LIST");
                Bind(config, "ResultOutput", "AirlinesXml");
                Bind(config, "ConnectionScope", "Scope");
                config.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "output.RETURN.TYPE", VariableName = "ReturnType", VariableType = "Text" });
            });
            Publish(workflow, new CallBAPIAdapter(), true, config =>
            {
                Set(config, "FunctionName", "BAPI_AIRLINE_GETDETAIL");
                Set(config, "Signature", "exports.AIRLINEID={WorkflowVariable:Airline}");
                Set(config, "Commit", "No");
                Set(config, "BeginScope", "No");
                Set(config, "EndScope", "Yes");
                Set(config, "OutputTable", "None");
                Bind(config, "ConnectionScope", "Scope");
                config.MultiOutputInfo.ValueStorageItems.Add(new ValueStorage { ValueIdentifier = "output.AIRLINE_DATA.CARRNAME", VariableName = "CarrierName", VariableType = "Text" });
            });
            Publish(workflow, new ExecuteXQLAdapter(), true, config =>
            {
                Set(config, "XQLQuery", "SELECT CARRID, CARRNAME FROM SCARR WHERE CURRCODE = '{WorkflowVariable:Currency}'");
                Bind(config, "Output", "XqlResult");
            });
            Publish(workflow, new ReadTableAdapter(), false, config =>
            {
                Set(config, "TableName", "SFLIGHT");
                Set(config, "Signature", "CARRID=X;CONNID=X;FLDATE=X;PRICE=X");
                Set(config, "WhereClause", "CARRID = '{WorkflowVariable:Airline}'");
                Set(config, "MaxRows", "5");
                Bind(config, "ResultOutput", "FlightsXml");
            });

            Console.WriteLine("== Workflow run");
            var runtime = new WorkflowRuntime();
            runtime.WorkflowCompleted += (sender, e) => Console.WriteLine("workflow completed");
            runtime.WorkflowTerminated += (sender, e) => Console.WriteLine("workflow terminated: " + e.Exception.Message);
            // The workflow object itself is handed to CreateWorkflow, and its variables are read
            // right after Start as if the run had already finished; WF3's WorkflowRuntime instead
            // takes a workflow type (or XAML), builds its own instance, and with its default
            // scheduler Start returns before that instance has run.
            runtime.CreateWorkflow(workflow).Start();
            foreach (string variable in AirlineWorkflow.TextVariables)
                Console.WriteLine(variable + " = " + typeof(AirlineWorkflow).GetProperty(variable).GetValue(workflow, null));
            Console.WriteLine("ErrorOccurred = " + workflow.ErrorOccurred);

            Console.WriteLine("== Run Now (Execute XQL)");
            var runNow = new ExecuteXQLAdapter();
            NWActionConfig runNowConfig = runNow.GetDefaultConfig(new GetDefaultConfigContext());
            Set(runNowConfig, "XQLQuery", "SELECT * FROM SCARR");
            using (new SPServiceContextScope(SPServiceContext.GetContext(site)))
            {
                try
                {
                    Console.WriteLine(runNow.ExecuteRunNow(new RunNowContext { ParameterHelpers = runNowConfig.GetParameterHelpers(), Site = site }).Data);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Run Now failed: " + exception.Message);
                }
            }

            Console.WriteLine("== Feature deactivation");
            webApplication.Features.Remove(FeatureId);
            Console.WriteLine("actions left: " + (ActivityReferenceCollection.FindByAdapter(new CallBAPIAdapter()) == null ? "none" : "some")
                + ", web.config entries left: " + webApplication.WebConfigModifications.Count);
            return 0;
        }

        private static void Set(NWActionConfig config, string parameter, string value)
        {
            config.GetParameterHelpers()[parameter].Parameter.PrimitiveValue.Value = value;
        }

        private static void Bind(NWActionConfig config, string parameter, string variable)
        {
            config.GetParameterHelpers()[parameter].Parameter.Variable = new NWWorkflowVariable { Name = variable };
        }

        /// <summary>
        /// What the designer does with one action: its default configuration, the user's settings,
        /// validation, publishing into the workflow, reading the published action back and its summary.
        /// </summary>
        private static void Publish(AirlineWorkflow workflow, GenericRenderingAction adapter, bool captureErrors, Action<NWActionConfig> configure)
        {
            NWActionConfig config = adapter.GetDefaultConfig(new GetDefaultConfigContext());
            bool emptyValid = adapter.ValidateConfig(new ActivityContext { Configuration = config });
            Console.WriteLine(config.TLabel + ": default configuration " + (emptyValid ? "valid" : "invalid (" + string.Join(", ", adapter.ValidationSummary.Errors) + ")"));
            configure(config);
            if (captureErrors)
                config.ErrorHandling = new ErrorHandling { CaptureErrors = true, ErrorOccurredOutput = new NWWorkflowVariable { Name = "ErrorOccurred" }, ErrorMessageOutput = new NWWorkflowVariable { Name = "ErrorMessage" } };
            adapter.ValidationSummary.Errors.Clear();
            if (!adapter.ValidateConfig(new ActivityContext { Configuration = config }))
                throw new InvalidOperationException(string.Join(", ", adapter.ValidationSummary.Errors));
            int count = workflow.Activities.Count;
            CompositeActivity added = adapter.AddActivityToWorkflow(new PublishContext { Config = config, ParentWorkflow = workflow, ParentActivity = workflow });
            if (added != null)
                workflow.Activities.Add(added);
            Activity published = workflow.Activities[count];
            published.Name = published.GetType().Name + count;

            NWActionConfig readBack = adapter.GetConfig(new RetrieveConfigContext { Activity = published, Variables = new List<NWWorkflowVariable>() });
            Console.WriteLine("  published " + published.Name + ": " + adapter.BuildSummary(new ActivityContext { Configuration = readBack }));
            foreach (ActivityParameter parameter in readBack.Parameters)
                Console.WriteLine("    " + parameter.Name + " = " + (parameter.Variable != null && !string.IsNullOrEmpty(parameter.Variable.Name) ? "{" + parameter.Variable.Name + "}" : parameter.PrimitiveValue == null ? "" : parameter.PrimitiveValue.Value));
            Console.WriteLine("    capture errors: " + (readBack.ErrorHandling != null && readBack.ErrorHandling.CaptureErrors)
                + ", outputs to variables: " + string.Join(", ", readBack.MultiOutputInfo.ValueStorageItems.Select(v => v.ValueIdentifier + " -> " + v.VariableName)));
        }
    }
}
