using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using WebServiceDesigner.Generators.SharePoint;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// Deploying to the SharePoint stand-in farm. The .wsp is made from the generator's own
    /// templates and packed by CabFileHelper (the generated assembly itself is not part of it).
    /// </summary>
    public class SharePointTests
    {
        private static string Solution(string title, Guid featureId)
        {
            var package = TestData.LoadOrders();
            package.Title = title;
            package.UpdateWebServiceData();
            string folder = TestData.NewFolder();
            string featureFolder = "ERPConnectServices.WebServices.Orders";
            Directory.CreateDirectory(Path.Combine(folder, featureFolder));
            var tokens = new Dictionary<string, string>
            {
                { "${SOLUTIONID}", Guid.NewGuid().ToString("B").ToUpper() },
                { "${SHAREPOINTPRODUCTVERSION}", SharePointHelper.GetSupportedProductMajorVersion() },
                { "${ASSEMBLYNAME}", "Orders.dll" },
                { "${SERVICENAME}", "Orders" },
                { "${FEATUREFOLDERNAME}", featureFolder },
                { "${FEATUREID}", featureId.ToString("B").ToUpper() },
                { "${FEATURETITLE}", XmlHelper.EncodeText(title) },
                { "${FEATURERECEIVERASSEMBLY}", "Orders, Version=1.0.0.0" },
                { "${FEATURERECEIVERCLASS}", "ERPConnectServices.WebServices.Features.Feature.FeatureEventReceiver" },
                { "${WCSNAME}", XmlHelper.EncodeText(package.Name) },
                { "${WCSTITLE}", XmlHelper.EncodeText(package.Title) },
                { "${WCSVERSION}", XmlHelper.EncodeText(package.Version) },
                { "${WCSECSSERVICE}", XmlHelper.EncodeText(package.ServiceApplication) },
                { "${WCSDESCRIPTION}", XmlHelper.EncodeText(package.Description) },
                { "${WCSUNICODESYSTEM}", package.UnicodeSystem.ToString() },
                { "${WCSWEBSERVICETYPE}", package.WebService.Type.ToString() },
                { "${WCSWEBSERVICEDATA}", package.WebServiceData }
            };
            Write(Path.Combine(folder, "manifest.xml"), SharePointSolutionGenerator.ResourceKeys.ManifestFile, tokens);
            Write(Path.Combine(folder, featureFolder, "Feature.xml"), SharePointSolutionGenerator.ResourceKeys.FeatureFile, tokens);
            string wsp = Path.Combine(folder, "Orders.wsp");
            CabFileHelper.Create(wsp, folder);
            return wsp;
        }

        private static void Write(string path, string template, Dictionary<string, string> tokens)
        {
            string text = new StreamReader(typeof(SharePointSolutionGenerator).Assembly.GetManifestResourceStream(template)).ReadToEnd();
            File.WriteAllText(path, tokens.Aggregate(text, (t, token) => t.Replace(token.Key, token.Value)));
        }

        [Fact]
        public void DeployRedeployListAndDeleteOnTheFarm()
        {
            var progress = new List<string>();
            var firstFeature = Guid.NewGuid();
            SharePointHelper.InstallSolution(Solution("Orders & more", firstFeature), firstFeature, string.Empty, Guid.Empty, progress.Add);
            Assert.Equal("Solution completely installed...", progress.Last());

            var deployed = Assert.Single(SharePointHelper.GetPackages());
            Assert.Equal("Orders", deployed.Name);
            Assert.Equal("Orders & more", deployed.Title);
            Assert.Equal("orders.wsp", deployed.SolutionFileName);
            deployed.UpdateWebService();
            Assert.Equal("GetTotal", deployed.WebService.Operations[0].Name);
            using (var site = new SPSite(SharePointHelper.GetCentralAdministrationSiteUrl()))
                Assert.NotNull(site.RootWeb.Features[firstFeature]);

            // A redeploy removes the solution of the same file name first.
            var secondFeature = Guid.NewGuid();
            SharePointHelper.InstallSolution(Solution("Orders 2", secondFeature), secondFeature, deployed.SolutionFileName, firstFeature, progress.Add);
            Assert.Equal("Orders 2", Assert.Single(SharePointHelper.GetPackages()).Title);
            using (var site = new SPSite(SharePointHelper.GetCentralAdministrationSiteUrl()))
            {
                Assert.Null(site.RootWeb.Features[firstFeature]);
                Assert.NotNull(site.RootWeb.Features[secondFeature]);
            }

            SharePointHelper.UninstallSolution("orders.wsp", secondFeature, progress.Add);
            Assert.Empty(SharePointHelper.GetPackages());
            Assert.Null(SPFarm.Local.Solutions["orders.wsp"]);
            Assert.Empty(SPFarm.Local.FeatureDefinitions);
        }
    }
}
