namespace WebServiceDesigner
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Core;
    using DataModels;
    using Helpers;
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// Interaction logic for TableWhereClauseDialog.xaml
    /// </summary>
    public partial class TableWhereClauseDialog: Window
    {
        #region Private Properties

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        internal ViewModels.TableWhereClauseDialogViewModel ViewModel
        {
            get { return (ViewModels.TableWhereClauseDialogViewModel)this.DataContext; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="whereClause">The where clause.</param>
        /// <param name="whereClauseParameters">The where clause parameters.</param>
        internal TableWhereClauseDialog(string whereClause, TableWhereClauseParameterInfoCollection whereClauseParameters)
        {
            InitializeComponent();

            // The view model raises events for new, edit and delete; this window handles them
            // because they open child dialogs, which a view model cannot own.
            this.DataContext = new ViewModels.TableWhereClauseDialogViewModel(whereClause, whereClauseParameters);
            this.ViewModel.NewWhereClauseParameterCommandExecuted += this.OnNewWhereClauseParameterCommandExecuted;
            this.ViewModel.EditWhereClauseParameterCommandExecuted += this.OnEditWhereClauseParameterCommandExecuted;
            this.ViewModel.DeleteWhereClauseParameterCommandExecuted += this.OnDeleteWhereClauseParameterCommandExecuted;

            WhereClauseParametersGrid.Focus();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when the NewWhereClauseParameter command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnNewWhereClauseParameterCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             // The current parameter list is published through ObjectContext
                             // before the child dialog opens, so that dialog can see the existing
                             // parameters.
                             ObjectContext.Set(this.ViewModel.WhereClauseParameters);
                             EditWhereClauseParameterDialog dialog = new EditWhereClauseParameterDialog() { Owner = this };
                             if (dialog.ShowDialog().GetValueOrDefault())
                             {
                                 // The grid and collection are touched only on OK; on cancel just
                                 // the focus is given back to the grid.
                                 this.UpdateWhereClauseParameter(dialog.ViewModel.WhereClauseParameter);
                             }
                             else
                             {
                                 this.WhereClauseParametersGrid.Focus();
                             }
                         });
        }

        /// <summary>
        /// Called when the EditWhereClauseParameter command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnEditWhereClauseParameterCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             // Editing needs a selection; without one the command does nothing.
                             if (this.ViewModel.SelectedWhereClauseParameter != null)
                             {
                                 ObjectContext.Set(this.ViewModel.WhereClauseParameters);
                                 EditWhereClauseParameterDialog dialog = new EditWhereClauseParameterDialog(this.ViewModel.SelectedWhereClauseParameter) { Owner = this };
                                 if (dialog.ShowDialog().GetValueOrDefault())
                                 {
                                     // The edited item replaces the selected one in place, so a
                                     // parameter keeps its position in the list.
                                     this.UpdateWhereClauseParameter(dialog.ViewModel.WhereClauseParameter, true);
                                 }
                                 else
                                 {
                                     this.WhereClauseParametersGrid.Focus();
                                 }
                             }
                         });
        }

        /// <summary>
        /// Called when the DeleteWhereClauseParameter command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDeleteWhereClauseParameterCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
                         {
                             if (this.ViewModel.SelectedWhereClauseParameter != null)
                             {
                                 // The user must confirm; declining leaves the list unchanged and
                                 // refocuses the grid.
                                 if (!MessageBoxHelper.Confirm("Do you really want to delete the where clause parameter '{0}'?".ReplaceWith(this.ViewModel.SelectedWhereClauseParameter.Name)))
                                 {
                                     this.WhereClauseParametersGrid.Focus();
                                     return;
                                 }

                                 this.ViewModel.WhereClauseParameters.Remove(this.ViewModel.SelectedWhereClauseParameter);
                                 // The selection is cleared before refreshing, so the refresh
                                 // falls back to the first row, or none when the list is empty.
                                 this.ViewModel.SelectedWhereClauseParameter = null;
                                 this.UpdateWhereClauseParameter();
                             }
                         });
        }

        /// <summary>
        /// Called when the WhereClauseParameterGrid is double clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnWhereClauseParametersGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
                         {
                             // A double-click goes through the command and its CanExecute, so it
                             // follows the same rules as the edit button.
                             ICommand command = this.ViewModel.EditWhereClauseParameterCommand;
                             if (command != null && command.CanExecute(null))
                             {
                                 command.Execute(null);
                             }
                         });
        }

        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
                         {
                             string message;
                             if (!this.ViewModel.Validate(out message))
                             {
                                 MessageBoxHelper.ShowError(message);
                                 return;
                             }

                             // Only the where clause is validated here; the caller copies
                             // WhereClause and WhereClauseParameters from the view model after a
                             // true result.
                             this.DialogResult = true;
                         });
        }

        /// <summary>
        /// Called when the cancel button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the where clause parameter.
        /// </summary>
        /// <param name="whereClauseParameter">The where clause parameter information.</param>
        /// <param name="replace">Indicates whether to replace.</param>
        private void UpdateWhereClauseParameter(TableWhereClauseParameterInfo whereClauseParameter, bool replace = false)
        {
            // Replace uses the current selection as the item to swap out, so the selection must
            // not change between opening the edit dialog and this call.
            if (replace)
            {
                this.ViewModel.WhereClauseParameters.Replace(this.ViewModel.SelectedWhereClauseParameter, whereClauseParameter);
            }
            else
            {
                this.ViewModel.WhereClauseParameters.Add(whereClauseParameter);
            }

            // The new or replaced item becomes the selection so the refresh below can find its
            // row.
            this.ViewModel.SelectedWhereClauseParameter = whereClauseParameter;
            this.UpdateWhereClauseParameter();
        }

        /// <summary>
        /// Updates the where clause parameter.
        /// </summary>
        private void UpdateWhereClauseParameter()
        {
            // The grid is refreshed first so that IndexOf sees the changed collection.
            this.WhereClauseParametersGrid.Items.Refresh();
            int index = -1;
            if (this.ViewModel.SelectedWhereClauseParameter != null)
            {
                // IndexOf returns -1 if the item is not in the grid, which clears the selection.
                index = this.WhereClauseParametersGrid.Items.IndexOf(this.ViewModel.SelectedWhereClauseParameter);
            }
            else if (this.WhereClauseParametersGrid.Items.Count > 0)
            {
                index = 0;
            }

            // An index of -1 clears the selection; this happens only for an empty list or an item
            // that cannot be found.
            this.WhereClauseParametersGrid.SelectedIndex = index;
            this.WhereClauseParametersGrid.Focus();
        }

        #endregion
    }
}
