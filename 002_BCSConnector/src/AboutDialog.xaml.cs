/*
 * About window that shows the current product version from ProductVersionHistory. Its buttons
 * close it, open the vendor address, or open the version history as a child dialog.
 */
using ERPConnectServices;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace BCSConnector
{
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            this.InitializeComponent();
            this.VersionNumber.Text = "Version " + ProductVersionHistory.CurrentVersion.Version;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnLinkButtonClick(object sender, RoutedEventArgs e)
        {
            Process.Start(@"www.vendor.example");
        }

        private void OnVersionHistoryButtonClick(object sender, RoutedEventArgs e)
        {
            new VersionHistoryDialog()
            {
                // Setting Owner ties the modal history dialog to this About window.
                Owner = this
            }.ShowDialog();
        }
    }
}
