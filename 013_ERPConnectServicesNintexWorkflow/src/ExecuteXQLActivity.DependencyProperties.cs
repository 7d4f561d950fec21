/*
 * Registers the dependency properties behind each ExecuteXQLActivity property so the workflow
 * runtime can store and bind their values. Each registered name must equal the wrapper property
 * name in the Properties part. The adapter refers to these fields when it assigns configuration at
 * publish time and reads it back.
 */
using System;

using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using System.Workflow.Activities;

using System.Security.Principal;

namespace ERPConnectServices.NintexWorkflowActions
{
    public sealed partial class ExecuteXQLActivity
    {
        // Properties
        public static DependencyProperty __ContextProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__Context", typeof(Microsoft.SharePoint.WorkflowActions.WorkflowContext), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        /// <summary>
        /// __ListId and __ListItem are bound by the adapter to the parent workflow's __list and
        /// __item members, with the item held as an Int32.
        /// </summary>
        public static DependencyProperty __ListIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListId", typeof(System.String), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        public static DependencyProperty __ListItemProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListItem", typeof(System.Int32), typeof(ERPConnectServices.NintexWorkflowActions.ExecuteXQLActivity));
        /// <summary>
        /// ApplicationName may be empty, which the client helper treats as the default service
        /// application.
        /// </summary>
        public static DependencyProperty ApplicationNameProperty = DependencyProperty.Register("ApplicationName", typeof(System.String), typeof(ExecuteXQLActivity));
        public static DependencyProperty CaptureErrorsProperty = DependencyProperty.Register("CaptureErrors", typeof(bool), typeof(ExecuteXQLActivity));
        public static DependencyProperty ErrorMessageOutputProperty = DependencyProperty.Register("ErrorMessageOutput", typeof(string), typeof(ExecuteXQLActivity));
        public static DependencyProperty ErrorOccurredOutputProperty = DependencyProperty.Register("ErrorOccurredOutput", typeof(bool), typeof(ExecuteXQLActivity));
        /// <summary>
        /// Holds the multi-output settings that MultiOutputUtil attaches at publish time and reads
        /// back when the configuration is rebuilt.
        /// </summary>
        public static DependencyProperty MultiOutputInfoProperty = DependencyProperty.Register("MultiOutputInfo", typeof(Nintex.Workflow.Activities.Adapters.MultiOutputInfo), typeof(ExecuteXQLActivity));
        /// <summary>
        /// Receives the query result string; the adapter links its Output parameter to this
        /// property.
        /// </summary>
        public static DependencyProperty ResultOutputProperty = DependencyProperty.Register("ResultOutput", typeof(string), typeof(ExecuteXQLActivity));
        public static DependencyProperty XQLQueryProperty = DependencyProperty.Register("XQLQuery", typeof(string), typeof(ExecuteXQLActivity));
    }
}
