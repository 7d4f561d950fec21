/*
 * Edits an ECSCoreConnection through its view model and closes with a true result only for input
 * that validates. A test action checks the connection by asking the server for its version inside
 * a progress dialog. PasswordBox.Password cannot be data-bound, so the two change handlers copy
 * the box text into the connection, and OnLoaded copies the stored values back into the boxes.
 */
namespace WebServiceDesigner
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;
    using Core;
    using Helpers;
    using Resources;

    public partial class ECSCoreConnectionDialog
    {
        internal ECSCoreConnectionDialog(ECSCoreConnection connection)
        {
            InitializeComponent();
            DataContext = new ECSCoreConnectionDialogViewModel(connection);
            // The view model only raises TestCommandExecuted, so the network call and its message
            // boxes run here in the window.
            ViewModel.TestCommandExecuted += OnTestCommandExecuted;
            BaseAddressTextBox.Focus();
        }

        internal ECSCoreConnectionDialogViewModel ViewModel
        {
            get
            {
                return (ECSCoreConnectionDialogViewModel)DataContext;
            }
        }

        private void OnTestCommandExecuted(object sender, EventArgs e)
        {
            this.Execute(() =>
            {
                string message;
                // The same validation as OK runs first, so an incomplete connection is never used
                // to reach the server.
                if (!ViewModel.Validate(out message))
                {
                    MessageBoxHelper.ShowError(message);
                    return;
                }
                var connection = ViewModel.ECSCoreConnection;
                var version = string.Empty;
                // The version request runs inside the progress dialog, which returns a result
                // reporting whether the delegate failed and with what error.
                var result = ProgressDialog.Execute(
                    this,
                    "Connecting with ECS Core server...",
                    () =>
                    {
                        using (Timeout.Wait(700))
                        {
                            version = new ECSCoreClient(connection).GetVersion();
                        }
                    },
                    ProgressDialogSettings.WithLabelOnly);
                // A failed request shows its error and skips the success message, which is shown
                // only when the version call completed.
                if (result.OperationFailed)
                {
                    MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
                    return;
                }
                MessageBoxHelper.Show(StringTable.ECSCoreConnectionIsOk);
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

        private void OnPasswordBoxChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            // Copies each change into the connection, so the model always holds the current text
            // of the box.
            ViewModel.ECSCoreConnection.Password = passwordBox.Password;
        }

        private void OnApiKeyBoxChanged(object sender, RoutedEventArgs e)
        {
            var apiKeyBox = sender as PasswordBox;
            ViewModel.ECSCoreConnection.ApiKey = apiKeyBox.Password;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A box is filled only when a non-blank value is stored; otherwise it keeps its
            // default empty content.
            if (ViewModel.ECSCoreConnection.Password.IsNullOrWhiteSpace() == false)
            {
                PasswordBox.Password = ViewModel.ECSCoreConnection.Password;
            }
            if (ViewModel.ECSCoreConnection.ApiKey.IsNullOrWhiteSpace() == false)
            {
                ApiKeyPasswordBox.Password = ViewModel.ECSCoreConnection.ApiKey;
            }
        }
    }
}
