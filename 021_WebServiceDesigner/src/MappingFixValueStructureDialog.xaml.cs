/*
 * Edits one fixed-value structure, a row of setters over a field list, in a modal window. Each
 * setter's value is edited in a nested MappingExpressionDialog, fed with items built from the
 * fields and from the function activity stored in ObjectContext, so that activity must already be
 * set there. Clear resets through the view model, and OK validates, then calls
 * UpdateFixValueStructure before closing with a true result.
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
	/// Interaction logic for MappingFixValueStructureDialog.xaml
	/// </summary>
	public partial class MappingFixValueStructureDialog : Window
	{
		internal MappingFixValueStructureDialogViewModel ViewModel => (MappingFixValueStructureDialogViewModel)DataContext;

		internal MappingFixValueStructureDialog(FieldInfoCollection fields, MappingFixValueStructure fixValueStructure)
		{
			InitializeComponent();

			DataContext = new MappingFixValueStructureDialogViewModel(fields, fixValueStructure);

			MappingsGrid.Focus();
		}

		private void OnMappingExpressionButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				// The "..." button sits inside a row, so its data context is the setter of the
				// clicked row, whichever row is currently selected.
				MappingSetterInfo mapping = ((FrameworkElement)sender).DataContext as MappingSetterInfo;
				MappingItemCollection inputDataItems = MappingItemHelper.GetItemCollectionForFields(ViewModel.Fields, true);
				// Reads the function activity from the shared ObjectContext rather than from a
				// parameter.
				MappingItemCollection functionItems = MappingItemHelper.GetItemCollectionForFunction(ObjectContext.Get<FunctionActivityInfo>());
				MappingExpressionDialog dialog = new MappingExpressionDialog(mapping.Name, mapping.DataType, mapping.Value, inputDataItems, null, functionItems, null)
				{
					Owner = this
				};

				if (dialog.ShowDialog() == true)
				{
					// Only a confirmed expression dialog changes the setter's value.
					mapping.Value = dialog.ViewModel.Expression;
				}
			});
		}

		private void OnClearButtonClick(object sender, RoutedEventArgs e) => this.Execute(() => ViewModel.Clear());

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				if (!ViewModel.Validate(out string message))
				{
					MessageBoxHelper.ShowError(message);

					return;
				}

				// The structure is updated only after validation has passed, and before
				// DialogResult closes the window.
				ViewModel.UpdateFixValueStructure();

				DialogResult = true;
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e) => DialogResult = false;
	}
}
