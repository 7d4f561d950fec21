/*
 * Runs the designer setup out of process against a temporary root folder. VisualStudio creates a
 * product folder layout and the registry values for one version number. Run copies the setup and
 * its payload beside a compiled helper that opens InstallerForm and clicks named buttons, starts
 * the helper under mono with the registry, GAC and path-mapping variables, and splits its output
 * per button. Gac lists what was installed into the test's GAC, and Dispose deletes the whole
 * root.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace ERPConnectServices.Designer.Setup.Tests
{
    /// <summary>
    /// The designer setup in a temporary folder (the program, its payload folders and a small program
    /// that clicks its buttons, since the setup finds its payload beside the started program), against
    /// a Visual Studio of its own there: the registry values (Mono's registry under MONO_REGISTRY_PATH),
    /// the VSIXInstaller stand-in in its IDE folder, and a GAC root of its own (ECS_GAC_ROOT).
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// For each command-line name, the helper finds the button anywhere in the form's control
        /// tree, clicks it, and prints "== " with the name and then the OutputBox text. Run splits
        /// on that marker, so each entry starts with the button name.
        /// </summary>
        private const string Clicker = "using System; using System.Windows.Forms; using ERPConnectServices.Designer.Setup;\n" +
            "static class Clicker { [STAThread] static void Main(string[] buttons) { var form = new InstallerForm(); form.Show();\n" +
            " foreach (string button in buttons) { ((Button)form.Controls.Find(button, true)[0]).PerformClick(); Console.WriteLine(\"== \" + button); Console.WriteLine(form.Controls.Find(\"OutputBox\", true)[0].Text); } } }";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own root.
        /// </summary>
        private readonly string Root = Path.Combine(Path.GetTempPath(), "ecs-setup-" + Guid.NewGuid().ToString("N"));

        private string VisualStudio(string number)
        {
            string product = Path.Combine(Root, number);
            string ide = Path.Combine(product, "Common7", "IDE");
            Directory.CreateDirectory(ide);
            Directory.CreateDirectory(Path.Combine(product, "XML", "Schemas"));
            // The test later reads VSIXInstaller.log from this IDE folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VSIXInstaller.exe"), Path.Combine(ide, "VSIXInstaller.exe"), true);
            // Set in the test process as well, so the Registry calls below write the same registry
            // files that the child process is pointed at.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            // Mono writes its registry files later unless a key is flushed.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + number))
            {
                // InstallDir points at the IDE folder, and the Setup\VS key's ProductDir points at
                // the product root, where the extension and schema are then checked.
                key.SetValue("InstallDir", ide);
                key.Flush();
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + number + @"\Setup\VS"))
            {
                key.SetValue("ProductDir", product);
                key.Flush();
            }
            return product;
        }

        /// <summary>Runs the setup from the temporary folder, clicks the buttons and returns the output after each.</summary>
        private string[] Run(params string[] buttons)
        {
            string setup = Path.Combine(Root, "setup");
            Directory.CreateDirectory(setup);
            string here = AppDomain.CurrentDomain.BaseDirectory;
            // Copies every file whose path contains "DesignerVS20" or ends in "Setup.exe", keeping
            // its relative path. For example, base "/out/" and "/out/DesignerVS2015/x.vsix" give
            // "DesignerVS2015/x.vsix".
            foreach (string file in Directory.GetFiles(here, "*", SearchOption.AllDirectories).Where(f => f.Contains("DesignerVS20") || f.EndsWith("Setup.exe")))
            {
                string target = Path.Combine(setup, file.Substring(here.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            // The helper references the copied setup program so InstallerForm resolves, and it is
            // written into the same folder. Any compile errors become the assertion message.
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(setup, "ERPConnectServices.Designer.Setup.exe") }, Path.Combine(setup, "Clicker.exe")) { GenerateExecutable = true };
            CompilerResults compiled = CodeDomProvider.CreateProvider("C#").CompileAssemblyFromSource(parameters, Clicker);
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));

            // Button names are joined with spaces, so they cannot contain spaces.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(setup, "Clicker.exe") + "\" " + string.Join(" ", buttons)) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Root, "registry");
            start.EnvironmentVariables["ECS_GAC_ROOT"] = Path.Combine(Root, "gac");
            // MONO_IOMAP=all makes Mono map backslashes and case-mismatched paths to existing
            // files.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                // The output is read to the end before WaitForExit, so the child cannot block on a
                // full output pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Skip(1) drops whatever was printed before the first marker.
                return output.Split(new[] { "== " }, StringSplitOptions.None).Skip(1).ToArray();
            }
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }

        private string[] Gac()
        {
            string gac = Path.Combine(Root, "gac", "mono", "gac");
            // Each directory name is an assembly name. Sorting makes the comparison
            // order-independent, and a missing folder means nothing was installed.
            return Directory.Exists(gac) ? Directory.GetDirectories(gac).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        [Fact]
        public void InstallsAndUninstallsTheExtensionSchemaAndAssembliesOfAFoundVersionOnly()
        {
            string product = VisualStudio("14.0");
            string extension = Path.Combine(product, "Common7", "IDE", "Extensions", "Wellano Software GmbH", "ERPConnect Services Designer", "1.0.0.0");
            string schema = Path.Combine(product, "XML", "Schemas", "ECSSchema.xsd");

            // Only 14.0 is registered, so the 2012 button reports that no installation was found
            // while the 2015 button installs.
            string[] output = Run("InstallVS2012Button", "InstallVS2015Button");
            Assert.Contains("Visual Studio 2012 installation not found", output[0]);
            Assert.True(output[1].Contains("Installation ended succesfully"), output[1]);
            Assert.True(File.Exists(Path.Combine(extension, "ERPConnectServices.Designer.dll")));
            Assert.True(File.Exists(schema));
            Assert.Equal(new[] { "ERPConnect45", "ERPConnectServices.Designer.Dsl.14", "ERPConnectServices.Designer.DslPackage.14", "ERPConnectServices.Designer.DslPackage.UI.14" }, Gac());

            // The first uninstall removes the extension, the schema and three assemblies but
            // leaves ERPConnect45. The second uninstall fails at the VSIX step.
            output = Run("UninstallVS2015Button", "UninstallVS2015Button");
            Assert.True(output[0].Contains("Uninstallation ended succesfully") && !output[0].Contains("couldn't be uninstalled"), output[0]);
            Assert.False(Directory.Exists(extension));
            Assert.False(File.Exists(schema));
            Assert.Equal(new[] { "ERPConnect45" }, Gac());
            Assert.Contains("Uninstallation failed during VSIX processing", output[1]);

            // One line per VSIXInstaller call: the /admin install of the 2015 vsix, then two
            // /uninstall calls with the same extension id.
            string[] calls = File.ReadAllLines(Path.Combine(product, "Common7", "IDE", "VSIXInstaller.log"));
            Assert.Matches(@"^/admin /ownerhwnd:\d+ .*DesignerVS2015.ERPConnectServices\.Designer\.SetupVS2015\.vsix$", calls[0]);
            Assert.Equal(new[] { "/uninstall:07ffc3cb-9dfd-4123-b00b-1db29b5b0d6f", "/uninstall:07ffc3cb-9dfd-4123-b00b-1db29b5b0d6f" }, calls.Skip(1));
        }
    }
}
