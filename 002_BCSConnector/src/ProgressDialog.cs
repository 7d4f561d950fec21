using System;
using System.Collections.Generic;
using System.ComponentModel;
using BCSConnector.Core;

namespace BCSConnector
{
    /// <summary>
    /// Runs a long operation and takes its progress reports. The operation reports to
    /// ProgressDialog.Current; while the program has set View, a window shows the reports and
    /// offers to cancel. Outside an operation, Current takes reports and never cancels.
    /// </summary>
    internal class ProgressDialog
    {
        [ThreadStatic]
        private static ProgressDialog _current;

        private static readonly ProgressDialog Idle = new ProgressDialog(string.Empty, ProgressDialogSettings.WithLabelOnly);

        private ProgressDialog(string label, ProgressDialogSettings settings)
        {
            Label = label;
            Settings = settings ?? ProgressDialogSettings.WithSubLabel;
            Protocol = new List<string>();
        }

        /// <summary>
        /// Shows the window of a running operation: it gets the owner window, the dialog and the
        /// operation, runs the operation off the window's thread and closes when it ends.
        /// </summary>
        public static Action<object, ProgressDialog, Action> View { get; set; }

        public static ProgressDialog Current
        {
            get { return _current ?? Idle; }
        }

        public string Label { get; private set; }

        public string SubLabel { get; private set; }

        public ProgressDialogSettings Settings { get; private set; }

        public List<string> Protocol { get; private set; }

        public bool CancellationPending { get; private set; }

        /// <summary>
        /// Raised on the operation's thread whenever SubLabel changes.
        /// </summary>
        public event EventHandler Reported;

        /// <summary>
        /// Asks the operation to stop at its next cancellation check.
        /// </summary>
        public void Cancel()
        {
            if (Settings.ShowCancelButton)
            {
                CancellationPending = true;
            }
        }

        public void Report(string message)
        {
            SubLabel = message;
            lock (Protocol)
            {
                Protocol.Add(message);
            }
            if (Reported != null)
            {
                Reported(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Throws ProgressDialogCancellationExcpetion when cancelling was asked for; reports the
        /// message otherwise.
        /// </summary>
        public void ReportWithCancellationCheck(string format, params object[] args)
        {
            if (CancellationPending)
            {
                throw new ProgressDialogCancellationExcpetion();
            }
            Report(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static ProgressDialogResult Execute(object owner, string label, Action operation)
        {
            return Execute(owner, label, operation, ProgressDialogSettings.WithSubLabel);
        }

        public static ProgressDialogResult Execute(object owner, string label, Action operation, ProgressDialogSettings settings)
        {
            return Execute(owner, label, () => { operation(); return null; }, settings);
        }

        public static ProgressDialogResult Execute(object owner, string label, Func<object> operation)
        {
            return Execute(owner, label, operation, ProgressDialogSettings.WithSubLabel);
        }

        /// <summary>
        /// Runs the operation and returns its result, its error, or that it was cancelled.
        /// </summary>
        public static ProgressDialogResult Execute(object owner, string label, Func<object> operation, ProgressDialogSettings settings)
        {
            var dialog = new ProgressDialog(label, settings);
            RunWorkerCompletedEventArgs completed = null;
            Action run = () =>
            {
                _current = dialog;
                try
                {
                    completed = new RunWorkerCompletedEventArgs(operation(), null, false);
                }
                catch (ProgressDialogCancellationExcpetion)
                {
                    completed = new RunWorkerCompletedEventArgs(null, null, true);
                }
                catch (Exception exc)
                {
                    completed = new RunWorkerCompletedEventArgs(null, exc, false);
                }
                finally
                {
                    _current = null;
                }
            };

            if (View != null && owner != null)
            {
                View(owner, dialog, run);
            }
            else
            {
                run();
            }
            return new ProgressDialogResult(completed, dialog.Protocol);
        }

        /// <summary>
        /// Runs the operation, then calls succeeded, or failed when it threw; a cancelled run calls
        /// neither.
        /// </summary>
        public static void Execute(object owner, string label, Func<object> operation, Action<ProgressDialogResult> succeeded, Action<ProgressDialogResult> failed)
        {
            ProgressDialogResult result = Execute(owner, label, operation, ProgressDialogSettings.WithSubLabel);
            if (result.OperationFailed)
            {
                failed(result);
            }
            else if (!result.Cancelled)
            {
                succeeded(result);
            }
        }
    }

    /// <summary>
    /// What the progress window shows besides the label.
    /// </summary>
    internal class ProgressDialogSettings
    {
        public static readonly ProgressDialogSettings WithLabelOnly = new ProgressDialogSettings(false, false);
        public static readonly ProgressDialogSettings WithSubLabel = new ProgressDialogSettings(true, false);
        public static readonly ProgressDialogSettings WithSubLabelAndCancel = new ProgressDialogSettings(true, true);

        public ProgressDialogSettings(bool showSubLabel, bool showCancelButton)
        {
            ShowSubLabel = showSubLabel;
            ShowCancelButton = showCancelButton;
        }

        public bool ShowSubLabel { get; private set; }

        public bool ShowCancelButton { get; private set; }
    }

    /// <summary>
    /// Thrown by a cancellation check after the user cancelled the operation.
    /// </summary>
    internal class ProgressDialogCancellationExcpetion : OperationCanceledException
    {
        public ProgressDialogCancellationExcpetion()
            : base("The operation has been cancelled.")
        {
        }
    }
}
