/*
 * Starts the installer form on a single-threaded apartment thread with visual styles enabled.
 */
using System;

namespace ERPConnectServices.Designer.Setup
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            // The message loop runs until the form closes.
            System.Windows.Forms.Application.Run(new InstallerForm());
        }
    }
}
