/*
 * Code-behind for a dialog that adds or edits a parameter. A new parameter starts with the data
 * type "String". Choosing a collection type disables and clears the default value. OK runs the
 * view model's validation, and when an existing parameter is being changed in a way that needs
 * checking, ObjectUsageHelper can block the change while the parameter is in use.
 */
namespace WebServiceDesigner
{
	using System.Windows;
	using System.Windows.Controls;
	using Core;
	using DataModels;
	using Helpers;
	using ViewModels;

	public partial class EditParameterDialog
	{
		internal EditParameterDialog()
			: this(true, null)
		{
		}

		internal EditParameterDialog(ParameterInfo parameter)
			: this(false, parameter)
		{
		}

		private EditParameterDialog(bool add, ParameterInfo parameter)
		{
			InitializeComponent();
			Title = (add ? "New" : "Edit") + " Parameter Dialog";
			DataContext = new EditParameterDialogViewModel(parameter);
			NameTextBox.Focus();
			// The default type is set after DataContext is assigned, which applies only to new
			// parameters.
			if (add)
			{
				ViewModel.Parameter.DataType = "String";
			}
		}

		internal EditParameterDialogViewModel ViewModel
		{
			get { return (EditParameterDialogViewModel)DataContext; }
		}

		private void OnTypeNameComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.Execute(() =>
			{
				// With no selection (index -1) the default value box is left unchanged. A
				// collection type disables the box and clears its text.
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
				// The usage check runs only for edits, where ParameterOriginal is set, and only
				// when NeedsUsageChecking reports it is needed. It looks up the original name
				// because the edited name may differ. A false result keeps the dialog open.
				if (ViewModel.NeedsUsageChecking() && ViewModel.ParameterOriginal != null)
				{
					if (!ObjectUsageHelper.CheckForParameter(this, ViewModel.ParameterOriginal.Name, "Name or data type of parameter '{0}' cannot be changed, because the parameter is used as part of the defined activities."))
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
