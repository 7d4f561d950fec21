/*
 * Wraps each registered dependency property of ReadTableActivity in a CLR property that reads and
 * writes through GetValue and SetValue, so values assigned or bound by ReadTableAdapter are the
 * ones the activity sees. The three underscore-prefixed properties are hidden from the designer
 * and filled by bindings. TableName, ApplicationName and ResultOutput carry the required
 * validation option, Signature carries the optional one, and WhereClause, CustomFunction and
 * MaxRows carry none. The error properties are write-only outputs in the run-now form.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WorkflowActions;
using Nintex.Workflow.ServerControls;

namespace ERPConnectServices.NintexWorkflowActions
{
    public sealed partial class ReadTableActivity : Activity
    {
        #region Properties

        /// <summary>
        /// Hidden and not serialized by the designer, since AddActivityToWorkflow binds it to the
        /// parent workflow's __context member.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkflowContext __Context
        {
            get { return ((WorkflowContext)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.__ContextProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.__ContextProperty, value); }
        }

        /// <summary>
        /// Bound to the parent workflow's __list member rather than set from configuration.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String __ListId
        {
            get { return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.__ListIdProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.__ListIdProperty, value); }
        }

        /// <summary>
        /// Bound to the parent workflow's __item member and typed Int32 to match its registration.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 __ListItem
        {
            get { return ((Int32)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.__ListItemProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.__ListItemProperty, value); }
        }

        /// <summary>
        /// Marked required, though the adapter's ValidateConfig checks only TableName, and an empty
        /// name resolves to the default service application in the client helper.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ValidationOption(ValidationOption.Required)]
        public String ApplicationName
        {
            get
            {
                return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ApplicationNameProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ApplicationNameProperty, value);
            }
        }

        /// <summary>
        /// Assigned together with the two error outputs by ErrorHandling.AssignTo and read back by
        /// ErrorHandling.BuildFrom in the adapter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NwRunNowConfiguration(Required = 0)]
        public bool CaptureErrors
        {
            get
            {
                return ((bool)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.CaptureErrorsProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.CaptureErrorsProperty, value);
            }
        }

        /// <summary>
        /// Marked for run-now as output only: no input allowed, write access, not supported.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NwRunNowConfiguration(Required = 9, InputAllowed = AccessTypes.None, Supported = false, OutputAllowed = AccessTypes.Write)]
        public string ErrorMessageOutput
        {
            get
            {
                return ((string)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ErrorMessageOutputProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ErrorMessageOutputProperty, value);
            }
        }

        /// <summary>
        /// Carries the same run-now restrictions as ErrorMessageOutput; the two are bound as a pair
        /// with CaptureErrors.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NwRunNowConfiguration(Required = 9, InputAllowed = AccessTypes.None, Supported = false, OutputAllowed = AccessTypes.Write)]
        public bool ErrorOccurredOutput
        {
            get
            {
                return ((bool)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ErrorOccurredOutputProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ErrorOccurredOutputProperty, value);
            }
        }

        /// <summary>
        /// Required here, whereas the matching property of ExecuteXQLActivity is optional; the
        /// adapter binds the configured result variable to it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ValidationOption(ValidationOption.Required)]
        public String ResultOutput
        {
            get
            {
                return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ResultOutputProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.ResultOutputProperty, value);
            }
        }

        /// <summary>
        /// The only property the adapter's ValidateConfig checks, and the one named in the action
        /// summary.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ValidationOption(ValidationOption.Required)]
        public String TableName
        {
            get
            {
                return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.TableNameProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.TableNameProperty, value);
            }
        }

        /// <summary>
        /// Optional for validation and empty in the default configuration.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ValidationOption(ValidationOption.Optional)]
        public System.String Signature
        {
            get
            {
                return ((System.String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.SignatureProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.SignatureProperty, value);
            }
        }

        /// <summary>
        /// Carries no validation attribute; the default configuration leaves it as empty text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string WhereClause
        {
            get { return ((string)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.WhereClauseProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.WhereClauseProperty, value); }
        }


        /// <summary>
        /// Shown as a multi-line box of 15 rows by 50 columns in the run-now form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NwRunNowConfiguration(Multiline = true, Rows = 15, Columns = 50)]
        public string CustomFunction
        {
            get { return ((string)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.CustomFunctionProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.CustomFunctionProperty, value); }
        }

        /// <summary>
        /// Held as text rather than a number, so whatever is entered in the configuration is stored
        /// unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string MaxRows
        {
            get { return ((string)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.MaxRowsProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ReadTableActivity.MaxRowsProperty, value); }
        }      
#endregion
    }
}
