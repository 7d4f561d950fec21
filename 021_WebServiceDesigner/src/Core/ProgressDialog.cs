using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WebServiceDesigner.Core
{
    /// <summary>
    /// Runs an operation on a background worker while a small modal window over the owner shows
    /// the label and, with WithSubLabel, the latest report of the operation. The operation reports
    /// to ProgressDialog.Current.
    /// </summary>
    internal class ProgressDialog : Window
    {
        [ThreadStatic]
        private static ProgressDialog _current;

        private readonly TextBlock _subLabel = new TextBlock { Margin = new Thickness(0, 6, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis };
        private bool _completed;

        private ProgressDialog(string label, ProgressDialogSettings settings)
        {
            Title = WebServiceDesigner.Resources.StringTable.ApplicationTitle;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = label, FontWeight = FontWeights.Bold });
            if (settings.ShowSubLabel)
            {
                panel.Children.Add(_subLabel);
            }
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16, Margin = new Thickness(0, 10, 0, 0) });
            Content = panel;

            // The window closes only when the operation has ended.
            Closing += (sender, e) => e.Cancel = !_completed;
        }

        /// <summary>
        /// The dialog of the operation running on this thread; null outside an operation.
        /// </summary>
        public static ProgressDialog Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Shows the message under the label; called from the operation's thread.
        /// </summary>
        public void Report(string message)
        {
            Dispatcher.BeginInvoke(new Action(() => _subLabel.Text = message));
        }

        public static ProgressDialogResult Execute(Window owner, string label, Action operation)
        {
            return Execute(owner, label, operation, ProgressDialogSettings.WithSubLabel);
        }

        /// <summary>
        /// Runs the operation and returns its error, if it threw one.
        /// </summary>
        public static ProgressDialogResult Execute(Window owner, string label, Action operation, ProgressDialogSettings settings)
        {
            var dialog = new ProgressDialog(label, settings) { Owner = owner };
            ProgressDialogResult result = null;
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                _current = dialog;
                try
                {
                    operation();
                }
                finally
                {
                    _current = null;
                }
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                result = new ProgressDialogResult(e);
                dialog._completed = true;
                dialog.Close();
            };
            dialog.Loaded += (sender, e) => worker.RunWorkerAsync();
            dialog.ShowDialog();
            return result;
        }
    }

    /// <summary>
    /// What the progress window shows besides the label.
    /// </summary>
    internal class ProgressDialogSettings
    {
        public static readonly ProgressDialogSettings WithLabelOnly = new ProgressDialogSettings(false);
        public static readonly ProgressDialogSettings WithSubLabel = new ProgressDialogSettings(true);

        public ProgressDialogSettings(bool showSubLabel)
        {
            ShowSubLabel = showSubLabel;
        }

        public bool ShowSubLabel { get; private set; }
    }
}
