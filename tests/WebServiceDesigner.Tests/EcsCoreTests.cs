using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ECSCore.Server;
using ERPConnectServices;
using ERPConnectServices.Controllers;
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

        /// <summary>
        /// An operation as the designer builds it from SAP metadata: the names of the airlines that
        /// BAPI_AIRLINE_GETLIST lists for a currency, and the number of SCARR rows in it.
        /// </summary>
        private static WebServiceOperationInfo GetAirlines()
        {
            var operation = new WebServiceOperationInfo { Name = "GetAirlines" };
            operation.Parameters.Add(new ParameterInfo { Name = "currency", DataType = "String", Direction = ParameterDirections.Input });
            operation.Parameters.Add(new ParameterInfo { Name = "result", DataType = "String", Direction = ParameterDirections.Return });
            operation.Variables.Add(new VariableInfo { Name = "names", DataType = "List of String" });
            operation.Variables.Add(new VariableInfo { Name = "count", DataType = "Int32" });

            var function = SAPHelper.CreateFunctionActivityInfo(SapTests.Connection(), "BAPI_AIRLINE_GETLIST", "List of airlines");
            function.Mappings.Add(new MappingInfo(MappingDirections.Input) { Name = "CURRENCY", DataType = "String", Value = "${Parameter:currency}" });
            var names = new MappingInfo(MappingDirections.Output) { Name = "names", DataType = "List of String", Value = "${Function:Table,AIRLINE_LIST}" };
            names.Setters.Add(new MappingSetterInfo { Name = "Item", DataType = "String", Value = "${Field:CARRNAME}" });
            function.Mappings.Add(names);

            var table = SAPHelper.CreateTableActivityInfo(SapTests.Connection(), "SCARR", "Airlines");
            table.WhereClause = "CURRCODE = '@cur'";
            table.WhereClauseParameters.Add(new TableWhereClauseParameterInfo { Name = "@cur", Expression = "${Parameter:currency}" });
            table.Mappings.Add(new MappingInfo(MappingDirections.Output) { Name = "count", DataType = "Int32", Value = "${Table:RESULT}.Rows.Count" });

            operation.Activities.Add(function);
            operation.Activities.Add(table);
            operation.Activities.Add(new CodeActivityInfo { Text = "result = string.Join(\",\", names) + \"|\" + count;" });
            return operation;
        }

        private static JObject Post(ECSCoreClient client, string url)
        {
            var request = client.PrepareSimplePostRequest(url);
            request.ContentType = "application/json";
            byte[] body = Encoding.UTF8.GetBytes("{}");
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return JObject.Parse(reader.ReadToEnd());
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
            package.WebService.Operations.Add(GetAirlines());
            ECSClient.ConnectionStrings[ECSClient.DefaultServiceApplication] = SapTests.Connection().ToR3ConnectionString();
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
            var answer = Post(client, _connection.FullPathToWebservices + "Orders/GetTotal?count=3&prefix=a");
            // total = 6 names "ab", "abb", ... joined; 6 is not over 10 and matches no case.
            Assert.Equal(string.Concat(Enumerable.Range(1, 6).Select(n => "a" + new string('b', n))), (string)answer["result"]);
            Assert.Null((string)answer["error"]);
            // The function module and the table read run in the SAP system of the service application.
            answer = Post(client, _connection.FullPathToWebservices + "Orders/GetAirlines?currency=EUR");
            Assert.Equal("Air France,Lufthansa|2", (string)answer["result"]);

            client.DeleteExtension("Orders");
            Assert.Empty(client.GetExtensions());
            var error = Assert.Throws<ERPConnectServiceException>(() => client.DeleteExtension("Orders"));
            Assert.Contains("Orders", error.Message);
        }
    }
}
