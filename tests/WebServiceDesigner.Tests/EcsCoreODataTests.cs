using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ECSCore.Server;
using ERPConnect;
using ERPConnect.Utils;
using ERPConnectServices.Controllers;
using Newtonsoft.Json.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Generators.ECSCore;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// An OData package for ECS Core, exported and deployed by the designer and called on the ECS
    /// Core stand-in server as an OData v3 service at &lt;base&gt;/wsd/&lt;package&gt;/.
    /// </summary>
    public class EcsCoreODataTests : IDisposable
    {
        private static readonly string[] Properties = { "AirlineId", "Name", "Currency" };
        private static readonly string[] Fields = { "CARRID", "CARRNAME", "CURRCODE" };

        private readonly EcsCoreServer _server;
        private readonly ECSCoreConnection _connection;

        public EcsCoreODataTests()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = new EcsCoreServer("http://localhost:" + port + "/", TestData.NewFolder()) { UserName = "designer", Password = "secret" };
            _server.Start();
            _connection = new ECSCoreConnection { BaseAddress = _server.Prefix, UserName = "designer", Password = "secret" };
            ECSClient.ConnectionStrings[ECSClient.DefaultServiceApplication] = SapTests.Connection().ToR3ConnectionString();
            Generation.EnterProgramFolder();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// The resource type Airline (entity set Airlines, key AirlineId) as the designer builds it
        /// from SAP metadata: GetAll reads the table SCARR, Create and Update call the airline BAPIs.
        /// </summary>
        private static PackageInfo AirlinePackage()
        {
            var package = new PackageInfo { Name = "AirlineData", TargetPlatform = "ERPConnect Services Core" };
            package.WebService.Type = WebServiceTypes.OData;
            package.WebService.Namespace = "http://services.example/Airlines";
            var airline = new CustomDataTypeInfo { Name = "Airline" };
            foreach (string property in Properties)
                airline.PropertyDescriptors.Add(new PropertyDescriptorInfo { Name = property, DataType = "String" });
            package.WebService.CustomDataTypes.Add(airline);

            var resource = new ResourceTypeInfo { CustomDataTypeName = "Airline", DataServiceKeyName = "AirlineId", EntitySetName = "Airlines" };
            resource.SetOperations();
            var table = SAPHelper.CreateTableActivityInfo(SapTests.Connection(), "SCARR", "Airlines");
            var rows = new MappingInfo(MappingDirections.Output) { Name = "result", DataType = "List of Airline", Value = "${Table:RESULT}" };
            for (int i = 0; i < Fields.Length; i++)
                rows.Setters.Add(new MappingSetterInfo { Name = Properties[i], DataType = "String", Value = "${Field:" + Fields[i] + "}" });
            table.Mappings.Add(rows);
            resource.GetAllOperation.Activities.Add(table);
            resource.CreateOperation.Activities.Add(WriteAirline("BAPI_AIRLINE_CREATE"));
            resource.UpdateOperation.Activities.Add(WriteAirline("BAPI_AIRLINE_CHANGE"));
            package.WebService.ResourceTypes.Add(resource);
            return package;
        }

        private static FunctionActivityInfo WriteAirline(string name)
        {
            var function = SAPHelper.CreateFunctionActivityInfo(SapTests.Connection(), name, name);
            if (name == "BAPI_AIRLINE_CHANGE")
                function.Mappings.Add(new MappingInfo(MappingDirections.Input) { Name = "AIRLINEID", DataType = "String", Value = "${Parameter:entity}.AirlineId" });
            var data = new MappingInfo(MappingDirections.Input) { Name = "AIRLINE_DATA", DataType = "Structure", Value = "${Parameter:entity}" };
            for (int i = 0; i < Fields.Length; i++)
                data.Setters.Add(new MappingSetterInfo { Name = Fields[i], DataType = "String", Value = "${Property:" + Properties[i] + "}" });
            function.Mappings.Add(data);
            return function;
        }

        private JObject Call(string method, string path, string body = null)
        {
            var request = new ECSCoreClient(_connection).PrepareSimplePostRequest(_connection.FullPathToWebservices + "AirlineData/" + path);
            request.Method = method;
            if (body != null)
            {
                request.ContentType = "application/json";
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string text = reader.ReadToEnd();
                return text.Length == 0 ? null : JObject.Parse(text);
            }
        }

        [Fact]
        public void ODataPackageServesTheSapTable()
        {
            var package = AirlinePackage();
            var generator = new ECSCoreSolutionGenerator(package);
            generator.CreateSolution();
            new ECSCoreClient(_connection).UploadExtension(generator.AssemlbyPath, string.Empty, package);

            var connection = new R3Connection(SapTests.Connection().ToR3ConnectionString());
            connection.Open();
            var sap = new ReadTable(connection) { TableName = "SCARR" };
            sap.Run();
            var airlines = (JArray)Call("GET", "Airlines")["value"];
            Assert.Equal(sap.Result.Rows.Cast<DataRow>().Select(r => (string)r["CARRID"] + " " + r["CARRNAME"]), airlines.Select(a => (string)a["AirlineId"] + " " + a["Name"]));
            Assert.Equal("Lufthansa", (string)Call("GET", "Airlines('LH')")["Name"]);

            Call("POST", "Airlines", "{\"AirlineId\":\"JL\",\"Name\":\"Japan Airlines\",\"Currency\":\"JPY\"}");
            Call("PATCH", "Airlines('JL')", "{\"Name\":\"JAL\"}");
            var created = Call("GET", "Airlines('JL')");
            Assert.Equal(new[] { "JL", "JAL", "JPY" }, Properties.Select(p => (string)created[p]));
        }
    }
}
