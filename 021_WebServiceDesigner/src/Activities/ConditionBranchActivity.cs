/*
 * Shows one conditional branch as a label box followed by a composite of nested activities bound
 * to the branch model's activity list. The Label dependency property copies each change into the
 * box. The IBranch method lets a parent swap in a new branch model and refresh the nested visuals
 * without rebuilding the control.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Designer;

namespace WebServiceDesigner.Activities
{
	internal class ConditionBranchActivity : Activity<BranchInfo>, IBranch
	{
		#region Dependency Properties
		/// <summary>
		/// Defaults to an empty string. The box's first text comes from Model.Label in the
		/// constructor, not from this property, so the two can differ until Label is set.
		/// </summary>
		public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(ConditionBranchActivity), new PropertyMetadata(string.Empty, OnLabelPropertyChanged));
		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}
		private static void OnLabelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ConditionBranchActivity)d).OnLabelChanged((string)e.OldValue, (string)e.NewValue);
		}
		protected virtual void OnLabelChanged(string oldValue, string newValue)
		{
			_branchBox.Label = newValue;
		}
		#endregion

		#region Fields
		private BranchBox _branchBox;
		private CompositeActivity _compositeActivity;
		#endregion

		#region Constructors
		public ConditionBranchActivity(BranchInfo model)
			: base(model, false)
		{
			// Initialize Visuals
			Children.Add(_branchBox = new BranchBox(Model.Label));
			Children.Add(_compositeActivity = new CompositeActivity(Model.Activities));
			AddLogicalChild(_compositeActivity);
		}
		#endregion

		#region Protected Methods
		public bool ContainsStopActivity()
		{
			// Returns false when no composite child is present; otherwise the composite's search
			// for a nested StopActivity decides.
			var composite = Children.OfType<CompositeActivity>().FirstOrDefault();
			return composite != null && composite.ContainsSubActivityOfType<StopActivity>();
		}
		#endregion

		#region IBranch Implementation
		public void UpdateModelReference(BranchInfo model)
		{
			Model = model;
			// Model is replaced first so the composite receives the new branch's Activities list
			// rather than the old one.
			_compositeActivity.UpdateModelReference(Model.Activities);
		}
		#endregion

		#region Protected Methods
		protected override void UpdateVisualsFromModelInternal()
		{
			_compositeActivity.UpdateVisualsFromModel(Model.Activities);
		}
		#endregion
	}
}
