using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// The generators compile against the files in the working directory (the program's folder):
    /// ECSKey.snk and the reference assemblies, which the test's build output holds.
    /// </summary>
    internal static class Generation
    {
        private static string s_folder;

        public static void EnterProgramFolder()
        {
            if (s_folder == null)
            {
                s_folder = AppDomain.CurrentDomain.BaseDirectory;
                string key = Path.Combine(s_folder, "ECSKey.snk");
                if (!File.Exists(key))
                    Run("sn", "-q -k \"" + key + "\"");
            }
            Directory.SetCurrentDirectory(s_folder);
        }

        public static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " " + arguments + ": " + output);
                return output;
            }
        }
    }
}
