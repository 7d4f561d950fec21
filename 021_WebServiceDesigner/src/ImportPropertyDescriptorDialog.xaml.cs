/*
 * Imports the fields of an SAP table, or of a structured parameter of an SAP function, as
 * properties of a custom data type. A search takes the current SAP connection, the search text and
 * the object type, runs inside a progress dialog, and fills either the field grid or the parameter
 * combo box. Choosing a parameter shows its fields. On OK the selected fields become the view
 * model's PropertyDescriptors, and the object is added to the recently used list. The view model
 * and the combo box hold the results between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    /// <summary>
    /// Imports the properties of a custom data type from the fields of an SAP table or structure,
    /// or from a structure or table parameter of an SAP function. The chosen fields become the
    /// view model's PropertyDescriptors on OK.
    /// </summary>
    public partial class ImportPropertyDescriptorDialog : Window
    {
        internal ImportPropertyDescriptorDialogViewModel ViewModel => (ImportPropertyDescriptorDialogViewModel)DataContext;

        internal ImportPropertyDescriptorDialog()
        {
            InitializeComponent();
            // The DataContext must be assigned before the subscriptions below, because ViewModel
            // casts DataContext; until then it yields null and the += lines would throw.
            DataContext = new ImportPropertyDescriptorDialogViewModel();
            ViewModel.SearchCommandExecuted += OnSearchCommandExecuted;
            ViewModel.ClearCommandExecuted += OnClearCommandExecuted;
            ViewModel.SelectAllCommandExecuted += (sender, e) => SetAllSelected(true);
            ViewModel.DeselectAllCommandExecuted += (sender, e) => SetAllSelected(false);
            SearchTextBox.Focus();
        }

        private void OnObjectTypeChecked(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // ViewModel is null until the constructor assigns DataContext, so a Checked event
                // raised before that is ignored.
                if (ViewModel == null)
                {
                    return;
                }

                // IsChecked is a bool?, so null counts as Table; switching type drops the
                // parameters and fields found for the other type.
                ViewModel.ObjectType = FunctionRadioButton.IsChecked == true ? ObjectTypes.Function : ObjectTypes.Table;
                FunctionParameterPanel.Visibility = ViewModel.ObjectType == ObjectTypes.Function ? Visibility.Visible : Visibility.Collapsed;
                FunctionParametersComboBox.ItemsSource = null;
                ViewModel.PropertyDescriptorItems = null;
            });
        }

        /// <summary>
        /// Reads the fields of the table, or the structured parameters of the function, named by
        /// the search text.
        /// </summary>
        private void OnSearchCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.SearchText.IsNullOrWhiteSpace())
                {
                    MessageBoxHelper.ShowError("Please first enter the search text before pressing the button.");
                    return;
                }

                // These are copied into locals for the lambda given to ProgressDialog.Execute, so
                // the search uses the values as they were at the click.
                SAPConnection connection = App.CurrentSAPConnection;
                string name = ViewModel.SearchText;
                ObjectTypes objectType = ViewModel.ObjectType;
                PropertyDescriptorBindingInfoCollection items = null;
                List<FunctionParameter> parameters = null;

                // Results are cleared first, so a failed search leaves no stale fields or
                // parameters on screen.
                ViewModel.PropertyDescriptorItems = null;
                FunctionParametersComboBox.ItemsSource = null;

                ProgressDialogResult result = ProgressDialog.Execute(this, "Searching...", () =>
                {
                    if (objectType == ObjectTypes.Function)
                    {
                        parameters = SAPHelper.GetStructuredParametersFromFunction(connection, name);
                    }
                    else
                    {
                        items = SAPHelper.GetPropertyDescriptorBindingsFromTable(connection, name);
                    }
                }, ProgressDialogSettings.WithLabelOnly);

                if (result.OperationFailed)
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                    return;
                }

                if (objectType == ObjectTypes.Function)
                {
                    // The function name is kept now because OK records FunctionName, not the
                    // search text, which the user may edit after the search.
                    ViewModel.FunctionName = name;
                    FunctionParametersComboBox.ItemsSource = parameters;
                    // Moving from -1 to index 0 raises SelectionChanged, which shows the first
                    // parameter's fields; with no parameters the index stays -1 and the grid stays
                    // empty.
                    FunctionParametersComboBox.SelectedIndex = parameters.Count > 0 ? 0 : -1;
                }
                else
                {
                    ViewModel.PropertyDescriptorItems = items;
                }
            });
        }

        private void OnFunctionParametersComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Execute(() =>
            {
                var parameter = FunctionParametersComboBox.SelectedItem as FunctionParameter;
                // A null selection, e.g. after the ItemsSource is reset, empties the grid.
                ViewModel.PropertyDescriptorItems = parameter == null ? null : parameter.Fields;
            });
        }

        private void OnClearCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // Only the saved entries of the current object type are cleared; the dialog's list
                // is then emptied.
                App.MainWindowViewModel.RecentUsedObjects.ClearAndSaveSettings(ViewModel.ObjectType);
                ViewModel.RecentUsedObjects = null;
            });
        }

        private void OnRecentUsedObjectsGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                var recentUsedObject = RecentUsedObjectsGrid.SelectedItem as RecentUsedObject;
                if (recentUsedObject != null)
                {
                    // Running the search command repeats the search for the chosen object, with
                    // the current object type.
                    ViewModel.SearchText = recentUsedObject.Name;
                    ViewModel.SearchCommand.Execute(null);
                }
            });
        }

        private void SetAllSelected(bool isSelected)
        {
            // PropertyDescriptorItems is null before a search or after a failed one, and then
            // nothing is changed.
            if (ViewModel.PropertyDescriptorItems != null)
            {
                foreach (PropertyDescriptorBindingInfo item in ViewModel.PropertyDescriptorItems)
                {
                    item.IsSelected = isSelected;
                }
            }
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                // With 5 fields and 2 of them ticked, 2 descriptors are built; with none ticked,
                // or with no search done, an error is shown and the dialog stays open.
                var selected = ViewModel.PropertyDescriptorItems == null
                    ? new List<PropertyDescriptorBindingInfo>()
                    : ViewModel.PropertyDescriptorItems.Where(i => i.IsSelected).ToList();
                if (selected.Count == 0)
                {
                    MessageBoxHelper.ShowError("Please first select the properties to import.");
                    return;
                }

                var propertyDescriptors = new PropertyDescriptorInfoCollection();
                foreach (PropertyDescriptorBindingInfo item in selected)
                {
                    propertyDescriptors.Add(item.PropertyDescriptor);
                }
                ViewModel.PropertyDescriptors = propertyDescriptors;

                string objectName = ViewModel.ObjectType == ObjectTypes.Function ? ViewModel.FunctionName : ViewModel.SearchText;
                App.MainWindowViewModel.RecentUsedObjects.AddOrIgnore(new RecentUsedObject
                {
                    Name = objectName,
                    Description = string.Empty,
                    ObjectType = ViewModel.ObjectType
                });

                // Setting DialogResult closes the dialog, and the caller then reads
                // ViewModel.PropertyDescriptors.
                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
