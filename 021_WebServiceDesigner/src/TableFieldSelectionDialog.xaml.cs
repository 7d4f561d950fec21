namespace WebServiceDesigner
{
    using System.Windows.Markup;
    using DataModels;
    using Helpers;
    using Core;
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for TableFieldSelectionDialog.xaml
    /// </summary>
    public partial class TableFieldSelectionDialog: Window
    {
        #region Private Properties

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        internal ViewModels.TableFieldSelectionDialogViewModel ViewModel
        {
            get { return (ViewModels.TableFieldSelectionDialogViewModel)this.DataContext; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="selectedFields">The selected fields.</param>
        internal TableFieldSelectionDialog(FieldInfoCollection fields, string selectedFields)
        {
            InitializeComponent();

            // The view model takes the full field list and the current selection string and works
            // out which fields are marked.
            this.DataContext = new ViewModels.TableFieldSelectionDialogViewModel(fields, selectedFields);

            FieldsGrid.Focus();
        }

        #endregion

        #region Event Handlers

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

                             // The selection string is rebuilt only after validation succeeds, so
                             // the caller never reads a partly valid result.
                             this.ViewModel.UpdateSelectedFields();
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
