/*
 * Shows validation errors and warnings, and optionally a list of protocol lines, in a WPF window,
 * then reports through DialogResult whether the caller may proceed. The messages constructor sets
 * the outcome: any error makes OK return false and hides Cancel, while warnings alone select the
 * warnings tab and relabel OK as "Continue".
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WebServiceDesigner.Core;

namespace WebServiceDesigner
{
  /// <summary>
  /// Interaction logic for MessagesDialog.xaml
  /// </summary>
  public partial class MessagesDialog : Window
  {
    /// <summary>
    /// True only after the messages constructor runs; the parameterless constructor leaves it
    /// false.
    /// </summary>
    private bool _dialogResult;

    public bool ShowProtocolTab
    {
      get
      {
        return ProtocolTab.Visibility == Visibility.Visible;
      }
      set
      {
        ProtocolTab.Visibility = value
          ? Visibility.Visible
          : Visibility.Hidden;
      }
    }

    public MessagesDialog()
    {
      InitializeComponent();
    }

    internal MessagesDialog(ValidationInfoCollection messages)
      : this()
    {
      _dialogResult = true;
      if (messages != null)
      {
        ErrorsGrid.ItemsSource = messages.Errors;
        WarningsGrid.ItemsSource = messages.Warnings;
        ErrorsTab.Header = string.Format("Errors ({0})", messages.Errors.Count);
        WarningsTab.Header = string.Format("Warnings ({0})", messages.Warnings.Count);
        if (messages.Errors.Count > 0)
        {
          // With errors, both buttons give false, so the dialog can only reject.
          _dialogResult = false;
          CancelButton.Visibility = Visibility.Collapsed;
          return;
        }
        TabControl.SelectedIndex = 1;
        OkButton.Content = "Continue";
      }
    }

    internal MessagesDialog(ValidationInfoCollection messages, List<string> protocol)
      : this(messages)
    {
      if (protocol != null)
      {
        ProtocolGrid.ItemsSource = protocol;
        ProtocolTab.Visibility = Visibility.Visible;
        InfoLabel.Visibility = Visibility.Collapsed;
        // When protocol is shown, an empty warnings tab is hidden.
        if (messages == null || messages.Warnings.Count == 0)
        {
          WarningsTab.Visibility = Visibility.Collapsed;
        }
      }
    }

    private void OnOkButtonClick(object sender, RoutedEventArgs e)
    {
      // Set here rather than always true, because errors make OK reject.
      DialogResult = _dialogResult;
    }

    private void OnCancelButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }
  }
}
