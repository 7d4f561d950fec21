using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Designer;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Activities
{
	/// <summary>
	/// Loop block: draws its single inner loop branch inside a rounded border, with a green line
	/// from the activity box down into the branch and from the branch down to the bottom edge.
	/// </summary>
	internal class ForEachActivity : BranchingActivity<ForEachActivityInfo>
	{
		#region Fields
		private Rectangle _selectionRubberband;
		private Border _branchLoopBorder;
		private Path _branchLoopPath;
		private ForEachBranchActivity _branchLoop;
		#endregion

		#region Constructors
		public ForEachActivity(ForEachActivityInfo model)
			: base(model, true, false)
		{
			// Initialize Visuals

			_branchLoopBorder = new Border() { CornerRadius = new CornerRadius(5), BorderThickness = new Thickness(1), BorderBrush = new SolidColorBrush(Colors.DarkGray) };
			Children.Add(_branchLoopBorder);

			ActivityBox.Icon = Properties.Resources.ForEach.ToBitmapSource();
			ActivityBox.ShowExpander = Model.IsActivated;
			Children.Add(ActivityBox);

			_selectionRubberband = new Rectangle()
			{
				RadiusX = 7,
				RadiusY = 7,
				StrokeDashArray = new DoubleCollection() { 1.2, 2.4 },
				StrokeThickness = 1,
				Stroke = new SolidColorBrush(Colors.DarkGray),
			};
			Children.Add(_selectionRubberband);

			// The branch is added both as a visual and as a logical child, so it takes part in
			// logical-tree lookups. The collapse handler removes and re-adds both together.
			Children.Add(_branchLoop = new ForEachBranchActivity(Model.BranchLoop));
			AddLogicalChild(_branchLoop);

			_branchLoopPath = new Path { Stroke = new SolidColorBrush(Colors.Green), StrokeThickness = 2 };
			Children.Add(_branchLoopPath);

			UpdateVisuals();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// A stop block is always refused directly on the loop block.
		/// </summary>
		public override bool CanAddStopActivity()
		{
			return false;
		}
		#endregion

		#region Protected Methods
		protected override Size MeasureOverride(Size availableSize)
		{
			// First, measure the activity box
			ActivityBox.Measure(availableSize);

			// Collapsed or inactive blocks size to the activity box alone, and the other children
			// are not measured.
			if (IsCollapsed || !IsActivated)
			{
				// If expended, the activity box will have some space inside this activity as the Description may contain some information.
				// If not expanded, then only the activity box containing the title will be visible, so we will return that Height and Width.
				return ActivityBox.DesiredSize;
			}

			var constrainedSize = new Size();

			// Measure the other elements
			_selectionRubberband.Measure(availableSize);
			_branchLoopBorder.Measure(availableSize);
			_branchLoopPath.Measure(availableSize);
			// Widths add up and the height is the tallest child. With only the loop branch, this
			// is just the branch's desired size.
			foreach (var child in new UIElement[] { _branchLoop })
			{
				child.Measure(availableSize);

				var childDesiredSize = child.DesiredSize;

				constrainedSize.Width += childDesiredSize.Width;
				constrainedSize.Height = Math.Max(constrainedSize.Height, childDesiredSize.Height);
			}

			// Finally, add in the space the activity box will take up (and that the desired size will need).
			constrainedSize.Width += 40;
			constrainedSize.Height += ActivityBox.DesiredSize.Height + 40;

			// The extra 40 of height is the 20-pixel gap above the branch (lineStartY) plus 20
			// below it for the line to the end point. Example: a 200x150 branch with a 30-high box
			// gives 240x220.
			return constrainedSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// First, we need to place the ActivityBox

			// The position for the ActivityBox (position  of the top-left corner) is the middle (Width) of the control minus
			// half the width of the ActivityBox. The Top of the Box should always be 0.
			ActivityBox.Arrange(new Rect(new Point((finalSize.Width / 2) - (ActivityBox.DesiredSize.Width / 2), 0), ActivityBox.DesiredSize));

			// If collapsed, then the Width and Height of the control will be that of the activity box.
			if (!IsCollapsed)
			{
				// Same as above, but apply to the rubberband.
				if (IsSelected)
				{
					// The rubberband reaches 15 beyond each side, 30 above the top and 10 below
					// the bottom, so it is drawn partly outside the arranged area.
					_selectionRubberband.Width = finalSize.Width + 30;
					_selectionRubberband.Height = finalSize.Height + 40;
					_selectionRubberband.Arrange(new Rect(new Point(-15, -30), new Size(finalSize.Width + 30, finalSize.Height + 40)));
				}
				else
				{
					// When not selected it stays in Children but gets a zero rectangle, so nothing
					// shows.
					_selectionRubberband.Arrange(new Rect(new Point(0, 0), new Size(0, 0)));
				}

				// This gives us a size used to determine how much we've used with the activity box.
				var headerUsed = new Size(ActivityBox.DesiredSize.Width / 2, ActivityBox.DesiredSize.Height / 2);

				// The border is 5 wider on each side and starts at half the box height, so the
				// lower half of the box overlaps its top edge. Example: a 240x220 final size with
				// a 30-high box gives a 250x205 border at (-5, 15).
				_branchLoopBorder.Width = finalSize.Width + 10;
				_branchLoopBorder.Height = finalSize.Height - headerUsed.Height;
				_branchLoopBorder.Arrange(new Rect(new Point(-5, headerUsed.Height), new Size(_branchLoopBorder.Width, _branchLoopBorder.Height)));

				// Now we need to set the data for the line that goes from the activity box to the loop and then back to the end point.
				// This is done using a path (_branchLoopPath)

				// Calculate the x-coordinate of the line which is the middle of the control.
				var xPosition = finalSize.Width / 2;

				// The start of the line will be 20 pixels below from the activity box
				var lineStartY = ActivityBox.DesiredSize.Height + 20;

				// Create the path from the Composite shape
				var group = new GeometryGroup();
				// Path start line (Activity Box to Branch Loop)
				group.Children.Add(new LineGeometry(new Point(xPosition, lineStartY), new Point(xPosition, ActivityBox.DesiredSize.Height)));
				// Path end line (Branch Loop to End Point)
				group.Children.Add(new LineGeometry(new Point(xPosition, lineStartY + _branchLoop.DesiredSize.Height - 1), new Point(xPosition, finalSize.Height - 1)));

				// Update the Path used, the position and size it is arranged in
				_branchLoopPath.Data = group;
				// The path covers the whole control, so the line coordinates above are in the
				// control's own space.
				_branchLoopPath.Arrange(new Rect(new Point(0, 0), finalSize));

				// Finally set the position of the branch loop
				_branchLoop.Arrange(new Rect(new Point(xPosition - (_branchLoop.DesiredSize.Width / 2), lineStartY), _branchLoop.DesiredSize));
			}

			return finalSize;
		}

		/// <summary>
		/// A newly dropped block opens its dialog at once. Cancelling it removes the block again.
		/// </summary>
		protected override void OnAdded()
		{
			this.Execute(() =>
			{
				ShowDialog(true);
			});
		}
		protected override void OnActivityBoxDoubleClicked(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				ShowDialog(false);
			});
		}
		protected override void OnActivityBoxIsCollapsedChanged(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				// This first statement makes sure that the IsCollapsed property is updated when the ActivityBox is changed directly by the user.
				IsCollapsed = ActivityBox.IsCollapsed;

				// Collapsing removes the inner visuals instead of hiding them. ActivityBox stays
				// in Children throughout. Expanding puts the border back at index 0 so it draws
				// beneath the box.
				if (IsCollapsed)
				{
					Children.Remove(_branchLoopBorder);
					Children.Remove(_selectionRubberband);
					Children.Remove(_branchLoop);
					Children.Remove(_branchLoopPath);

					// This must mirror the AddLogicalChild below so the branch is never a logical
					// child twice.
					RemoveLogicalChild(_branchLoop);
				}
				else
				{
					// Always insert the Group border in the first position
					Children.Insert(0, _branchLoopBorder);
					Children.Add(_selectionRubberband);
					Children.Add(_branchLoop);
					Children.Add(_branchLoopPath);

					AddLogicalChild(_branchLoop);
				}
			});
		}
		#endregion

		#region Action Methods

		/// <summary>
		/// On OK, the model is replaced first. The branch then rebinds to the new model's
		/// BranchLoop, and the box text is refreshed last. On cancel after an add, the block is
		/// deleted without an undo entry. On cancel after an edit, nothing changes.
		/// </summary>
		protected virtual void ShowDialog(bool added)
		{
			var dialog = new ForEachActivityDialog(Model) { Owner = DesignerDialog };

			if (dialog.ShowDialog() == true)
			{
				Model = (ForEachActivityInfo)ContainingContainer.ReplaceActivityModel(Model, dialog.ViewModel.ForEach);
				UpdateModelReferencesForBranches();
				UpdateVisuals();
			}
			else if (added)
			{
				Delete(false);
			}
		}
		#endregion

		public override void UpdateModelReferencesForBranches()
		{
			_branchLoop.UpdateModelReference(Model.BranchLoop);
		}

		#region Protected Methods
		protected virtual void UpdateVisuals()
		{
			ActivityBox.Title = Model.Title;
			ActivityBox.Subtext = Model.Subtext;
		}

		protected override void UpdateVisualsFromModelInternal()
		{
			_branchLoop.UpdateVisualsFromModel(Model.BranchLoop);
		}
		#endregion

		#region Public Static Methods

		/// <summary>
		/// Creates an empty model without asking the user anything.
		/// </summary>
		public static ActivityInfo CreateModel(Window owner)
		{
			return new ForEachActivityInfo();
		}
		#endregion
	}
}
