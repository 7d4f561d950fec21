/*
 * Checks for files and directories on disk and returns the combined path through an out parameter
 * so callers can reuse it.
 */
using System;
using System.IO;
namespace ERPConnectServices
{
    internal static class IOHelper
    {
        public static bool ExistsFile(string directory, string fileName, out string path)
        {
            // The path is set even when the result is false.
            path = Path.Combine(directory, fileName);
            return Directory.Exists(directory) && File.Exists(path);
        }
        public static bool ExistsDirectoryRelativeToProgramFilesDir(string pathRelativeToProgramFilesDir, out string path)
        {
            // Only the drive letter of the Program Files folder is kept. With C, C:\Program
            // Files\X is tried before C:\Program Files (x86)\X, and a null relative path tests the
            // base folders themselves.
            string drive = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Substring(0, 1);
            string x86 = drive + ":\\Program Files (x86)";
            string x64 = drive + ":\\Program Files";
            path = Path.Combine(x64, pathRelativeToProgramFilesDir ?? string.Empty);
            if (Directory.Exists(path))
                return true;
            path = Path.Combine(x86, pathRelativeToProgramFilesDir ?? string.Empty);
            if (Directory.Exists(path))
                return true;
            path = null;
            return false;
        }
    }
}
