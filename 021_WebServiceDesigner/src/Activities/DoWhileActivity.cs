/*
 * Shows a loop activity on the designer canvas as a panel. Its activity box sits centered at the
 * top. When the activity is expanded and activated, a single loop branch is laid out below the
 * box, framed by a rounded border and joined to the box and to the panel's bottom edge by green
 * lines. A dashed rectangle wraps everything while the activity is selected. MeasureOverride and
 * ArrangeOverride size and place these children, and the collapse handler takes the same elements
 * out of Children and puts them back. Adding the activity or double-clicking its box opens an edit
 * dialog; if the dialog is accepted, its result replaces the model, then the branch is rewired and
 * the box text refreshed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Designer;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Activities {
    internal class DoWhileActivity : BranchingActivity<DoWhileActivityInfo> {
        #region Fields
        
        /// <summary>
        /// Dashed outline drawn around the whole activity only while it is selected; otherwise it
        /// is arranged at zero size.
        /// </summary>
        private Rectangle _selectionRubberband;
        private Border _branchLoopBorder;
        private Path _branchLoopPath;
        /// <summary>
        /// View of the model's BranchLoop, and the only branch this activity lays out.
        /// </summary>
        private ForEachBranchActivity _branchLoop;
        
        #endregion

        #region Constructors
        
        public DoWhileActivity(DoWhileActivityInfo model)
            : base(model, true, false) {
            _branchLoopBorder = new Border {
                CornerRadius = new CornerRadius(5),
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Colors.DarkGray)
            };
            // Added first so it renders beneath the box and the branch, since a panel draws its
            // Children in order.
            Children.Add(_branchLoopBorder);

            ActivityBox.Icon = Properties.Resources.DoWhile.ToBitmapSource();
            ActivityBox.ShowExpander = Model.IsActivated;
            Children.Add(ActivityBox);

            _selectionRubberband = new Rectangle {
                RadiusX = 7,
                RadiusY = 7,
                StrokeDashArray = new DoubleCollection { 1.2, 2.4 },
                StrokeThickness = 1,
                Stroke = new SolidColorBrush(Colors.DarkGray)
            };
            Children.Add(_selectionRubberband);

            // Registered as both a visual and a logical child; the collapse handler must undo and
            // redo both.
            Children.Add(_branchLoop = new ForEachBranchActivity(Model.BranchLoop));
            AddLogicalChild(_branchLoop);

            _branchLoopPath = new Path { Stroke = new SolidColorBrush(Colors.Green), StrokeThickness = 2 };
            Children.Add(_branchLoopPath);

            UpdateVisuals();
        }
        
        #endregion

        #region Methods
        
        /// <summary>
        /// Returns false unconditionally, whatever the loop branch contains.
        /// </summary>
        public override Boolean CanAddStopActivity() {
            return false;
        }
        /// <summary>
        /// A collapsed or inactive activity takes only the box's size. Otherwise width is the
        /// branch width plus 40, and height is the branch height plus the box height plus 40. For
        /// example, a 200x150 branch under a box 50 high gives 240x240.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) {
            ActivityBox.Measure(availableSize);
            if (IsCollapsed || !IsActivated) return ActivityBox.DesiredSize;

            Size activitySize = new Size();
            _selectionRubberband.Measure(availableSize);
            _branchLoopBorder.Measure(availableSize);
            _branchLoopPath.Measure(availableSize);
            foreach (UIElement element in new UIElement[] { _branchLoop }) {
                element.Measure(availableSize);
                Size branchSize = element.DesiredSize;
                activitySize.Width += branchSize.Width;
                activitySize.Height = Math.Max(activitySize.Height, branchSize.Height);
            }

            activitySize.Width += 40;
            activitySize.Height += ActivityBox.DesiredSize.Height + 40;

            return activitySize;
        }
        /// <summary>
        /// With a 240x240 final size, a 100x50 box and a 200x150 branch, the box lands at x 70, the
        /// border spans x -5 to 245 from y 25 down, and the branch sits at (20, 70).
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize) {
            ActivityBox.Arrange(new Rect(
                new Point(finalSize.Width / 2 - ActivityBox.DesiredSize.Width / 2, 0),
                ActivityBox.DesiredSize)
            );

            if (!IsCollapsed && IsActivated) {
                if (IsSelected) {
                    _selectionRubberband.Width = finalSize.Width + 30;
                    _selectionRubberband.Height = finalSize.Height + 40;
                    // Extends 15 beyond each side, 30 above and 10 below the panel, so it draws
                    // outside the panel's own bounds.
                    _selectionRubberband.Arrange(new Rect(new Point(-15, -30), new Size(finalSize.Width + 30, finalSize.Height + 40)));
                }
                else {
                    _selectionRubberband.Arrange(new Rect(new Point(0, 0), new Size(0, 0)));
                }

                Size arrangedActivityBoxSize = new Size(ActivityBox.DesiredSize.Width / 2, ActivityBox.DesiredSize.Height / 2);
                _branchLoopBorder.Width = finalSize.Width + 10;
                // The border begins at the box's vertical midpoint, so its top edge passes behind
                // the box.
                _branchLoopBorder.Height = finalSize.Height - arrangedActivityBoxSize.Height;
                _branchLoopBorder.Arrange(new Rect(new Point(-5, arrangedActivityBoxSize.Height), new Size(_branchLoopBorder.Width, _branchLoopBorder.Height)));

                // The branch starts 20 below the box's bottom edge; this gap is part of the 40
                // added in MeasureOverride.
                Double starty = ActivityBox.DesiredSize.Height + 20;
                Double branchx = finalSize.Width / 2;
                Double branchy = starty;

                GeometryGroup g = new GeometryGroup();
                // The first line joins the branch top up to the box bottom. The second runs from
                // the branch bottom down to the panel's bottom edge. Both follow the center x and
                // end 1 pixel inside.
                g.Children.Add(new LineGeometry(new Point(branchx, branchy), new Point(branchx, ActivityBox.DesiredSize.Height)));
                g.Children.Add(new LineGeometry(new Point(branchx, branchy + _branchLoop.DesiredSize.Height - 1), new Point(branchx, finalSize.Height - 1)));

                _branchLoopPath.Data = g;
                _branchLoopPath.Arrange(new Rect(new Point(0, 0), finalSize));

                _branchLoop.Arrange(new Rect(new Point(branchx - _branchLoop.DesiredSize.Width / 2, branchy), _branchLoop.DesiredSize));
            }

            return finalSize;
        }
        
        protected override void OnAdded() {
            this.Execute(() => {
                ShowDialog(true);
            });
        }
        protected override void OnActivityBoxDoubleClicked(Object sender, RoutedEventArgs e) {
            this.Execute(() => {
                ShowDialog(false);
            });
        }
        /// <summary>
        /// Keeps IsCollapsed in step with the box's expander and detaches or reattaches the loop
        /// elements, so a collapsed layout never touches them.
        /// </summary>
        protected override void OnActivityBoxIsCollapsedChanged(Object sender, RoutedEventArgs e) {
            this.Execute(() => {
                IsCollapsed = ActivityBox.IsCollapsed;
                if (IsCollapsed) {
                    Children.Remove(_branchLoopBorder);
                    Children.Remove(_selectionRubberband);
                    Children.Remove(_branchLoop);
                    Children.Remove(_branchLoopPath);
                    RemoveLogicalChild(_branchLoop);
                }
                else {
                    // Inserted at index 0 rather than appended, so the border keeps rendering
                    // beneath the box as it did after the constructor.
                    Children.Insert(0, _branchLoopBorder);
                    Children.Add(_selectionRubberband);
                    Children.Add(_branchLoop);
                    Children.Add(_branchLoopPath);
                    AddLogicalChild(_branchLoop);
                }
            });
        }
        /// <summary>
        /// When the dialog is accepted, the container swaps in the dialog's model and returns the
        /// instance to keep. Model must be reassigned before the branch is rewired, because
        /// UpdateModelReferencesForBranches reads Model.BranchLoop. Cancelling the dialog raised by
        /// OnAdded deletes the new activity; cancelling an edit changes nothing.
        /// </summary>
        protected virtual void ShowDialog(Boolean added) {
            DoWhileActivityDialog dlg = new DoWhileActivityDialog(Model) { Owner = DesignerDialog };
            if (dlg.ShowDialog().GetValueOrDefault()) {
                Model = (DoWhileActivityInfo)ContainingContainer.ReplaceActivityModel(Model, dlg.ViewModel.DoWhile);
                UpdateModelReferencesForBranches();
                UpdateVisuals();
            }
            else if (added) {
                Delete(false);
            }
        }
        public override void UpdateModelReferencesForBranches() {
            _branchLoop.UpdateModelReference(Model.BranchLoop);
        }
        /// <summary>
        /// Refreshes only the box's title and subtext; branch contents are pushed by
        /// UpdateVisualsFromModelInternal.
        /// </summary>
        protected virtual void UpdateVisuals() {
            ActivityBox.Title = Model.Title;
            ActivityBox.Subtext = Model.Subtext;
        }
        protected override void UpdateVisualsFromModelInternal() {
            _branchLoop.UpdateVisualsFromModel(Model.BranchLoop);
        }

        /// <summary>
        /// Returns a fresh model without using owner.
        /// </summary>
        public static ActivityInfo CreateModel(Window owner) {
            return new DoWhileActivityInfo();
        }
        
        #endregion
    }
}
