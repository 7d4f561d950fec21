/*
 * Marks one insertion point in a composite activity's flow. It draws a fixed-size piece of the
 * green flow line with a small circle in its middle, which turns orange while a palette item is
 * dragged over it. A drop carrying "ActivityType" data looks up the named activity class, calls
 * its static CreateModel with the enclosing DesignerDialog, and hands the model to AddActivity.
 * AddActivity builds the visual from the model's ActivityVisualElementAttribute, inserts it into
 * the parent composite at this point and selects it. The context menu sends Paste with this point
 * as parameter.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WebServiceDesigner.Activities;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// A place in the flow of a composite activity, before, between or after its activities. It
    /// draws the flow line, takes an activity dragged from the designer's palette (the activity
    /// type's CreateModel builds its model) and pastes a copied activity (context menu).
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.ConnectionPoint")]
    internal class ConnectionPoint : FrameworkElement
    {
        /// <summary>
        /// Set by the drag handlers and read by OnRender to colour the circle.
        /// </summary>
        private bool _isDragOver;

        public ConnectionPoint()
        {
            AllowDrop = true;
            ContextMenu = new ContextMenu();
            // Passing the point itself as parameter tells the paste handler where to insert.
            ContextMenu.Items.Add(new MenuItem { Header = "Paste", Command = ApplicationCommands.Paste, CommandParameter = this, CommandTarget = this });
        }

        /// <summary>
        /// Adds an activity for the model at this point and selects it.
        /// </summary>
        public Activity AddActivity(ActivityInfo model)
        {
            // The visual parent must be the CompositeActivity; any other parent makes this cast
            // throw.
            var composite = (CompositeActivity)VisualTreeHelper.GetParent(this);
            if (model is StopActivityInfo && !CanAddStopActivity(composite))
            {
                MessageBoxHelper.Show("A stop activity cannot be added here.");
                return null;
            }

            // First throws if the model type has no such attribute. The visual type must have a
            // constructor that takes the model.
            var visualAttribute = model.GetType().GetCustomAttributes(true).OfType<ActivityVisualElementAttribute>().First();
            var activity = (Activity)Activator.CreateInstance(visualAttribute.VisualElementType, model);
            // The activity is inserted before it is filled from the model and selected.
            composite.AddActivity(this, activity);
            activity.UpdateVisualsFromModel(model);
            activity.IsSelected = true;
            return activity;
        }

        /// <summary>
        /// A composite takes one stop activity, and only where the branching activity around it
        /// allows one.
        /// </summary>
        private static bool CanAddStopActivity(CompositeActivity composite)
        {
            // A stop activity is refused when the composite already holds one, or when the nearest
            // enclosing IStopActivityHandling says no. With no such ancestor, the first check
            // alone decides.
            var stopActivityHandling = composite.GetParent<IStopActivityHandling>();
            return !composite.ContainsSubActivityOfType<StopActivity>()
                && (stopActivityHandling == null || stopActivityHandling.CanAddStopActivity());
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // The size ignores availableSize: one horizontal space wide and two vertical spaces
            // high.
            return new Size(DrawingSurfaceSettings.HorizontalSpace, DrawingSurfaceSettings.VerticalSpace * 2);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double center = ActualWidth / 2;
            // The transparent fill makes the whole area hit-testable, so drops and right clicks
            // work anywhere on it, not only on the thin line.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            drawingContext.DrawLine(new Pen(Brushes.Green, 2), new Point(center, 0), new Point(center, ActualHeight));
            drawingContext.DrawEllipse(_isDragOver ? Brushes.Orange : Brushes.White, new Pen(Brushes.Green, 1),
                new Point(center, ActualHeight / 2), 5, 5);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Only data in the "ActivityType" format shows the Move effect and the highlight;
            // anything else gets None.
            SetDragOver(e, e.Data.GetDataPresent("ActivityType"));
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            SetDragOver(e, e.Data.GetDataPresent("ActivityType"));
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            SetDragOver(e, false);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            SetDragOver(e, false);
            var activityTypeName = e.Data.GetData("ActivityType") as string;
            if (activityTypeName == null)
            {
                return;
            }

            this.Execute(() =>
            {
                // The name is resolved inside Activity's own assembly and namespace, and the
                // throwOnError flag set to true makes an unknown name throw instead of returning
                // null.
                Type activityType = typeof(Activity).Assembly.GetType(typeof(Activity).Namespace + "." + activityTypeName, true);
                // CreateModel is found by name and called as a static method. A null model adds
                // nothing.
                var model = (ActivityInfo)activityType.GetMethod("CreateModel").Invoke(null, new object[] { this.GetParent<DesignerDialog>() });
                if (model != null)
                {
                    Activity activity = AddActivity(model);
                    if (activity != null)
                    {
                        // RaiseAddedEvent runs only when AddActivity actually inserted an
                        // activity, not when a stop activity was refused.
                        activity.RaiseAddedEvent();
                    }
                }
            });
        }

        private void SetDragOver(DragEventArgs e, bool isDragOver)
        {
            e.Effects = isDragOver ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
            _isDragOver = isDragOver;
            InvalidateVisual();
        }
    }
}
