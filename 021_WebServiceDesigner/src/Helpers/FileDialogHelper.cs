using System;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Helpers
{
    #region Usings
    #endregion

    /// <summary>
    /// Chooses the start folder for file dialogs.
    /// </summary>
    class FileDialogHelper
    {
        /// <summary>
        /// Gets the path for the file dialog.
        /// </summary>
        /// <returns>Path for the file dialog in the Settings; otherwise the path of My Documents for the current user.</returns>
        public static string GetFileDialogPath()
        {
            string fileDialogPath = Settings.Default.FileDialogPath;
            // A saved folder that has since been deleted falls back to My Documents, so the dialog
            // never opens on a missing path.
            if (string.IsNullOrWhiteSpace(fileDialogPath) || !System.IO.Directory.Exists(fileDialogPath))
            {
                fileDialogPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return fileDialogPath;
        }
    }
}
