/*
 * Edits a SwitchActivityInfo, where the selected variable supplies the data type of every case
 * expression. Case rows are added and removed in response to view model command events, and each
 * row's expression is edited in a MappingExpressionDialog. The activity is placed in ObjectContext
 * at construction, while the operation whose variables are looked up is read from ObjectContext
 * when an expression is edited. On OK, validation must pass before UpdateSwitchCases runs and the
 * dialog closes.
 */
namespace WebServiceDesigner
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DataModels;
    using ViewModels;
    using Core;
    using Helpers;

    public partial class SwitchActivityDialog
    {
        internal SwitchActivityDialog(SwitchActivityInfo switchActivity)
        {
            // The activity goes into ObjectContext before the XAML and the view model are built,
            // so it is already available there while they are created.
            ObjectContext.Set(switchActivity);
            InitializeComponent();
            DataContext = new SwitchActivityDialogViewModel(switchActivity);
            ViewModel.NewSwitchCaseCommandExecuted += OnNewSwitchCaseCommandExecuted;
            ViewModel.DeleteSwitchCaseCommandExecuted += OnDeleteSwitchCaseCommandExecuted;
            ViewModel.MoveUpSwitchCaseCommandExecuted += OnMoveUpSwitchCaseCommandExecuted;
            ViewModel.MoveDownSwitchCaseCommandExecuted += OnMoveDownSwitchCaseCommandExecuted;
        }

        internal SwitchActivityDialogViewModel ViewModel
        {
            get
            {
                return (SwitchActivityDialogViewModel)DataContext;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ResizeAndCenterActivityDialog();
        }

        private void OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            this.ExecuteHelp();
        }

        private void OnNewSwitchCaseCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                ViewModel.CreateNewSwitchCase();
            });
        }

        private void OnDeleteSwitchCaseCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // A null selection is skipped, so Remove is never called with null.
                if (ViewModel.SelectedSwitchCase != null)
                {
                    ViewModel.SwitchCases.Remove(ViewModel.SelectedSwitchCase);
                }
            });
        }

        private void OnMoveUpSwitchCaseCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
            });
        }

        private void OnMoveDownSwitchCaseCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
            });
        }

        private void OnSwitchCaseExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                var selectedVariable = VariablesComboBox.SelectedItem as string;
                // Without a selected variable there is no data type for the expression, so the
                // button does nothing.
                if (selectedVariable.IsNullOrWhiteSpace() == false)
                {
                    var operation = ObjectContext.Get<WebServiceOperationInfo>();
                    // The variable is looked up by name among the current operation's variables,
                    // and a null entry leaves the expression untouched.
                    if (operation.Variables[selectedVariable] != null)
                    {
                        // The "..." button sits inside a row, so its data context is the case of the
                        // clicked row, whichever row is currently selected.
                        var selectedSwitchCase = ((FrameworkElement)sender).DataContext as SwitchCaseBindingInfo;
                        var dataType = operation.Variables[selectedVariable].DataType;
                        // The dialog needs both the row's case and the variable's data type; if
                        // either is missing, nothing happens.
                        if (selectedSwitchCase != null && dataType != null)
                        {
                            // Only the variable name, its data type and the case's current
                            // expression are passed, and the remaining arguments are null.
                            var dlg = new MappingExpressionDialog(selectedVariable, dataType, selectedSwitchCase.Expression, null, null, null, null, null)
                            {
                                Owner = this,
                                Title = "Switch Case Expression Dialog",
                                ExpressionBoxLabel = "Switch Case Expression:"
                            };
                            // The expression is copied back only when the dialog returns true, so
                            // Cancel leaves the case unchanged.
                            if (dlg.ShowDialog().GetValueOrDefault())
                            {
                                selectedSwitchCase.Expression = dlg.ViewModel.Expression;
                            }
                        }
                    }
                }
            });
        }

        private void OnVariablesComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Execute(() =>
            {
                // Only single-item changes are read. For example, switching from variable A to B
                // gives added "B" and removed "A", while a first selection has no removed item and
                // skips the binding update.
                var addedItem = e.AddedItems.Count == 1 ? e.AddedItems[0] as string : null;
                var removedItem = e.RemovedItems.Count == 1 ? e.RemovedItems[0] as string : null;
                if (removedItem.IsNullOrWhiteSpace() == false)
                {
                    ViewModel.UpdateSwitchCaseBindings(addedItem, removedItem);
                }
                // Checked after any binding update, so IsVariableSelected reflects whether the
                // combo box now has any selection.
                ViewModel.IsVariableSelected = VariablesComboBox.SelectedIndex >= 0;
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                string message;
                if (!ViewModel.Validate(out message))
                {
                    MessageBoxHelper.ShowError(message);
                    return;
                }
                // Cases are updated only after validation passes, immediately before the dialog
                // closes with a true result.
                ViewModel.UpdateSwitchCases();
                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
