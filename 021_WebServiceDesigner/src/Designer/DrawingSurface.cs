using System.Diagnostics;
using WebServiceDesigner.Activities;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// The flow of one web service operation on the drawing surface: its start point, the
    /// composite activity that holds the operation's activities, and its termination point,
    /// stacked from top to bottom.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.DrawingSurface")]
    internal class DrawingSurface : DrawingSurfaceLayoutElement
    {
        private CompositeActivity _activities;

        /// <summary>
        /// Returns null while the operation has no activity.
        /// </summary>
        public Activity GetFirstActivity()
        {
            return _activities == null ? null : _activities.GetFirstActivity();
        }

        /// <summary>
        /// Builds the flow anew from the operation's activities.
        /// </summary>
        public void UpdateVisualsFromModel(WebServiceOperationInfo operation)
        {
            if (_activities != null)
            {
                RemoveLogicalChild(_activities);
            }
            Children.Clear();

            _activities = new CompositeActivity(operation.Activities);
            Children.Add(new StartPoint(operation));
            Children.Add(_activities);
            Children.Add(new TerminationPoint());
            AddLogicalChild(_activities);

            _activities.UpdateVisualsFromModel(operation.Activities);
            InvalidateMeasure();
        }
    }
}
