/*
 * Nintex action adapter for the Execute XQL action. It describes and validates the action's
 * configuration, turns it into an ExecuteXQLActivity when the workflow is published, rebuilds the
 * configuration from a published activity, and can run the query immediately. The parameter names
 * defined here are the keys for every GetParameterHelpers lookup, and each key maps to one
 * dependency property of ExecuteXQLActivity. GetConfig starts from GetDefaultConfig and then
 * overwrites values from the activity, so both must define the same parameters.
 */
using System;
using System.Collections.Generic;
using Nintex.Workflow;
using Nintex.Workflow.Activities.Adapters;
using Microsoft.SharePoint;
using System.Workflow.ComponentModel;
using ERPConnectServices.NintexWorkflowActions.Common;
namespace ERPConnectServices.NintexWorkflowActions
{
    /// <summary>
    /// Execute Action for running an XQL command on an ECS service application
    /// </summary>
    public class ExecuteXQLAdapter : GenericRenderingAction, IRunNow
    {
        //Properties used by workflow Id references when Parameters look up values from the Config(Params)
        // Execute Action properties
        private const string ApplicationNameProperty = "ApplicationName";
        private const string XQLQueryProperty = "XQLQuery";
        /// <summary>
        /// The configuration key is Output, but AddActivityToWorkflow and GetConfig map it to
        /// ResultOutputProperty on the activity.
        /// </summary>
        private const string OutputProperty = "Output";

        public override NWActionConfig GetDefaultConfig(GetDefaultConfigContext context)
        {
            NWActionConfig config = new NWActionConfig(this);
            // A fresh ErrorHandling is created here; GetConfig replaces it with one built from the
            // published activity.
            config.ErrorHandling = new ErrorHandling();
            //Creating the Parameters
            config.Parameters = new ActivityParameter[3];
            //ParamHelper 1 - ApplicationNameProperty
            config.Parameters[0] = new ActivityParameter();
            // Parameter names must match the constants above exactly, because GetParameterHelpers
            // returns a dictionary keyed by these names and every later lookup uses them.
            config.Parameters[0].Name = ApplicationNameProperty;
            config.Parameters[0].PrimitiveValue = new PrimitiveValue();
            // Empty by default; an empty application name later selects the default service
            // application.
            config.Parameters[0].PrimitiveValue.Value = string.Empty;
            config.Parameters[0].PrimitiveValue.ValueType = SPFieldType.Text.ToString();

            //ParamHelper 2 - XQLQueryProperty
            config.Parameters[1] = new ActivityParameter();
            config.Parameters[1].Name = XQLQueryProperty;
            config.Parameters[1].PrimitiveValue = new PrimitiveValue();
            config.Parameters[1].PrimitiveValue.Value = string.Empty;
            config.Parameters[1].PrimitiveValue.ValueType = SPFieldType.Text.ToString();
            // Only the query is flagged as required for run-now, and it is shown as a multi-line
            // input.
            config.Parameters[1].RunNowOptions = new RunNowParameterOptions {Required = true, ControlType = RunNowControlType.Multiline};

            //ParamHelper 3 - Output
            config.Parameters[2] = new ActivityParameter();
            config.Parameters[2].Name = OutputProperty;
            // The output is a workflow variable rather than a primitive value, so the result is
            // written into whichever variable the designer picks.
            config.Parameters[2].Variable = new NWWorkflowVariable();

            config.TLabel = Nintex.Workflow.ActivityReferenceCollection.FindByAdapter(this).Name;
            // Enables multi-output on the configuration; ValidateConfig, AddActivityToWorkflow and
            // GetConfig each handle the matching multi-output step.
            MultiOutputUtil.EnableConfig(config);
            return config;
        }

        public bool AdministratorControlled
        {
            get { return true; }
        }

        public override bool ValidateConfig(ActivityContext context)
        {
            bool result = true;
            // Only the query is validated as a string, and the application name is not checked
            // here. Both checks always run, so every problem is added to the summary before false
            // is returned.
            if (!context.Configuration.GetParameterHelpers()[XQLQueryProperty].Validate(typeof(string), context))
            {
                result = false;
                this.validationSummary.AddError("XQL Query", ValidationSummaryErrorType.MissingParameter);
            }
            if (!MultiOutputUtil.ValidateConfigForMultiOutput(context, this.validationSummary))
            {
                result = false;
            }
            return result;
        }

        public override System.Workflow.ComponentModel.CompositeActivity AddActivityToWorkflow(PublishContext context)
        {
            Dictionary<string, ActivityParameterHelper> parameterHelpers = context.Config.GetParameterHelpers();
 
            //Link the underlying workflow activity properties to the values from the Action Config
            ExecuteXQLActivity executeAction = new ExecuteXQLActivity();
            // Copies each configured parameter onto its activity property; the Output parameter
            // lands on ResultOutputProperty.
            parameterHelpers[ApplicationNameProperty].AssignTo(executeAction, ExecuteXQLActivity.ApplicationNameProperty, context);
            parameterHelpers[XQLQueryProperty].AssignTo(executeAction, ExecuteXQLActivity.XQLQueryProperty, context);
            parameterHelpers[OutputProperty].AssignTo(executeAction, ExecuteXQLActivity.ResultOutputProperty, context);
            // Binds the hidden context, list and item properties by name to the parent workflow's
            // __context, __list and __item members.
            executeAction.SetBinding(ExecuteXQLActivity.__ContextProperty, new ActivityBind(context.ParentWorkflow.Name, "__context"));
            executeAction.SetBinding(ExecuteXQLActivity.__ListIdProperty, new ActivityBind(context.ParentWorkflow.Name, "__list"));
            executeAction.SetBinding(ExecuteXQLActivity.__ListItemProperty, new ActivityBind(context.ParentWorkflow.Name, "__item"));

            ActivityFlags flags = new ActivityFlags();
            flags.AddLabelsFromConfig(context);
            flags.AssignTo(executeAction);
            // The activity joins the parent before the multi-output and error-handling steps run
            // on it.
            context.ParentActivity.Activities.Add(executeAction);
            MultiOutputUtil.EnableActivity(executeAction, ExecuteXQLActivity.MultiOutputInfoProperty, context);

            //Check if Error Handling configed and then link binding
            if (context.Config.ErrorHandling != null)
            {
                //assign the values for the Output captures error messages binding to the activity
                context.Config.ErrorHandling.AssignTo(executeAction, ExecuteXQLActivity.CaptureErrorsProperty, ExecuteXQLActivity.ErrorOccurredOutputProperty, ExecuteXQLActivity.ErrorMessageOutputProperty, context);
            }
            //With a standard activity, return null as it has already been added to the workflow
            //When a return object is returned, Nintex handler class will handle adding the activity.
            return null;
        }

        public override NWActionConfig GetConfig(RetrieveConfigContext context)
        {
            NWActionConfig config = GetDefaultConfig(context);
            // Replaces the default error handling with settings read back from the activity's
            // three error properties and the workflow variables.
            config.ErrorHandling = ErrorHandling.BuildFrom(context.Activity, ExecuteXQLActivity.CaptureErrorsProperty, ExecuteXQLActivity.ErrorOccurredOutputProperty, ExecuteXQLActivity.ErrorMessageOutputProperty, context.Variables);
            Dictionary<string, ActivityParameterHelper> parameterHelpers = config.GetParameterHelpers();
            parameterHelpers[ApplicationNameProperty].RetrieveValue(context.Activity, ExecuteXQLActivity.ApplicationNameProperty, context);
            parameterHelpers[XQLQueryProperty].RetrieveValue(context.Activity, ExecuteXQLActivity.XQLQueryProperty, context);
            parameterHelpers[OutputProperty].RetrieveValue(context.Activity, ExecuteXQLActivity.ResultOutputProperty, context);
            
            // Restores the multi-output settings stored in MultiOutputInfoProperty.
            MultiOutputUtil.SetMultiOutputInfoInConfig(config, ExecuteXQLActivity.MultiOutputInfoProperty, context);
            return config;
        }

        public override ActionSummary BuildSummary(ActivityContext context)
        {
            Dictionary<string, ActivityParameterHelper> parameterHelpers = context.Configuration.GetParameterHelpers();
            // The summary names the service application from the configured value, which may be
            // empty.
            return new ActionSummary("Run a XQL command on ECS service {0}.", parameterHelpers[ApplicationNameProperty].Value);
        }

        public RunNowResult ExecuteRunNow(RunNowContext context)
        {
            // Runs the query at once with the configured application and query. The run-now data
            // is the table XML, or OK when no table comes back.
            return new RunNowResult
            {
                Data = ExecuteXQLHelper.ExecuteQuery(context.ParameterHelpers[ApplicationNameProperty].Value,
                                                     context.ParameterHelpers[XQLQueryProperty].Value,
                                                     context.Site)
            };
        }
    }
}
