/*
 * Reads rows from a named table through an ERPConnectServiceClient as a workflow step and returns
 * them as XML text. Execute builds the workflow context and substitutes context data into the
 * WHERE clause. It asks the client for its SSO type and runs ExecuteClient either under the
 * initiator's impersonated identity or as is. ExecuteClient turns Signature, MaxRows,
 * CustomFunction and WhereClause into ExecuteTableQuerySettings, runs the query and writes the
 * resulting table as a TABLE element into ResultOutput. Execute then wraps that text in an XML
 * prolog and a TABLES root. Failures are captured into the error outputs or rethrown to
 * HandleFault, depending on CaptureErrors.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel.Design;
using Microsoft.SharePoint.WorkflowActions;
using Nintex.Workflow;
using Nintex.Workflow.Activities;
using Nintex.Workflow.Activities.Adapters;
using Nintex.Workflow.Diagnostics;
using System.ServiceModel;

using ERPConnectServices.NintexWorkflowActions.Common;
using ERPConnectServices.NintexWorkflowActions.AppSettings;

using System.Collections;
using System.Data;
using Microsoft.SharePoint.Workflow;

namespace ERPConnectServices.NintexWorkflowActions
{
    public class ReadTableActivity : Nintex.Workflow.Activities.ProgressTrackingActivity
    {
		// Error handling properties
		public static DependencyProperty CaptureErrorsProperty = System.Workflow.ComponentModel.DependencyProperty.Register("CaptureErrors", typeof(bool), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		/// <summary>
		/// When true, any exception in Execute sets ErrorOccurredOutput and ErrorMessageOutput and
		/// closes the activity; a successful run writes neither output.
		/// </summary>
		[Browsable(false)]
		[Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.ErrorHandling.CaptureErrors", ConfigurationKey = Nintex.Workflow.Activities.Adapters.ErrorHandling.Key, LoadBehavior = PropertyLoadBehavior.OptionalPrimitive)]
		[DescriptionAttribute("Enable to capture errors which occur while this activity is running. When enabled, an error output parameter to hold the Exception message is made available after this activity is used.")]
		[CategoryAttribute("Error Handling")]
		[ValidationOption(ValidationOption.Optional)]
		public bool CaptureErrors
		{
			get { return ((bool)(base.GetValue(CaptureErrorsProperty))); }
			set { base.SetValue(CaptureErrorsProperty, value); }
		}

		/// <summary>
		/// Set to true only in Execute's catch block when CaptureErrors is on.
		/// </summary>
		public static DependencyProperty ErrorOccurredOutputProperty = System.Workflow.ComponentModel.DependencyProperty.Register("ErrorOccurredOutput", typeof(bool), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		[Browsable(false)]
		[Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.ErrorHandling.ErrorOccurredOutput", ConfigurationKey = Nintex.Workflow.Activities.Adapters.ErrorHandling.Key, LoadBehavior = PropertyLoadBehavior.OptionalNWWorkflowVariable, ValidationDelegate = "Configuration.ErrorHandling.ValidateErrorOccurredOutput")]
		[ValidationOption(ValidationOption.Optional)]
		public bool ErrorOccurredOutput
		{
			get { return ((bool)(base.GetValue(ErrorOccurredOutputProperty))); }
			set { base.SetValue(ErrorOccurredOutputProperty, value); }
		}

		/// <summary>
		/// Holds the caught exception's Message when CaptureErrors is on.
		/// </summary>
		public static DependencyProperty ErrorMessageOutputProperty = System.Workflow.ComponentModel.DependencyProperty.Register("ErrorMessageOutput", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		[Browsable(false)]
		[Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.ErrorHandling.ErrorMessageOutput", ConfigurationKey = Nintex.Workflow.Activities.Adapters.ErrorHandling.Key, LoadBehavior = PropertyLoadBehavior.OptionalNWWorkflowVariable, ValidationDelegate = "Configuration.ErrorHandling.ValidateErrorMessageOutput")]
		[ValidationOption(ValidationOption.Optional)]
		public string ErrorMessageOutput
		{
			get { return ((string)(base.GetValue(ErrorMessageOutputProperty))); }
			set { base.SetValue(ErrorMessageOutputProperty, value); }
		}

		/// <summary>
		/// Item key whose Id identifies the list item for the workflow context and fault logging;
		/// it must be set before Execute runs.
		/// </summary>
		public static DependencyProperty __ListItemProperty = DependencyProperty.Register("__ListItem", typeof(SPItemKey), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		[Browsable(false)]
		[ValidationOption(ValidationOption.Optional)]
		public SPItemKey __ListItem
		{
			get { return (SPItemKey)(GetValue(__ListItemProperty)); }
			set { SetValue(__ListItemProperty, value); }
		}

		/// <summary>
		/// Workflow context; Execute reads its Web for the activation check and passes it to the
		/// client factory and the context lookup.
		/// </summary>
		public static DependencyProperty __ContextProperty = DependencyProperty.Register("__Context", typeof(WorkflowContext), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		[Browsable(false)]
		[ValidationOption(ValidationOption.Optional)]
		public WorkflowContext __Context
		{
			get { return (WorkflowContext)(GetValue(__ContextProperty)); }
			set { SetValue(__ContextProperty, value); }
		}

		/// <summary>
		/// List id string, parsed with new Guid in Execute, so it must be in Guid format.
		/// </summary>
		public static DependencyProperty __ListIdProperty = DependencyProperty.Register("__ListId", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		[Browsable(false)]
		[ValidationOption(ValidationOption.Optional)]
		public string __ListId
		{
			get { return ((string)(GetValue(__ListIdProperty))); }
			set { SetValue(__ListIdProperty, value); }
		}

		/// <summary>
		/// Passed to the client factory as stored, without context data substitution.
		/// </summary>
		public static DependencyProperty ApplicationNameProperty = DependencyProperty.Register("ApplicationName", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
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
		/// Used both as the table queried and as the name attribute of the TABLE element in
		/// ResultOutput.
		/// </summary>
		public static DependencyProperty TableNameProperty = DependencyProperty.Register("TableName", typeof(System.String), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		[System.Workflow.ComponentModel.Compiler.ActivityValidationOptions(ActivityValidationOption.Required)]
		[System.ComponentModel.Editor(ActivityParameterFields.ExpandableTextEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NWWorkflowContextLookup("SAP HR Table Name")]
        [Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(ConfigurationKey = "Parameters", IsVariableCandidate=true, LoadBehavior = PropertyLoadBehavior.RequiredPrimitive)]
        [ValidationOption(ValidationOption.Optional)]
        public string TableName
		{
			get
			{
				return (string)base.GetValue(TableNameProperty);
			}
			set
			{
				base.SetValue(TableNameProperty, value);
			}
		}

		/// <summary>
		/// Reset to "" at the start of ExecuteClient, filled with the table XML, then wrapped in
		/// Execute when not empty.
		/// </summary>
		public static DependencyProperty ResultOutputProperty = DependencyProperty.Register("ResultOutput", typeof(System.String), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
		[System.ComponentModel.Editor(ActivityParameterFields.ExpandableTextEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Nintex.Workflow.Activities.Adapters.ActivityParameterProperty(SearchPath = "Configuration.Parameters.Result.Variable", ConfigurationKey = "Parameters", LoadBehavior = PropertyLoadBehavior.OptionalNWWorkflowVariable)]
		[ValidationOption(ValidationOption.Optional)]
		public string ResultOutput
		{
			get { return (string)base.GetValue(ResultOutputProperty); }
			set { base.SetValue(ResultOutputProperty, value); }
		}

		/// <summary>
		/// Semicolon-separated NAME=FLAG pairs; only parts with exactly one '=' count, and only
		/// flag "X" selects a field, so "A=X;B=;C=X" reads fields A and C.
		/// </summary>
		public static DependencyProperty SignatureProperty = DependencyProperty.Register("Signature", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
        [NWWorkflowContextLookup("SAP Table Signature", SAPLookupType.Signature)]
        [System.Workflow.ComponentModel.Compiler.ActivityValidationOptions(ActivityValidationOption.Required)]
        [ValidationOption(ValidationOption.Optional)]
        public string Signature
		{
			get { return ((string)(base.GetValue(SignatureProperty))); }
			set { base.SetValue(SignatureProperty, value); }
		}

        /// <summary>
        /// Optional filter; Execute replaces the stored value with its context-substituted form
        /// before ExecuteClient reads it, and an empty string adds no filter.
        /// </summary>
        public static DependencyProperty WhereClauseProperty = DependencyProperty.Register("WhereClause", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
        [System.ComponentModel.Editor(ActivityParameterFields.ExpandableTextEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NWWorkflowContextLookup("SAP Table WHERE Clause")]
        [ValidationOption(ValidationOption.Optional)]
        public string WhereClause
        {
            get { return ((string)(base.GetValue(WhereClauseProperty))); }
            set { base.SetValue(WhereClauseProperty, value); }
        }

        /// <summary>
        /// The exact value "X" switches the query to a fixed custom function name; any other value
        /// keeps the default.
        /// </summary>
        public static DependencyProperty CustomFunctionProperty = DependencyProperty.Register("CustomFunction", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
	    [NWWorkflowContextLookup("SAP Table Custom Function", SAPLookupType.CustomFunction)]
        [ValidationOption(ValidationOption.Optional)]
        public string CustomFunction
        {
            get { return ((string)(base.GetValue(CustomFunctionProperty))); }
            set { base.SetValue(CustomFunctionProperty, value); }
        }

        /// <summary>
        /// Maximum rows kept as text; blank or whitespace means no limit, a non-numeric value
        /// throws in Convert.ToInt32, and zero or negative values set no limit.
        /// </summary>
        public static DependencyProperty MaxRowsProperty = DependencyProperty.Register("MaxRows", typeof(string), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
        [System.ComponentModel.Editor(ActivityParameterFields.ExpandableTextEditor, typeof(System.Drawing.Design.UITypeEditor))]
        [NWWorkflowContextLookup("SAP Table Number of Rows Maximum")]
        [ValidationOption(ValidationOption.Optional)]
        public string MaxRows
        {
            get { return ((string)(base.GetValue(MaxRowsProperty))); }
            set { base.SetValue(MaxRowsProperty, value); }
        }

		/// <summary>
		/// Activity execution
		/// </summary>
		/// <param name="executionContext"></param>
		/// <returns></returns>
		protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
		{
		    // Everything, including client creation and impersonation, is inside the try, so
		    // CaptureErrors covers failures at any step.
		    try
			{
				ActivityActivationReference.IsAllowed(this, this.__Context.Web);

				NWWorkflowContext context;

				// The list id string becomes a Guid here, and the item id comes from the bound
				// key.
				context = NWWorkflowContext.GetContext(this.__Context, new Guid(this.__ListId), this.__ListItem.Id, this.WorkflowInstanceId, this);

				// Prepare for tracking manager support
				this.LogProgressStart(context);

				string activityName = context.AddContextDataToString(this.Name);
				// Overwrites the property itself, so ExecuteClient reads the substituted clause.
				WhereClause = context.AddContextDataToString(WhereClause);

                // The using disposes the client when the block exits, including when an exception
                // is thrown.
                using (ERPConnectServiceClient client = ERPConnectClientHelper.GetERPConnectServiceClient(ApplicationName, this.__Context))
                {
                    
                    {

                        // The client reports which SSO mode it is set to, and that choice decides
                        // whose identity runs the query.
                        var ssoType = client.GetSettingSSOType();
                        LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Verbose, "Nintex Worflow - ssoType: {0}", ssoType);
                        // The comparisons are exact and case-sensitive; any other value runs the
                        // query under the current process identity.
                        if (ssoType == "TicketUrl" || ssoType=="SNC" || ssoType=="SecureStore")
                        {
                            // The nested usings end the impersonation and release the initiator
                            // identity as soon as ExecuteClient returns or throws.
                            using (var identity = UserContextHelper.GetInitiatorWindowsIdentity(context))
                            {
                                using (identity.Impersonate())
                                {
                                    ExecuteClient(client);
                                }
                            }
                        }
                        else
                        {
                            ExecuteClient(client);
                        }

                        // An empty result (for example when the table XML was only
                        // "<DocumentElement />", which ExecuteClient removes) stays empty;
                        // otherwise "<TABLE name=\"T\">…</TABLE>" becomes the prolog followed by
                        // "<TABLES><TABLE name=\"T\">…</TABLE></TABLES>".
                        if (!ResultOutput.Equals(""))
                        {
                            ResultOutput = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\" ?>" + "<TABLES>" + ResultOutput + "</TABLES>";
                        }

                        // Progress is ended only on success; a captured failure closes the
                        // activity without calling LogProgressEnd.
                        this.LogProgressEnd(context, executionContext);
                        return ActivityExecutionStatus.Closed;
                    }
                }
			}
			catch (Exception ex)
			{
				// With CaptureErrors the activity closes normally so the workflow can branch on
				// the error variables; otherwise the rethrow leads to HandleFault.
				if (this.CaptureErrors) // Error handling
				{
					this.ErrorOccurredOutput = true;
					this.ErrorMessageOutput = ex.Message;
					return ActivityExecutionStatus.Closed;
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Capture exceptions and throw a Fault
		/// </summary>
		/// <param name="executionContext"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		protected override ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
		{
			// Logs the failure with the fixed text "Error reading SAP table" and the item, list
			// and context, then leaves fault processing to the base class.
			ActivityErrorHandler.HandleFault(executionContext, exception, this.WorkflowInstanceId, "Error reading SAP table", this.__ListItem.Id, this.__ListId, this.__Context);
			return base.HandleFault(executionContext, exception);
		}

        /// <summary>
        /// Builds the query settings from the activity properties, runs the table query on the
        /// given client and writes the table XML into ResultOutput; it runs under whatever identity
        /// Execute has set.
        /// </summary>
        private void ExecuteClient(ERPConnectServiceClient client)
        {
          
            // Field name to flag; Hashtable.Add throws on a repeated field name such as "A=X;A=X",
            // which Execute then handles as a failure.
            Hashtable fieldsToRead = new Hashtable();
            // Signature must be non-null; an empty or trailing part such as "" or "A" is skipped
            // by the length check below.
            string[] signatureParts = Signature.Split(";".ToCharArray());
            foreach(var signaturePart in signatureParts)
            {
                // A part like "A=B=X" splits into three pieces and is ignored.
                var split = signaturePart.Split("=".ToCharArray());
                if (split.Length==2)
                {
                    fieldsToRead.Add(split[0], split[1]);
                }
            }
            // Zero means no row limit is passed on.
            int rowCount = 0;
            if (!MaxRows.Trim().Equals(""))
            {
                rowCount = System.Convert.ToInt32(MaxRows);
            }

            ExecuteTableQuerySettings settings = new ExecuteTableQuerySettings();
            // Only a positive count sets RowCount, so "0" or "-5" leaves the query unlimited.
            if (rowCount > 0)
            {
                settings.RowCount = rowCount;
            }
            // CustomFunction and WhereClause must be non-null here, since Equals is called on
            // them.
            if (CustomFunction.Equals("X"))
            {
                settings.CustomFunction = "Z_XTRACT_IS_TABLE";
            }
            if (!WhereClause.Equals(""))
            {
                settings.WhereClause = WhereClause;
            }

            // set fields to read
            foreach (System.Collections.DictionaryEntry fieldToRead in fieldsToRead)
            {
                // Fields flagged with anything other than "X" are left out of the field list.
                if (((string)fieldToRead.Value).Equals("X"))
                {
                    settings.Fields.Add((string)fieldToRead.Key);
                }
            }

            // Returns a table with a WriteXml method, which turns the rows into XML below.
            var dtTable = client.ExecuteTableQuery(TableName, settings);

            // Starts from an empty string so each run builds its output afresh before appending.
            this.ResultOutput = "";
         
          
                    using (System.IO.StringWriter writer = new System.IO.StringWriter())
                    {
                        dtTable.WriteXml(writer);
                        // Renames the DocumentElement root to a TABLE element carrying the table
                        // name, and removes an empty self-closing root entirely, which leaves
                        // ResultOutput as "".
                        ResultOutput += writer.ToString().Replace("<DocumentElement>", "<TABLE name=\"" + TableName + "\">").Replace("</DocumentElement>", "</TABLE>").Replace("<DocumentElement />", "");
                    }
                
            
        }
        
	}
}
