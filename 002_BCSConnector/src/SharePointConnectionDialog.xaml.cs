/*
 * Edits a SharePoint connection through a view model set as DataContext, and accepts it only after
 * a live check succeeds. The view model raises TestConnectionCommandExecuted for its test command.
 * Both that event and the OK button go through TestSharePointConnection, which validates the
 * fields, fetches the catalog inside a progress dialog and turns known failures into specific
 * messages. The password is copied by hand between the PasswordBox and the connection.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.ViewModels;
using Microsoft.BusinessData.Infrastructure;
using System;
using System.Net;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;

namespace BCSConnector
{
    public partial class SharePointConnectionDialog : Window
    {
        internal SharePointConnectionDialogViewModel ViewModel
        {
            get { return (SharePointConnectionDialogViewModel)DataContext; }
        }

        public SharePointConnectionDialog()
        {
            InitializeComponent();
        }

        internal SharePointConnectionDialog(SharePointConnection sharePointConnection)
            : this()
        {
            DataContext = new SharePointConnectionDialogViewModel(sharePointConnection);
            // Subscribed here, so the test command reaches this dialog only when it was built with
            // a connection.
            ViewModel.TestConnectionCommandExecuted += OnTestConnectionCommandExecuted;

            // PasswordBox can't bind its Password, so a stored password is copied in by hand.
            if (ViewModel.SharePointConnection.Password.Length > 0)
            {
                PasswordBox.Password = ViewModel.SharePointConnection.Password;
            }

            // Each later Focus call overrides the earlier one, so the last empty field wins: with
            // site URL and password both empty, the password box gets focus; with only the site
            // URL empty, the site URL box does.
            if (string.IsNullOrEmpty(ViewModel.SharePointConnection.SiteURL))
            {
                SiteURLTextBox.Focus();
            }

            if (string.IsNullOrEmpty(ViewModel.SharePointConnection.Username))
            {
                UsernameTextBox.Focus();
            }

            if (string.IsNullOrEmpty(ViewModel.SharePointConnection.Password))
            {
                PasswordBox.Focus();
            }
        }

        private void OnPasswordBoxChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // Keeps the connection's password in step with the box on every change.
            ViewModel.SharePointConnection.Password = passwordBox.Password;
        }

        private void OnTestConnectionCommandExecuted(object sender, EventArgs e)
        {
            // Passes true to show a message on success; the OK path passes false so a passing
            // check closes without one.
            TestSharePointConnection(true);
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            if(TestSharePointConnection(false))
            {
                DialogResult = true;
            }
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private bool CheckSharePointConnection()
        {
            // Null, empty or invalid connections stop here with one message, and no network call
            // is made.
            if (ViewModel.SharePointConnection == null || ViewModel.SharePointConnection.IsEmpty() || !ViewModel.SharePointConnection.Validate())
            {
                MessageBoxHelper.Show(BCSConnector.Resources.StringTable.SharePointConnectionIsNotValid);
                return false;
            }

            return true;
        }

        private bool TestSharePointConnection(bool showSuccessMessage)
        {
            // Becomes true only in the success callback, so the return value reflects the check
            // only if Execute has run that callback before it returns.
            bool ok = false;
            if (CheckSharePointConnection())
            {
                SharePointConnection sharePointConnection = ViewModel.SharePointConnection;
                ProgressDialog.Execute(
                    this,
                    "Checking SharePoint connection...",
                    () => sharePointConnection.GetCatalog(),
                    (result) =>
                    {
                        if (showSuccessMessage)
                        {
                            MessageBoxHelper.Show(BCSConnector.Resources.StringTable.SharePointConnectionIsOk);
                        }
                        ok = true;
                    },
                    (result) =>
                    {
                        bool showDefaultErrorMessage = true;                        
                        // A 401 is recognised only by the text of the inner WebException message;
                        // other BdcException cases fall through to the default message.
                        if (result.Error is BdcException)
                        {
                            BdcException bdcException = result.Error as BdcException;
                            if (bdcException.InnerException is WebException && (bdcException.InnerException as WebException).Message.Contains("(401) Unauthorized"))
                            {
                                MessageBoxHelper.ShowError("You are not authorized by SharePoint to access the BCS service.");
                                showDefaultErrorMessage = false;
                            }
                        }
                        else if (result.Error is FaultException)
                        {
                            // A FaultException is reported as an invalid or unreachable site URL.
                            MessageBoxHelper.ShowError("The site URL is not valid or is not accessible.");
                            showDefaultErrorMessage = false;
                        }

                        // Any error not matched above gets the generic message with the error
                        // details.
                        if(showDefaultErrorMessage)
                        {
                            MessageBoxHelper.ShowError(BCSConnector.Resources.StringTable.SharePointConnectionNoConnect, result.Error);
                        }
                    });
            }

            return ok;
        }
    }
}
