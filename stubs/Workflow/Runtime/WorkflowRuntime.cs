// Stand-in for WF3's workflow runtime: it runs a workflow's root activity at once, on the calling
// thread, and reports how the instance ended through its events.
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime
{
    public sealed class WorkflowRuntime
    {
        public event EventHandler<WorkflowEventArgs> WorkflowCompleted;

        public event EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;

        /// <summary>
        /// Takes an activity tree that is already built. WF3's CreateWorkflow takes the workflow's
        /// type or markup and builds the instance itself.
        /// </summary>
        public WorkflowInstance CreateWorkflow(Activity workflow)
        {
            return new WorkflowInstance(this, workflow);
        }

        internal void Run(WorkflowInstance instance)
        {
            try
            {
                instance.Workflow.Execute(new ActivityExecutionContext());
            }
            catch (Exception exception)
            {
                if (WorkflowTerminated != null)
                    WorkflowTerminated(this, new WorkflowTerminatedEventArgs(exception));
                return;
            }
            if (WorkflowCompleted != null)
                WorkflowCompleted(this, new WorkflowEventArgs());
        }
    }

    public sealed class WorkflowInstance
    {
        private readonly WorkflowRuntime _runtime;

        internal WorkflowInstance(WorkflowRuntime runtime, Activity workflow)
        {
            _runtime = runtime;
            Workflow = workflow;
            workflow.InstanceId = Guid.NewGuid();
        }

        internal Activity Workflow { get; private set; }

        public void Start()
        {
            _runtime.Run(this);
        }
    }

    public class WorkflowEventArgs : EventArgs
    {
        internal WorkflowEventArgs()
        {
        }
    }

    public sealed class WorkflowTerminatedEventArgs : WorkflowEventArgs
    {
        internal WorkflowTerminatedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
