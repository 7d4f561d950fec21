/*
 * Represents a function call step. CreateModel asks the user to pick a function in a search dialog
 * and builds its model while a progress dialog is shown. When the activity is added, or its box is
 * double-clicked, an editing dialog opens. Accepting it replaces the model in the containing
 * container and refreshes the box text.
 */
using System;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Activities
{
	internal class FunctionActivity : Activity<FunctionActivityInfo>
	{
		#region Constructors
		public FunctionActivity(FunctionActivityInfo model)
			: base(model)
		{
			// Initialize Visuals
			ActivityBox.Icon = Properties.Resources.Function.ToBitmapSource();
			UpdateVisuals();
		}
		#endregion

		#region Protected Methods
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
		#endregion

		#region Action Methods
		protected virtual void ShowDialog(bool added)
		{
			// Store the current Model to the ObjectContext
			ObjectContext.Set(Model);

			var dialog = new FunctionActivityDialog(Model) { Owner = DesignerDialog };

			if (dialog.ShowDialog() == true)
			{
				// The instance returned by the container becomes Model, so this activity keeps
				// referring to the object the container now holds.
				Model = (FunctionActivityInfo)ContainingContainer.ReplaceActivityModel(Model, dialog.ViewModel.Function);
				UpdateVisuals();
			}
			else if (added)
			{
				// Only a just-added activity is removed on cancel; cancelling an edit of an
				// existing one leaves its model unchanged.
				Delete(false);
			}
		}
		#endregion

		#region Protected Methods
		protected virtual void UpdateVisuals()
		{
			ActivityBox.Title = Model.Title;
			ActivityBox.Subtext = Model.Subtext;
		}
		#endregion

		#region Public Static Methods
		public static ActivityInfo CreateModel(Window owner)
		{
			// Stays null if the search is cancelled or yields no result. It also stays null if
			// building the model fails, so callers get null in each of these cases.
			ActivityInfo model = null;
			owner.Execute(() =>
			 {
				//Ask the user for the name of the function
				 var dialog = new SearchDialog(SearchTypes.Function) { Owner = owner };
				 if (dialog.ShowDialog() == true)
				 {
					 if (dialog.SearchResult != null)
					 {
						 var sapConnection = App.CurrentSAPConnection;
						 var name = dialog.SearchResult.Name;
						 var description = dialog.SearchResult.Description;

						 var result = ProgressDialog.Execute(owner, "Creating activity...", () =>
						 {
							 // A null description is passed on as an empty string.
							 model = SAPHelper.CreateFunctionActivityInfo(sapConnection, name, description ?? string.Empty);
						 }, ProgressDialogSettings.WithLabelOnly);

						 if (result.OperationFailed)
						 {
							 // A failure is shown in a message box instead of being thrown; model
							 // is then returned as it stands.
							 MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
						 }
					 }
				 }
			 });
			return model;
		}
		#endregion
	}
}
