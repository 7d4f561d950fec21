using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// The generators compile against the files in the working directory: ECSKey.snk and the
    /// reference assemblies, which the program's folder (the build output of the WPF program) holds.
    /// </summary>
    internal static class Generation
    {
        public static readonly string ProgramFolder =
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProgramFolder.txt")).Trim();

        public static void EnterProgramFolder()
        {
            Directory.SetCurrentDirectory(ProgramFolder);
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
