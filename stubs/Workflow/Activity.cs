// Stand-in for WF3's activities: named activities in a tree, run by the runtime (see
// WorkflowRuntime.cs) through Execute, with HandleFault when Execute throws.
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Workflow.ComponentModel
{
    public enum ActivityExecutionStatus
    {
        Closed
    }

    public sealed class ActivityExecutionContext
    {
        internal ActivityExecutionContext()
        {
        }
    }

    public class Activity : DependencyObject
    {
        public Activity()
        {
            Name = GetType().Name;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public CompositeActivity Parent { get; internal set; }

        /// <summary>
        /// The id of the running workflow instance this activity belongs to.
        /// </summary>
        public Guid WorkflowInstanceId
        {
            get
            {
                Activity root = this;
                while (root.Parent != null)
                    root = root.Parent;
                return root.InstanceId;
            }
        }

        internal Guid InstanceId { get; set; }

        internal virtual Activity GetActivityByName(string name)
        {
            return null;
        }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        protected internal virtual ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
        {
            return ActivityExecutionStatus.Closed;
        }
    }

    public class CompositeActivity : Activity
    {
        public CompositeActivity()
        {
            Activities = new ActivityCollection(this);
        }

        public ActivityCollection Activities { get; private set; }

        internal override Activity GetActivityByName(string name)
        {
            foreach (Activity child in Activities)
            {
                Activity found = child.Name == name ? child : child.GetActivityByName(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Runs the child activities one after the other.
        /// </summary>
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // This stub runs each child synchronously by calling its Execute directly, passing a
            // fresh context, and rethrows after HandleFault, so a failing child stops the rest;
            // the WF3 runtime instead schedules children through
            // ActivityExecutionContext.ExecuteActivity and handles faults itself.
            foreach (Activity child in Activities.ToList())
            {
                var childContext = new ActivityExecutionContext();
                try
                {
                    child.Execute(childContext);
                }
                catch (Exception exception)
                {
                    child.HandleFault(childContext, exception);
                    throw;
                }
            }
            return ActivityExecutionStatus.Closed;
        }
    }

    public sealed class ActivityCollection : Collection<Activity>
    {
        private readonly CompositeActivity _owner;

        internal ActivityCollection(CompositeActivity owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Activity item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }
}
