// Stand-in for System.EnterpriseServices.Internal.Publish, whose GacInstall/GacRemove Mono leaves
// unimplemented. Compiled into the projects that call it, it is found before the framework's class.
// It runs Mono's gacutil; the environment variable ECS_GAC_ROOT gives a GAC root of its own.
using System;
using System.Diagnostics;
using System.Reflection;

namespace ERPConnectServices
{
    internal class Publish
    {
        public void GacInstall(string assemblyPath)
        {
            RunGacUtil("-i \"" + assemblyPath + "\"");
        }

        public void GacRemove(string assemblyPath)
        {
            RunGacUtil("-u \"" + AssemblyName.GetAssemblyName(assemblyPath).FullName + "\"");
        }

        private static void RunGacUtil(string arguments)
        {
            string root = Environment.GetEnvironmentVariable("ECS_GAC_ROOT");
            if (!string.IsNullOrEmpty(root))
                arguments += " -root \"" + root + "\"";
            ProcessStartInfo info = new ProcessStartInfo("gacutil", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // "Failure adding ..." reports a refused assembly; the count line "Failures = 0" of -u does not.
                if (process.ExitCode != 0 || output.Contains("Failure "))
                    throw new InvalidOperationException(output.Trim());
            }
        }
    }
}
