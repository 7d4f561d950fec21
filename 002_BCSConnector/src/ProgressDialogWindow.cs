/*
 * Shows a modal WPF window with a bold label, an optional sub-label, an indeterminate progress bar
 * and an optional Cancel button while an operation runs on a BackgroundWorker. Show builds the
 * window, starts the worker once the window has loaded, and closes the window when the worker
 * completes. Reports from the dialog update the sub-label on the UI thread. Until the worker
 * completes, the Closing handler cancels every close, so only the completion handler can close the
 * window. Cancel only asks the dialog to stop, and the window stays open until the operation
 * returns.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BCSConnector
{
    /// <summary>
    /// The window of ProgressDialog: shows the label and the latest report while the operation
    /// runs on a background worker, and asks it to stop when Cancel is pressed.
    /// </summary>
    internal class ProgressDialogWindow : Window
    {
        private readonly ProgressDialog _dialog;
        /// <summary>
        /// Created even when it is not added to the panel, so the Reported handler always has a
        /// control to write to, whatever ShowSubLabel says.
        /// </summary>
        private readonly TextBlock _subLabel = new TextBlock { Margin = new Thickness(0, 6, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis };
        /// <summary>
        /// Set only in the completion handler; it is the gate the Closing handler checks.
        /// </summary>
        private bool _completed;

        private ProgressDialogWindow(ProgressDialog dialog)
        {
            _dialog = dialog;
            Title = BCSConnector.Resources.StringTable.ApplicationTitle;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(12) };
            // A null or empty label falls back to the default text from the string table.
            panel.Children.Add(new TextBlock { Text = string.IsNullOrEmpty(dialog.Label) ? BCSConnector.Resources.StringTable.ProgressDialogDefaultText : dialog.Label, FontWeight = FontWeights.Bold });
            if (dialog.Settings.ShowSubLabel)
            {
                panel.Children.Add(_subLabel);
            }
            // Indeterminate because the window never gets a percentage, only sub-label text.
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16, Margin = new Thickness(0, 10, 0, 0) });
            if (dialog.Settings.ShowCancelButton)
            {
                var cancel = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
                // The button is disabled after one click so Cancel is requested once; the window
                // itself stays open until the operation ends.
                cancel.Click += (s, e) => { cancel.IsEnabled = false; _dialog.Cancel(); };
                panel.Children.Add(cancel);
            }
            Content = panel;

            // Reported can be raised on the worker thread, so the update is posted to the
            // dispatcher without making the worker wait. SubLabel is read when the posted action
            // runs, so quick successive reports may show only the latest text.
            _dialog.Reported += (s, e) => Dispatcher.BeginInvoke(new Action(() => _subLabel.Text = _dialog.SubLabel));
            // Blocks closing from the title bar or Alt+F4 while the operation is still running.
            Closing += (s, e) => e.Cancel = !_completed;
        }

        /// <summary>
        /// Shows the window modally over the owner until the operation has run.
        /// </summary>
        public static void Show(object owner, ProgressDialog dialog, Action operation)
        {
            var window = new ProgressDialogWindow(dialog) { Owner = owner as Window };
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) => operation();
            // The worker is started from the Loaded handler on the UI thread, so this runs on the
            // UI thread; _completed must be set before Close or the Closing handler would cancel
            // it.
            worker.RunWorkerCompleted += (s, e) =>
            {
                window._completed = true;
                window.Close();
            };
            // Starting in Loaded rather than before ShowDialog means completion cannot arrive
            // before the window is on screen.
            window.Loaded += (s, e) => worker.RunWorkerAsync();
            // ShowDialog blocks, so Show returns only after the operation has finished and the
            // window has closed.
            window.ShowDialog();
        }
    }
}
