/*
 * Shows four option flags in a modal window backed by EditOptionsDialogViewModel; OK closes it
 * with a true result only when the view model's Validate passes, otherwise the error is shown and
 * the window stays open.
 */
using System.Windows;

using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
	/// <summary>
	/// Interaction logic for EditOptionsDialog.xaml
	/// </summary>
	public partial class EditOptionsDialog : Window
	{
		internal EditOptionsDialogViewModel ViewModel => (EditOptionsDialogViewModel)DataContext;

		public EditOptionsDialog(bool unicodeSystem, bool includeErrorDetails, bool useEmptyStringAsDefaultValueForInputParametersAndVariables, bool useEmptyStructureAsDefaultValueForInputParametersAndVariables)
		{
			InitializeComponent();

			// The flags go straight to the view model, which is the dialog's only state and is
			// reachable through ViewModel.
			DataContext = new EditOptionsDialogViewModel(unicodeSystem, includeErrorDetails, useEmptyStringAsDefaultValueForInputParametersAndVariables, useEmptyStructureAsDefaultValueForInputParametersAndVariables);
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				if (!ViewModel.Validate(out string message))
				{
					MessageBoxHelper.ShowError(message);

					return;
				}

				DialogResult = true;
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e) => DialogResult = false;
	}
}
