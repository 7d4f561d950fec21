/*
 * Code-behind for a dialog that picks or names a web service operation. The catalog command opens
 * CatalogDialog for the current package's web service type. On OK, it copies the chosen operation,
 * its name and its required custom data types into the view model. The dialog's own OK closes it
 * only after the view model validates.
 */
namespace WebServiceDesigner
{
	using System;
	using System.Windows;
	using Core;
	using DataModels;
	using Helpers;
	using ViewModels;

	public partial class EditOperationNameDialog
	{
		/// <summary>
		/// New mode passes a null operation to the view model.
		/// </summary>
		internal EditOperationNameDialog()
			: this(true, null)
		{
		}

		internal EditOperationNameDialog(WebServiceOperationInfo operation)
			: this(false, operation)
		{
		}

		private EditOperationNameDialog(bool add, WebServiceOperationInfo operation)
		{
			InitializeComponent();
			Title = (add ? "New" : "Edit") + " Operation Dialog";
			DataContext = new EditOperationNameDialogViewModel(operation);
			ViewModel.CatalogCommandExecuted += OnCatalogCommandExecuted;
			NameTextBox.Focus();
		}

		internal EditOperationNameDialogViewModel ViewModel
		{
			get { return (EditOperationNameDialogViewModel)DataContext; }
		}

		private void OnCatalogCommandExecuted(object sender, EventArgs e)
		{
			this.Execute(() =>
			{
				// The scope is disposed once the catalog dialog closes, whether or not it was
				// accepted.
				using (ObjectContext.BeginScope())
				{
					var dialog = new CatalogDialog(App.CurrentPackage.WebService.Type)
					{
						Owner = this
					};
					if (dialog.ShowDialog().GetValueOrDefault())
					{
						var operation = dialog.ViewModel.SelectedOperation;
						ViewModel.Operation = operation;
						// Prefills the name from the catalog operation. The required custom data
						// types are replaced, not added to.
						ViewModel.OperationName = operation.Name;
						ViewModel.RequiredCustomDataTypes = dialog.ViewModel.RequiredCustomDataTypes;
					}
				}
			});
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				string validationError;
				if (!ViewModel.Validate(out validationError))
				{
					MessageBoxHelper.ShowError(validationError);
					return;
				}
				DialogResult = true;
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
