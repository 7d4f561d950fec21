/*
 * Creates or edits a ResourceTypeInfo in a modal dialog. Changing the custom data type first asks
 * for confirmation, then refreshes the data service keys, the resource type and the operations. If
 * the user declines, the previous type is restored while a flag suppresses the selection event
 * that the restore raises. Editing an operation opens a DesignerDialog, and the result is stored
 * back on the resource type according to the operation's name. OK closes the dialog only after
 * validation passes.
 */
namespace WebServiceDesigner
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using DataModels;
    using ViewModels;
    using Core;
    using Helpers;

    public partial class EditResourceTypeDialog
    {
        /// <summary>
        /// Set while the handler itself reverts the combo box, so any selection change raised by
        /// that revert returns at once instead of asking again.
        /// </summary>
        private bool _interruptCustomDataTypeComboBoxSelectionChangedHandlerExecution;

        /// <summary>
        /// The add form starts from a new ResourceTypeInfo, and the window is titled "New Entity
        /// Dialog".
        /// </summary>
        internal EditResourceTypeDialog()
            : this(add: true, resourceType: new ResourceTypeInfo())
        {
        }

        internal EditResourceTypeDialog(ResourceTypeInfo resourceType)
            : this(add: false, resourceType: resourceType)
        {
        }

        private EditResourceTypeDialog(bool add, ResourceTypeInfo resourceType)
        {
            InitializeComponent();
            // For example, add=false produces the title "Edit Entity Dialog".
            Title = (add ? "New" : "Edit") + " Entity Dialog";
            DataContext = new EditResourceTypeDialogViewModel(resourceType);
            ViewModel.EditOperationCommandExecuted += OnEditOperationCommandExecuted;
        }

        internal EditResourceTypeDialogViewModel ViewModel
        {
            get
            {
                return (EditResourceTypeDialogViewModel)DataContext;
            }
        }

        private void OnCustomDataTypeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Execute(() =>
            {
                if (_interruptCustomDataTypeComboBoxSelectionChangedHandlerExecution)
                {
                    return;
                }
                // With no removed item, the event is an initial selection that replaces nothing,
                // so no confirmation is asked and the refresh runs directly.
                if (e.RemovedItems.Count > 0)
                {
                    if (MessageBoxHelper.Confirm("Changing the custom data type will create new operations and delete already defined activities. Do you want to continue?"))
                    {
                        // The key name chosen under the old type is cleared before the keys are
                        // refreshed below for the new type.
                        ViewModel.ResourceType.DataServiceKeyName = null;
                    }
                    else
                    {
                        // Restores the previous type from RemovedItems[0]; the using block clears
                        // the flag even if the assignment throws, and return skips the refresh
                        // steps.
                        using (InterruptCustomDataTypeComboBoxSelectionChangedHandlerExecution())
                        {
                            ViewModel.ResourceType.CustomDataTypeName = (string)e.RemovedItems[0];
                        }
                        return;
                    }
                }
                // The three refreshes run only after a confirmed change or an initial selection.
                ViewModel.UpdateDataServiceKeys();
                ViewModel.UpdateResourceType();
                ViewModel.UpdateOperations();
            });
        }

        private void OnEditOperationCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.SelectedOperation != null)
                {
                    // The flag is placed in ObjectContext before the DesignerDialog is created, so
                    // it is already set when that dialog is built.
                    ObjectContext.Set("BlockParameterUpdates", true);
                    var dlg = new DesignerDialog(ViewModel.SelectedOperation)
                    {
                        Owner = this
                    };
                    if (dlg.ShowDialog().GetValueOrDefault())
                    {
                        var operation = dlg.ViewModel.Operation;
                        // The edited operation is stored back by its name; for example, an
                        // operation named "Update" replaces UpdateOperation. Any other name is not
                        // stored, but the operation list is still refreshed.
                        switch (operation.Name)
                        {
                            case "GetAll":
                                ViewModel.ResourceType.GetAllOperation = operation;
                                break;
                            case "Create":
                                ViewModel.ResourceType.CreateOperation = operation;
                                break;
                            case "Update":
                                ViewModel.ResourceType.UpdateOperation = operation;
                                break;
                            case "Delete":
                                ViewModel.ResourceType.DeleteOperation = operation;
                                break;
                        }
                        ViewModel.UpdateOperations();
                    }
                    else
                    {
                        OperationsGrid.Focus();
                    }
                }
            });
        }

        private void OnOperationMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                // A double-click goes through the edit command and respects CanExecute, so the
                // same rules apply as when the command is invoked directly.
                var command = ViewModel.EditOperationCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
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
                DialogResult = true;
            });
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Sets the suppression flag and returns a DisposableAction that clears it again, for use
        /// in a using block.
        /// </summary>
        private IDisposable InterruptCustomDataTypeComboBoxSelectionChangedHandlerExecution()
        {
            _interruptCustomDataTypeComboBoxSelectionChangedHandlerExecution = true;
            return new DisposableAction(() =>
            {
                _interruptCustomDataTypeComboBoxSelectionChangedHandlerExecution = false;
            });
        }
    }
}
