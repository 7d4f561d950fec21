using System;
using System.Linq;
using System.Windows;

namespace WebServiceDesigner
{
    /// <summary>
    /// Lists the product's releases, and apart those of the Web Service Designer.
    /// </summary>
    public partial class VersionHistoryDialog : Window
    {
        public VersionHistoryDialog()
        {
            InitializeComponent();
            VersionHistoryECSGrid.ItemsSource = ERPConnectServices.ProductVersionHistory.Releases;
            VersionHistoryWSDGrid.ItemsSource = ERPConnectServices.ProductVersionHistory.Releases.Where(v => string.Equals(v.SubcomponentName, "WebServiceDesigner"));
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
