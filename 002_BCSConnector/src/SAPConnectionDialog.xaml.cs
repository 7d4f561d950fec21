/*
 * Edits SAP connection settings on a copy of a given connection, which is the window's DataContext
 * and is read back through SAPConnection after the dialog closes. Radio buttons stand for the
 * connection type: OnLoaded turns the stored type into a checked button, and SetSAPConnectionType
 * turns the checked button back into the type before each validation. Both OK and Test Connection
 * open and close a real R3Connection inside a progress dialog; only OK keeps the server's Unicode
 * flag and closes with a true result.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using ERPConnect;
using System.Windows;
using System.Windows.Controls;

namespace BCSConnector
{
    public partial class SAPConnectionDialog : Window
    {
        internal SAPConnection SAPConnection
        {
            get { return (SAPConnection)DataContext; }
            // The setter is private, so only the constructor and OnLoaded replace the object.
            private set { DataContext = value; }
        }

        public SAPConnectionDialog()
        {
            InitializeComponent();
        }

        internal SAPConnectionDialog(SAPConnection sapConnection)
            : this()
        {
            // A null or empty connection gets a fresh object; otherwise the dialog edits a clone,
            // so changes made here and then cancelled never reach the caller's instance.
            if (sapConnection != null && !sapConnection.IsEmpty())
            {
                SAPConnection = (SAPConnection)sapConnection.Clone();
            }
            else
            {
                SAPConnection = new SAPConnection();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Covers the parameterless constructor, which leaves DataContext unset.
            if (SAPConnection == null)
            {
                SAPConnection = new SAPConnection();
            }

            // The password is pushed into the PasswordBox by hand because its Password property
            // can't be data-bound; the null coalescing keeps a null password from throwing.
            if ((SAPConnection.Password ?? string.Empty).Length > 0)
            {
                PasswordBox.Password = SAPConnection.Password;
            }

            // Any type other than message server or HTTP URL, ApplicationServer included, checks
            // the application server button.
            switch (SAPConnection.ConnectionType)
            {
                case ConnectionTypes.MessageServer:
                    LoadBalancingRadioButton.IsChecked = true;
                    break;

                case ConnectionTypes.HttpUrl:
                    HTTPURLRadioButton.IsChecked = true;
                    break;

                case ConnectionTypes.ApplicationServer:
                default:
                    ApplicationServerRadioButton.IsChecked = true;
                    break;
            }
        }

        private void OnPasswordBoxChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // Mirrors every change into the model, the only way the typed password reaches
            // SAPConnection.
            SAPConnection.Password = passwordBox.Password;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            // Must run before Validate so the check sees the type the user picked, not the one
            // loaded.
            SetSAPConnectionType();
            if (SAPConnection == null || SAPConnection.IsEmpty() || !SAPConnection.Validate())
            {
                MessageBoxHelper.Show(BCSConnector.Resources.StringTable.SAPConnectionIsNotValid);
                return;
            }

            // Stays false unless the open inside the progress dialog succeeds and reports the
            // flag.
            bool? isUnicode = false;
            // Built before Execute so the action works on a fixed string rather than on the live
            // object.
            string connectionString = SAPConnection.ToR3ConnectionString();
            ProgressDialogResult pdr = ProgressDialog.Execute(
                this,
                "Checking SAP connection...",
                () =>
                {
                    var connection = new R3Connection(connectionString);
                    connection.Open();
                    isUnicode = connection.IsUnicode;
                    connection.Close();
                },
                ProgressDialogSettings.WithLabelOnly);
            // On failure the dialog stays open and IsUnicode is left untouched.
            if (pdr.OperationFailed)
            {
                MessageBoxHelper.ShowError(BCSConnector.Resources.StringTable.SAPConnectionNoConnect, pdr.Error);
                return;
            }

            SAPConnection.IsUnicode = isUnicode;
            DialogResult = true;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OnTestConnectionButtonClick(object sender, RoutedEventArgs e)
        {
            // Same validation and connection check as OK, but nothing is written back and the
            // dialog stays open.
            SetSAPConnectionType();
            if (SAPConnection == null || SAPConnection.IsEmpty() || !SAPConnection.Validate())
            {
                MessageBoxHelper.Show(BCSConnector.Resources.StringTable.SAPConnectionIsNotValid);
                return;
            }

            string connectionString = SAPConnection.ToR3ConnectionString();
            ProgressDialogResult pdr = ProgressDialog.Execute(
                this,
                "Checking SAP connection...",
                () =>
                {
                    var connection = new R3Connection(connectionString);
                    connection.Open();
                    connection.Close();
                },
                ProgressDialogSettings.WithLabelOnly);
            if (pdr.OperationFailed)
            {
                MessageBoxHelper.ShowError(BCSConnector.Resources.StringTable.SAPConnectionNoConnect, pdr.Error);
                return;
            }

            MessageBoxHelper.Show(BCSConnector.Resources.StringTable.SAPConnectionIsOk);
        }

        private void SetSAPConnectionType()
        {
            if (SAPConnection == null)
            {
                return;
            }

            // IsChecked is a nullable bool, so only an explicit true counts; if no button is
            // checked, the previous ConnectionType is kept.
            if (ApplicationServerRadioButton.IsChecked.HasValue && ApplicationServerRadioButton.IsChecked.Value)
            {
                SAPConnection.ConnectionType = ConnectionTypes.ApplicationServer;
            }
            else if (LoadBalancingRadioButton.IsChecked.HasValue && LoadBalancingRadioButton.IsChecked.Value)
            {
                SAPConnection.ConnectionType = ConnectionTypes.MessageServer;
            }
            else if (HTTPURLRadioButton.IsChecked.HasValue && HTTPURLRadioButton.IsChecked.Value)
            {
                SAPConnection.ConnectionType = ConnectionTypes.HttpUrl;
            }
        }
    }
}
