/*
 * Runs the cmdlets by name through a CommandInvoker built from the SharePoint snap-in's cmdlet
 * list, with string arguments as on a command line, each test on the fresh farm from FarmFixture.
 * Run returns a command's output objects, and Refusal returns the message of the
 * CmdletInvocationException the command must throw. After each command the tests read the farm
 * through ServiceHelper and SPFarm to see what changed. The licence check blocks creating
 * applications, changing their connection settings and reading settings, while renames, pools,
 * proxies, instances and connection strings work without it.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.PowerShell;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The cmdlet jobs, run as the shell runs them: by name, through the SharePoint snap-in that
    /// reads the registration file, with the arguments of a command line.
    /// </summary>
    public class CmdletTests : FarmFixture
    {
        /// <summary>
        /// The tests expect Warnings and Errors to hold only the last invocation's records: one
        /// test raises two warnings, yet each check takes Single.
        /// </summary>
        private readonly CommandInvoker _shell;

        public CmdletTests()
        {
            // Points the SharePoint root at the test output folder before the snap-in is built;
            // the variable is process-wide and is not reset here.
            Environment.SetEnvironmentVariable("ECS_SHAREPOINT_ROOT", Path.GetDirectoryName(new Uri(typeof(CmdletTests).Assembly.CodeBase).LocalPath));
            // TextWriter.Null discards the shell's text output; the results come back as objects.
            _shell = new CommandInvoker(new SPCmdletSnapIn().Cmdlets, TextWriter.Null);
        }

        private object[] Run(string cmdlet, params string[] arguments)
        {
            // ToArray materialises the output so tests can count and index it.
            return _shell.Invoke(cmdlet, arguments).ToArray();
        }

        private string Refusal(string cmdlet, params string[] arguments)
        {
            // Only a terminating error counts. A command that writes a non-terminating error
            // instead, as Start-ERPConnectServiceInstance does for an unknown name, fails this
            // assertion.
            return Assert.Throws<CmdletInvocationException>(() => _shell.Invoke(cmdlet, arguments)).Message;
        }

        [Fact]
        public void ServiceIsListedRemovedAndCreatedAgain()
        {
            // The count is whatever the snap-in registers, so adding or dropping a cmdlet changes
            // it.
            Assert.Equal(16, new SPCmdletSnapIn().Cmdlets.Count);
            Assert.Equal(ERPConnectService.Local.Id, ((ERPConnectService)Run("Get-ERPConnectService").Single()).Id);
            // The name binds positionally to the identity. An unknown identity gives no output
            // rather than an error.
            Assert.Single(Run("Get-ERPConnectService", ERPConnectService.DefaultName));
            Assert.Empty(Run("Get-ERPConnectService", "-Identity", "Nope"));

            // With no arguments, Remove takes the local service; the checks below show that the
            // fixture application's proxy goes with it.
            Run("Remove-ERPConnectService");
            Assert.Null(ERPConnectService.Local);
            Assert.Null(ServiceHelper.GetServiceApplicationProxy(ApplicationName));
            Assert.Empty(Run("Get-ERPConnectService"));
            // New with no name creates the service under DefaultName.
            Assert.Equal(ERPConnectService.DefaultName, ((ERPConnectService)Run("New-ERPConnectService").Single()).Name);
            Assert.NotNull(ERPConnectService.Local);
        }

        [Fact]
        public void ApplicationsAreCreatedRenamedAndRemovedAndTheirSettingsEndAtTheLicenceCheck()
        {
            // ConnectionType is checked against the set A,M during binding, so the failure is a
            // ParameterBindingException, not a refusal.
            Assert.Equal("Cannot validate argument on parameter 'ConnectionType'. The argument \"X\" does not belong to the set \"A,M\".",
                Assert.Throws<ParameterBindingException>(() => Run("New-ERPConnectServiceApplication", "-Name", "Sales", "-ApplicationPool", "Pool", "-Client", "800", "-Language", "E", "-ConnectionType", "X")).Message);
            // Connection type M needs Group as well, so leaving it out fails binding even with
            // MessageServer and SID given; type A, below, does without it.
            Assert.Equal("Missing mandatory parameter 'Group'.",
                Assert.Throws<ParameterBindingException>(() => Run("New-ERPConnectServiceApplication", "-Name", "Sales", "-ApplicationPool", "Pool", "-Client", "800", "-Language", "E", "-CT", "M", "-MessageServer", "localhost", "-SID", "ECS")).Message);
            // An unknown pool is refused with the message ApplicationPool, and no application
            // named Sales is left.
            Assert.Equal("ApplicationPool", Refusal("New-ERPConnectServiceApplication", "-Name", "Sales", "-ApplicationPool", "Nope", "-Client", "800", "-Language", "E", "-Type", "A", "-Host", "localhost", "-SystemNumber", "00"));
            Assert.Null(ServiceHelper.GetServiceApplication("Sales"));

            // With valid arguments the licence check refuses creation, yet the application
            // remains: Get then lists Sales next to ECS.
            Assert.Equal("No licenses available.", Refusal("New-ERPConnectServiceApplication", "-Name", "Sales", "-ApplicationPool", "Pool", "-Client", "800", "-Language", "E", "-ConnectionType", "A", "-Host", "localhost", "-SystemNumber", "00"));
            Assert.Equal(new[] { ApplicationName, "Sales" }, Run("Get-ERPConnectServiceApplication").Cast<ERPConnectServiceApplication>().Select(a => a.Name).OrderBy(n => n));

            var pool = new SPIisWebServiceApplicationPool("Second Pool", SPFarm.Local);
            pool.Update();
            // Renaming and moving to another pool, given by its id, pass without a licence.
            Run("Set-ERPConnectServiceApplication", "Sales", "-Name", "Orders", "-ApplicationPool", pool.Id.ToString());
            ERPConnectServiceApplication orders = ServiceHelper.GetServiceApplication("Orders");
            Assert.Equal("Second Pool", orders.ApplicationPool.Name);
            // Changing the client, or the connection type with host and system number, meets the
            // licence check. The lowercase a passes binding.
            Assert.Equal("No licenses available.", Refusal("Set-ERPConnectServiceApplication", "Orders", "-Client", "001"));
            Assert.Equal("No licenses available.", Refusal("Set-ERPConnectServiceApplication", "Orders", "-ConnectionType", "a", "-Host", "localhost", "-SystemNumber", "00"));
            // An unknown application gives no output and throws nothing.
            Assert.Empty(Run("Set-ERPConnectServiceApplication", "Nope", "-Name", "X"));

            // Removal by id; afterwards only the fixture's application is listed.
            Run("Remove-ERPConnectServiceApplication", orders.Id.ToString());
            Assert.Null(ServiceHelper.GetServiceApplication("Orders"));
            Assert.Single(Run("Get-ERPConnectServiceApplication"));
        }

        [Fact]
        public void ProxiesAreCreatedMadeDefaultAndRemoved()
        {
            // A second proxy for the fixture's application is created and made default; it points
            // at the same endpoint URI as the application.
            var second = (ERPConnectServiceApplicationProxy)Run("New-ERPConnectServiceApplicationProxy", ApplicationName, "-Name", "Second", "-Default").Single();
            Assert.Equal(Application.Uri, second.ServiceEndpointUri);
            Assert.Equal("Second", ServiceHelper.GetDefaultServiceApplicationProxy().Name);
            Assert.Equal(new[] { ApplicationName, "Second" }, Run("Get-ERPConnectServiceApplicationProxy").Cast<ERPConnectServiceApplicationProxy>().Select(p => p.Name).OrderBy(n => n));

            // -Default:$false on a proxy that is not the default leaves the default with Second.
            Run("Set-ERPConnectServiceApplicationProxy", ApplicationName, "-Default:$false");
            Assert.Equal("Second", ServiceHelper.GetDefaultServiceApplicationProxy().Name);
            // Making ECS the default takes it from Second.
            Run("Set-ERPConnectServiceApplicationProxy", ApplicationName, "-Default");
            Assert.Equal(ApplicationName, ServiceHelper.GetDefaultServiceApplicationProxy().Name);

            // Removing Second, no longer the default, leaves only the fixture's proxy.
            Run("Remove-ERPConnectServiceApplicationProxy", "-Identity", second.Id.ToString());
            Assert.Equal(ApplicationName, ((ERPConnectServiceApplicationProxy)Run("Get-ERPConnectServiceApplicationProxy").Single()).Name);
        }

        [Fact]
        public void InstancesAreStoppedAndStartedByName()
        {
            string name = ERPConnectServiceInstance.DefaultName;
            // Stop outputs the stopped instance, and the farm's copy reads Disabled.
            var stopped = (ERPConnectServiceInstance)Run("Stop-ERPConnectServiceInstance", name).Single();
            Assert.Equal(SPObjectStatus.Disabled, SPFarm.Local.GetObject(stopped.Id).Status);
            // Stopping again outputs nothing and writes one warning.
            Assert.Empty(Run("Stop-ERPConnectServiceInstance", name));
            Assert.Equal("Service instance already stopped.", _shell.Warnings.Single());

            // Start takes the instance id as well as its name.
            Run("Start-ERPConnectServiceInstance", stopped.Id.ToString());
            Assert.Equal(SPObjectStatus.Online, SPFarm.Local.GetObject(stopped.Id).Status);
            Assert.Empty(Run("Start-ERPConnectServiceInstance", name));
            Assert.Equal("Service instance already started.", _shell.Warnings.Single());

            // An unknown name is a non-terminating error: no output, one error record and no
            // exception.
            Assert.Empty(Run("Start-ERPConnectServiceInstance", "Nope"));
            Assert.Equal("Service instance object is not available.", _shell.Errors.Single().Exception.Message);
        }

        [Fact]
        public void SettingConnectionStringAndConnectionTestOfAnApplication()
        {
            // Reading a setting is refused by the licence check, while the connection string
            // commands below still answer; an unknown application is refused with its own message.
            Assert.Equal("No licenses available.", Refusal("Get-ERPConnectServiceApplicationSetting", ApplicationName, "-Key", ERPConnectServiceSettings.SAPHost.Key));
            Assert.Equal("Service object is not available.", Refusal("Get-ERPConnectServiceApplicationConnectionString", "Nope"));
            string connectionString = (string)Run("Get-ERPConnectServiceApplicationConnectionString", ApplicationName, "-UserName", "ECSUSER", "-Password", "Welcome1").Single();
            Assert.Contains("ASHOST=\"localhost\"", connectionString);
            Assert.Contains("USER=\"ECSUSER\"", connectionString);
            // Without credentials, USER is shown as three dots.
            Assert.Contains("USER=\"...\"", (string)Run("Get-ERPConnectServiceApplicationConnectionString", ApplicationName).Single());

            // Test outputs two objects: first the connection string with the password replaced by
            // five asterisks, then Ok. for the right password.
            Assert.Equal(new object[] { connectionString.Replace("PASSWD=\"Welcome1\"", "PASSWD=\"*****\""), "Ok." }, Run("Test-ERPConnectServiceConnection", ApplicationName, "-UserName", "ECSUSER", "-Password", "Welcome1"));
            // With a wrong password, the second object is a message starting with ERROR: .
            Assert.StartsWith("ERROR: ", (string)Run("Test-ERPConnectServiceConnection", ApplicationName, "-UserName", "ECSUSER", "-Password", "wrong")[1]);
        }
    }
}
