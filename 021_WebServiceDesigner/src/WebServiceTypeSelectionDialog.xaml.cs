namespace WebServiceDesigner
{
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using Core;

  /// <summary>
  /// Describes the web service creation type.
  /// </summary>
  public partial class WebServiceTypeSelectionDialog : Window
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="WebServiceTypeSelectionDialog"/> class.
    /// </summary>
    public WebServiceTypeSelectionDialog()
    {
      this.InitializeComponent();
      
      // Item order matters: OnOkButtonClick maps index 0 to the first name and every other index
      // to the second.
      this.TargetPlatformComboBox.ItemsSource = new List<string> { "ERPConnect Services SharePoint", "ERPConnect Services Core" };
      this.TargetPlatformComboBox.SelectedIndex = 0;
    }

    /// <summary>
    /// Gets the target platform.
    /// </summary>
    internal string TargetPlatform { get; private set; }
    
    /// <summary>
    /// Gets the web service type.
    /// </summary>
    internal WebServiceTypes WebServiceType { get; private set; }

    /// <summary>
    /// Handles the SelectionChanged event of the TargetPlatformComboBox control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
    private void OnTargetPlatformComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Handles the Click event of the OkButton control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnOkButtonClick(object sender, RoutedEventArgs e)
    {
      // Any state other than Default checked, including null, selects OData.
      if (this.DefaultTypeRadioButton.IsChecked.GetValueOrDefault())
      {
        this.WebServiceType = WebServiceTypes.Default;
      }
      else
      {
        this.WebServiceType = WebServiceTypes.OData;
      }

      // Derives the platform from the index rather than the selected text, so names here must
      // match the list above.
      switch (this.TargetPlatformComboBox.SelectedIndex)
      {
        case 0:
          this.TargetPlatform = "ERPConnect Services SharePoint";
          break;
        default:
          this.TargetPlatform = "ERPConnect Services Core";
          break;
      }

      this.DialogResult = true;
    }

    /// <summary>
    /// Handles the Click event of the CancelButton control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnCancelButtonClick(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
    }
  }
}
