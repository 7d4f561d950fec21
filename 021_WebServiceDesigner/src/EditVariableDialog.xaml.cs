/*
 * Code-behind for a dialog that adds or edits a variable. A new variable defaults to the data type
 * "String". Choosing a collection type disables and clears the default value. OK validates first;
 * then, for a change to an existing variable that needs checking, ObjectUsageHelper may refuse the
 * change while the variable is in use.
 */
namespace WebServiceDesigner
{
	using System.Windows;
	using System.Windows.Controls;
	using Core;
	using DataModels;
	using Helpers;
	using ViewModels;

	public partial class EditVariableDialog
	{
		internal EditVariableDialog()
			: this(true, null)
		{
		}

		internal EditVariableDialog(VariableInfo variable)
			: this(false, variable)
		{
		}

		private EditVariableDialog(bool add, VariableInfo variable)
		{
			InitializeComponent();
			Title = (add ? "New" : "Edit") + " Variable Dialog";
			DataContext = new EditVariableDialogViewModel(variable);
			NameTextBox.Focus();
			if (add)
			{
				ViewModel.Variable.DataType = "String";
			}
		}

		internal EditVariableDialogViewModel ViewModel
		{
			get { return (EditVariableDialogViewModel)DataContext; }
		}

		private void OnTypeNameComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.Execute(() =>
			{
				// An index of -1 means nothing is selected, and the box is left as it is. For a
				// collection type, any typed default value is discarded.
				if (DataTypeComboBox.SelectedIndex > -1)
				{
					DefaultValueTextBox.IsEnabled = !((DataType)DataTypeComboBox.SelectedItem).IsCollection;
					if (!DefaultValueTextBox.IsEnabled)
					{
						DefaultValueTextBox.Text = string.Empty;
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
				// The check applies only to edits, where VariableOriginal is non-null, and it
				// searches by the original name. If ObjectUsageHelper returns false, the dialog
				// stays open and the edit is not accepted.
				if (ViewModel.NeedsUsageChecking() && ViewModel.VariableOriginal != null)
				{
					if (!ObjectUsageHelper.CheckForVariable(this, ViewModel.VariableOriginal.Name, "Name or data type of variable '{0}' cannot be changed, because the variable is used as part of the defined activities."))
					{
						return;
					}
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
