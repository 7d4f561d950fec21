/*
 * Edits a do-while activity in a modal window. The activity is registered in ObjectContext and
 * wrapped in a view model that becomes the DataContext. The loop condition is edited in a nested
 * MappingExpressionDialog, and OK closes the window with a true result only after the view model
 * validates.
 */
using System.Windows;

using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
	/// <summary>
	/// Interaction logic for DoWhileActivityDialog.xaml
	/// </summary>
	public partial class DoWhileActivityDialog : Window
	{
		internal DoWhileActivityDialogViewModel ViewModel => (DoWhileActivityDialogViewModel)DataContext;

		internal DoWhileActivityDialog(DoWhileActivityInfo doWhile)
		{
			// Registered before InitializeComponent and before the view model is created, so it is
			// in place while the view is being built.
			ObjectContext.Set(doWhile);

			InitializeComponent();

			DataContext = new DoWhileActivityDialogViewModel(doWhile);
		}

		private void OnLoaded(object sender, RoutedEventArgs e) => this.ResizeAndCenterActivityDialog();

		private void OnHelpButtonClick(object sender, RoutedEventArgs e) => this.ExecuteHelp();

		private void OnDoWhileExpressionButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				MappingExpressionDialog dialog = new MappingExpressionDialog("Condition", "Boolean", ViewModel.DoWhile.Expression)
				{
					Owner = this,
					Title = "Do While Expression Dialog",
					ExpressionBoxLabel = "Do While Expression:"
				};

				// Only a confirmed expression dialog writes back; on cancel the existing
				// expression stays.
				if (dialog.ShowDialog() == true)
				{
					ViewModel.DoWhile.Expression = dialog.ViewModel.Expression;
				}
			});
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				// A failed check shows the message and returns without setting DialogResult, so
				// the window stays open for correction.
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
