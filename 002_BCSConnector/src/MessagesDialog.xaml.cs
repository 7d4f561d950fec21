/*
 * Window that lists validation errors and warnings in separate grids, plus an optional protocol
 * list. The messages constructor decides what OK returns. With any errors, OK closes with false
 * and Cancel is hidden. With only warnings, the second tab is selected, OK reads "Continue" and
 * closes with true. The protocol overload adds the protocol tab on top of that setup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using BCSConnector.Core;

namespace BCSConnector
{
    public partial class MessagesDialog : Window
    {
        #region Fields

        /// <summary>
        /// The value OK passes to DialogResult; it stays false when only the parameterless
        /// constructor runs.
        /// </summary>
        private bool _dialogResult = false;

        #endregion

        #region Constructors

        public MessagesDialog()
        {
            InitializeComponent();
        }

        internal MessagesDialog(ValidationInfoCollection messages)
            : this()
        {
            // Starts as true, so null messages or a set with no errors lets OK return true.
            _dialogResult = true;

            if (messages != null)
            {
                ErrorsGrid.ItemsSource = messages.Errors;
                WarningsGrid.ItemsSource = messages.Warnings;

                ErrorsTab.Header = String.Format("Errors ({0})", messages.Errors.Count);
                WarningsTab.Header = String.Format("Warnings ({0})", messages.Warnings.Count);

                if (messages.Errors.Count > 0)
                {
                    _dialogResult = false;

                    CancelButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TabControl.SelectedIndex = 1;

                    OkButton.Content = "Continue";
                }
            }
        }

        /// <summary>
        /// messages must not be null when protocol is given, since its warning count is read below.
        /// </summary>
        internal MessagesDialog(ValidationInfoCollection messages, List<string> protocol)
            : this(messages)
        {
            if (protocol != null)
            {
                ProtocolGrid.ItemsSource = protocol;
                ProtocolTab.Visibility = Visibility.Visible;

                InfoLabel.Visibility = Visibility.Collapsed;

                if (messages.Warnings.Count == 0)
                {
                    WarningsTab.Visibility = Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region Properties

        public bool ShowProtocolTab
        {
            get { return ProtocolTab.Visibility == Visibility.Visible; }
            // Hidden, unlike Collapsed, keeps the tab's layout space when it is turned off.
            set { ProtocolTab.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        #endregion

        #region GUI event handlers

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = _dialogResult;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}
