namespace WebServiceDesigner
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using DataModels;
    using Helpers;
    using Application = System.Windows.Application;

    /// <summary>
    /// Interaction logic for EditWhereClauseParameterDialog.xaml
    /// </summary>
    public partial class EditWhereClauseParameterDialog: Window
    {
        #region Private Properties

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        internal ViewModels.EditWhereClauseParameterDialogViewModel ViewModel
        {
            // The cast assumes the DataContext set in the constructor; reading this before then
            // yields null, and any other context type throws.
            get { return (ViewModels.EditWhereClauseParameterDialogViewModel)this.DataContext; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal EditWhereClauseParameterDialog()
            : this(true, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="whereClauseParameter">The where clause parameter information.</param>
        internal EditWhereClauseParameterDialog(TableWhereClauseParameterInfo whereClauseParameter)
            : this(false, whereClauseParameter)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="add">Indicates whether is a new information or edit information.</param>
        /// <param name="whereClauseParameter">The where clause parameter information.</param>
        private EditWhereClauseParameterDialog(bool add, TableWhereClauseParameterInfo whereClauseParameter)
        {
            InitializeComponent();

            // The add flag only picks the title; the view model alone decides how a null parameter
            // is treated.
            Title = (add ? "New" : "Edit") + " Where Clause Parameter Dialog";

            // Passing null from the parameterless constructor leaves the view model to create a
            // new parameter.
            this.DataContext = new ViewModels.EditWhereClauseParameterDialogViewModel(whereClauseParameter);

            // Focus goes to the name box so the user can type at once.
            NameTextBox.Focus();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when the where clause parameter expression button is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnWhereClauseParameterExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
                         {
                             string expression = this.ViewModel.WhereClauseParameter.Expression;
                             // The expression is edited as a String value named "Parameter"; the
                             // result is copied back only when that dialog returns true, so
                             // cancelling keeps the old expression.
                             MappingExpressionDialog dialog = new MappingExpressionDialog("Parameter", "String", expression)
                                                              {
                                                                   Owner = this,
                                                                   Title = "Where Clause Parameter Expression Dialog",
                                                                   ExpressionBoxLabel = "Parameter Expression:"
                                                              };
                             if (dialog.ShowDialog().GetValueOrDefault())
                             {
                                 this.ViewModel.WhereClauseParameter.Expression = dialog.ViewModel.Expression;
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
                             // Validation runs before UpdateWhereClauseParameter, so an invalid
                             // entry never reaches the parameter the caller reads; the dialog
                             // stays open after the error.
                             if (!this.ViewModel.Validate(out message))
                             {
                                 MessageBoxHelper.ShowError(message);
                                 return;
                             }

                             this.ViewModel.UpdateWhereClauseParameter();
                             // Setting DialogResult closes the window, so it must come last, after
                             // the view model has been updated.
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
    }
}
