/*
 * Nintex action adapter for reading an ERP table. It defines seven configuration parameters,
 * requires a table name, turns the configuration into a ReadTableActivity at publish time, and
 * rebuilds the configuration from a published activity. The string constants are both the
 * parameter names and the keys of every GetParameterHelpers dictionary, and each equals the name
 * of the ReadTableActivity property it maps to. GetConfig starts from GetDefaultConfig and then
 * overwrites values from the activity, so both rely on the same parameter set. The adapter does
 * not implement run-now.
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
    /// ReadTable Action for reading data from a table
    /// </summary>
    public class ReadTableAdapter : GenericRenderingAction
    {
        //Properties used by workflow Id references when Parameters look up values from the Config(Params)
        // ReadTable Action properties
        private const string ApplicationNameProperty = "ApplicationName";
        private const string TableNameProperty = "TableName";
        private const string ResultOutputProperty = "ResultOutput";
        private const string SignatureProperty = "Signature";
        private const string WhereClauseProperty = "WhereClause";
        private const string CustomFunctionProperty = "CustomFunction";
        /// <summary>
        /// Every constant must appear as a parameter name in GetDefaultConfig; otherwise the
        /// dictionary indexers in the other methods throw on a missing key.
        /// </summary>
        private const string MaxRowsProperty = "MaxRows";

        public override NWActionConfig GetDefaultConfig(GetDefaultConfigContext context)
        {
            NWActionConfig config = new NWActionConfig(this);
            // Default error handling is empty here; GetConfig replaces it with settings read from
            // the activity.
            config.ErrorHandling = new ErrorHandling();
            //Creating the Parameters
            config.Parameters = new ActivityParameter[7];
            //ParamHelper 1 - ApplicationNameProperty
            config.Parameters[0] = new ActivityParameter();
            // Seven parameters, one per constant above. Array positions only fix the order, since
            // every later lookup goes by name.
            config.Parameters[0].Name = ApplicationNameProperty;
            config.Parameters[0].PrimitiveValue = new PrimitiveValue();
            // Empty by default, which the client helper treats as the default service application.
            config.Parameters[0].PrimitiveValue.Value = string.Empty;
            config.Parameters[0].PrimitiveValue.ValueType = SPFieldType.Text.ToString();

            //ParamHelper 2 - TableNameProperty
            config.Parameters[1] = new ActivityParameter();
            config.Parameters[1].Name = TableNameProperty;
            config.Parameters[1].PrimitiveValue = new PrimitiveValue();
            config.Parameters[1].PrimitiveValue.Value = string.Empty;
            // Stored as text; ValidateConfig rejects the configuration when this value fails
            // string validation.
            config.Parameters[1].PrimitiveValue.ValueType = SPFieldType.Text.ToString();

            //ParamHelper 3 - ResultOutputProperty
            config.Parameters[2] = new ActivityParameter();
            config.Parameters[2].Name = ResultOutputProperty;
            // A workflow variable rather than a primitive value, so the read result is written to
            // the variable chosen in the designer.
            config.Parameters[2].Variable = new NWWorkflowVariable();

            //ParamHelper 4 - SignatureProperty
            config.Parameters[3] = new ActivityParameter();
            config.Parameters[3].Name = SignatureProperty;
            config.Parameters[3].PrimitiveValue = new PrimitiveValue();
            config.Parameters[3].PrimitiveValue.Value = string.Empty;
            // Signature, WhereClause, CustomFunction and MaxRows all start as empty text and are
            // not validated by this adapter.
            config.Parameters[3].PrimitiveValue.ValueType = SPFieldType.Text.ToString();

            //ParamHelper 5 - WhereClauseProperty
            config.Parameters[4] = new ActivityParameter();
            config.Parameters[4].Name = WhereClauseProperty;
            config.Parameters[4].PrimitiveValue = new PrimitiveValue();
            config.Parameters[4].PrimitiveValue.Value = string.Empty;
            config.Parameters[4].PrimitiveValue.ValueType = SPFieldType.Text.ToString();

            //ParamHelper 6 - CustomFunctionProperty
            config.Parameters[5] = new ActivityParameter();
            config.Parameters[5].Name = CustomFunctionProperty;
            config.Parameters[5].PrimitiveValue = new PrimitiveValue();
            config.Parameters[5].PrimitiveValue.Value = string.Empty;
            config.Parameters[5].PrimitiveValue.ValueType = SPFieldType.Text.ToString();


            //ParamHelper 7 - MaxRowsProperty
            config.Parameters[6] = new ActivityParameter();
            config.Parameters[6].Name = MaxRowsProperty;
            config.Parameters[6].PrimitiveValue = new PrimitiveValue();
            config.Parameters[6].PrimitiveValue.Value = String.Empty;
            // MaxRows is typed as text like the others, matching its string dependency property.
            config.Parameters[6].PrimitiveValue.ValueType = SPFieldType.Text.ToString();
            // The action label comes from the activity reference registered for this adapter.
            config.TLabel = Nintex.Workflow.ActivityReferenceCollection.FindByAdapter(this).Name;

            MultiOutputUtil.EnableConfig(config);
            return config;
        }

        public override bool ValidateConfig(ActivityContext context)
        {
            bool result = true;
            // Only the table name is checked, and a failure is reported under the key TableName.
            if (!context.Configuration.GetParameterHelpers()[TableNameProperty].Validate(typeof(string), context))
            {
                result = false;
                this.validationSummary.AddError(TableNameProperty, ValidationSummaryErrorType.MissingParameter);
            }
            return result;
        }

        public override System.Workflow.ComponentModel.CompositeActivity AddActivityToWorkflow(PublishContext context)
        {
            Dictionary<string, ActivityParameterHelper> parameterHelpers = context.Config.GetParameterHelpers();
 
            //Link the underlying workflow activity properties to the values from the Action Config
            ReadTableActivity readtableAction = new ReadTableActivity();
            // Copies each configured parameter onto the ReadTableActivity property of the same
            // name.
            parameterHelpers[ApplicationNameProperty].AssignTo(readtableAction, ReadTableActivity.ApplicationNameProperty, context);
            parameterHelpers[TableNameProperty].AssignTo(readtableAction, ReadTableActivity.TableNameProperty, context);
            parameterHelpers[ResultOutputProperty].AssignTo(readtableAction, ReadTableActivity.ResultOutputProperty, context);
            parameterHelpers[SignatureProperty].AssignTo(readtableAction, ReadTableActivity.SignatureProperty, context);
            parameterHelpers[WhereClauseProperty].AssignTo(readtableAction, ReadTableActivity.WhereClauseProperty, context);
            parameterHelpers[CustomFunctionProperty].AssignTo(readtableAction, ReadTableActivity.CustomFunctionProperty, context);
            parameterHelpers[MaxRowsProperty].AssignTo(readtableAction, ReadTableActivity.MaxRowsProperty, context);
            // The hidden context, item and list properties are bound by name to the parent
            // workflow's __context, __item and __list members.
            readtableAction.SetBinding(ReadTableActivity.__ContextProperty, new ActivityBind(context.ParentWorkflow.Name, "__context"));
            readtableAction.SetBinding(ReadTableActivity.__ListItemProperty, new ActivityBind(context.ParentWorkflow.Name, "__item"));
            readtableAction.SetBinding(ReadTableActivity.__ListIdProperty, new ActivityBind(context.ParentWorkflow.Name, "__list"));


            ActivityFlags flags = new ActivityFlags();
            flags.AddLabelsFromConfig(context);
            flags.AssignTo(readtableAction);
            // The activity joins the parent before its error handling is linked.
            context.ParentActivity.Activities.Add(readtableAction);

            //Check if Error Handling configed and then link binding
            if (context.Config.ErrorHandling != null)
            {
                //assign the values for the Output captures error messages bindingring to the activity
                context.Config.ErrorHandling.AssignTo(readtableAction, ReadTableActivity.CaptureErrorsProperty, ReadTableActivity.ErrorOccurredOutputProperty,ReadTableActivity.ErrorMessageOutputProperty , context);
            }
            //With a standard activity, return null as it has already been added to the workflow
            //When a return object is returned, Nintex handler class will handle adding the activity.
            return null;
        }

        public override NWActionConfig GetConfig(RetrieveConfigContext context)
        {
            NWActionConfig config = GetDefaultConfig(context);
            // Error handling is rebuilt from the activity's CaptureErrors, ErrorOccurredOutput and
            // ErrorMessageOutput values and from the workflow variables.
            config.ErrorHandling = ErrorHandling.BuildFrom(context.Activity, ReadTableActivity.CaptureErrorsProperty, ReadTableActivity.ErrorOccurredOutputProperty, ReadTableActivity.ErrorMessageOutputProperty, context.Variables);
            Dictionary<string, ActivityParameterHelper> parameterHelpers = config.GetParameterHelpers();
            // Reads each activity property back into the parameter with the matching key, so an
            // edited action shows the values it was published with.
            parameterHelpers[ApplicationNameProperty].RetrieveValue(context.Activity, ReadTableActivity.ApplicationNameProperty, context);
            parameterHelpers[TableNameProperty].RetrieveValue(context.Activity, ReadTableActivity.TableNameProperty, context);
            parameterHelpers[ResultOutputProperty].RetrieveValue(context.Activity, ReadTableActivity.ResultOutputProperty, context);
            parameterHelpers[SignatureProperty].RetrieveValue(context.Activity, ReadTableActivity.SignatureProperty, context);
            parameterHelpers[WhereClauseProperty].RetrieveValue(context.Activity, ReadTableActivity.WhereClauseProperty, context);
            parameterHelpers[CustomFunctionProperty].RetrieveValue(context.Activity, ReadTableActivity.CustomFunctionProperty, context);
            parameterHelpers[MaxRowsProperty].RetrieveValue(context.Activity, ReadTableActivity.MaxRowsProperty, context);
            
            return config;
        }

        public override ActionSummary BuildSummary(ActivityContext context)
        {
            Dictionary<string, ActivityParameterHelper> parameterHelpers = context.Configuration.GetParameterHelpers();
            // The summary shows the configured table name, which ValidateConfig requires for a
            // valid configuration.
            return new ActionSummary("Reading data from table {0}", parameterHelpers[TableNameProperty].Value);
        }
    }
}
