/*
 * Displays a BDC access control list in a grid; OK closes the dialog with a true result.
 */
using Microsoft.Office.BusinessData.Infrastructure;
using System.Windows;

namespace BCSConnector
{
    public partial class PermissionsDialog : Window
    {
        public PermissionsDialog()
        {
            InitializeComponent();
        }

        internal PermissionsDialog(BdcAccessControlList acl)
            : this()
        {
            AccessControlListGrid.ItemsSource = acl;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
