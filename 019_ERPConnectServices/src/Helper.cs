/*
 * Starts the application with its Explorer window on an STA thread, keeps the error from a
 * background worker's completion, and sizes forms relative to the primary screen.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ERPConnectServices
{
    internal class ProgressDialogResult
    {
        public Exception Error { get; private set; }

        public bool OperationFailed
        {
            get { return Error != null; }
        }

        public ProgressDialogResult(RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            Error = e.Error;
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Explorer());
        }

        public static void ResizeForm(Form form, double widthInPercent, double heightInPercent)
        {
            // The fractions scale the working area. For example, 1920 x 1040 at 0.8 gives 1536 x
            // 832, and the centering below then sets Left to (1920 - 1536) / 2 = 192 using integer
            // division.
            form.Width = (int)Math.Floor(Screen.PrimaryScreen.WorkingArea.Width * widthInPercent);
            form.Height = (int)Math.Floor(Screen.PrimaryScreen.WorkingArea.Height * heightInPercent);
            form.Left = (int)Math.Floor((double)((Screen.PrimaryScreen.WorkingArea.Width - form.Width) / 2));
            form.Top = (int)Math.Floor((double)((Screen.PrimaryScreen.WorkingArea.Height - form.Height) / 2));
        }
    }
}
