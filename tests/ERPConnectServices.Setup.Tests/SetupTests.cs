/*
 * Runs the setup program's entry point in-process against a temporary base directory and a
 * temporary GAC root taken from ECS_GAC_ROOT, capturing console output and the exit code.
 * Strong-named stub assemblies are compiled into the bin folder so install has something to place
 * in the GAC. The tests check install and uninstall for the BCS connector designer, the uninstall
 * marker file, a missing assembly and each argument error.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using Xunit;

namespace ERPConnectServices.Setup.Tests
{
    public class SetupTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a fresh root, which Dispose deletes with everything below it.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "ecs-setup-" + Guid.NewGuid().ToString("N"));
        private readonly string _baseDir;
        private readonly string _gacRoot;

        public SetupTests()
        {
            _baseDir = Path.Combine(_root, "base");
            _gacRoot = Path.Combine(_root, "gac");
            Directory.CreateDirectory(Path.Combine(_baseDir, "bin"));
            Directory.CreateDirectory(_gacRoot);
            Environment.SetEnvironmentVariable("ECS_GAC_ROOT", _gacRoot);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        private static int Run(out string output, params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                // Loads the setup assembly by name and invokes its entry point with the argument
                // array, and the int it returns is the exit code.
                return (int)Assembly.Load("ERPConnectServices.Setup").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Console is restored and the output captured in finally, so an entry point that
                // throws does not leave later tests writing to the StringWriter.
                Console.SetOut(console);
                output = writer.ToString().Trim();
            }
        }

        private void WriteStrongNamedAssembly(string name)
        {
            string key = Path.Combine(_root, "key.snk");
            // The key pair is made once per root with sn and reused for each assembly. WaitForExit
            // makes sure the key file exists before compiling.
            if (!File.Exists(key))
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sn", "-q -k \"" + key + "\"") { UseShellExecute = false }).WaitForExit();
            CompilerParameters parameters = new CompilerParameters { OutputAssembly = Path.Combine(_baseDir, "bin", name + ".dll"), CompilerOptions = "/keyfile:\"" + key + "\"" };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, "public class Marker {}");
            Assert.Empty(results.Errors);
        }

        private string[] InstalledInGac(string name)
        {
            // Looks under the mono gac layout below the root, and a name that was never installed
            // gives an empty array.
            string dir = Path.Combine(_gacRoot, "mono", "gac", name);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.dll", SearchOption.AllDirectories) : new string[0];
        }

        [Fact]
        public void InstallThenUninstallUsesTheGacAndWritesTheLog()
        {
            WriteStrongNamedAssembly("ERPConnect45");
            WriteStrongNamedAssembly("BCSConnector.Runtime");

            string output;
            Assert.Equal(0, Run(out output, "install", _baseDir, "bin", "BCSConnectorDesigner"));
            Assert.Equal("BCD: Component assemblies installed into GAC", output);
            Assert.Single(InstalledInGac("ERPConnect45"));
            Assert.Single(InstalledInGac("BCSConnector.Runtime"));
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\] BCD: Component assemblies installed into GAC", File.ReadAllText(Path.Combine(_baseDir, "Setup.log")));

            // Uninstall looks for this marker file in the base directory.
            File.WriteAllText(Path.Combine(_baseDir, "SetupBCD.ts"), string.Empty);
            // Command and type match regardless of case. ERPConnect45 stays in the GAC after
            // uninstall while the connector runtime is removed.
            Assert.Equal(0, Run(out output, "UNINSTALL", _baseDir, "bin", "BCSCONNECTORDESIGNER"));
            Assert.Equal("BCD: Component assemblies uninstalled", output);
            Assert.Empty(InstalledInGac("BCSConnector.Runtime"));
            Assert.Single(InstalledInGac("ERPConnect45"));
        }

        [Fact]
        public void UninstallWithoutMarkerSaysAlreadyUninstalled()
        {
            string output;
            Assert.Equal(0, Run(out output, "UNINSTALL", _baseDir, "missing", "BCSConnectorDesigner"));
            Assert.Equal("BCD: Component already uninstalled", output);
        }

        [Fact]
        public void MissingAssemblyStopsTheInstall()
        {
            string output;
            Assert.Equal(1, Run(out output, "INSTALL", _baseDir, "bin", "BCSConnectorDesigner"));
            Assert.Equal("ERROR: Assembly 'ERPConnect45.dll' not found", output);
        }

        [Theory]
        [InlineData("ERROR: No or invalid number of arguments are passed", "INSTALL")]
        [InlineData("ERROR: Passed command is not valid", "REPAIR", null, "bin", "BCSConnectorDesigner")]
        [InlineData("ERROR: Passed installation base directory is not valid", "INSTALL", "/no/such/dir", "bin", "BCSConnectorDesigner")]
        [InlineData("ERROR: Passed installation type is not valid", "INSTALL", null, "bin", "Other")]
        [InlineData("ERROR: Passed installation directory is not valid", "INSTALL", null, "missing", "BCSConnectorDesigner")]
        public void BadArgumentsGiveTheirMessageAndExitCodeOne(string message, params string[] args)
        {
            // A null in the second slot is replaced by this instance's base directory, which
            // attribute data cannot carry.
            if (args.Length > 1 && args[1] == null)
                args[1] = _baseDir;
            string output;
            Assert.Equal(1, Run(out output, args));
            Assert.Equal(message, output);
            // Argument errors stop the run before anything is logged, so no Setup.log is written.
            Assert.False(File.Exists(Path.Combine(_baseDir, "Setup.log")));
        }
    }
}
