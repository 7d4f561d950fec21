/*
 * Exposes each registered dependency property of ExecuteXQLActivity as a CLR property whose getter
 * and setter go through GetValue and SetValue. Values assigned or bound by the adapter at publish
 * time are therefore what the activity reads. Attributes shape the designer and the Nintex run-now
 * form. The three underscore-prefixed properties are hidden and not serialized, ApplicationName
 * and XQLQuery are marked required, and the error properties accept writes only.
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
using Nintex.Workflow;
using Nintex.Workflow.Activities;


namespace ERPConnectServices.NintexWorkflowActions
{
    public sealed partial class ExecuteXQLActivity : Activity
    {
        #region Properties

        /// <summary>
        /// Hidden from the property grid and not serialized by the designer, because
        /// AddActivityToWorkflow binds it to the parent workflow's __context member instead.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkflowContext __Context
        {
            // The cast assumes the stored value is a WorkflowContext or null, matching the type
            // given at registration.
            get { return ((WorkflowContext)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.__ContextProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.__ContextProperty, value); }
        }

        /// <summary>
        /// Bound to the parent workflow's __list member rather than set from configuration.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String __ListId
        {
            get { return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.__ListIdProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.__ListIdProperty, value); }
        }

        /// <summary>
        /// Bound to the parent workflow's __item member and held as an Int32 to match its
        /// registration.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 __ListItem
        {
            get { return ((Int32)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.__ListItemProperty))); }
            set { base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.__ListItemProperty, value); }
        }

        /// <summary>
        /// Marked required for validation, though an empty name still resolves to the default
        /// service application in the client helper.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ValidationOption(ValidationOption.Required)]
        public String ApplicationName
        {
            get
            {
                return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ApplicationNameProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ApplicationNameProperty, value);
            }
        }

        /// <summary>
        /// Assigned together with ErrorOccurredOutput and ErrorMessageOutput by
        /// ErrorHandling.AssignTo in the adapter, and read back by ErrorHandling.BuildFrom.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NwRunNowConfiguration(Required = 0)]
        public bool CaptureErrors
        {
            get
            {
                return ((bool)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.CaptureErrorsProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.CaptureErrorsProperty, value);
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
                return ((string)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ErrorMessageOutputProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ErrorMessageOutputProperty, value);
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
                return ((bool)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ErrorOccurredOutputProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ErrorOccurredOutputProperty, value);
            }
        }

        /// <summary>
        /// Filled by MultiOutputUtil.EnableActivity after the activity joins the workflow, and read
        /// back by SetMultiOutputInfoInConfig in GetConfig.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NwRunNowConfiguration(Required = 9, InputAllowed = AccessTypes.None, Supported = false, OutputAllowed = AccessTypes.Write)]
        public Nintex.Workflow.Activities.Adapters.MultiOutputInfo MultiOutputInfo
        {
            get
            {
                return ((Nintex.Workflow.Activities.Adapters.MultiOutputInfo)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.MultiOutputInfoProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.MultiOutputInfoProperty, value);
            }
        }

        /// <summary>
        /// Optional for validation, unlike ApplicationName and XQLQuery; the adapter binds the
        /// configured Output variable here.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ValidationOption(ValidationOption.Optional)]
        public String ResultOutput
        {
            get
            {
                return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ResultOutputProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.ResultOutputProperty, value);
            }
        }

        /// <summary>
        /// Required, and shown as a multi-line field in the run-now form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [ValidationOption(ValidationOption.Required)]
        [NwRunNowConfiguration(Multiline = true)]
        public String XQLQuery
        {
            get
            {
                return ((String)(base.GetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.XQLQueryProperty)));
            }
            set
            {
                base.SetValue(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity.XQLQueryProperty, value);
            }
        }
#endregion
    }
}
