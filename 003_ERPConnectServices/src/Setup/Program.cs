/*
 * Runs a console setup step from four arguments: a command (INSTALL or UNINSTALL, in any case), a
 * base directory, an install directory relative to it, and a component type. Main checks them in
 * order, opens the Setup.log file log in the base directory, and then hands the install directory
 * to the component installer. It returns 0 on success and 1 on any error. All output goes through
 * the static log, which Main creates first and closes in its finally block.
 */
using System;
using System.IO;
namespace ERPConnectServices.Setup
{
    internal class Program
    {
        private static Log _log;
        private static int Main(string[] args)
        {
            _log = new Log(Console.Out);
            try
            {
                bool install = false;
                if (args == null || args.Length != 4)
                {
                    Program.WriteError("No or invalid number of arguments are passed");
                    return 1;
                }
                string command = (args[0] ?? string.Empty).ToUpper();
                string type;
                switch (command)
                {
                    case "INSTALL":
                        install = true;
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
                // The type argument is matched case-insensitively; BCSCONNECTORDESIGNER is the
                // only accepted value.
                string typeArgument = (args[3] ?? string.Empty).ToUpper();
                if (typeArgument == "BCSCONNECTORDESIGNER")
                    type = Program.Types.BCSConnectorDesigner;
                else
                {
                    Program.WriteError("Passed installation type is not valid");
                    return 1;
                }
                // Uninstall ends early with success when the marker file is absent. For example,
                // type BCD looks for SetupBCD.ts in the base directory, and the install directory
                // is not checked in that case.
                if (!install && !File.Exists(Path.Combine(baseDir, string.Format("Setup{0}.ts", type))))
                {
                    Program.WriteInfo(type, "Component already uninstalled");
                    return 0;
                }
                // Path.Combine returns args[2] unchanged if it is a rooted path.
                string installDir = Path.Combine(baseDir, args[2]);
                if (!Directory.Exists(installDir))
                {
                    Program.WriteError("Passed installation directory is not valid");
                    return 1;
                }
                if (!(typeArgument == "BCSCONNECTORDESIGNER"))
                {
                    Program.WriteError("Passed installation type is not valid");
                    return 1;
                }
                // The file log starts only after all checks pass, so earlier errors appear on the
                // console alone.
                _log.AddFileLog(baseDir);
                if (typeArgument == "BCSCONNECTORDESIGNER")
                {
                    if (install)
                        BCSConnectorDesignerInstaller.Install(installDir);
                    else
                        BCSConnectorDesignerInstaller.Uninstall(installDir);
                }
                return 0;
            }
            catch (Exception ex)
            {
                // This includes the OperationCanceledException raised by GACHelper for a missing
                // or failed assembly.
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
            // A null type falls back to the prefix Setup.
            Program.WriteLogEntry(string.Format("{0}: {1}", type ?? "Setup", string.Format(format, args)));
        }
        public static void WriteError(string format, params object[] args)
        {
            Program.WriteLogEntry("ERROR: " + string.Format(format, args));
        }
        public static void WriteLogEntry(string message)
        {
            try
            {
                // Messages written before Main creates the log are dropped, and write errors are
                // swallowed so logging does not abort setup.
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
