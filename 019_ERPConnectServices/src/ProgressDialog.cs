using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ERPConnectServices
{
    /// <summary>
    /// A small modal window with a text and a marquee bar that runs one piece of work on a
    /// background worker and closes when it ends.
    /// </summary>
    internal class ProgressDialog : Form
    {
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        private RunWorkerCompletedEventArgs _completed;

        private ProgressDialog(string text, Action work)
        {
            this.Text = "XtractQL Explorer";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(320, 80);
            this.Controls.Add(new Label { Text = text, Location = new Point(12, 12), Size = new Size(296, 20) });
            this.Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 40), Size = new Size(296, 20) });

            _worker.DoWork += delegate { work(); };
            _worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                _completed = e;
                this.Close();
            };
            this.Shown += delegate { _worker.RunWorkerAsync(); };
        }

        /// <summary>
        /// Runs work while the dialog is shown over owner; an exception of the work is handed back
        /// in the result, not thrown.
        /// </summary>
        public static ProgressDialogResult Execute(Form owner, string text, Action work)
        {
            using (ProgressDialog dialog = new ProgressDialog(text, work))
            {
                dialog.ShowDialog(owner);
                return new ProgressDialogResult(dialog._completed);
            }
        }
    }
}
