using System;
using System.IO;
namespace ERPConnectServices.Setup
{
    internal class Program
    {
        private static Log _log;
        /// <summary>
        /// Expects four arguments: command (INSTALL or UNINSTALL, any case), base directory,
        /// installation directory relative to it, and type (BCSCONNECTORDESIGNER). Returns 0 on
        /// success or when there is nothing to do, and 1 on any error.
        /// </summary>
        private static int Main(string[] args)
        {
            _log = new Log(Console.Out);
            try
            {
                bool flag = false;
                if (args == null || args.Length != 4)
                {
                    Program.WriteError("No or invalid number of arguments are passed");
                    return 1;
                }
                string upper1 = (args[0] ?? string.Empty).ToUpper();
                string type;
                switch (upper1)
                {
                    case "INSTALL":
                        flag = true;
                        break;
                    case "UNINSTALL":
                        break;
                    default:
                        Program.WriteError("Passed command is not valid");
                        return 1;
                }
                string baseDir = args[1];
                if (!Directory.Exists(baseDir))
                {
                    Program.WriteError("Passed installation base directory is not valid");
                    return 1;
                }
                string upper3 = (args[3] ?? string.Empty).ToUpper();
                if (upper3 == "BCSCONNECTORDESIGNER")
                    type = Program.Types.BCSConnectorDesigner;
                else
                {
                    Program.WriteError("Passed installation type is not valid");
                    return 1;
                }
                // For type "BCD" the marker is "SetupBCD.ts" in the base directory. Its absence
                // ends uninstall with 0 before the installation directory is checked, so a deleted
                // directory does not fail.
                if (!flag && !File.Exists(Path.Combine(baseDir, string.Format("Setup{0}.ts", (object)type))))
                {
                    Program.WriteInfo(type, "Component already uninstalled");
                    return 0;
                }
                // An absolute args[2] replaces baseDir, as Path.Combine keeps the second rooted
                // path.
                string path2 = Path.Combine(baseDir, args[2]);
                if (!Directory.Exists(path2))
                {
                    Program.WriteError("Passed installation directory is not valid");
                    return 1;
                }
                if (!(upper3 == "BCSCONNECTORDESIGNER"))
                {
                    Program.WriteError("Passed installation type is not valid");
                    return 1;
                }
                // File logging starts only after every argument is valid, so earlier errors reach
                // the console only.
                _log.AddFileLog(baseDir);
                if (upper3 == "BCSCONNECTORDESIGNER")
                {
                    if (flag)
                        BCSConnectorDesignerInstaller.Install(path2);
                    else
                        BCSConnectorDesignerInstaller.Uninstall(path2);
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Exceptions from installing, such as a missing assembly, end as exit code 1 with
                // their message logged.
                Program.WriteError(ex.Message);
                return 1;
            }
            finally
            {
                if (_log != null)
                    _log.Close();
            }
        }
        public static void WriteInfo(string type, string format, params object[] args)
        {
            // A null type is shown as "Setup".
            Program.WriteLogEntry(string.Format("{0}: {1}", (object)(type ?? "Setup"), (object)string.Format(format, args)));
        }
        public static void WriteError(string format, params object[] args)
        {
            Program.WriteLogEntry("ERROR: " + string.Format(format, args));
        }
        public static void WriteLogEntry(string message)
        {
            // Logging failures are swallowed so they never change the exit code.
            try
            {
                if (_log == null)
                    return;
                _log.WriteLine(message);
            }
            catch { }
        }
        public static class Types
        {
            public static string BCSConnectorDesigner = "BCD";
        }
    }
}
