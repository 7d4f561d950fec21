/*
 * Shows the product title and current version, closes on OK, and opens either the version history
 * or, after a hidden three-step gesture, a ValbetiaDialog. The gesture is tracked in _clickState.
 * An Alt double-click on the product name moves it from 0 to 1 and starts a five-second Timeout. A
 * Ctrl single click moves it to 2 if that Timeout has not expired. A Shift click on the version
 * history button in state 2 then opens the dialog and resets the state to 0.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Core;

namespace WebServiceDesigner
{
    public partial class AboutDialog
    {
        /// <summary>
        /// Gesture progress: 0 means idle, 1 means the Alt double-click was seen, and 2 means the
        /// Ctrl click followed in time.
        /// </summary>
        private int _clickState;
        private Timeout _timeout;

        public AboutDialog()
        {
            InitializeComponent();
            ProductName.Text = WebServiceDesigner.Resources.StringTable.ApplicationTitle;
            VersionNumber.Text = "Version " + ERPConnectServices.ProductVersionHistory.CurrentVersion.Version;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnLinkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() => System.Diagnostics.Process.Start("www.vendor.example"));
        }

        private void OnVersionHistoryButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                if (_clickState == 2 && Keyboard.Modifiers == ModifierKeys.Shift && _timeout != null && !_timeout.IsExpired)
                {
                    _clickState = 0;
                    new ValbetiaDialog().ShowDialog();
                }
                else
                    new VersionHistoryDialog { Owner = this }.ShowDialog();
            });
        }

        private void OnProductNameMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_clickState == 0)
            {
                if (e.ClickCount == 2 && Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    _clickState = 1;
                    _timeout = new Timeout(TimeSpan.FromSeconds(5));
                }
            }
            else if (_clickState == 1)
            {
                if (e.ClickCount == 1 && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // The five-second window counts from the Alt double-click, so a late Ctrl
                    // click drops the state back to 0 instead of advancing it.
                    if (_timeout.IsExpired)
                        _clickState = 0;
                    else
                        _clickState = 2;
                }
            }
        }
    }
}
