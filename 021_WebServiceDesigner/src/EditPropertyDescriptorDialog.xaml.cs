/*
 * Code-behind for a dialog that edits a single property descriptor. A new descriptor starts as an
 * empty PropertyDescriptorInfo with the data type "String". OK closes with true only after the
 * view model validates, and the caller reads ViewModel.PropertyDescriptor to get the result.
 */
namespace WebServiceDesigner
{
	using System.Windows;
	using DataModels;
	using Helpers;
	using ViewModels;

	public partial class EditPropertyDescriptorDialog
	{
		/// <summary>
		/// Add mode passes a fresh instance rather than null, so ViewModel.PropertyDescriptor can
		/// be assigned its default type.
		/// </summary>
		internal EditPropertyDescriptorDialog()
			: this(true, new PropertyDescriptorInfo())
		{
		}

		internal EditPropertyDescriptorDialog(PropertyDescriptorInfo propertyDescriptor)
			: this(false, propertyDescriptor)
		{
		}

		private EditPropertyDescriptorDialog(bool add, PropertyDescriptorInfo propertyDescriptor)
		{
			InitializeComponent();
			Title = (add ? "New" : "Edit") + " Property Dialog";
			DataContext = new EditPropertyDescriptorDialogViewModel(propertyDescriptor);
			NameTextBox.Focus();
			if (add)
			{
				ViewModel.PropertyDescriptor.DataType = "String";
			}
		}

		internal EditPropertyDescriptorDialogViewModel ViewModel
		{
			get { return (EditPropertyDescriptorDialogViewModel)DataContext; }
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				string validationError;
				// The validation message is shown and the dialog stays open for correction.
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
