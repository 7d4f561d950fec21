/*
 * Configures the call-function workflow action at design time and turns that configuration into a
 * CallBAPIActivity. GetDefaultConfig builds ten named parameters. ValidateConfig checks them, and
 * AddActivityToWorkflow copies them one by one onto the activity's matching dependency properties.
 * It also binds the activity to the parent workflow's context, item and list members and adds
 * flags, multi-output and error handling. GetConfig goes the other way: it starts from the default
 * parameter set and refills it from a published activity. Every helper lookup uses the name
 * constants declared here, which are the same names GetDefaultConfig gives its parameters.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Workflow.ComponentModel;
using Nintex.Workflow;
using Nintex.Workflow.Activities.Adapters;
using Microsoft.SharePoint;
using ERPConnectServices.NintexWorkflowActions.Common;

namespace ERPConnectServices.NintexWorkflowActions {
    public class CallBAPIAdapter : GenericRenderingAction {
        /// <summary>
        /// Parameter names shared by GetDefaultConfig, ValidateConfig, AddActivityToWorkflow,
        /// GetConfig and BuildSummary; renaming one changes the key that every helper lookup uses.
        /// </summary>
        private const string ApplicationNameProperty = "ApplicationName";
        private const string FunctionNameProperty = "FunctionName";
        private const string CommitProperty = "Commit";
        private const string BeginScopeProperty = "BeginScope";
        private const string EndScopeProperty = "EndScope";
        private const string ConnectionScopeProperty = "ConnectionScope";
        private const string XmlInputProperty = "XmlInput";
        private const string OutputTableProperty = "OutputTable";
        private const string ResultOutputProperty = "ResultOutput";
        private const string SignatureProperty = "Signature";

        /// <summary>
        /// Builds a parameter that holds a literal Text value, starting as an empty string, for
        /// settings the designer enters directly.
        /// </summary>
        private ActivityParameter GetDefaultActivityParameter(string name)
        {
            return new ActivityParameter
            {
                Name = name,
                PrimitiveValue = new PrimitiveValue { Value = string.Empty, ValueType = SPFieldType.Text.ToString() }
            };
        }

        /// <summary>
        /// Builds a parameter that refers to a workflow variable instead of a literal, starting
        /// with an empty NWWorkflowVariable to be chosen in the designer.
        /// </summary>
        private ActivityParameter GetDefaultActivityParameterWithVariable(string name)
        {
            return new ActivityParameter
            {
                Name = name,
                Variable = new NWWorkflowVariable(),
            };
        }

        public override NWActionConfig GetDefaultConfig(GetDefaultConfigContext context)
        {
            NWActionConfig config = new NWActionConfig(this);

            // Ten parameters: XmlInput, ResultOutput and ConnectionScope are variable-backed, and
            // the other seven are empty Text literals.
            config.Parameters = new ActivityParameter[] { 
                GetDefaultActivityParameter(ApplicationNameProperty),
                GetDefaultActivityParameter(FunctionNameProperty),
                GetDefaultActivityParameter(CommitProperty),
                GetDefaultActivityParameter(BeginScopeProperty),
                GetDefaultActivityParameter(EndScopeProperty),
                GetDefaultActivityParameterWithVariable(XmlInputProperty),
                GetDefaultActivityParameter(OutputTableProperty),
                GetDefaultActivityParameterWithVariable(ResultOutputProperty),
                GetDefaultActivityParameter(SignatureProperty),
                GetDefaultActivityParameterWithVariable(ConnectionScopeProperty),
            };
            // Starts with a new ErrorHandling object, so AddActivityToWorkflow's non-null check
            // passes for configs built here.
            config.ErrorHandling = new ErrorHandling();
            // The label is the name of the activity reference registered for this adapter.
            config.TLabel = ActivityReferenceCollection.FindByAdapter(this).Name;

            // Configure the activity to support multiple outputs (multiple variable assignment).
            MultiOutputUtil.EnableConfig(config);

            return config;
        }

        /// <summary>
        /// Only FunctionName is required here: a config without a string value for it is invalid,
        /// while the other parameters may stay empty.
        /// </summary>
        public override bool ValidateConfig(ActivityContext context)
        {
            bool valid = true;

            if (!context.Configuration.GetParameterHelpers()[FunctionNameProperty].Validate(typeof(string), context))
            {
                valid = false;
                // Records the failure against FunctionName so the designer can show it beside that
                // field.
                validationSummary.AddError(FunctionNameProperty, ValidationSummaryErrorType.NoPrimitiveValue);
            }

            // Multi-output validation runs even if FunctionName already failed, so both sets of
            // errors are reported together.
            if (!MultiOutputUtil.ValidateConfigForMultiOutput(context, validationSummary))
            {
                valid = false;
            }

            return valid; // true for valid config, false for invalid
        }

        public override CompositeActivity AddActivityToWorkflow(PublishContext context)
        {
            // Each helper is looked up by the same constant that named its parameter in
            // GetDefaultConfig.
            Dictionary<string, ActivityParameterHelper> helpers = context.Config.GetParameterHelpers();

            // Each AssignTo call below copies one config parameter onto the activity property of
            // the same name, as either a literal or a variable binding.
            CallBAPIActivity currentActivity = new CallBAPIActivity();
            helpers[ApplicationNameProperty].AssignTo(currentActivity, CallBAPIActivity.ApplicationNameProperty, context);
            helpers[FunctionNameProperty].AssignTo(currentActivity, CallBAPIActivity.FunctionNameProperty, context);
            helpers[CommitProperty].AssignTo(currentActivity, CallBAPIActivity.CommitProperty, context);
            helpers[BeginScopeProperty].AssignTo(currentActivity, CallBAPIActivity.BeginScopeProperty, context);
            helpers[EndScopeProperty].AssignTo(currentActivity, CallBAPIActivity.EndScopeProperty, context);
            helpers[XmlInputProperty].AssignTo(currentActivity, CallBAPIActivity.XmlInputProperty, context);
            helpers[OutputTableProperty].AssignTo(currentActivity, CallBAPIActivity.OutputTableProperty, context);
            helpers[ResultOutputProperty].AssignTo(currentActivity, CallBAPIActivity.ResultOutputProperty, context);
            helpers[SignatureProperty].AssignTo(currentActivity, CallBAPIActivity.SignatureProperty, context);
            helpers[ConnectionScopeProperty].AssignTo(currentActivity, CallBAPIActivity.ConnectionScopeProperty, context);
            // Binds the runtime context, item and list properties to the parent workflow's
            // "__context", "__item" and "__list" members, so they are filled at run time rather
            // than stored in the config.
            currentActivity.SetBinding(
                CallBAPIActivity.__ContextProperty,
                new System.Workflow.ComponentModel.ActivityBind(
                        context.ParentWorkflow.Name,
                        "__context"
                    )
                );

            currentActivity.SetBinding(
                CallBAPIActivity.__ListItemProperty,
                new System.Workflow.ComponentModel.ActivityBind(
                        context.ParentWorkflow.Name,
                        "__item"
                    )
                );

            currentActivity.SetBinding(
                CallBAPIActivity.__ListIdProperty,
                new System.Workflow.ComponentModel.ActivityBind(
                        context.ParentWorkflow.Name,
                        "__list"
                    )
                );

            // Labels from the config are carried onto the activity through an ActivityFlags
            // object.
            ActivityFlags flags = new ActivityFlags();
            flags.AddLabelsFromConfig(context);
            flags.AssignTo(currentActivity);
            // The activity is added to the parent before multi-output is enabled on it.
            context.ParentActivity.Activities.Add(currentActivity);

            // Enable multiple output support on the activity.
            MultiOutputUtil.EnableActivity(currentActivity, CallBAPIActivity.MultiOutputInfoProperty, context);

            // Error-handling outputs are wired only when the config has an ErrorHandling object.
            if (context.Config.ErrorHandling != null)
            {
                context.Config.ErrorHandling.AssignTo(currentActivity, CallBAPIActivity.CaptureErrorsProperty, CallBAPIActivity.ErrorOccurredOutputProperty, CallBAPIActivity.ErrorMessageOutputProperty, context);
            }

            // Returns null after adding the activity to context.ParentActivity directly.
            return null;
        }

        public override NWActionConfig GetConfig(RetrieveConfigContext context)
        {
            // Starting from the default config ensures all ten helpers exist before their values
            // are read back.
            NWActionConfig config = GetDefaultConfig(context);

            // Retrieve the error handling configuration
            config.ErrorHandling = ErrorHandling.BuildFrom(context.Activity, CallBAPIActivity.CaptureErrorsProperty, CallBAPIActivity.ErrorOccurredOutputProperty, CallBAPIActivity.ErrorMessageOutputProperty, context.Variables);

            Dictionary<string, ActivityParameterHelper> helpers = config.GetParameterHelpers();
            // Each RetrieveValue reads the activity property back into its matching config
            // parameter, the reverse of the AssignTo calls in AddActivityToWorkflow.
            helpers[ApplicationNameProperty].RetrieveValue(context.Activity, CallBAPIActivity.ApplicationNameProperty, context);
            helpers[FunctionNameProperty].RetrieveValue(context.Activity, CallBAPIActivity.FunctionNameProperty, context);
            helpers[CommitProperty].RetrieveValue(context.Activity, CallBAPIActivity.CommitProperty, context);
            helpers[BeginScopeProperty].RetrieveValue(context.Activity, CallBAPIActivity.BeginScopeProperty, context);
            helpers[EndScopeProperty].RetrieveValue(context.Activity, CallBAPIActivity.EndScopeProperty, context);
            helpers[ConnectionScopeProperty].RetrieveValue(context.Activity, CallBAPIActivity.ConnectionScopeProperty, context);
            helpers[XmlInputProperty].RetrieveValue(context.Activity, CallBAPIActivity.XmlInputProperty, context);
            helpers[OutputTableProperty].RetrieveValue(context.Activity, CallBAPIActivity.OutputTableProperty, context);
            helpers[ResultOutputProperty].RetrieveValue(context.Activity, CallBAPIActivity.ResultOutputProperty, context);
            helpers[SignatureProperty].RetrieveValue(context.Activity, CallBAPIActivity.SignatureProperty, context);

            // Load the multi output information
            MultiOutputUtil.SetMultiOutputInfoInConfig(config, CallBAPIActivity.MultiOutputInfoProperty, context);

            return config;
        }

        /// <summary>
        /// The summary shows only the function name: with FunctionName set to "F1" it reads
        /// "Calling function module F1".
        /// </summary>
        public override ActionSummary BuildSummary(ActivityContext context)
        {
            Dictionary<string, ActivityParameterHelper> helpers = context.Configuration.GetParameterHelpers();
            return new ActionSummary("Calling function module {0}", helpers[FunctionNameProperty].Value);
        }
    }
}
