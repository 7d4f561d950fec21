/*
 * Drives the licence, web service and landing pages through the hosted admin site. For the web
 * service pages it deploys a hand-made solution package into the farm. ServiceInfoReader is called
 * against a one-shot HttpListener that records the SOAP request and answers with a fixed envelope.
 * Page results are read through WebPage text and form fields. Farm state is checked through
 * SPFarm.Local between requests, since the pages work on the test's farm.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.SharePoint.Administration;
using WebServiceDesigner.Core;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The licence pages (no key is made: a pasted text that is no key is refused),
    /// the web service pages over a package deployed to the farm, and the landing page.
    /// </summary>
    public class LicenceAndWebServicePageTests : AdminPageFixture
    {
        /// <summary>
        /// The farm property the licence pages write: absent after a refused key, present after a
        /// delete.
        /// </summary>
        private const string LicensesKey = "WellanoSoftware_LicenseManager_Licenses";

        [Fact]
        public void LicencePagesShowTheFarmDeleteAllAndRefuseATextThatIsNoKey()
        {
            WebPage licences = Get(Pages + "ManageLicenses.aspx");
            // The page shows the id of the farm it runs in.
            Assert.Contains("Farm ID: " + SPFarm.Local.Id, licences.Text);
            Assert.Contains("No licenses installed.", licences.Text);

            WebPage dialog = Get(Pages + "AddLicenseDialog.aspx");
            Assert.Contains("value=\"Add License\"", dialog.Html);
            // Posting without text keeps the dialog open and shows the prompt.
            Assert.Contains("Paste the license key.", Post(dialog, "OkButton").Text);
            // A refused text does not close the dialog (no commitPopup) and writes no licences
            // property.
            WebPage refused = Post(dialog, "OkButton", "LicenseTextBox", "This text is no license key.");
            Assert.Contains("License can not be processed and is not valid", refused.Text);
            Assert.DoesNotContain("commitPopup", refused.Html);
            Assert.False(SPFarm.Local.Properties.ContainsKey(LicensesKey));

            Assert.Contains("No licenses installed.", Post(licences, "RefreshButton").Text);
            // After Delete the property exists, although no licence was ever added.
            Assert.Contains("No licenses installed.", Post(licences, "DeleteButton").Text);
            Assert.True(SPFarm.Local.Properties.ContainsKey(LicensesKey));
        }

        [Fact]
        public void WebServicePagesListPackagesTestTheirConnectionAndSaveTheProxyOption()
        {
            Deploy("Orders");
            string list = Pages + "ManageWebServices.aspx";
            string options = Pages + "EditWebServiceOptionsDialog.aspx?serviceName=";
            // The list row is built from the feature's WCS properties: name, title, version, web
            // service type and proxy name, followed by the link texts.
            Assert.Contains("Orders Orders of a customer 1.0 Default ERPConnect Services Test connection Options", Get(list).Text);

            WebPage dialog = Get(options + "Orders");
            // The proxy name starts as the package's WCS-ECSService value.
            Assert.Equal("ERPConnect Services", dialog.Form[dialog.Name("ApplicationProxyTextBox")]);
            // An unknown proxy name is refused; ecs in lowercase matches ECS and is saved, and the
            // list then shows ECS.
            Assert.Contains("No ERPConnect application proxy of this name is in the farm.", Post(dialog, "OkButton", "ApplicationProxyTextBox", "Nope").Text);
            Assert.Contains("commitPopup", Post(dialog, "OkButton", "ApplicationProxyTextBox", "ecs").Html);
            Assert.Contains("Orders Orders of a customer 1.0 Default ECS", Get(list).Text);

            dialog = Get(options + "Gone");
            // Gone names no deployed package. Its option is saved and read back, but after the
            // list page has been shown it reads empty, so the test expects listing to drop options
            // of packages that are not deployed.
            Assert.Contains("commitPopup", Post(dialog, "OkButton", "ApplicationProxyTextBox", "ECS").Html);
            // dialog.Name still resolves on the later loads, because the control's full name is
            // the same each time.
            Assert.Equal("ECS", Get(options + "Gone").Form[dialog.Name("ApplicationProxyTextBox")]);
            Get(list);
            Assert.Equal(string.Empty, Get(options + "Gone").Form[dialog.Name("ApplicationProxyTextBox")]);

            // The expected text shows that fetching the package's service info fails with a
            // WebException.
            Assert.Contains("An error occurred while retrieving the web service info. [System.Net.WebException", Get(list + "?action=testconnection&serviceName=Orders").Text);
            Assert.Contains("Web service with given name not found.", Get(list + "?action=testconnection&serviceName=Nope").Text);
            // Action names are matched case-sensitively: TestConnection is not valid.
            Assert.Contains("Action is not valid.", Get(list + "?action=TestConnection&serviceName=Orders").Text);
        }

        [Fact]
        public void ServiceInfoReaderAsksTheDeployedServiceBySoap()
        {
            // Same free-port step as the fixture: the port is taken, released, then claimed by
            // HttpListener.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var service = new HttpListener();
            // The prefix covers /_vti_bin/, so the request for Orders.svc lands here.
            service.Prefixes.Add("http://127.0.0.1:" + port + "/_vti_bin/");
            service.Start();
            string soapAction = null;
            string request = null;
            // Handles exactly one request on a worker thread, recording the SOAPAction header and
            // the body before writing the reply.
            Task answer = Task.Run(() =>
            {
                HttpListenerContext context = service.GetContext();
                soapAction = context.Request.Headers["SOAPAction"];
                request = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetServiceInfoResponse xmlns=\"http://www.wellano-software.com/ERPConnectServices/WebServices\">"
                    + "<GetServiceInfoResult><Name>Orders</Name><Title>Orders of a customer</Title><ConnectionTestResult>OK</ConnectionTestResult></GetServiceInfoResult></GetServiceInfoResponse></s:Body></s:Envelope>");
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            try
            {
                // GetData returns after the reply; answer.Wait then makes sure the handler has
                // finished writing the recorded values before they are checked.
                ServiceInfo info = new ServiceInfoReader("http://127.0.0.1:" + port + "/_vti_bin/Orders.svc", "Default", "IOrders").GetData();
                answer.Wait();
                // The SOAPAction is the service namespace followed by /IOrders/GetServiceInfo,
                // built from the contract name passed in.
                Assert.Equal("http://www.wellano-software.com/ERPConnectServices/WebServices/IOrders/GetServiceInfo", soapAction);
                Assert.Contains("<GetServiceInfo xmlns=\"http://www.wellano-software.com/ERPConnectServices/WebServices\"/>", request);
                Assert.Equal("Orders of a customer", info.Title);
                Assert.Equal("OK", info.ConnectionTestResult);
                // The test expects a Rest web service type to be refused with
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => new ServiceInfoReader("http://127.0.0.1:" + port + "/", "Rest", "IOrders").GetData());
            }
            finally
            {
                // Runs even when an assertion fails, releasing the prefix.
                service.Close();
            }
        }

        [Fact]
        public void LandingPageLinksTheAdministrationPages()
        {
            WebPage landing = Get(Pages + "ERPConnectServices.aspx");
            // Double quotes become single ones, so a link written with either quote style is
            // found.
            foreach (string page in new[] { "CreateServiceApplication.aspx", "ManageObjects.aspx", "ServerList.aspx", "ManageLicenses.aspx", "ManageWebServices.aspx", "ProductVersionHistory.aspx" })
                Assert.Contains("'" + page + "'", landing.Html.Replace("\"", "'"));
        }

        /// <summary>
        /// Adds a Web Service Designer package to the farm's solution store and deploys it: a .wsp
        /// (packed with gcab) whose one feature carries the package's WCS-* properties.
        /// </summary>
        private static void Deploy(string name)
        {
            // Layout of the package: manifest.xml at the root, listing one feature manifest in a
            // folder named after the package.
            string folder = Path.Combine(Path.GetTempPath(), "ecs-wsp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, name));
            File.WriteAllText(Path.Combine(folder, "manifest.xml"), "<Solution xmlns=\"http://schemas.microsoft.com/sharepoint/\" SolutionId=\"" + Guid.NewGuid()
                + "\"><FeatureManifests><FeatureManifest Location=\"" + name + "\\Feature.xml\" /></FeatureManifests></Solution>");
            File.WriteAllText(Path.Combine(folder, name, "Feature.xml"), "<Feature xmlns=\"http://schemas.microsoft.com/sharepoint/\" Id=\"" + Guid.NewGuid() + "\" Title=\"" + name
                + "\" Scope=\"Farm\"><Properties><Property Key=\"WCS-Type\" Value=\"ECS\" /><Property Key=\"WCS-Name\" Value=\"" + name + "\" /><Property Key=\"WCS-Title\" Value=\"" + name
                + " of a customer\" /><Property Key=\"WCS-Version\" Value=\"1.0\" /><Property Key=\"WCS-ECSService\" Value=\"ERPConnect Services\" /><Property Key=\"WCS-WebServiceType\" Value=\"Default\" /></Properties></Feature>");
            string wsp = Path.Combine(folder, name + ".wsp");
            // Packs both files into the .wsp with the cabinet tool, using paths relative to the
            // working folder; WaitForExit ensures the cabinet is complete before it is added.
            using (Process gcab = Process.Start(new ProcessStartInfo("gcab", "-c " + wsp + " manifest.xml " + name + "/Feature.xml") { WorkingDirectory = folder, UseShellExecute = false }))
                gcab.WaitForExit();
            // The .wsp is added to the solution store and deployed straight away; the temp folder
            // is deleted after that.
            SPFarm.Local.Solutions.Add(wsp).Deploy(DateTime.Now, true, true);
            Directory.Delete(folder, true);
        }
    }
}
