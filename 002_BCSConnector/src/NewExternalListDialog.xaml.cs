/*
 * Collects a new SharePoint external list definition through a view model built from the existing
 * list definitions. OK asks the view model to validate and, on failure, shows the returned message
 * and keeps the dialog open; Cancel closes it with false.
 */
using System.Collections.Generic;
using System.Windows;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.ViewModels;

namespace BCSConnector
{
    public partial class NewExternalListDialog
    {
        public NewExternalListDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the view model is
        /// attached.
        /// </summary>
        internal NewExternalListDialog(List<SharePointExternalListDefinition> externalLists) : this()
        {
            this.DataContext = new NewExternalListDialogViewModel(externalLists);
        }

        internal NewExternalListDialogViewModel ViewModel
        {
            get
            {
                return (NewExternalListDialogViewModel)this.DataContext;
            }
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            string errorMessage = string.Empty;
            // Validate fills errorMessage through ref; it starts empty and is shown only when
            // validation fails.
            if (!ViewModel.Validate(ref errorMessage))
            {
                MessageBoxHelper.ShowError(errorMessage);
                return;
            }

            DialogResult = true;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
