using System;
using System.Windows;
using System.Windows.Input;

using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.ViewModels;

namespace WebServiceDesigner
{
    /// <summary>
    /// Interaction logic for VariablesDialog.xaml
    /// </summary>
    public partial class VariablesDialog : Window
    {
        #region Public properties

        /// <summary>
        /// Gets the view model for the dialog.
        /// </summary>
        /// <value>
        /// The view model for the dialog.
        /// </value>
        internal VariablesDialogViewModel ViewModel
        {
            // DataContext must hold a VariablesDialogViewModel; the constructor sets one before
            // anything reads it.
            get { return (VariablesDialogViewModel)DataContext; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariablesDialog"/> class with the specified variable infos.
        /// </summary>
        /// <param name="variables">The variable infos.</param>
        internal VariablesDialog(VariableInfoCollection variables)
        {
            InitializeComponent();

            DataContext = new VariablesDialogViewModel(variables);

            ViewModel.NewVariableCommandExecuted += OnNewVariableCommandExecuted;
            ViewModel.EditVariableCommandExecuted += OnEditVariableCommandExecuted;
            ViewModel.DeleteVariableCommandExecuted += OnDeleteVariableCommandExecuted;

            // Unlike the parameters dialog, this one has no lock flag, so the grid is always
            // enabled and focused.
            VariablesGrid.Focus();
        }

        #endregion

        #region Event handling methods

        /// <summary>
        /// Handles the NewVariableCommandExecuted event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        private void OnNewVariableCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // The current collection is published through ObjectContext before the edit dialog
                // is created, so it is in place while that dialog is built and shown.
                ObjectContext.Set(ViewModel.Variables);

                EditVariableDialog dialog = new EditVariableDialog
                {
                    Owner = this
                };

                // A null result counts the same as Cancel, and the collection is left untouched.
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    UpdateVariable(dialog.ViewModel.Variable);
                }
                else
                {
                    // UpdateVariable is skipped on cancel, so focus has to be returned to the grid
                    // here.
                    VariablesGrid.Focus();
                }
            });
        }

        /// <summary>
        /// Handles the EditVariableCommandExecuted event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        private void OnEditVariableCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.SelectedVariable != null)
                {
                    ObjectContext.Set(ViewModel.Variables);

                    // The edited result replaces this selected item, which is why UpdateVariable
                    // is called with replace set to true.
                    EditVariableDialog dialog = new EditVariableDialog(ViewModel.SelectedVariable)
                    {
                        Owner = this
                    };

                    if (dialog.ShowDialog().GetValueOrDefault())
                    {
                        UpdateVariable(dialog.ViewModel.Variable, true);
                    }
                    else
                    {
                        VariablesGrid.Focus();
                    }
                }
            });
        }

        /// <summary>
        /// Handles the DeleteVariableCommandExecuted event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        private void OnDeleteVariableCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.SelectedVariable != null)
                {
                    // The user confirms first; declining returns before any usage check or
                    // removal.
                    if (!MessageBoxHelper.Confirm("Do you really want to delete the variable '{0}'?".ReplaceWith(ViewModel.SelectedVariable.Name)))
                    {
                        VariablesGrid.Focus();
                        return;
                    }

                    // The collection is published before the usage check runs, matching what the
                    // new and edit paths do.
                    ObjectContext.Set(ViewModel.Variables);

                    // The item is removed only when the check returns true; the message template
                    // receives the variable name as {0}.
                    if (ObjectUsageHelper.CheckForVariable(this, ViewModel.SelectedVariable.Name, "Variable '{0}' cannot be deleted, because the variable is used as part of the defined activities."))
                    {
                        ViewModel.Variables.Remove(ViewModel.SelectedVariable);
                        // Clearing the selection makes UpdateVariable select the first remaining
                        // row, or nothing if the list is now empty.
                        ViewModel.SelectedVariable = null;

                        UpdateVariable();
                    }
                }
            });
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the VariablesGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The MouseButtonEventArgs instance containing the event data.</param>
        private void OnVariablesGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                ICommand command = ViewModel.EditVariableCommand;
                // Routing through the command lets CanExecute gate the double-click the same way
                // it gates the Edit button.
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            });
        }

        /// <summary>
        /// Handles the Click event of the OkButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RoutedEventArgs instance containing the event data.</param>
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                string message;
                // A failed validation shows the message and keeps the dialog open, so DialogResult
                // is set to true only for valid data.
                if (!ViewModel.Validate(out message))
                {
                    MessageBoxHelper.ShowError(message);
                }
                else
                {
                    DialogResult = true;
                }
            });
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RoutedEventArgs instance containing the event data.</param>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Updates a variable in the list of variable infos.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="replace">Flag whether the variable should replace an existing variable.</param>
        private void UpdateVariable(VariableInfo variable, bool replace = false)
        {
            // Replace uses the current SelectedVariable to find the old entry, so it must run
            // before SelectedVariable is reassigned below.
            if (replace)
            {
                ViewModel.Variables.Replace(ViewModel.SelectedVariable, variable);
            }
            else
            {
                ViewModel.Variables.Add(variable);
            }

            ViewModel.SelectedVariable = variable;

            UpdateVariable();
        }

        /// <summary>
        /// Updates the UI for the list of variable infos.
        /// </summary>
        private void UpdateVariable()
        {
            // The grid re-reads the collection so it shows the Add, Replace or Remove just made.
            VariablesGrid.Items.Refresh();

            // With 3 rows: a selected item found at row 2 gives index 2, no selection gives 0, and
            // an empty grid gives -1, which clears the selection. IndexOf also yields -1 when the
            // item is not in the grid.
            int index = -1;
            if (ViewModel.SelectedVariable != null)
            {
                index = VariablesGrid.Items.IndexOf(ViewModel.SelectedVariable);
            }
            else if (VariablesGrid.Items.Count > 0)
            {
                index = 0;
            }

            VariablesGrid.SelectedIndex = index;

            VariablesGrid.Focus();
        }

        #endregion
    }
}
