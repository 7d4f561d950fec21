// Stand-in for WF3's workflow runtime: it runs a workflow's root activity at once, on the calling
// thread, and reports how the instance ended through its events.
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime
{
    public sealed class WorkflowRuntime
    {
        public event EventHandler<WorkflowEventArgs> WorkflowCompleted;

        public event EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;

        public WorkflowInstance CreateWorkflow(Activity workflow)
        {
            return new WorkflowInstance(this, workflow);
        }

        internal void Run(WorkflowInstance instance)
        {
            try
            {
                instance.Workflow.Execute(new ActivityExecutionContext(instance.Workflow));
            }
            catch (Exception exception)
            {
                if (WorkflowTerminated != null)
                    WorkflowTerminated(this, new WorkflowTerminatedEventArgs(instance, exception));
                return;
            }
            if (WorkflowCompleted != null)
                WorkflowCompleted(this, new WorkflowEventArgs(instance));
        }
    }

    public sealed class WorkflowInstance
    {
        private readonly WorkflowRuntime _runtime;

        internal WorkflowInstance(WorkflowRuntime runtime, Activity workflow)
        {
            _runtime = runtime;
            Workflow = workflow;
            InstanceId = Guid.NewGuid();
            workflow.InstanceId = InstanceId;
        }

        public Guid InstanceId { get; private set; }

        internal Activity Workflow { get; private set; }

        public Activity GetWorkflowDefinition()
        {
            return Workflow;
        }

        public void Start()
        {
            _runtime.Run(this);
        }
    }

    public class WorkflowEventArgs : EventArgs
    {
        internal WorkflowEventArgs(WorkflowInstance instance)
        {
            WorkflowInstance = instance;
        }

        public WorkflowInstance WorkflowInstance { get; private set; }
    }

    public sealed class WorkflowTerminatedEventArgs : WorkflowEventArgs
    {
        internal WorkflowTerminatedEventArgs(WorkflowInstance instance, Exception exception)
            : base(instance)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
