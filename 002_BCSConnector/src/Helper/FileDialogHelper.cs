/*
 * Supplies the starting folder for file dialogs: the saved setting when it names an existing
 * directory, otherwise the user's Personal folder.
 */
using System;
using System.IO;
using Microsoft.Win32;
using BCSConnector.Resources;

namespace BCSConnector.Helper
{
    class FileDialogHelper
    {
       public static string GetFileDialogPath()
        {
            var path = Settings.Default.FileDialogPath;
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return path;
        }
    }
}
