using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ECSCore.Server;
using ERPConnectServices;
using Newtonsoft.Json.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Generators.ECSCore;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    public class EcsCoreTests : IDisposable
    {
        private readonly EcsCoreServer _server;
        private readonly ECSCoreConnection _connection;

        public EcsCoreTests()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = new EcsCoreServer("http://localhost:" + port + "/", TestData.NewFolder()) { UserName = "designer", Password = "secret" };
            _server.Start();
            _connection = new ECSCoreConnection { BaseAddress = _server.Prefix, UserName = "designer", Password = "secret" };
            Generation.EnterProgramFolder();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private static PackageInfo Orders()
        {
            return TestData.LoadOrders("ERPConnect Services Core");
        }

        [Fact]
        public void ExportForECSCore()
        {
            var generator = new ECSCoreSolutionGenerator(Orders());
            generator.CreateSolution(message => { }, true);
            generator.CreatePackageFile();

            string listing = Generation.Run("cabextract", "-l \"" + generator.PackageFilePath + "\"");
            Assert.Contains("Orders.dll", listing);
            Assert.Contains("Orders.espx", listing);
            string espx = File.ReadAllText(Path.Combine(generator.OutputDirectory, "Orders.espx"));
            Assert.Contains("Name=\"Type\" Value=\"WSD\"", espx);
            Assert.NotNull(System.Reflection.AssemblyName.GetAssemblyName(generator.AssemlbyPath).GetPublicKeyToken());
        }

        [Fact]
        public void DeployListTestAndDeletePackage()
        {
            var package = Orders();
            var generator = new ECSCoreSolutionGenerator(package);
            generator.CreateSolution();
            var client = new ECSCoreClient(_connection);
            Assert.Empty(client.GetExtensions());

            client.UploadExtension(generator.AssemlbyPath, string.Empty, package);

            var deployed = Assert.Single(ECSCoreHelper.GetPackages(_connection));
            Assert.Equal("Orders", deployed.Name);
            Assert.Equal("Order service", deployed.Title);
            deployed.UpdateWebService();
            Assert.Equal("GetTotal", deployed.WebService.Operations[0].Name);
            var extension = client.GetExtensions().Single();
            Assert.Equal("OrdersController", extension.Services.Single().ControllerTypeName);

            // The operation test posts to <base>/wsd/<package>/<operation>.
            var request = client.PrepareSimplePostRequest(_connection.FullPathToWebservices + "Orders/GetTotal?count=3&prefix=a");
            request.ContentType = "application/json";
            byte[] body = Encoding.UTF8.GetBytes("{}");
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                var answer = JObject.Parse(reader.ReadToEnd());
                // total = 6 names "ab", "abb", ... joined; 6 is not over 10 and matches no case.
                Assert.Equal(string.Concat(Enumerable.Range(1, 6).Select(n => "a" + new string('b', n))), (string)answer["result"]);
                Assert.Null((string)answer["error"]);
            }

            client.DeleteExtension("Orders");
            Assert.Empty(client.GetExtensions());
            var error = Assert.Throws<ERPConnectServiceException>(() => client.DeleteExtension("Orders"));
            Assert.Contains("Orders", error.Message);
        }

        [Fact]
        public void WrongCredentialsAreRefused()
        {
            var client = new ECSCoreClient(new ECSCoreConnection { BaseAddress = _server.Prefix, UserName = "designer", Password = "wrong" });
            var error = Assert.Throws<WebException>(() => client.GetExtensions());
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)error.Response).StatusCode);
        }
    }
}
