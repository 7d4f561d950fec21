/*
 * Lists SharePoint external lists in a window backed by a view model, and reacts to that view
 * model's show and delete events. The connection given to the constructor is stored for the delete
 * handler, which passes it to a background SharePoint call. Showing opens the selected list's
 * default view URL with the shell. Deleting asks for confirmation, runs the delete inside a
 * progress dialog, and then reports the outcome. The entry is removed from the view model and the
 * grid only when the delete succeeds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;
using BCSConnector.ViewModels;

namespace BCSConnector
{
    /// <summary>
    /// Interaction logic for ExternalListsDialog.xaml
    /// </summary>
    public partial class ExternalListsDialog : Window
    {
        #region Fields

        /// <summary>
        /// Connection given to the constructor; it is read only when a list is deleted.
        /// </summary>
        SharePointConnection _spc;

        #endregion

        #region Properties

        internal ExternalListsDialogViewModel ViewModel
        {
            get { return (ExternalListsDialogViewModel)this.DataContext; }
        }

        #endregion

        #region Constructors

        public ExternalListsDialog()
        {
            this.InitializeComponent();
        }

        internal ExternalListsDialog(SharePointConnection spc, List<SharePointExternalListDefinition> externalLists)
            : this()
        {
            _spc = spc;

            this.DataContext = new ExternalListsDialogViewModel(externalLists);
            // The view model raises these events for its commands, and the window does the UI work
            // in response.
            this.ViewModel.ShowExternalListCommandExecuted += this.OnShowExternalListCommandExecuted;
            this.ViewModel.DeleteExternalListCommandExecuted += this.OnDeleteExternalListCommandExecuted;
        }

        #endregion

        #region Methods

        void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        void OnShowExternalListCommandExecuted(object sender, EventArgs e)
        {
            // With no selected list, the show event does nothing.
            if (this.ViewModel.ExternalList != null)
            {
                Process.Start(this.ViewModel.ExternalList.ListDefaultViewUrl);   
            }
        }

        void OnDeleteExternalListCommandExecuted(object sender, EventArgs e)
        {
            if (MessageBoxHelper.Confirm("Do you really want to delete the selected external list on the SharePoint server?"))
            {
                // Copied to locals before the progress dialog starts, so the lambda deletes the
                // list that was selected when the user confirmed.
                var spc = _spc;
                var externalList = this.ViewModel.ExternalList;

                var result = ProgressDialog.Execute(
                    Window.GetWindow(this),
                    "Deleting external list",
                    () =>
                        {
                            var client = new SharePointClient(spc);
                            client.DeleteExternalList(externalList);
                        },
                    ProgressDialogSettings.WithSubLabel);

                if (result.OperationFailed)
                {
                    // A missing endpoint gets its own message naming the site URL. Any other error
                    // goes to the general progress-dialog error display.
                    if (result.Error is EndpointNotFoundException)
                    {
                        // Show error message
                        MessageBoxHelper.Show(
                            StringTable.NoServiceEndpointFoundMessageFormat, spc.SiteURL);
                    }
                    else
                    {
                        MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("External list has been successfully deleted.");

                    // The entry is removed only after a successful delete, and Items.Refresh makes
                    // the grid show the changed collection.
                    this.ViewModel.DeleteCurrentExternalList();
                    this.ExternalListsGrid.Items.Refresh();
                }
            }
        }
        #endregion
    }
}
