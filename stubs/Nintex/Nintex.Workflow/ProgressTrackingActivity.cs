// Stand-in for the base of Nintex's actions: it reports an action's start and end to the workflow's
// progress log (here System.Diagnostics.Trace) and, at the end, hands the values the action put
// into its MultiOutput table (variable name -> value) to the workflow's variables.
using System.Collections;
using System.Diagnostics;
using System.Workflow.ComponentModel;

namespace Nintex.Workflow.Activities
{
    public class ProgressTrackingActivity : Activity
    {
        protected void LogProgressStart(NWWorkflowContext context)
        {
            Trace.WriteLine("Nintex Workflow: action '" + Name + "' started.");
        }

        protected void LogProgressEnd(NWWorkflowContext context, ActivityExecutionContext executionContext)
        {
            var multiOutput = GetType().GetProperty("MultiOutput");
            var values = multiOutput == null ? null : multiOutput.GetValue(this, null) as Hashtable;
            if (values != null)
            {
                Activity workflow = WorkflowVariables.Root(this);
                foreach (DictionaryEntry value in values)
                    WorkflowVariables.Set(workflow, (string)value.Key, value.Value);
            }
            Trace.WriteLine("Nintex Workflow: action '" + Name + "' completed.");
        }
    }
}

namespace Nintex.Workflow.Diagnostics
{
    using System;
    using Microsoft.SharePoint.WorkflowActions;

    public static class ActivityErrorHandler
    {
        /// <summary>
        /// Writes an action's failure with its workflow, item and list to the workflow's log.
        /// </summary>
        public static void HandleFault(ActivityExecutionContext executionContext, Exception exception, Guid workflowInstanceId, string message, int itemId, string listId, WorkflowContext context)
        {
            Trace.TraceError("Nintex Workflow: {0} (workflow {1}, list {2}, item {3}): {4}", message, workflowInstanceId, listId, itemId, exception.Message);
        }
    }
}
