/*
 * Tests that export the sample Orders package as a SharePoint solution and install, redeploy and
 * remove it on the local farm. Both tests get their solution from Export, which regenerates it
 * from the sample file with a chosen title. The first test checks the cabinet listing and the
 * generated files. The second drives SharePointHelper through install, replace and uninstall,
 * checking the package list, the root web's features and the farm's solutions. That test expects a
 * farm with no packages when it starts, and it removes what it deployed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using WebServiceDesigner.Generators.SharePoint;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// Exporting a package as a SharePoint solution (.wsp) and deploying it to the SharePoint
    /// stand-in farm.
    /// </summary>
    public class SharePointTests
    {
        /// <summary>
        /// Each call builds a new solution from the same sample package, so the title is the only
        /// input that changes between calls.
        /// </summary>
        private static SharePointSolutionGenerator Export(string title)
        {
            Generation.EnterProgramFolder();
            var package = TestData.LoadOrders();
            package.Title = title;
            var generator = new SharePointSolutionGenerator(package);
            generator.CreateSolution();
            return generator;
        }

        [Fact]
        public void ExportForSharePoint()
        {
            var generator = Export("Orders & more");

            // A .wsp is a cabinet file, so cabextract -l lists its entries. The path is quoted so
            // that spaces in it survive.
            string listing = Generation.Run("cabextract", "-l \"" + generator.SolutionPath + "\"");
            foreach (string file in new[] { "Orders.dll", "manifest.xml", "ISAPI/Orders.svc", "ERPConnectServices.WebServices.Orders/Feature.xml" })
                Assert.Contains(file, listing);

            string assembly = Path.Combine(generator.OutputDirectory, "Orders.dll");
            // A non-empty public key token shows the assembly is strong-named. The factory
            // reference in Orders.svc below carries that token in its full assembly name.
            Assert.NotEmpty(AssemblyName.GetAssemblyName(assembly).GetPublicKeyToken());
            Assert.Contains("Factory=\"ERPConnectServices.WebServices.OrdersMultipleBaseAddressBasicHttpBindingServiceHostFactory, Orders, Version=1.0.0.0, Culture=neutral, PublicKeyToken=",
                File.ReadAllText(Path.Combine(generator.OutputDirectory, "ISAPI", "Orders.svc")));
            string feature = File.ReadAllText(Path.Combine(generator.OutputDirectory, "ERPConnectServices.WebServices.Orders", "Feature.xml"));
            // The ampersand in the title has to appear XML-escaped in Feature.xml.
            Assert.Contains("Title=\"Orders &amp; more\"", feature);
            Assert.Contains("ReceiverClass=\"ERPConnectServices.WebServices.Features.Feature.FeatureEventReceiver\"", feature);
            Assert.Contains("<Assembly Location=\"Orders.dll\"", File.ReadAllText(Path.Combine(generator.OutputDirectory, "manifest.xml")));
        }

        [Fact]
        public void DeployRedeployListAndDeleteOnTheFarm()
        {
            var progress = new List<string>();
            var first = Export("Orders & more");
            var firstFeature = new Guid(first.FeatureID);
            // This first install passes an empty file name and Guid.Empty as the previous solution
            // and feature. The redeploy below passes real values in those places.
            SharePointHelper.InstallSolution(first.SolutionPath, firstFeature, string.Empty, Guid.Empty, progress.Add);
            Assert.Equal("Solution completely installed...", progress.Last());

            // Assert.Single fails if the farm held any other package before this test.
            var deployed = Assert.Single(SharePointHelper.GetPackages());
            Assert.Equal("Orders", deployed.Name);
            Assert.Equal("Orders & more", deployed.Title);
            // The solution file name is lower-case, though the package name is "Orders".
            Assert.Equal("orders.wsp", deployed.SolutionFileName);
            deployed.UpdateWebService();
            Assert.Equal("GetTotal", deployed.WebService.Operations[0].Name);
            using (var site = new SPSite(SharePointHelper.GetCentralAdministrationSiteUrl()))
                Assert.NotNull(site.RootWeb.Features[firstFeature]);

            // A redeploy removes the solution of the same file name first.
            var second = Export("Orders 2");
            var secondFeature = new Guid(second.FeatureID);
            // Passing the first solution's file name and feature makes the install replace it, so
            // only the "Orders 2" package remains.
            SharePointHelper.InstallSolution(second.SolutionPath, secondFeature, deployed.SolutionFileName, firstFeature, progress.Add);
            Assert.Equal("Orders 2", Assert.Single(SharePointHelper.GetPackages()).Title);
            using (var site = new SPSite(SharePointHelper.GetCentralAdministrationSiteUrl()))
            {
                Assert.Null(site.RootWeb.Features[firstFeature]);
                Assert.NotNull(site.RootWeb.Features[secondFeature]);
            }

            // Uninstalling leaves no packages, solutions or feature definitions, so the farm is
            // empty again for the next run.
            SharePointHelper.UninstallSolution("orders.wsp", secondFeature, progress.Add);
            Assert.Empty(SharePointHelper.GetPackages());
            Assert.Null(SPFarm.Local.Solutions["orders.wsp"]);
            Assert.Empty(SPFarm.Local.FeatureDefinitions);
        }
    }
}
