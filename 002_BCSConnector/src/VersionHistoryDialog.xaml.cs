/*
 * Fills a window's two grids from the product release history: one with every release, the other
 * with only BCSConnector releases; OK sets DialogResult true.
 */
namespace BCSConnector
{
 using System;
 using System.Linq;
 
 using System.Windows;

 /// <summary>
 /// Interaction logic for VersionHistoryDialog.xaml
 /// </summary>
 public partial class VersionHistoryDialog : Window
 {
  public VersionHistoryDialog()
  {
   this.InitializeComponent();
   this.VersionHistoryECSGrid.ItemsSource = ERPConnectServices.ProductVersionHistory.Releases;
   // The name match is exact and case-sensitive, and the query runs lazily when the grid
   // enumerates it.
   this.VersionHistoryBCSGrid.ItemsSource = ERPConnectServices.ProductVersionHistory.Releases.Where(v => String.Equals(v.SubcomponentName, "BCSConnector"));
  }

  private void OnOkButtonClick(Object sender, RoutedEventArgs e)
  {
   this.DialogResult = true;
  }
 }
}
