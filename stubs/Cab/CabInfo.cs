// Stand-in for Microsoft.Deployment.Compression.Cab.CabInfo (WiX deployment tools, which pack
// through the Windows cabinet.dll): Pack hands the files of a folder to Debian's gcab.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Microsoft.Deployment.Compression
{
    public enum CompressionLevel
    {
        None = 0,
        Min = 1,
        Normal = 6,
        Max = 10
    }

    public class ArchiveProgressEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Deployment.Compression.Cab
{
    public class CabInfo
    {
        public CabInfo(string path)
        {
            FullName = Path.GetFullPath(path);
        }

        public string FullName { get; private set; }

        /// <summary>
        /// Packs the files of sourceDirectory (with its subfolders when includeSubdirectories) into
        /// the cabinet, under their paths relative to that folder. The cabinet itself is left out
        /// when it lies in that folder. Any level but None compresses with MSZIP.
        /// </summary>
        public void Pack(string sourceDirectory, bool includeSubdirectories, CompressionLevel compLevel, EventHandler<ArchiveProgressEventArgs> progressHandler)
        {
            var root = Path.GetFullPath(sourceDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var files = Directory.GetFiles(root, "*", includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Where(f => !string.Equals(Path.GetFullPath(f), FullName, StringComparison.Ordinal))
                .Select(f => f.Substring(root.Length))
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToList();
            if (files.Count == 0)
                throw new ArgumentException("The folder holds no files to pack.", "sourceDirectory");

            var arguments = new List<string> { compLevel == CompressionLevel.None ? "-c" : "-cz", FullName };
            arguments.AddRange(files);
            var start = new ProcessStartInfo("gcab", string.Join(" ", arguments.Select(Quote)))
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException("gcab failed: " + error.Trim());
            }
        }

        private static string Quote(string argument)
        {
            return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
