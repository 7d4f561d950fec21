/*
 * Registers the dependency properties behind ReadTableActivity's properties so the workflow
 * runtime can store and bind them. Each registered name must match the wrapper property in the
 * Properties part. For the configurable ones, it must also match the parameter key used in
 * ReadTableAdapter.
 */
using System;

using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using System.Workflow.Activities;

namespace ERPConnectServices.NintexWorkflowActions
{
    public sealed partial class ReadTableActivity
    {
        // Properties
        public static DependencyProperty __ContextProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__Context", typeof(Microsoft.SharePoint.WorkflowActions.WorkflowContext), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
        /// <summary>
        /// __ListId and __ListItem are filled through bindings to the parent workflow's __list and
        /// __item members, not from the action configuration.
        /// </summary>
        public static DependencyProperty __ListIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListId", typeof(System.String), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
        public static DependencyProperty __ListItemProperty = System.Workflow.ComponentModel.DependencyProperty.Register("__ListItem", typeof(System.Int32), typeof(ERPConnectServices.NintexWorkflowActions.ReadTableActivity));
        public static DependencyProperty ApplicationNameProperty = DependencyProperty.Register("ApplicationName", typeof(System.String), typeof(ReadTableActivity));
        public static DependencyProperty CaptureErrorsProperty = DependencyProperty.Register("CaptureErrors", typeof(bool), typeof(ReadTableActivity));
        public static DependencyProperty ErrorMessageOutputProperty = DependencyProperty.Register("ErrorMessageOutput", typeof(string), typeof(ReadTableActivity));
        public static DependencyProperty ErrorOccurredOutputProperty = DependencyProperty.Register("ErrorOccurredOutput", typeof(bool), typeof(ReadTableActivity));
        /// <summary>
        /// Receives the read result through the workflow variable chosen in the ResultOutput
        /// parameter.
        /// </summary>
        public static DependencyProperty ResultOutputProperty = DependencyProperty.Register("ResultOutput", typeof(string), typeof(ReadTableActivity));
        /// <summary>
        /// Signature, WhereClause and CustomFunction are registered as strings and are empty in the
        /// default configuration.
        /// </summary>
        public static DependencyProperty SignatureProperty = DependencyProperty.Register("Signature", typeof(System.String), typeof(ReadTableActivity));
        public static DependencyProperty TableNameProperty = DependencyProperty.Register("TableName", typeof(System.String), typeof(ReadTableActivity));
        public static DependencyProperty WhereClauseProperty = DependencyProperty.Register("WhereClause", typeof(string), typeof(ReadTableActivity));
        public static DependencyProperty CustomFunctionProperty = DependencyProperty.Register("CustomFunction", typeof(string), typeof(ReadTableActivity));
        /// <summary>
        /// MaxRows is registered as a string, so a row limit is stored as text exactly as
        /// configured, with no numeric check at this level.
        /// </summary>
        public static DependencyProperty MaxRowsProperty = DependencyProperty.Register("MaxRows", typeof(string), typeof(ReadTableActivity));
    }
}
