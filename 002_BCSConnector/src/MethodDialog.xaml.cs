/*
 * Code-behind for a WPF window that edits one method of an entity: its input parameter grid,
 * filter descriptors, localized names and an optional preview. A MethodDialogViewModel wraps the
 * entity and method. The window subscribes to the view model's new, edit and delete filter
 * commands and handles them by opening FilterDialog and writing the result into
 * MethodInfo.FilterDescriptors. After any filter change, the parameterless
 * UpdateFilterDescriptorInfo recomputes mappings, refreshes both grids and restores the selection.
 * OK closes only after the view model validates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.Resources;

namespace BCSConnector
{
    public partial class MethodDialog : Window
    {
        #region Constants

        /// <summary>
        /// Column positions in InputParametersGrid. They must match the XAML column order, because
        /// the handlers compare column indexes against them; index 1 has no constant.
        /// </summary>
        internal const int NameColumnIndex = 0;
        internal const int ValueColumnIndex = 2;
        internal const int FilterColumnIndex = 3;
        internal const int MappingColumnIndex = 4;

        #endregion

        #region Constructors

        public MethodDialog()
        {
            InitializeComponent();
        }

        internal MethodDialog(EntityInfo entityInfo, MethodInfo methodInfo)
            : this()
        {
            DataContext = new ViewModels.MethodDialogViewModel(entityInfo, methodInfo);

            // These use +=, so each constructor call adds one subscription per command.
            ViewModel.NewFilterCommandExecuted += OnNewFilterCommandExecuted;
            ViewModel.EditFilterCommandExecuted += OnEditFilterCommandExecuted;
            ViewModel.DeleteFilterCommandExecuted += OnDeleteFilterCommandExecuted;

            // Preview is usable and visible only for Finder methods. Other method types get
            // Hidden, which keeps its layout space.
            PreviewButton.IsEnabled = methodInfo.MethodType == MethodTypes.Finder;

            PreviewButton.Visibility = methodInfo.MethodType == MethodTypes.Finder ? Visibility.Visible : Visibility.Hidden;

            // The TableWhereClause TextBox, should be editable, when:
            // the object type is table and the method type is finder...
            if (entityInfo.ObjectType == ObjectTypes.Table && methodInfo.MethodType == MethodTypes.Finder)
            {
                TableWhereClauseText.IsEnabled = true;
                TableWhereClauseText.IsReadOnly = false;
            }
        }

        #endregion

        #region Properties

        internal ViewModels.MethodDialogViewModel ViewModel
        {
            get { return (ViewModels.MethodDialogViewModel)DataContext; }
        }

        #endregion

        #region GUI event handlers

        private void OnInputParametersGridLoaded(object sender, RoutedEventArgs e)
        {
            // Turns the view model's flags into column visibility: true becomes Visible and false
            // becomes Collapsed. This runs only on Loaded, so later flag changes don't affect the
            // columns.
            var booleanToVisibility = new BooleanToVisibilityConverter();

            InputParametersGrid.Columns[FilterColumnIndex].Visibility = (Visibility)booleanToVisibility
                .Convert(ViewModel.IsInputParametersGridFilterColumnVisible, typeof(Visibility), null, Thread.CurrentThread.CurrentUICulture);

            InputParametersGrid.Columns[MappingColumnIndex].Visibility = (Visibility)booleanToVisibility
                .Convert(ViewModel.IsInputParametersGridMappingColumnVisible, typeof(Visibility), null, Thread.CurrentThread.CurrentUICulture);
        }

        private void OnInputParametersGridBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // A parameter with a mapping name can't have its Value cell edited; only unmapped
            // parameters accept a typed value.
            if (InputParametersGrid.Columns.IndexOf(e.Column) == ValueColumnIndex)
            {
                var inputParameterInfo = e.Row.Item as InputParameterInfo;
                if (inputParameterInfo != null && !String.IsNullOrWhiteSpace(inputParameterInfo.MappingName))
                {
                    e.Cancel = true;
                }
            }
        }

        private void OnInputParametersGridCurrentCellChanged(object sender, EventArgs e)
        {
            // Moving onto the Mapping column opens the editor right away, so no second click is
            // needed.
            if (InputParametersGrid.Columns.IndexOf(InputParametersGrid.CurrentColumn) == MappingColumnIndex)
            {
                InputParametersGrid.BeginEdit();
            }
        }

        private void OnInputParametersGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click on text in the Name column of a selected InputParameterInfo
            // opens ABAPTypeDialog, and only with a SAP connection that passes Validate.
            if (e.OriginalSource is TextBlock && InputParametersGrid.CurrentColumn != null)
            {
                if (InputParametersGrid.Columns.IndexOf(InputParametersGrid.CurrentColumn) == NameColumnIndex)
                {
                    var inputParameterInfo = InputParametersGrid.SelectedItem as InputParameterInfo;
                    if (inputParameterInfo != null)
                    {
                        Core.SAPConnection connection = App.MainWindowViewModel.SAPConnection;

                        if (connection == null || !connection.Validate())
                        {
                            MessageBoxHelper.ShowError(StringTable.SAPConnectionIsNotValid);
                            return;
                        }

                        // A null IsUnicode is passed as false.
                        new ABAPTypeDialog(inputParameterInfo, connection.IsUnicode.GetValueOrDefault())
                        {
                            Owner = this
                        }.ShowDialog();
                    }
                }
            }
        }

        private void OnNewFilterCommandExecuted(object sender, EventArgs e)
        {
            // New filters start from a blank descriptor; FilterDialog gets true here and false in
            // the edit handler.
            var fdi = new FilterDescriptorInfo();
            var dialog = new FilterDialog(true, ViewModel.EntityInfo, ViewModel.MethodInfo, fdi, GetFilterDialogFieldNames(), GetFilterDialogInputParameterNames())
            {
                Owner = this
            };

            // ShowDialog returns a nullable bool, and null counts as not accepted.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                UpdateFilterDescriptorInfo(dialog.ViewModel.FilterDescriptorInfo, false);
            }
        }

        private void OnEditFilterCommandExecuted(object sender, EventArgs e)
        {
            if (ViewModel.FilterDescriptorInfo != null)
            {
                // Editing opens the current descriptor. On accept, the descriptor the dialog
                // returns replaces the current one by reference.
                var dialog = new FilterDialog(false, ViewModel.EntityInfo, ViewModel.MethodInfo, ViewModel.FilterDescriptorInfo, GetFilterDialogFieldNames(), GetFilterDialogInputParameterNames())
                {
                    Owner = this
                };

                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    UpdateFilterDescriptorInfo(dialog.ViewModel.FilterDescriptorInfo, true);
                }
            }
        }

        private void OnDeleteFilterCommandExecuted(object sender, EventArgs e)
        {
            if (ViewModel.FilterDescriptorInfo != null)
            {
                // The descriptor is removed from the method's own collection before the grids are
                // refreshed and the selection is recomputed.
                ViewModel.MethodInfo.FilterDescriptors.Remove(ViewModel.FilterDescriptorInfo);

                UpdateFilterDescriptorInfo();
            }
        }

        private void OnLocaliseDisplayNamesButtonClick(object sender, RoutedEventArgs e)
        {
            string tag = (sender as Button).Tag as string;
            // Only a button tagged "MethodName" opens the localization dialog.
            if (!String.IsNullOrWhiteSpace(tag) && tag == "MethodName")
            {
                var dialog = new LocalizationDialog(
                    String.Format("Method '{0}'", ViewModel.MethodInfo.Name), ViewModel.MethodInfo.LocalizedDisplayNames);
                dialog.Owner = this;

                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    // A null collection from the dialog becomes an empty one, so the method's
                    // LocalizedDisplayNames is not set to null here.
                    ViewModel.MethodInfo.LocalizedDisplayNames = dialog.ViewModel.LocalizedDisplayNames ?? new LocalizedDisplayNameInfoCollection();
                }
            }
        }

        private void OnPreviewButtonClick(object sender, RoutedEventArgs e)
        {
            new MethodPreviewDialog(ViewModel.EntityInfo, ViewModel.MethodInfo) { Owner = this }.ShowDialog();

            // The preview is modal, so this refresh runs after it closes and redraws the filter
            // rows from their current values.
            FiltersGrid.Items.Refresh();
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            string message;
            if (!ViewModel.Validate(out message))
            {
                MessageBoxHelper.ShowError(message);
                return;
            }

            DialogResult = true;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region Methods

        private List<string> GetFilterDialogFieldNames()
        {
            // The field and parameter name lists are rebuilt on each call and handed to
            // FilterDialog as fresh lists.
            return ViewModel.EntityInfo.Fields.Select(f => f.FieldName).ToList();
        }

        private List<string> GetFilterDialogInputParameterNames()
        {
            return ViewModel.MethodInfo.InputParameters.Select(ip => ip.Name).ToList();
        }

        /// <summary>
        /// replace swaps out the currently selected descriptor in place; otherwise the descriptor
        /// is appended. Either way it becomes the current one.
        /// </summary>
        private void UpdateFilterDescriptorInfo(FilterDescriptorInfo fdi, bool replace)
        {
            if (replace)
            {
                ViewModel.MethodInfo.FilterDescriptors.Replace(ViewModel.FilterDescriptorInfo, fdi);
            }
            else
            {
                ViewModel.MethodInfo.FilterDescriptors.Add(fdi);
            }

            ViewModel.FilterDescriptorInfo = fdi;

            UpdateFilterDescriptorInfo();
        }

        private void UpdateFilterDescriptorInfo()
        {
            // Mappings are recomputed before both grids refresh, so the refreshed rows show the
            // updated mapping.
            ViewModel.UpdateFilterMapping();

            FiltersGrid.Items.Refresh();
            InputParametersGrid.Items.Refresh();

            // Selects the current descriptor's row, otherwise the first row, otherwise -1 to clear
            // the selection. For example, with no current descriptor and three rows the index is
            // 0, and with no rows it is -1. A current descriptor that isn't in the grid also gives
            // -1.
            int index = -1;

            if (ViewModel.FilterDescriptorInfo != null)
            {
                index = FiltersGrid.Items.IndexOf(ViewModel.FilterDescriptorInfo);
            }
            else if (FiltersGrid.Items.Count > 0)
            {
                index = 0;
            }
            
            FiltersGrid.SelectedIndex = index;
        }

        #endregion
    }
}
