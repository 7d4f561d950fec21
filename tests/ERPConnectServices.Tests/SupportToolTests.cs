/*
 * Calls the server assembly on the FarmFixture farm the way the support tool does: reading a
 * setting through the proxy client, deleting every service object and creating them again, adding
 * an instance to a new server, and installing and removing resource files. The deletion test
 * empties the farm before calling CreateERPConnectService, which shows that the helper rebuilds
 * service, instance and proxy from nothing. The resource test points ECS_SHAREPOINT_ROOT and the
 * current directory at a temporary folder and restores both in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The server assembly's code that the support tool (017, a WPF program that cannot run here)
    /// calls from its lists and actions, called as MainWindow calls it.
    /// </summary>
    public class SupportToolTests : FarmFixture
    {
        [Fact]
        public void ObjectListReadsTheSignOnSettingThroughTheProxyUpToTheLicenceRefusal()
        {
            // The farm holds no licence, so the list shows ERROR in the SSO column.
            ServiceHostBase host = new ERPConnectServiceApplicationHostFactory().CreateServiceHost("ERPConnectServices.ERPConnectServiceApplication, ERPConnectServices", new[] { Application.Uri });
            // Opened so the client's call can reach the application; Abort in finally drops the
            // host without waiting for open channels to close.
            host.Open();
            try
            {
                // The client rethrows the service's refusal as ERPConnectServiceException carrying
                // the service's message.
                var refusal = Assert.Throws<ERPConnectServiceException>(() => new ERPConnectServiceClient(Proxy).GetSetting(ERPConnectServiceSettings.SSOType.Key));
                Assert.Equal("No licenses available.", refusal.Message);
            }
            finally
            {
                host.Abort();
            }
        }

        [Fact]
        public void CreateAfterEveryObjectWasDeletedMakesServiceInstanceAndProxyAgain()
        {
            // The tool's deletions: application, instance, service proxy, then the service.
            ERPConnectService service = ERPConnectService.Local;
            Application.Unprovision();
            Application.Delete();
            service.Instances.Single().Delete();
            ERPConnectServiceProxy.Local.Unprovision();
            ERPConnectServiceProxy.Local.Delete();
            service.Unprovision();
            service.Delete();
            // Local returns null once no service of this type is left in the farm.
            Assert.Null(ERPConnectService.Local);

            // Create is offered now that nothing is left.
            ServiceHelper.CreateERPConnectService(false);
            // The new instance is found on the local server under its default name and is the
            // service's only instance; the farm also gets its service proxy back.
            ERPConnectServiceInstance instance = SPServer.Local.ServiceInstances.GetValue<ERPConnectServiceInstance>(ERPConnectServiceInstance.DefaultName);
            Assert.Equal(instance.Id, ERPConnectService.Local.Instances.Single().Id);
            Assert.NotNull(SPFarm.Local.ServiceProxies.GetValue<ERPConnectServiceProxy>(ERPConnectServiceProxy.DefaultName));
        }

        [Fact]
        public void InstallPutsAnInstanceOfTheServiceOnAServerWithoutOne()
        {
            // A second server is added to the farm with no service instance on it.
            var server = new SPServer("APP2", SPFarm.Local);
            server.Update();
            Assert.Null(server.ServiceInstances.GetValue<ERPConnectServiceInstance>(ERPConnectServiceInstance.DefaultName));

            // A farm service of another type reaches the helper as null and fails the install.
            var refusal = Assert.Throws<InvalidOperationException>(() => ServiceHelper.CreateERPConnectServiceInstance(null, server, false));
            // The null check happens before anything is created on the server.
            Assert.Equal("ERPConnect Service not available.", refusal.Message);

            // With the real service, the helper adds an instance on APP2, and the service's
            // Instances list includes it.
            ServiceHelper.CreateERPConnectServiceInstance(ERPConnectService.Local, server, false);
            ERPConnectServiceInstance instance = server.ServiceInstances.GetValue<ERPConnectServiceInstance>(ERPConnectServiceInstance.DefaultName);
            Assert.Contains(ERPConnectService.Local.Instances, i => i.Id == instance.Id && i.Server.Name == "APP2");
        }

        [Fact]
        public void ResourcesTabListsTheResourceFilesTheFeatureInstalls()
        {
            // A temporary hive root holds three resource files, one of them not named
            // ERPConnectServices, with a site folder that becomes the current directory.
            string root = Path.Combine(Path.GetTempPath(), "ecs-hive-" + Guid.NewGuid().ToString("N"));
            string site = Path.Combine(root, "site");
            Directory.CreateDirectory(Path.Combine(root, "CONFIG", "Resources"));
            Directory.CreateDirectory(Path.Combine(root, "CONFIG", "AdminResources"));
            Directory.CreateDirectory(Path.Combine(site, "App_GlobalResources"));
            File.WriteAllText(Path.Combine(root, "CONFIG", "Resources", "ERPConnectServices.resx"), "<root />");
            File.WriteAllText(Path.Combine(root, "CONFIG", "Resources", "Other.resx"), "<root />");
            File.WriteAllText(Path.Combine(root, "CONFIG", "AdminResources", "ERPConnectServicesAdmin.resx"), "<root />");
            // The previous variable and directory are saved so that finally can restore them for
            // other tests.
            string oldRoot = Environment.GetEnvironmentVariable("ECS_SHAREPOINT_ROOT");
            string oldDirectory = Environment.CurrentDirectory;
            Environment.SetEnvironmentVariable("ECS_SHAREPOINT_ROOT", root);
            Environment.CurrentDirectory = site;
            try
            {
                SPWebApplication webApplication = new SPSite("http://localhost/").WebApplication;
                ResourceInstaller.InstallFromConfigAdminResources(webApplication);
                // The files are checked in the App_GlobalResources folder of the central
                // administration site, located through its default-zone IIS path.
                string folder = Path.Combine(SPAdministrationWebApplication.Local.IisSettings[SPUrlZone.Default].Path.ToString(), "App_GlobalResources");
                // Both ERPConnectServices files arrive, one from Resources and one from
                // AdminResources.
                Assert.Equal(new[] { "ERPConnectServices.resx", "ERPConnectServicesAdmin.resx" }, Directory.GetFiles(folder, "ERPConnectServices*.resx").Select(Path.GetFileName).OrderBy(name => name));

                // Uninstall removes both files again.
                ResourceInstaller.Uninstall(webApplication);
                Assert.Empty(Directory.GetFiles(folder, "ERPConnectServices*.resx"));
            }
            finally
            {
                Environment.CurrentDirectory = oldDirectory;
                Environment.SetEnvironmentVariable("ECS_SHAREPOINT_ROOT", oldRoot);
                // Deleting the root recursively also removes the site folder.
                Directory.Delete(root, true);
            }
        }
    }
}
