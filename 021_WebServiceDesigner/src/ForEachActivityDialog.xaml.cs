/*
 * Edits a for-each activity in a modal window, following the same pattern as the other activity
 * dialogs: the activity is set in ObjectContext before the view is built, a view model over it
 * becomes the DataContext, and OK returns true only after validation succeeds.
 */
using System.Windows;
using System.Windows.Controls;

using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
	/// <summary>
	/// Interaction logic for ForEachActivityDialog.xaml
	/// </summary>
	public partial class ForEachActivityDialog : Window
	{
		internal ForEachActivityDialogViewModel ViewModel => (ForEachActivityDialogViewModel)DataContext;

		internal ForEachActivityDialog(ForEachActivityInfo forEach)
		{
			ObjectContext.Set(forEach);

			InitializeComponent();

			DataContext = new ForEachActivityDialogViewModel(forEach);
		}

		private void OnLoaded(object sender, RoutedEventArgs e) => this.ResizeAndCenterActivityDialog();

		private void OnHelpButtonClick(object sender, RoutedEventArgs e) => this.ExecuteHelp();

		/// <summary>
		/// Picking another collection refreshes the variable choices in the view model so they
		/// match the new selection.
		/// </summary>
		private void OnCollectionsComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e) => this.Execute(() => ViewModel.UpdateVariables());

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
