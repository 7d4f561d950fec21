using System;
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
    /// Interaction logic for ParametersDialog.xaml
    /// </summary>
    public partial class ParametersDialog : Window
    {
        #region Public properties

        /// <summary>
        /// Gets the view model for the dialog.
        /// </summary>
        /// <value>
        /// The view model for the dialog.
        /// </value>
        internal ParametersDialogViewModel ViewModel
        {
            get { return (ParametersDialogViewModel)DataContext; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParametersDialog"/> class with the specified parameter infos.
        /// </summary>
        /// <param name="parameters">The parameter infos.</param>
        internal ParametersDialog(ParameterInfoCollection parameters)
        {
            InitializeComponent();

            DataContext = new ParametersDialogViewModel(parameters);

            ViewModel.NewParameterCommandExecuted += OnNewParameterCommandExecuted;
            ViewModel.EditParameterCommandExecuted += OnEditParameterCommandExecuted;
            ViewModel.DeleteParameterCommandExecuted += OnDeleteParameterCommandExecuted;

            // When the shared flag is set, OK and the grid are disabled, so edits made here can
            // never be confirmed. Only Cancel can end the dialog.
            if (ObjectContext.Get<bool>("BlockParameterUpdates", false))
            {
                OkButton.IsEnabled = false;
                ParametersGrid.IsEnabled = false;
            }
            else
            {
                // Focus is requested only in the enabled case, because a disabled grid cannot take
                // keyboard focus.
                ParametersGrid.Focus();
            }
        }

        #endregion

        #region Event handling methods

        /// <summary>
        /// Handles the NewParameterCommandExecuted event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        private void OnNewParameterCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                // The current collection is published through ObjectContext before the edit dialog
                // is created, so it is in place while that dialog is built and shown.
                ObjectContext.Set(ViewModel.Parameters);

                EditParameterDialog dialog = new EditParameterDialog
                {
                    Owner = this
                };

                // A null result counts the same as Cancel, and the collection is left untouched.
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    UpdateParameter(dialog.ViewModel.Parameter);
                }
                else
                {
                    // UpdateParameter is skipped on cancel, so focus has to be returned to the
                    // grid here.
                    ParametersGrid.Focus();
                }
            });
        }

        /// <summary>
        /// Handles the EditParameterCommandExecuted event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        private void OnEditParameterCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.SelectedParameter != null)
                {
                    ObjectContext.Set(ViewModel.Parameters);

                    // The edited result replaces this selected item, which is why UpdateParameter
                    // is called with replace set to true.
                    EditParameterDialog dialog = new EditParameterDialog(ViewModel.SelectedParameter)
                    {
                        Owner = this
                    };

                    if(dialog.ShowDialog().GetValueOrDefault())
                    {
                        UpdateParameter(dialog.ViewModel.Parameter, true);
                    }
                    else
                    {
                        ParametersGrid.Focus();
                    }
                }
            });
        }

        /// <summary>
        /// Handles the DeleteParameterCommandExecuted event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs instance containing the event data.</param>
        private void OnDeleteParameterCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                if (ViewModel.SelectedParameter != null)
                {
                    // The user confirms first; declining returns before any usage check or
                    // removal.
                    if (!MessageBoxHelper.Confirm("Do you really want to delete the parameter '{0}'?".ReplaceWith(ViewModel.SelectedParameter.Name)))
                    {
                        ParametersGrid.Focus();
                        return;
                    }

                    // The collection is published before the usage check runs, matching what the
                    // new and edit paths do.
                    ObjectContext.Set(ViewModel.Parameters);

                    // The item is removed only when the check returns true; the message template
                    // receives the parameter name as {0}.
                    if (ObjectUsageHelper.CheckForParameter(this, ViewModel.SelectedParameter.Name, "Parameter '{0}' cannot be deleted, because the parameter is used as part of the defined activities."))
                    {
                        ViewModel.Parameters.Remove(ViewModel.SelectedParameter);
                        // Clearing the selection makes UpdateParameter select the first remaining
                        // row, or nothing if the list is now empty.
                        ViewModel.SelectedParameter = null;

                        UpdateParameter();
                    }
                }
            });
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the ParametersGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The MouseButtonEventArgs instance containing the event data.</param>
        private void OnParametersGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                ICommand command = ViewModel.EditParameterCommand;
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
        /// Updates a parameter in the list of parameter infos.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="replace">Flag whether the parameter should replace an existing parameter.</param>
        private void UpdateParameter(ParameterInfo parameter, bool replace = false)
        {
            // Replace uses the current SelectedParameter to find the old entry, so it must run
            // before SelectedParameter is reassigned below.
            if (replace)
            {
                ViewModel.Parameters.Replace(ViewModel.SelectedParameter, parameter);
            }
            else
            {
                ViewModel.Parameters.Add(parameter);
            }

            ViewModel.SelectedParameter = parameter;

            UpdateParameter();
        }

        /// <summary>
        /// Updates the UI for the list of parameter infos.
        /// </summary>
        private void UpdateParameter()
        {
            // The grid re-reads the collection so it shows the Add, Replace or Remove just made.
            ParametersGrid.Items.Refresh();

            // With 3 rows: a selected item found at row 2 gives index 2, no selection gives 0, and
            // an empty grid gives -1, which clears the selection. IndexOf also yields -1 when the
            // item is not in the grid.
            int index = -1;
            if (ViewModel.SelectedParameter != null)
            {
                index = ParametersGrid.Items.IndexOf(ViewModel.SelectedParameter);
            }
            else if (ParametersGrid.Items.Count > 0)
            {
                index = 0;
            }

            ParametersGrid.SelectedIndex = index;

            ParametersGrid.Focus();
        }

        #endregion
    }
}
