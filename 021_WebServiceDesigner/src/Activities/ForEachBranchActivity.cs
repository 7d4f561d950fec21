/*
 * Shows the body of a for-each loop as an unlabeled branch box above a composite of nested
 * activities taken from the branch model. It offers the same nested stop check and model-reference
 * swap as the condition branch.
 */
using System.Linq;
using System.Windows.Controls;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Designer;

namespace WebServiceDesigner.Activities
{
	internal class ForEachBranchActivity : Activity<BranchInfo>, IBranch
	{
		#region Fields
		private CompositeActivity _compositeActivity;
		#endregion

		#region Constructors
		public ForEachBranchActivity(BranchInfo model)
			: base(model, false)
		{
			// Initialize Visuals
			Children.Add(new BranchBox());
			Children.Add(_compositeActivity = new CompositeActivity(Model.Activities));
			// Registering the composite as a logical child places it in the logical tree as well
			// as in the visual Children.
			AddLogicalChild(_compositeActivity);
		}
		#endregion

		#region Protected Methods
		public bool ContainsStopActivity()
		{
			var composite = Children.OfType<CompositeActivity>().FirstOrDefault();
			return composite != null && composite.ContainsSubActivityOfType<StopActivity>();
		}
		#endregion

		#region IBranch Implementation
		public void UpdateModelReference(BranchInfo model)
		{
			Model = model;
			// The composite is rebound to the new model's Activities list after Model changes, so
			// both point at the same branch.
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
