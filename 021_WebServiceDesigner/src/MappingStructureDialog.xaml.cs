/*
 * Edits the member-level bindings of a structure mapping between a target item and a source item,
 * through a view model kept in DataContext. Each row's button opens the expression dialog for that
 * row's binding. That dialog is fed fields, properties, parameters and loop variables drawn from
 * whichever function or table activity ObjectContext currently holds. Automap and Clear delegate
 * to the view model. OK validates, applies UpdateMapping and then closes.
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
    /// Interaction logic for MappingStructureDialog.xaml
    /// </summary>
    public partial class MappingStructureDialog
    {
        internal MappingStructureDialogViewModel ViewModel
        {
            get
            {
                return (MappingStructureDialogViewModel)DataContext;
            }
        }
        internal MappingStructureDialog(MappingItem target, MappingItem source, MappingInfo mapping)
        {
            InitializeComponent();

            // The first column names what the rows bind: fields for Input mappings and properties
            // otherwise.
            MappingsGrid.Columns[0].Header = mapping.Direction == MappingDirections.Input ? "Field" : "Property";

            DataContext = new MappingStructureDialogViewModel(target, source, mapping);

            MappingsGrid.Focus();
        }

        private void OnMappingExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                DataType targetDataType = DataTypeHelper.GetDataType(ViewModel.Target.DataType);
                DataType sourceDataType = DataTypeHelper.GetDataType(ViewModel.Source.DataType);

                // Either activity may be absent, so every collection built from one stays null
                // when that activity is missing.
                FunctionActivityInfo functionActivity = ObjectContext.Get<FunctionActivityInfo>(false);
                TableActivityInfo tableActivity = ObjectContext.Get<TableActivityInfo>(false);
                // The "..." button sits inside a row, so its data context is the binding of the
                // clicked row, whichever row is currently selected.
                MappingBindingInfo setter = ((FrameworkElement)sender).DataContext as MappingBindingInfo;
                MappingItemCollection items = null;
                MappingItemCollection properties = null;
                MappingItemCollection functionParameters = functionActivity == null ? null : MappingItemHelper.GetItemCollectionForFunction(functionActivity);
                MappingItemCollection tableParameters = tableActivity == null ? null : MappingItemHelper.GetItemCollectionForTable(tableActivity);
                MappingItemCollection loopVariables = null;

                // The direction decides which side supplies what. For Input the fields come from
                // the target and the properties from the source's data type, and for Output these
                // roles are swapped.
                if (ViewModel.Mapping.Direction == MappingDirections.Input)
                {
                    if (functionActivity != null)
                    {
                        items = MappingItemHelper.GetItemCollectionForFields(MappingItemHelper.GetFieldsForFunction(ViewModel.Target, functionActivity), true);
                    }
                    properties = MappingItemHelper.GetItemCollectionForPropertyDescriptors(sourceDataType);
                }
                else
                {
                    if (functionActivity != null)
                    {
                        items = MappingItemHelper.GetItemCollectionForFields(MappingItemHelper.GetFieldsForFunction(ViewModel.Source, functionActivity), true);
                    }
                    properties = MappingItemHelper.GetItemCollectionForPropertyDescriptors(targetDataType);
                }
                // A table activity replaces any function fields chosen above with the table's own
                // fields, so the table wins when both activities are present.
                if (tableActivity != null)
                {
                    items = MappingItemHelper.GetItemCollectionForFields(tableActivity.Fields, false);
                }
                // Loop variables are offered for a collection target. When the data-type lookup
                // returned null, they are offered for a target whose data type is named Table.
                if (targetDataType != null && targetDataType.IsCollection || targetDataType == null && ViewModel.Target.DataType == "Table")
                {
                    loopVariables = MappingItemHelper.GetItemCollectionForLoop();
                }

                var dialog = new MappingExpressionDialog(setter.Name, setter.DataType, setter.Value, items, properties, functionParameters, tableParameters, loopVariables) { Owner = this };
                if (dialog.ShowDialog() == true)
                {
                    // The value is written straight into the clicked row's binding, and only when
                    // the expression dialog returns true.
                    setter.Value = dialog.ViewModel.Expression;
                }
            });
        }

        private void OnAutomapButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // AutoMap returns how many items it mapped, and zero gets its own message instead
                // of reporting 0 items.
                int count = ViewModel.AutoMap();
                if (count == 0)
                {
                    MessageBoxHelper.Show("There are no items that can be mapped automatically.");
                }
                else
                {
                    MessageBoxHelper.Show("{0} item(s) have been mapped automatically.", count);
                }
            });
        }

        private void OnClearButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                ViewModel.Clear();
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                string error;
                // A validation failure keeps the dialog open. Otherwise the mapping is updated
                // before DialogResult closes the window.
                if (!ViewModel.Validate(out error))
                {
                    MessageBoxHelper.ShowError(error);
                    return;
                }

                ViewModel.UpdateMapping();

                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
