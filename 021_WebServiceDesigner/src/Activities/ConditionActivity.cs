namespace WebServiceDesigner.Activities
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using WebServiceDesigner.Activities;
    using WebServiceDesigner.DataModels;
    using WebServiceDesigner.Properties;

    #endregion

    /// <summary>
    /// Implementation of the condition activity.
    /// </summary>
    internal class ConditionActivity : BranchingActivity<ConditionActivityInfo>
    {
        #region Field declarations

        private Rectangle _selectionRubberband;
        private Path _branchPathLeft;
        private ConditionBranchActivity _branchLeft;
        private Path _branchPathRight;
        private ConditionBranchActivity _branchRight;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Constructor for condition activity.
        /// </summary>
        /// <param name="model">Dialog which should give general information about this condition activity.</param>
        public ConditionActivity(ConditionActivityInfo model)
            : base(model)
        {
            // add the drawing for the rubber band mode
            this._selectionRubberband = new Rectangle()
            {
                RadiusX = 7,
                RadiusY = 7,
                StrokeDashArray = new DoubleCollection() { 1.2, 2.4 },
                StrokeThickness = 1.0,
                Stroke = new SolidColorBrush(Colors.DarkGray),
            };
            // The rubber band is added first so it sits at the bottom of the drawing order and
            // stays behind the box and branches.
            this.Children.Add(this._selectionRubberband);

            this.ActivityBox.Icon = Properties.Resources.Condition.ToBitmapSource();
            // An inactive condition shows no expander, matching the rule enforced when activation
            // changes.
            this.ActivityBox.ShowExpander = this.Model.IsActivated;

            this.Children.Add(this._branchLeft = new ConditionBranchActivity(this.Model.BranchLeft));
            this.Children.Add(this._branchRight = new ConditionBranchActivity(this.Model.BranchRight));

            this.AddLogicalChild(this._branchLeft);
            this.AddLogicalChild(this._branchRight);

            // add the drawing for the branch paths
            this._branchPathLeft = new Path() { Stroke = new SolidColorBrush(Colors.Green), StrokeThickness = 2.0 };
            this.Children.Add(this._branchPathLeft);
            this._branchPathRight = new Path() { Stroke = new SolidColorBrush(Colors.Green), StrokeThickness = 2.0 };
            this.Children.Add(this._branchPathRight);

            this.UpdateVisuals();
        }
        #endregion

        #region IStopActivityHandling Members

        /// <summary>
        /// Checks whether the container can have another stop activity.
        /// </summary>
        /// <returns><c>True</c> if the container can have another stop activity, <c>false</c> if not.</returns>
        public override bool CanAddStopActivity()
        {
            // A stop activity is allowed only while neither branch already holds one, so at most
            // one exists under this condition.
            return !this._branchLeft.ContainsStopActivity() && !this._branchRight.ContainsStopActivity();
        }
        #endregion

        #region Layout Measure and Rendering

        /// <summary>
        /// Measures the size of the control. It gets the desired size by this control.
        /// </summary>
        /// <param name="availableSize">The available size that was given by the parent control.</param>
        /// <returns>The desired size of this control.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // The box is always measured because arrange uses its desired size even when the
            // activity is collapsed.
            this.ActivityBox.Measure(availableSize);

            if (this.IsCollapsed)
            {
                return this.ActivityBox.DesiredSize;
            }

            var desiredSize = new Size();

            // measure our own knowledge
            this._selectionRubberband.Measure(availableSize);
            this._branchPathLeft.Measure(availableSize);
            this._branchPathRight.Measure(availableSize);

            foreach (var activity in new[] { this._branchLeft, this._branchRight })
            {
                // measure child
                activity.Measure(availableSize);

                // get the needed data
                var childSize = activity.DesiredSize;

                // Branches sit side by side: widths add up and the height is that of the taller
                // branch. With branches 100 and 80 wide and 60 and 90 high, the result is 220 by
                // 90 plus the box height plus 40.
                desiredSize.Width += childSize.Width;
                desiredSize.Height = Math.Max(desiredSize.Height, childSize.Height);
            }

            // add space between there children
            // 20 px on each side
            desiredSize.Width += 40;

            // add space for our height
            // 20 px on each side plus 10 px between
            desiredSize.Height += this.ActivityBox.DesiredSize.Height + 40;

            return desiredSize;
        }

        /// <summary>
        /// Arranges the control itself and its layout based on the passed size parameter.
        /// </summary>
        /// <param name="finalSize">Arranged size by the parent control.</param>
        /// <returns>Arranged size by this control.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // center activity box to the middle of own control area inside the upper 20px
            this.ActivityBox.Arrange(new Rect(new Point((finalSize.Width / 2) - (this.ActivityBox.DesiredSize.Width / 2), 0),
                                                this.ActivityBox.DesiredSize));

            if (!this.IsCollapsed)
            {
                // show or hide the rubber band
                if (this.IsSelected)
                {
                    // The rubber band extends 15 px past each side and starts 30 px above, so a
                    // 200 by 150 area gives a 230 by 190 band at (-15, -30).
                    this._selectionRubberband.Width = finalSize.Width + 30;
                    this._selectionRubberband.Height = finalSize.Height + 40;

                    this._selectionRubberband.Arrange(new Rect(new Point(-15, -30),
                                                 new Size(finalSize.Width + 30, finalSize.Height + 40)));
                }
                else
                {
                    // When not selected the band is arranged at zero size instead of being
                    // removed, so the child list order stays the same.
                    this._selectionRubberband.Arrange(new Rect(new Point(0, 0),
                                                 new Size(0, 0)));
                }

                var left = 0d;
                var center = finalSize.Width / 2;
                var activityBoxSize = new Size(this.ActivityBox.DesiredSize.Width / 2, this.ActivityBox.DesiredSize.Height / 2);
                // Branches start 20 px below the box; the lines run from each branch's centre up
                // to the box's mid-height and then across to its edge.
                var top = this.ActivityBox.DesiredSize.Height + 20;

                // left
                var leftBranchCenter = left + (this._branchLeft.DesiredSize.Width / 2);
                GeometryGroup linesLeft = new GeometryGroup();
                linesLeft.Children.Add(new LineGeometry(new Point(leftBranchCenter, top), new Point(leftBranchCenter, activityBoxSize.Height))); // V-Line
                linesLeft.Children.Add(new LineGeometry(new Point(leftBranchCenter - 1, activityBoxSize.Height), new Point(center - activityBoxSize.Width, activityBoxSize.Height))); // H-Line
                // A branch ending in a stop activity does not continue, so no join line is drawn
                // from its bottom to the lower centre.
                if (!this._branchLeft.ContainsStopActivity())
                {
                    linesLeft.Children.Add(new LineGeometry(new Point(leftBranchCenter, top + this._branchLeft.DesiredSize.Height - 1), new Point(leftBranchCenter, finalSize.Height - 1))); // V-Line
                    linesLeft.Children.Add(new LineGeometry(new Point(leftBranchCenter - 1, finalSize.Height - 1), new Point(center + 1, finalSize.Height - 1))); // H-Line
                }

                this._branchPathLeft.Data = linesLeft;
                this._branchPathLeft.Arrange(new Rect(new Point(0, 0), finalSize));

                this._branchLeft.Arrange(new Rect(new Point(left, top), this._branchLeft.DesiredSize)); // branch left arrange

                // The 40 px gap here matches the 40 px width that MeasureOverride adds between
                // branches.
                left += this._branchLeft.DesiredSize.Width + 40;

                // right
                var rightBranchCenter = left + (this._branchRight.DesiredSize.Width / 2);
                GeometryGroup linesRight = new GeometryGroup();
                linesRight.Children.Add(new LineGeometry(new Point(rightBranchCenter, top), new Point(rightBranchCenter, activityBoxSize.Height))); // V-Line
                linesRight.Children.Add(new LineGeometry(new Point(rightBranchCenter + 1, activityBoxSize.Height), new Point(center + activityBoxSize.Width, activityBoxSize.Height))); // H-Line
                if (!this._branchRight.ContainsStopActivity())
                {
                    linesRight.Children.Add(new LineGeometry(new Point(rightBranchCenter, top + this._branchRight.DesiredSize.Height - 1), new Point(rightBranchCenter, finalSize.Height - 1))); // V-Line
                    linesRight.Children.Add(new LineGeometry(new Point(rightBranchCenter + 1, finalSize.Height - 1), new Point(center - 1, finalSize.Height - 1))); // H-Line
                }

                this._branchPathRight.Data = linesRight;
                this._branchPathRight.Arrange(new Rect(new Point(0, 0), finalSize));

                this._branchRight.Arrange(new Rect(new Point(left, top), this._branchRight.DesiredSize)); // branch right arragne
            }
            return finalSize;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Gets called when this activity has been added to the model.
        /// </summary>
        protected override void OnAdded()
        {
            this.Execute(() =>
            {
                this.ShowDialog(true);
            });
        }

        /// <summary>
        /// Gets called when the activity box got double clicked.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected override void OnActivityBoxDoubleClicked(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                this.ShowDialog(false);
            });
        }

        /// <summary>
        /// Gets called when an activity box changes its state to (in-)collapsed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        protected override void OnActivityBoxIsCollapsedChanged(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // The visual children and logical children are removed and re-added together so a
                // collapsed condition neither draws nor hit-tests its branches. Re-adding them in
                // the same order keeps the rubber band behind the branches.
                this.IsCollapsed = this.ActivityBox.IsCollapsed;
                if (this.IsCollapsed)
                {
                    this.Children.Remove(this._selectionRubberband);

                    this.Children.Remove(this._branchLeft);
                    this.Children.Remove(this._branchRight);

                    this.Children.Remove(this._branchPathLeft);
                    this.Children.Remove(this._branchPathRight);

                    this.RemoveLogicalChild(this._branchLeft);
                    this.RemoveLogicalChild(this._branchRight);
                }
                else
                {
                    this.Children.Add(this._selectionRubberband);

                    this.Children.Add(this._branchLeft);
                    this.Children.Add(this._branchRight);

                    this.Children.Add(this._branchPathLeft);
                    this.Children.Add(this._branchPathRight);

                    this.AddLogicalChild(this._branchLeft);
                    this.AddLogicalChild(this._branchRight);
                }
            });
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Shows the dialog to edit the data used in this activity.
        /// </summary>
        /// <param name="added">Flag indicates whether that activity has been added to the model.</param>
        protected virtual void ShowDialog(bool added)
        {
            var dialog = new ConditionActivityDialog(this.Model) { Owner = this.DesignerDialog };
            if (dialog.ShowDialog() == true)
            {
                // Unlike the other activities, the shared context is not set here. After the model
                // is replaced, the branch composites still point at the old branch collections, so
                // they are repointed next.
                this.Model = (ConditionActivityInfo)this.ContainingContainer.ReplaceActivityModel(this.Model, dialog.ViewModel.Condition);

                this.UpdateModelReferencesForBranches();

                // update activity title
                // update expression subtext
                this.UpdateVisuals();
            }
            // if the activity was added and the dialog gets canceled we have to delete this activity
            else if (added)
            {
                this.Delete(false);
            }
        }

        public override void UpdateModelReferencesForBranches()
        {
            this._branchLeft.UpdateModelReference(this.Model.BranchLeft);
            this._branchRight.UpdateModelReference(this.Model.BranchRight);
        }

        protected virtual void UpdateVisuals()
        {
            // update activity title
            this.ActivityBox.Title = this.Model.Title;

            // update expression subtext
            this.ActivityBox.Subtext = this.Model.Subtext;

            // update branch activity labels
            this._branchLeft.Label = this.Model.BranchLeft.Label;
            this._branchRight.Label = this.Model.BranchRight.Label;
        }

        protected override void UpdateVisualsFromModelInternal()
        {
            // Each branch rebuilds its visuals from its own collection; this adds children, so
            // calling it on already filled branches would duplicate them.
            this._branchLeft.UpdateVisualsFromModel(this.Model.BranchLeft);
            this._branchRight.UpdateVisualsFromModel(this.Model.BranchRight);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates an activity type specific model to be used when adding a new activity on the drawing surface.
        /// </summary>
        /// <param name="owner">Owner window.</param>
        /// <returns>New created model for that activity.</returns>
        public static ActivityInfo CreateModel(Window owner)
        {
            return new ConditionActivityInfo();
        }

        #endregion
    }
}
