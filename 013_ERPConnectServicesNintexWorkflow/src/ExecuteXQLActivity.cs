/*
 * Runs an XQL query as a workflow step and writes the results into workflow variables. Execute
 * builds a NWWorkflowContext from the bound context, list id and item, and substitutes context
 * data into the application name and query. It hands both to ExecuteXQLHelper, which returns a
 * name/value collection. HandleResults copies the "RETVAL" entry into ResultOutput and maps each
 * configured value-storage item to a variable in the MultiOutput hashtable. Failures are either
 * captured into the error outputs or rethrown to HandleFault, depending on CaptureErrors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;
using System.ServiceModel;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel.Design;
using Microsoft.SharePoint.WorkflowActions;
using Microsoft.SharePoint;
using Nintex.Workflow;
using Nintex.Workflow.Activities;
using Nintex.Workflow.Activities.Adapters;
using Nintex.Workflow.Diagnostics;

using ERPConnectServices.NintexWorkflowActions.Common;
using System.Collections.Specialized;
using Microsoft.SharePoint.Workflow;

namespace ERPConnectServices.NintexWorkflowActions
{
    public class ExecuteXQLActivity : Nintex.Workflow.Activities.ProgressTrackingActivity
    {
		#region Workflow Context
		/// <summary>
		/// Workflow context; Execute reads its Web for the activation check and passes it on to the
		/// context lookup and the query helper, so it must be set before Execute runs.
		/// </summary>
		public static DependencyProperty __ContextProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__Context", typeof(Microsoft.SharePoint.WorkflowActions.WorkflowContext), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [ValidationOption(ValidationOption.Optional)]
        public Microsoft.SharePoint.WorkflowActions.WorkflowContext __Context
        {
            get
            {
                return ((Microsoft.SharePoint.WorkflowActions.WorkflowContext)(base.GetValue(__ContextProperty)));
            }
            set
            {
                base.SetValue(__ContextProperty, value);
            }
        }

        /// <summary>
        /// List id as a string; Execute parses it with new Guid, so a value that is not in Guid
        /// format throws a FormatException, which goes through the catch block.
        /// </summary>
        public static DependencyProperty __ListIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListId", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [ValidationOption(ValidationOption.Optional)]
        public string __ListId
        {
            get
            {
                return ((string)(base.GetValue(__ListIdProperty)));
            }
            set
            {
                base.SetValue(__ListIdProperty, value);
            }
        }

        /// <summary>
        /// Item key; its Id selects the list item that the NWWorkflowContext and fault logging
        /// refer to.
        /// </summary>
        public static DependencyProperty __ListItemProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListItem", typeof(Microsoft.SharePoint.Workflow.SPItemKey), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [ValidationOption(ValidationOption.Optional)]
        public Microsoft.SharePoint.Workflow.SPItemKey __ListItem
        {
            get
            {
                return ((Microsoft.SharePoint.Workflow.SPItemKey)(base.GetValue(__ListItemProperty)));
            }
            set
            {
                base.SetValue(__ListItemProperty, value);
            }
        }
		#endregion

		/// <summary>
		/// When true, Execute turns any exception into ErrorOccurredOutput = true plus the message
		/// instead of rethrowing, and sets ErrorOccurredOutput to false after success.
		/// </summary>
		public static DependencyProperty CaptureErrorsProperty = DependencyProperty.Register("CaptureErrors", typeof(bool), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [DescriptionAttribute("Enable to capture errors which occur while this activity is running. When enabled, an error output parameter to hold the Exception message is made available after this activity is used.")]
        [CategoryAttribute("Error Handling")]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.ErrorHandling.CaptureErrors", ConfigurationKey = Nintex.Workflow.Activities.Adapters.ErrorHandling.Key, LoadBehavior = PropertyLoadBehavior.OptionalPrimitive)]
        [ValidationOption(ValidationOption.Optional)]
        public bool CaptureErrors
        {
            get
            {
                return ((bool)(base.GetValue(CaptureErrorsProperty)));
            }
            set
            {
                base.SetValue(CaptureErrorsProperty, value);
            }
        }

        /// <summary>
        /// Set only when CaptureErrors is true: false after a successful run, true after a caught
        /// failure.
        /// </summary>
        public static DependencyProperty ErrorOccurredOutputProperty = DependencyProperty.Register("ErrorOccurredOutput", typeof(bool), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [Browsable(false)]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.ErrorHandling.ErrorOccurredOutput", ConfigurationKey = Nintex.Workflow.Activities.Adapters.ErrorHandling.Key, LoadBehavior = PropertyLoadBehavior.OptionalNWWorkflowVariable, ValidationDelegate = "Configuration.ErrorHandling.ValidateErrorOccurredOutput")]
        [ValidationOption(ValidationOption.Optional)]
        public bool ErrorOccurredOutput
        {
            get
            {
                return ((bool)(base.GetValue(ErrorOccurredOutputProperty)));
            }
            set
            {
                base.SetValue(ErrorOccurredOutputProperty, value);
            }
        }

        /// <summary>
        /// Written only on a captured failure, with the exception's Message; a successful run
        /// leaves it unchanged.
        /// </summary>
        public static DependencyProperty ErrorMessageOutputProperty = DependencyProperty.Register("ErrorMessageOutput", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [Browsable(false)]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.ErrorHandling.ErrorMessageOutput", ConfigurationKey = Nintex.Workflow.Activities.Adapters.ErrorHandling.Key, LoadBehavior = PropertyLoadBehavior.OptionalNWWorkflowVariable, ValidationDelegate = "Configuration.ErrorHandling.ValidateErrorMessageOutput")]
        [ValidationOption(ValidationOption.Optional)]
        public string ErrorMessageOutput
        {
            get
            {
                return ((string)(base.GetValue(ErrorMessageOutputProperty)));
            }
            set
            {
                base.SetValue(ErrorMessageOutputProperty, value);
            }
        }

        /// <summary>
        /// Name that selects the target application; context data is substituted into it before it
        /// reaches the query helper.
        /// </summary>
        public static DependencyProperty ApplicationNameProperty = DependencyProperty.Register("ApplicationName", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [System.Workflow.ComponentModel.Compiler.ActivityValidationOptions(ActivityValidationOption.Required)]
        [NWSubWebUrlEditor]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.ApplicationName.PrimitiveValue.Value", ConfigurationKey = "Parameters", IsVariableCandidate = true, LoadBehavior = PropertyLoadBehavior.RequiredPrimitive)]
        [ValidationOption(ValidationOption.Optional)]
        public string ApplicationName
        {
            get
            {
                return (string)base.GetValue(ApplicationNameProperty);
            }
            set
            {
                base.SetValue(ApplicationNameProperty, value);
            }
        }

        /// <summary>
        /// Query text; context data is substituted into it using the PreserveIndexCase collection
        /// before it is run.
        /// </summary>
        public static DependencyProperty XQLQueryProperty = DependencyProperty.Register("XQLQuery", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [System.Workflow.ComponentModel.Compiler.ActivityValidationOptions(ActivityValidationOption.Required)]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(ConfigurationKey = "Parameters", IsVariableCandidate = true, LoadBehavior = PropertyLoadBehavior.RequiredPrimitive)]
        [ValidationOption(ValidationOption.Optional)]
        public string XQLQuery
        {
            get
            {
                return (string)base.GetValue(XQLQueryProperty);
            }
            set
            {
                base.SetValue(XQLQueryProperty, value);
            }
        }

        /// <summary>
        /// Receives the "RETVAL" entry of the result set; if that entry is missing, the property is
        /// not written.
        /// </summary>
        public static DependencyProperty ResultOutputProperty = DependencyProperty.Register("ResultOutput", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [Browsable(false)]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(ConfigurationKey = "Parameters", IsVariableCandidate = true, LoadBehavior = PropertyLoadBehavior.OptionalNWWorkflowVariable)]
        [ValidationOption(ValidationOption.Optional)]
        public string ResultOutput
        {
            get
            {
                return (string)base.GetValue(ResultOutputProperty);
            }
            set
            {
                base.SetValue(ResultOutputProperty, value);
            }
        }

        /// <summary>
        /// Describes which result entries go to which workflow variables; HandleResults reads its
        /// ValueStorageItems.
        /// </summary>
        public static DependencyProperty MultiOutputInfoProperty = DependencyProperty.Register("MultiOutputInfo", typeof(Nintex.Workflow.Activities.Adapters.MultiOutputValueInfo), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [System.Workflow.ComponentModel.Compiler.ActivityValidationOptions(ActivityValidationOption.Required)]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(ConfigurationKey = "Parameters", LoadBehavior = PropertyLoadBehavior.MultiOutputValueInfo, ValidationDelegate = "ValidateMultiOutput")]
        [ValidationOption(ValidationOption.Optional)]
        public Nintex.Workflow.Activities.Adapters.MultiOutputValueInfo MultiOutputInfo
        {
            get
            {
                return (Nintex.Workflow.Activities.Adapters.MultiOutputValueInfo)base.GetValue(MultiOutputInfoProperty);
            }
            set
            {
                base.SetValue(MultiOutputInfoProperty, value);
            }
        }

        /// <summary>
        /// Hashtable from variable name to text value, rebuilt by HandleResults; hidden from
        /// designer serialization because it is filled only at run time.
        /// </summary>
        public static DependencyProperty MultiOutputProperty = DependencyProperty.Register("MultiOutput", typeof(System.Collections.Hashtable), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ValidationOption(ValidationOption.Optional)]
        public System.Collections.Hashtable MultiOutput
        {
            get
            {
                return (System.Collections.Hashtable)base.GetValue(MultiOutputProperty);
            }
            set
            {
                base.SetValue(MultiOutputProperty, value);
            }
        }

		/// <summary>
		/// Activity execution
		/// </summary>
		/// <param name="executionContext"></param>
		/// <returns></returns>
		protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // The try covers the activation check, so a refusal there is also handled by the
            // CaptureErrors logic.
            try
            {
                ActivityActivationReference.IsAllowed(this, this.__Context.Web);
            
                NWWorkflowContext context;

                // The list id string becomes a Guid here, and the item id comes from the bound
                // key.
                context = NWWorkflowContext.GetContext(__Context, new Guid(__ListId), __ListItem.Id, this.WorkflowInstanceId, this);

                // Prepare for tracking manager support
                LogProgressStart(context);

                // Substitute context data
                string transformedApplicationName = context.AddContextDataToString(this.ApplicationName);
                // The application name uses the default substitution, while the query uses a
                // collection built with PreserveIndexCase.
                NWContextDataCollection contextData;
                contextData = context.GetContextData(ContextDataOptions.PreserveIndexCase);
                string transformedXQLQuery = context.AddContextDataToString(this.XQLQuery, contextData);

                // The helper receives the substituted name and query and returns the result set as
                // a NameValueCollection.
                NameValueCollection nameValueCollection = ERPConnectServices.NintexWorkflowActions.Common.ExecuteXQLHelper.ExecuteQueryAndReturnResultSet(transformedApplicationName, transformedXQLQuery, this.__Context, context);

                // Results are mapped before LogProgressEnd, so an error in mapping (such as a
                // non-Text variable) ends the run through the catch block.
                HandleResults(context, nameValueCollection);

                // Let the tracking manager know the activity has finished
                LogProgressEnd(context, executionContext);

                // Clears the error flag on success so a bound variable reads false for this run.
                if (this.CaptureErrors)
                {
                    this.ErrorOccurredOutput = false;
                }

                return ActivityExecutionStatus.Closed;
            }
            catch (Exception ex)
            {
                // With CaptureErrors the activity still closes normally and the workflow
                // continues; without it the rethrow leads to HandleFault.
                if (this.CaptureErrors)
                {
                    this.ErrorOccurredOutput = true;
                    this.ErrorMessageOutput = ex.Message;
                    return ActivityExecutionStatus.Closed;
                }
                else
                {
                    // A bare throw keeps the original stack trace for the fault handler.
                    throw;
                }
            }
        }

        protected override ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
        {
            // Logs the failure with the fixed text "Error executing XQL" and the item, list and
            // context, then leaves fault processing to the base class.
            ActivityErrorHandler.HandleFault(executionContext, exception, this.WorkflowInstanceId, "Error executing XQL", this.__ListItem.Id, this.__ListId, this.__Context);
            return base.HandleFault(executionContext, exception);
        }

        private void HandleResults(NWWorkflowContext context, NameValueCollection results)
        {
            // The NameValueCollection indexer gives null for a missing key, so ResultOutput keeps
            // its earlier value when there is no "RETVAL" entry.
            if (results["RETVAL"] != null)
            {
                this.ResultOutput = results["RETVAL"];
            }

            // Populate MultiOutput
            if (this.MultiOutputInfo != null && this.MultiOutputInfo.ValueStorageItems != null && this.MultiOutputInfo.ValueStorageItems.Count > 0)
            {
                // A new table each run means entries from an earlier execution never linger;
                // Hashtable.Add throws ArgumentException if two storage items name the same
                // variable.
                this.MultiOutput = new Hashtable();

                foreach (ValueStorage valueStorage in this.MultiOutputInfo.ValueStorageItems)
                {
                    // The value identifier can itself contain context data, which is resolved
                    // before it is used as a result key.
                    string transformedValueStorage = context.AddContextDataToString(valueStorage.ValueIdentifier);

                    // Only Text variables are accepted; for any other type the
                    // InvalidOperationException ends the run through Execute's catch block.
                    if (valueStorage.VariableType != "Text")
                    {
                        throw new InvalidOperationException(string.Format("Workflow variable '{0}' must be a text type for XQL parameter '{1}'.", valueStorage.VariableName, transformedValueStorage));
                    }

                    // All leading '@' characters are removed, so "@TOTAL" looks up "TOTAL" and
                    // "@@TOTAL" also looks up "TOTAL".
                    string returningParameter = transformedValueStorage.TrimStart("@".ToCharArray());
                    if (results[returningParameter] == null)
                    {
                        // A missing result entry stores an empty string, so the target variable is
                        // still assigned.
                        this.MultiOutput.Add(valueStorage.VariableName, string.Empty);
                    }
                    else
                    {
                        this.MultiOutput.Add(valueStorage.VariableName, results[returningParameter]);
                    }
                }
            }
        }
    }
}
