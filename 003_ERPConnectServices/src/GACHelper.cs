/*
 * Registers and removes assemblies in the global assembly cache by full file path, which is built
 * from an install directory and a file name through IOHelper.ExistsFile. The single-assembly
 * methods swallow any exception from Publish and report success as a bool. The array form of
 * Install instead turns a missing file or a failed registration into an OperationCanceledException
 * and stops at that assembly.
 */
using System;
using System.EnterpriseServices.Internal;
namespace ERPConnectServices
{
    internal static class GACHelper
    {
        public static bool Install(string installDir, string assemblyName)
        {
            string path;
            if (IOHelper.ExistsFile(installDir, assemblyName, out path))
            {
                try
                {
                    // Any exception from the GAC call is caught below, so a failure shows up only
                    // as a false return.
                    new Publish().GacInstall(path);
                    return true;
                }
                catch { }
            }
            return false;
        }
        public static void Install(string installDir, string[] assemblyNames)
        {
            GACHelper.Install(installDir, assemblyNames, null);
        }
        public static void Install(string installDir, string[] assemblyNames, Action<string, string> action)
        {
            foreach (string assemblyName in assemblyNames)
            {
                string path;
                // Assemblies earlier in the array stay registered when a later one throws; the
                // callback receives the bare name and the combined full path.
                if (!IOHelper.ExistsFile(installDir, assemblyName, out path))
                    throw new OperationCanceledException(string.Format("Assembly '{0}' not found", assemblyName));
                if (!GACHelper.Install(installDir, assemblyName))
                    throw new OperationCanceledException(string.Format("Assembly '{0}' could not be installed into GAC", assemblyName));
                if (action != null)
                    action(assemblyName, path);
            }
        }
        public static bool Uninstall(string installDir, string assemblyName)
        {
            string path;
            if (IOHelper.ExistsFile(installDir, assemblyName, out path))
            {
                try
                {
                    new Publish().GacRemove(path);
                    return true;
                }
                catch { }
            }
            return false;
        }
        public static void Uninstall(string installDir, string[] assemblyNames)
        {
            // Each result is ignored, so a missing or failing assembly does not stop the rest from
            // being removed.
            foreach (string assemblyName in assemblyNames)
                GACHelper.Uninstall(installDir, assemblyName);
        }
    }
}
