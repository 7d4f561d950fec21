/*
 * A Windows Forms setup tool that installs or removes a Visual Studio designer extension for the
 * 2012, 2013 or 2015 IDE. Each button handler first calls Prepare, which stops while devenv is
 * running, disables the buttons and fills the shared path properties from the registry and the
 * startup folder. The later steps read those properties, so Prepare must run first. An install
 * runs VSIXInstaller, then on exit code 0 copies an XML schema into the IDE's schema folder and
 * adds assemblies to the GAC, and an uninstall undoes these steps. Every step logs through
 * WriteMessage, and each handler's finally block calls Finish to re-enable the buttons.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using System.Reflection;
using System.EnterpriseServices.Internal;

namespace ERPConnectServices.Designer.Setup
{
    public partial class InstallerForm : Form
    {
        #region Inner classes

        /// <summary>
        /// Versions the tool handles. Prepare maps each one to a registry version number and a
        /// source folder, and any other value makes Prepare, InstallVSIX and UninstallVSIX throw.
        /// </summary>
        private enum VisualStudioVersion
        {
            /// <summary>
            /// Registry key 11.0, files from DesignerVS2012, assemblies with suffix .11.
            /// </summary>
            VS2012,
            /// <summary>
            /// Registry key 12.0, files from DesignerVS2013, assemblies with suffix .12.
            /// </summary>
            VS2013,
            /// <summary>
            /// Registry key 14.0, files from DesignerVS2015, assemblies with suffix .14. This
            /// version's schema file is ECSSchema.xsd.
            /// </summary>
            VS2015
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Display name, used only in the "Starting to ..." log line.
        /// </summary>
        protected string DesignerName { get; set; }

        protected string VSName { get; set; }

        /// <summary>
        /// Registry version segment such as "12.0", appended to the VisualStudio key paths that
        /// Prepare reads.
        /// </summary>
        protected string VSNumber { get; set; }

        /// <summary>
        /// IDE product folder taken from the registry value ProductDir, ending in a backslash.
        /// </summary>
        protected string VSRootPath { get; set; }

        /// <summary>
        /// IDE folder taken from the registry value InstallDir, ending in a backslash.
        /// ExecuteVSIXInstaller looks for VSIXInstaller.exe here.
        /// </summary>
        protected string VSInstallPath { get; set; }

        /// <summary>
        /// Schema folder under VSRootPath, with no trailing backslash, so callers wrap it in
        /// AddSlash before appending a file name.
        /// </summary>
        protected string VSXmlSchemaPath { get; set; }

        protected string BasePath { get; set; }

        /// <summary>
        /// Folder holding the VSIX, the schema and the assemblies for the chosen version, for
        /// example "C:\Setup\DesignerVS2013\" when the program starts from C:\Setup.
        /// </summary>
        protected string SourcePath { get; set; }

        /// <summary>
        /// Extension folders under VSInstallPath, each ending in a backslash. Prepare sets all
        /// four.
        /// </summary>
        protected string ExtensionBasePath { get; set; }

        protected string ExtensionPath { get; set; }

        protected string ExtensionResourcesPath { get; set; }

        protected string ExtensionItemTemplatesPath { get; set; }

        #endregion
        
        #region Construction

        /// <summary>
        /// Builds the controls, then narrows the form to a single version when it is started with
        /// exactly one argument.
        /// </summary>
        public InstallerForm()
        {
            InitializeComponent();

            // Any exception in this block is swallowed, which leaves the full six-button form.
            try
            {
                // Index 0 is the program's own path, so a length of 2 means one user argument,
                // such as "VS2013".
                string[] args = Environment.GetCommandLineArgs();
                if (args.Length == 2)
                {
                    VisualStudioVersion result;
                    // The match is case-sensitive, and numeric text also parses. "1" gives VS2013,
                    // while "5" gives an undefined value that matches no branch below and leaves
                    // all six buttons visible.
                    if (Enum.TryParse<VisualStudioVersion>(args[1] ?? string.Empty, out result))
                    {
                        if (result == VisualStudioVersion.VS2012)
                        {
                            Text += " 2012";
                            InstallVS2013Button.Visible = false;
                            UninstallVS2013Button.Visible = false;
                            InstallVS2015Button.Visible = false;
                            UninstallVS2015Button.Visible = false;
                        }
                        else if (result == VisualStudioVersion.VS2013)
                        {
                            Text += " 2013";
                            InstallVS2012Button.Visible = false;
                            InstallVS2015Button.Visible = false;
                            UninstallVS2012Button.Visible = false;
                            UninstallVS2015Button.Visible = false;
                            // Moves the remaining pair into the left-hand slots that the 2012
                            // buttons hold in the designer layout, so no gap is left.
                            InstallVS2013Button.Location = new Point(12, 12);
                            UninstallVS2013Button.Location = new Point(127, 12);
                        }
                        else if (result == VisualStudioVersion.VS2015)
                        {
                            Text += " 2015";
                            InstallVS2012Button.Visible = false;
                            InstallVS2013Button.Visible = false;
                            UninstallVS2012Button.Visible = false;
                            UninstallVS2013Button.Visible = false;
                            InstallVS2015Button.Location = new Point(12, 12);
                            UninstallVS2015Button.Location = new Point(127, 12);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Installs for 2012. The 2013 and 2015 handlers below follow the same steps with their own
        /// file names.
        /// </summary>
        private void OnInstallVS2012Click(object sender, EventArgs e)
        {
            try
            {
                // When Prepare returns false the method returns, but the finally block still runs
                // Finish, so the buttons come back enabled.
                if (!Prepare(VisualStudioVersion.VS2012))
                {
                    return;
                }
                WriteMessage("Starting to install {0}", DesignerName);
                // The schema copy and the GAC steps run only when VSIXInstaller exits with code 0.
                if (InstallVSIX(VisualStudioVersion.VS2012) == 0)
                {
                    // A missing schema folder is only logged, and the installation goes on with
                    // the assemblies.
                    if (Directory.Exists(VSXmlSchemaPath))
                    {
                        FileCopy(SourcePath + "ERPConnectServicesSchema.xsd", AddSlash(VSXmlSchemaPath) + "ERPConnectServicesSchema.xsd");
                    }
                    else
                    {
                        WriteMessage("Directory '{0}' doesn't exist.", VSXmlSchemaPath);
                    }

                    // InstallGAC throws for a missing file. That jumps to the catch block, skips
                    // the assemblies after it, and the log reports the error.
                    InstallGAC(SourcePath + "ERPConnect45.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.Dsl.11.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.11.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.UI.11.dll");

                    WriteMessage("Installation ended succesfully");
                }
                else
                {
                    WriteMessage("Installation failed during VSIX processing");
                }
            }
            catch (Exception ex)
            {
                WriteMessage("Error:");
                WriteMessage(ex.ToString());
            }
            finally
            {
                Finish();
            }
        }

        private void OnInstallVS2013ButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (!Prepare(VisualStudioVersion.VS2013))
                {
                    return;
                }
                WriteMessage("Starting to install {0}", DesignerName);
                if (InstallVSIX(VisualStudioVersion.VS2013) == 0)
                {
                    if (Directory.Exists(VSXmlSchemaPath))
                    {
                        FileCopy(SourcePath + "ERPConnectServicesSchema.xsd", AddSlash(VSXmlSchemaPath) + "ERPConnectServicesSchema.xsd");
                    }
                    else
                    {
                        WriteMessage("Directory '{0}' doesn't exist.", VSXmlSchemaPath);
                    }

                    InstallGAC(SourcePath + "ERPConnect45.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.Dsl.12.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.12.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.UI.12.dll");

                    WriteMessage("Installation ended succesfully");
                }
                else
                {
                    WriteMessage("Installation failed during VSIX processing");
                }
            }
            catch (Exception ex)
            {
                WriteMessage("Error:");
                WriteMessage(ex.ToString());
            }
            finally
            {
                Finish();
            }
        }

        private void OnInstallVS2015ButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (!Prepare(VisualStudioVersion.VS2015))
                {
                    return;
                }
                WriteMessage("Starting to install {0}", DesignerName);
                if (InstallVSIX(VisualStudioVersion.VS2015) == 0)
                {
                    if (Directory.Exists(VSXmlSchemaPath))
                    {
                        // The 2015 package uses ECSSchema.xsd instead of
                        // ERPConnectServicesSchema.xsd, and the 2015 uninstall deletes the same
                        // name.
                        FileCopy(SourcePath + "ECSSchema.xsd", AddSlash(VSXmlSchemaPath) + "ECSSchema.xsd");
                    }
                    else
                    {
                        WriteMessage("Directory '{0}' doesn't exist.", VSXmlSchemaPath);
                    }

                    InstallGAC(SourcePath + "ERPConnect45.dll");
                    // Assembly suffix 14 matches VSNumber 14.0, just as the 2012 and 2013 handlers
                    // use 11 and 12.
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.Dsl.14.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.14.dll");
                    InstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.UI.14.dll");

                    WriteMessage("Installation ended succesfully");
                }
                else
                {
                    WriteMessage("Installation failed during VSIX processing");
                }
            }
            catch (Exception ex)
            {
                WriteMessage("Error:");
                WriteMessage(ex.ToString());
            }
            finally
            {
                Finish();
            }
        }

        /// <summary>
        /// Uninstalls for 2012. The 2013 and 2015 handlers differ only in file names and version
        /// suffixes.
        /// </summary>
        private void OnUninstallVS2012ButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (!Prepare(VisualStudioVersion.VS2012))
                {
                    return;
                }
                WriteMessage("Starting to uninstall {0}", DesignerName);
                // The schema file and the assemblies are touched only after VSIXInstaller reports
                // exit code 0.
                if (UninstallVSIX(VisualStudioVersion.VS2012) == 0)
                {
                    // Delete files
                    string path = AddSlash(VSXmlSchemaPath) + "ERPConnectServicesSchema.xsd";
                    // A missing schema file is logged and is not treated as an error.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                        WriteMessage("File '{0}' deleted", path);
                    }
                    else
                    {
                        WriteMessage("File '{0}' doesn't exist", path);
                    }

                    // The assemblies are read from SourcePath so that GacRemove gets their
                    // identities. ERPConnect45.dll, which the install adds, is not removed here.
                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.Dsl.11.dll");
                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.11.dll");
                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.UI.11.dll");

                    WriteMessage("Uninstallation ended succesfully");
                }
                else
                {
                    WriteMessage("Uninstallation failed during VSIX processing");
                }
            }
            catch (Exception ex)
            {
                WriteMessage("Error:");
                WriteMessage(ex.ToString());
            }
            finally
            {
                Finish();
            }
        }

        private void OnUninstallVS2013ButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (!Prepare(VisualStudioVersion.VS2013))
                {
                    return;
                }
                WriteMessage("Starting to uninstall {0}", DesignerName);
                if (UninstallVSIX(VisualStudioVersion.VS2013) == 0)
                {
                    // Delete files
                    string path = AddSlash(VSXmlSchemaPath) + "ERPConnectServicesSchema.xsd";
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                        WriteMessage("File '{0}' deleted", path);
                    }
                    else
                    {
                        WriteMessage("File '{0}' doesn't exist", path);
                    }

                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.Dsl.12.dll");
                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.12.dll");
                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.UI.12.dll");

                    WriteMessage("Uninstallation ended succesfully");
                }
                else
                {
                    WriteMessage("Uninstallation failed during VSIX processing");
                }
            }
            catch (Exception ex)
            {
                WriteMessage("Error:");
                WriteMessage(ex.ToString());
            }
            finally
            {
                Finish();
            }
        }

        private void OnUninstallVS2015ButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (!Prepare(VisualStudioVersion.VS2015))
                {
                    return;
                }
                WriteMessage("Starting to uninstall {0}", DesignerName);
                if (UninstallVSIX(VisualStudioVersion.VS2015) == 0)
                {
                    // Delete files
                    string path = AddSlash(VSXmlSchemaPath) + "ECSSchema.xsd";
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                        WriteMessage("File '{0}' deleted", path);
                    }
                    else
                    {
                        WriteMessage("File '{0}' doesn't exist", path);
                    }

                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.Dsl.14.dll");
                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.14.dll");
                    UninstallGAC(SourcePath + "ERPConnectServices.Designer.DslPackage.UI.14.dll");

                    WriteMessage("Uninstallation ended succesfully");
                }
                else
                {
                    WriteMessage("Uninstallation failed during VSIX processing");
                }
            }
            catch (Exception ex)
            {
                WriteMessage("Error:");
                WriteMessage(ex.ToString());
            }
            finally
            {
                Finish();
            }
        }

        /// <summary>
        /// The designer turns off the control box, so this button is the form's visible way to
        /// close it. Prepare disables it while an operation runs.
        /// </summary>
        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        #endregion


        #region Privates


        /// <summary>
        /// Sets up the shared state for one operation. It returns false when it must stop: Visual
        /// Studio is running, or its InstallDir or ProductDir registry value is missing.
        /// </summary>
        private bool Prepare(VisualStudioVersion version)
        {
            // This check runs before the buttons are disabled and the log is cleared, so the
            // running-IDE warning is appended to the existing output.
            if (IsDevEnvRunning())
            {
                return false;
            }
            CloseButton.Enabled = false;
            InstallVS2012Button.Enabled = false;
            UninstallVS2012Button.Enabled = false;
            InstallVS2013Button.Enabled = false;
            UninstallVS2013Button.Enabled = false;
            InstallVS2015Button.Enabled = false;
            UninstallVS2015Button.Enabled = false;
            // Each operation starts with an empty log.
            OutputBox.Text = string.Empty;

            if (version == VisualStudioVersion.VS2012)
            {
                VSName = "2012";
                VSNumber = "11.0";
                DesignerName = "ERPConnect Services Designer Setup for Visual Studio " + VSName;
                // StartupPath has no trailing backslash, so AddSlash adds one before the version
                // folder is appended.
                BasePath = AddSlash(System.Windows.Forms.Application.StartupPath);
                SourcePath = BasePath + "DesignerVS2012\\";
            }
            else if (version == VisualStudioVersion.VS2013)
            {
                VSName = "2013";
                VSNumber = "12.0";
                DesignerName = "ERPConnect Services Designer Setup for Visual Studio " + VSName;
                BasePath = AddSlash(System.Windows.Forms.Application.StartupPath);
                SourcePath = BasePath + "DesignerVS2013\\";
            }
            else if (version == VisualStudioVersion.VS2015)
            {
                VSName = "2015";
                VSNumber = "14.0";
                DesignerName = "ERPConnect Services Designer Setup for Visual Studio " + VSName;
                BasePath = AddSlash(System.Windows.Forms.Application.StartupPath);
                SourcePath = BasePath + "DesignerVS2015\\";
            }
            else
            {
                throw new Exception(string.Format("Visual Studio version '{0}' unknown", version.ToString()));
            }

            bool is64BitOperatingSystem = false;
            // With "" as the default, GetValue returns "" when the value is missing and null when
            // the key is missing, and both count as not found.
            object installDir = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\" + VSNumber, "InstallDir", "");
            if (installDir == null || installDir.Equals(""))
            {
                // Falls back to the Wow6432Node view of the key. For VS2013 this reads
                // HKLM\SOFTWARE\Wow6432Node\Microsoft\VisualStudio\12.0.
                installDir = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\" + VSNumber, "InstallDir", "");
                if (installDir == null || installDir.Equals(""))
                {
                    WriteMessage("Visual Studio {0} installation not found", VSName);
                    return false;
                }
                else
                {
                    // Finding the value only under Wow6432Node is what sets this flag, and the
                    // flag only controls the log line further down.
                    is64BitOperatingSystem = true;
                }
            }
            VSInstallPath = AddSlash(installDir.ToString());
            WriteMessage("VSInstallDir = " + VSInstallPath);

            ExtensionBasePath = VSInstallPath + "Extensions\\Wellano Software GmbH\\ERPConnect Services Designer\\";
            ExtensionPath = ExtensionBasePath + "1.0.0.0\\";
            ExtensionResourcesPath = ExtensionPath + "Resources\\";
            ExtensionItemTemplatesPath = ExtensionPath + "ItemTemplates\\";


            // Uses the same two-step lookup as InstallDir, here for the ProductDir value under the
            // Setup\VS subkey.
            object productDir = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\" + VSNumber + "\\Setup\\VS", "ProductDir", "");
            if (productDir == null || productDir.Equals(""))
            {
                productDir = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\" + VSNumber + "\\Setup\\VS", "ProductDir", "");
                if (productDir == null || productDir.Equals(""))
                {
                    WriteMessage("Visual Studio {0} installation not found", VSName);
                    return false;
                }
                else
                {
                    is64BitOperatingSystem = true;
                }
            }
            VSRootPath = AddSlash(productDir.ToString());
            WriteMessage("VSRootDir = " + VSRootPath);

            // With ProductDir "C:\VS\" this gives "C:\VS\XML\Schemas".
            VSXmlSchemaPath = VSRootPath + "XML\\Schemas";


            if (is64BitOperatingSystem)
            {
                WriteMessage("64-Bit operating system detected");
            }

            return true;
        }

        /// <summary>
        /// Re-enables every button. The handlers call it from finally, so it runs after success,
        /// failure or an early return.
        /// </summary>
        private void Finish()
        {
            CloseButton.Enabled = true;
            InstallVS2012Button.Enabled = true;
            UninstallVS2012Button.Enabled = true;
            InstallVS2013Button.Enabled = true;
            UninstallVS2013Button.Enabled = true;
            InstallVS2015Button.Enabled = true;
            UninstallVS2015Button.Enabled = true;
        }

        /// <summary>
        /// Logs a boxed warning when an IDE process is found, and the caller then stops without
        /// changing anything.
        /// </summary>
        private bool IsDevEnvRunning()
        {
            if (IsDevEnvFoundInProcessList())
            {
                WriteMessage("#########################################################################");
                WriteMessage("Visual Studio is still running");
                WriteMessage("Please close all instances of Visual Studio and restart this setup again");
                WriteMessage("#########################################################################");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans the processes on the local machine (".") for a name containing "DEVENV" in any
        /// letter case, so "devenv" matches.
        /// </summary>
        private bool IsDevEnvFoundInProcessList()
        {
            Process[] processes = Process.GetProcesses(".");
            foreach (Process process in processes)
            {
                // Mono reads a process's name when asked, and throws for a process that has ended since.
                string name;
                try { name = process.ProcessName; } catch (InvalidOperationException) { continue; }
                if (name.ToUpper().Contains("DEVENV"))
                {
                    return true;
                }
            }
            return false;
        }
 
        #region Helpers

        /// <summary>
        /// Appends a backslash unless the path already ends with one, so "C:\a" becomes "C:\a\".
        /// Null, empty or whitespace-only input comes back unchanged, and a forward slash at the
        /// end is not recognised.
        /// </summary>
        private string AddSlash(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }
            if (!path.EndsWith(@"\"))
            {
                return path + @"\";
            }
            return path;
        }

        /// <summary>
        /// Leaves an empty directory at the path, first deleting any existing one with all its
        /// contents.
        /// </summary>
        private void CreateDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            WriteMessage("Directory '{0}' created", path);
        }

        private void FileCopy(string from, string to)
        {
            // Overwrites an existing target file.
            File.Copy(from, to, true);
            WriteMessage("File Copy: {0} ---> {1}", from, to);
        }

        /// <summary>
        /// Throws when the file is missing, so the calling handler's catch stops the remaining
        /// steps.
        /// </summary>
        private void InstallGAC(string path)
        {
            if (!File.Exists(path))
            {
                throw new Exception(string.Format("File '{0}' not found", path));
            }
            // Loading the file reads its full assembly name for the log, and throws if the file is
            // not a loadable assembly.
            string name = Assembly.LoadFile(path).FullName;
            Publish publish = new Publish();
            // Publish comes from System.EnterpriseServices.Internal, and GacInstall adds the file
            // to the global assembly cache.
            publish.GacInstall(path);
            WriteMessage("Assembly '{0}' installed into GAC: ", name);
        }

        /// <summary>
        /// Unlike InstallGAC, this never throws. A missing file is logged and skipped, and any load
        /// or remove failure is caught and logged.
        /// </summary>
        private void UninstallGAC(string path)
        {
            if (!File.Exists(path))
            {
                WriteMessage("File '{0}' not found", path);
                return;
            }
            // Stays "n/a" in the failure message when the assembly cannot even be loaded.
            string name = "n/a";
            try
            {
                name = Assembly.LoadFile(path).FullName;
                Publish publish = new Publish();
                publish.GacRemove(path);
                WriteMessage("Assembly '{0}' uninstalled from GAC", name);
            }
            catch
            {
                WriteMessage("Assembly '{0}' couldn't be uninstalled from GAC", name);
            }
        }

        /// <summary>
        /// Runs VSIXInstaller on the version's package and returns its exit code, and callers treat
        /// 0 as success.
        /// </summary>
        private int InstallVSIX(VisualStudioVersion version)
        {
            if (version == VisualStudioVersion.VS2012)
            {
                // Produces, for example, /admin /ownerhwnd:<handle>
                // "C:\Setup\DesignerVS2012\ERPConnectServices.Designer.SetupVS2012.vsix". The
                // quotes keep a path with spaces as one argument, and the handle passes this form
                // as the owner window.
                return ExecuteVSIXInstaller(string.Concat(
                    new object[] { 
                        "/admin /ownerhwnd:", this.Handle.ToInt32(), " \"", AddSlash(SourcePath), "ERPConnectServices.Designer.SetupVS2012.vsix\"" }));
            }
            if (version == VisualStudioVersion.VS2013)
            {
                return ExecuteVSIXInstaller(string.Concat(
                    new object[] { 
                        "/admin /ownerhwnd:", this.Handle.ToInt32(), " \"", AddSlash(SourcePath), "ERPConnectServices.Designer.SetupVS2013.vsix\"" }));
            }
            if (version == VisualStudioVersion.VS2015)
            {
                return ExecuteVSIXInstaller(string.Concat(
                    new object[] {
                        "/admin /ownerhwnd:", this.Handle.ToInt32(), " \"", AddSlash(SourcePath), "ERPConnectServices.Designer.SetupVS2015.vsix\"" }));
            }
            throw new Exception(string.Format("Visual Studio version '{0}' unknown", version.ToString()));
        }

        /// <summary>
        /// Asks VSIXInstaller to remove the extension by its identifier, which differs for each
        /// version.
        /// </summary>
        private int UninstallVSIX(VisualStudioVersion version)
        {
            if (version == VisualStudioVersion.VS2012)
            {
                return ExecuteVSIXInstaller(@"/uninstall:51aefdeb-9901-495b-b236-9d469d1a1c0f");
            }
            if (version == VisualStudioVersion.VS2013)
            {
                return ExecuteVSIXInstaller(@"/uninstall:011a09de-5ed0-422d-b866-6a576b3e1235");
            }
            if (version == VisualStudioVersion.VS2015)
            {
                return ExecuteVSIXInstaller(@"/uninstall:07ffc3cb-9dfd-4123-b00b-1db29b5b0d6f");
            }
            throw new Exception(string.Format("Visual Studio version '{0}' unknown", version.ToString()));
        }

        /// <summary>
        /// Starts VSIXInstaller.exe from VSInstallPath and blocks the UI thread until it exits, so
        /// Prepare must have set VSInstallPath first.
        /// </summary>
        private int ExecuteVSIXInstaller(string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(AddSlash(VSInstallPath) + @"VSIXInstaller.exe", args);
            Process process = Process.Start(info);
            process.WaitForExit();
            return process.ExitCode;
        }

        /// <summary>
        /// Appends a line such as "[&lt;local time&gt;] message" to the log box, with the time in
        /// the current culture's format.
        /// </summary>
        private void WriteMessage(string format, params object[] args)
        {
            OutputBox.Text += string.Format("[{0}] {1}\r\n", DateTime.Now.ToString(), string.Format(format, args));
            // Lets the form repaint during long steps on the UI thread. The buttons that Prepare
            // disabled keep this from starting a second operation.
            Application.DoEvents();
        }

        #endregion

        #endregion
    }
}
