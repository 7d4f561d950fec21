namespace ERPConnectServices
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The window of ProgressDialog: shows the label over an endless progress bar while the
    /// operation runs on a background worker, and closes itself when it has run.
    /// </summary>
    internal class ProgressDialogWindow : Window
    {
        private bool _completed;

        private ProgressDialogWindow(string label)
        {
            Title = StringTable.ApplicationTitle;
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = label });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16, Margin = new Thickness(0, 10, 0, 0) });
            Content = panel;

            // The user cannot close the window before the operation has ended.
            Closing += (s, e) => e.Cancel = !_completed;
        }

        /// <summary>
        /// Shows the window modally over the owner until the operation has run.
        /// </summary>
        public static void Show(object owner, ProgressDialog dialog, Action operation)
        {
            var window = new ProgressDialogWindow(dialog.Label) { Owner = owner as Window };
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) => operation();
            worker.RunWorkerCompleted += (s, e) =>
            {
                window._completed = true;
                window.Close();
            };
            window.Loaded += (s, e) => worker.RunWorkerAsync();
            window.ShowDialog();
        }
    }
}
