/*
 * Tests ERPConnect Services Core generation and deployment end to end against a local
 * EcsCoreServer that each test instance starts on a free port and disposes afterwards. The tests
 * build packages, generate and compile their solutions with ECSCoreSolutionGenerator, and upload
 * the assembly through ECSCoreClient. They then call the deployed operations over HTTP with Call
 * and check the JSON that comes back. GetAirlines and AirlinePackage assemble activities from SAP
 * metadata with SAPHelper. The connection string set on ECSClient before generation points the
 * deployed services at the same SAP system.
 */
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
        /// <summary>
        /// Properties and Fields are parallel arrays: the entity property at each index maps to the
        /// SCARR field at the same index, both when reading and when writing.
        /// </summary>
        private static readonly string[] Properties = { "AirlineId", "Name", "Currency" };
        private static readonly string[] Fields = { "CARRID", "CARRNAME", "CURRCODE" };

        private readonly EcsCoreServer _server;
        private readonly ECSCoreConnection _connection;

        public EcsCoreTests()
        {
            // Binding port 0 lets the operating system choose a free port, which is read and then
            // released so the server can take it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // xUnit creates a new instance for each test, so every test gets its own server and
            // new data folder, and deployed packages do not carry over.
            _server = new EcsCoreServer("http://localhost:" + port + "/", TestData.NewFolder()) { UserName = "designer", Password = "secret" };
            _server.Start();
            // The client uses the server's Prefix as its base address and the same credentials the
            // server was given.
            _connection = new ECSCoreConnection { BaseAddress = _server.Prefix, UserName = "designer", Password = "secret" };
            Generation.EnterProgramFolder();
        }

        public void Dispose()
        {
            // Disposing the server at the end of each test releases its port and stops its
            // handling.
            _server.Dispose();
        }

        private static PackageInfo Orders()
        {
            return TestData.LoadOrders("ERPConnect Services Core");
        }

        /// <summary>
        /// An operation as the designer builds it from SAP metadata: the names of the airlines that
        /// BAPI_AIRLINE_GETLIST lists for a currency, the number of SCARR rows in it, and the seats
        /// of its SFLIGHT flights, whose INT4 text ECSUtility.ConvertValue turns into Int32.
        /// </summary>
        private static WebServiceOperationInfo GetAirlines()
        {
            // currency comes in and result goes out. The three variables are filled by the
            // activities and combined by the final code activity.
            var operation = new WebServiceOperationInfo { Name = "GetAirlines" };
            operation.Parameters.Add(new ParameterInfo { Name = "currency", DataType = "String", Direction = ParameterDirections.Input });
            operation.Parameters.Add(new ParameterInfo { Name = "result", DataType = "String", Direction = ParameterDirections.Return });
            operation.Variables.Add(new VariableInfo { Name = "names", DataType = "List of String" });
            operation.Variables.Add(new VariableInfo { Name = "count", DataType = "Int32" });
            operation.Variables.Add(new VariableInfo { Name = "seats", DataType = "List of Int32" });

            // Building the activity takes a live connection, so constructing this operation
            // already needs the SAP system.
            var function = SAPHelper.CreateFunctionActivityInfo(SapTests.Connection(), "BAPI_AIRLINE_GETLIST", "List of airlines");
            // ${Parameter:currency} binds the operation's input to the CURRENCY export.
            function.Mappings.Add(new MappingInfo(MappingDirections.Input) { Name = "CURRENCY", DataType = "String", Value = "${Parameter:currency}" });
            // The list output reads the table parameter AIRLINE_LIST and adds one item per row
            // from its CARRNAME field.
            var names = new MappingInfo(MappingDirections.Output) { Name = "names", DataType = "List of String", Value = "${Function:Table,AIRLINE_LIST}" };
            names.Setters.Add(new MappingSetterInfo { Name = "Item", DataType = "String", Value = "${Field:CARRNAME}" });
            function.Mappings.Add(names);

            var table = SAPHelper.CreateTableActivityInfo(SapTests.Connection(), "SCARR", "Airlines");
            // The WHERE text holds the placeholder '@cur', which the parameter below fills from
            // currency.
            table.WhereClause = "CURRCODE = '@cur'";
            table.WhereClauseParameters.Add(new TableWhereClauseParameterInfo { Name = "@cur", Expression = "${Parameter:currency}" });
            // count takes the row count of this activity's RESULT table.
            table.Mappings.Add(new MappingInfo(MappingDirections.Output) { Name = "count", DataType = "Int32", Value = "${Table:RESULT}.Rows.Count" });

            var flights = SAPHelper.CreateTableActivityInfo(SapTests.Connection(), "SFLIGHT", "Flights");
            // This WHERE clause spans two lines, so placeholder filling must also work on
            // multi-line text.
            flights.WhereClause = "CURRENCY =\r\n'@cur'";
            flights.WhereClauseParameters.Add(new TableWhereClauseParameterInfo { Name = "@cur", Expression = "${Parameter:currency}" });
            // One list item per SFLIGHT row, taken from SEATSMAX.
            var seats = new MappingInfo(MappingDirections.Output) { Name = "seats", DataType = "List of Int32", Value = "${Table:RESULT}" };
            seats.Setters.Add(new MappingSetterInfo { Name = "Item", DataType = "Int32", Value = "${Field:SEATSMAX}" });
            flights.Mappings.Add(seats);

            operation.Activities.Add(function);
            operation.Activities.Add(table);
            operation.Activities.Add(flights);
            // Runs last and formats names, count and the seat sum separated by '|'. The deploy
            // test checks exactly this text.
            operation.Activities.Add(new CodeActivityInfo { Text = "result = string.Join(\",\", names) + \"|\" + count + \"|\" + seats.Sum();" });
            return operation;
        }

        /// <summary>
        /// The resource type Airline (entity set Airlines, key AirlineId) as the designer builds it
        /// from SAP metadata: GetAll reads the table SCARR, Create and Update call the airline BAPIs.
        /// </summary>
        private static PackageInfo AirlinePackage()
        {
            // Builds an OData package whose single custom type, Airline, has one String property
            // per entry in Properties.
            var package = new PackageInfo { Name = "AirlineData", TargetPlatform = "ERPConnect Services Core" };
            package.WebService.Type = WebServiceTypes.OData;
            package.WebService.Namespace = "http://services.example/Airlines";
            var airline = new CustomDataTypeInfo { Name = "Airline" };
            foreach (string property in Properties)
                airline.PropertyDescriptors.Add(new PropertyDescriptorInfo { Name = property, DataType = "String" });
            package.WebService.CustomDataTypes.Add(airline);

            var resource = new ResourceTypeInfo { CustomDataTypeName = "Airline", DataServiceKeyName = "AirlineId", EntitySetName = "Airlines" };
            // SetOperations creates the resource's operations. GetAll, Create and Update are then
            // given activities here.
            resource.SetOperations();
            var table = SAPHelper.CreateTableActivityInfo(SapTests.Connection(), "SCARR", "Airlines");
            // The list output builds one Airline per SCARR row, setting each property from the
            // field at the same index.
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
            // Only the change BAPI takes the key as a separate AIRLINEID export, taken from the
            // entity's AirlineId.
            if (name == "BAPI_AIRLINE_CHANGE")
                function.Mappings.Add(new MappingInfo(MappingDirections.Input) { Name = "AIRLINEID", DataType = "String", Value = "${Parameter:entity}.AirlineId" });
            // AIRLINE_DATA is filled from the incoming entity, each structure field from the
            // property at the same index.
            var data = new MappingInfo(MappingDirections.Input) { Name = "AIRLINE_DATA", DataType = "Structure", Value = "${Parameter:entity}" };
            for (int i = 0; i < Fields.Length; i++)
                data.Setters.Add(new MappingSetterInfo { Name = Fields[i], DataType = "String", Value = "${Property:" + Properties[i] + "}" });
            function.Mappings.Add(data);
            return function;
        }

        private JObject Call(string method, string path, string body = null)
        {
            // The URL is the connection's web service path plus the relative path. The method is
            // overwritten after the post request is prepared, so the same helper serves GET and
            // PATCH.
            var request = new ECSCoreClient(_connection).PrepareSimplePostRequest(_connection.FullPathToWebservices + path);
            request.Method = method;
            // A UTF-8 JSON body is written only when one is given, so GET calls send none.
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
                // An empty response body gives null instead of reaching JObject.Parse.
                return text.Length == 0 ? null : JObject.Parse(text);
            }
        }

        [Fact]
        public void ExportForECSCore()
        {
            var generator = new ECSCoreSolutionGenerator(Orders());
            // CreatePackageFile packs what CreateSolution generated, so the two calls stay in this
            // order.
            generator.CreateSolution(message => { }, true);
            generator.CreatePackageFile();

            // cabextract -l lists the package's contents, showing that it is a cabinet holding the
            // assembly and the .espx description.
            string listing = Generation.Run("cabextract", "-l \"" + generator.PackageFilePath + "\"");
            Assert.Contains("Orders.dll", listing);
            Assert.Contains("Orders.espx", listing);
            string espx = File.ReadAllText(Path.Combine(generator.OutputDirectory, "Orders.espx"));
            Assert.Contains("Name=\"Type\" Value=\"WSD\"", espx);
            Assert.NotNull(System.Reflection.AssemblyName.GetAssemblyName(generator.AssemblyPath).GetPublicKeyToken());
        }

        [Fact]
        public void DeployListTestAndDeletePackage()
        {
            var package = Orders();
            package.WebService.Operations.Add(GetAirlines());
            // The default service application's connection string is set before generation, so the
            // deployed operations reach this SAP system.
            ECSClient.ConnectionStrings[ECSClient.DefaultServiceApplication] = SapTests.Connection().ToR3ConnectionString();
            var generator = new ECSCoreSolutionGenerator(package);
            generator.CreateSolution();
            var client = new ECSCoreClient(_connection);
            // A fresh server starts with no extensions.
            Assert.Empty(client.GetExtensions());

            client.UploadExtension(generator.AssemblyPath, string.Empty, package);

            // The uploaded package is listed with the name and title it carried.
            var deployed = Assert.Single(ECSCoreHelper.GetPackages(_connection));
            Assert.Equal("Orders", deployed.Name);
            Assert.Equal("Order service", deployed.Title);
            // UpdateWebService fills the listed package's web service before its operations are
            // read.
            deployed.UpdateWebService();
            Assert.Equal("GetTotal", deployed.WebService.Operations[0].Name);
            var extension = client.GetExtensions().Single();
            Assert.Equal("OrdersController", extension.Services.Single().ControllerTypeName);

            // The operation test posts to <base>/wsd/<package>/<operation>.
            var answer = Call("POST", "Orders/GetTotal?count=3&prefix=a", "{}");
            // total = 6 names "ab", "abb", ... joined; 6 is not over 10 and matches no case.
            Assert.Equal(string.Concat(Enumerable.Range(1, 6).Select(n => "a" + new string('b', n))), (string)answer["result"]);
            // A successful call returns a null error field alongside result.
            Assert.Null((string)answer["error"]);
            // The function module and the table read run in the SAP system of the service application.
            answer = Call("POST", "Orders/GetAirlines?currency=EUR", "{}");
            // SapSystem.xml's EUR flights have 330, 330 and 500 seats.
            Assert.Equal("Air France,Lufthansa|2|1160", (string)answer["result"]);

            // Deleting removes the extension, and a second delete of the same name throws with
            // that name in its message.
            client.DeleteExtension("Orders");
            Assert.Empty(client.GetExtensions());
            var error = Assert.Throws<ERPConnectServiceException>(() => client.DeleteExtension("Orders"));
            Assert.Contains("Orders", error.Message);
        }

        [Fact]
        public void ODataPackageServesTheSapTable()
        {
            var package = AirlinePackage();
            ECSClient.ConnectionStrings[ECSClient.DefaultServiceApplication] = SapTests.Connection().ToR3ConnectionString();
            var generator = new ECSCoreSolutionGenerator(package);
            generator.CreateSolution();
            new ECSCoreClient(_connection).UploadExtension(generator.AssemblyPath, string.Empty, package);

            // The expected rows are read directly with ReadTable on a separate connection, so the
            // check follows whatever SCARR holds.
            var connection = new R3Connection(SapTests.Connection().ToR3ConnectionString());
            connection.Open();
            var sap = new ReadTable(connection) { TableName = "SCARR" };
            sap.Run();
            var airlines = (JArray)Call("GET", "AirlineData/Airlines")["value"];
            // The OData GetAll must keep the table's row order and map CARRID and CARRNAME to
            // AirlineId and Name.
            Assert.Equal(sap.Result.Rows.Cast<DataRow>().Select(r => (string)r["CARRID"] + " " + r["CARRNAME"]), airlines.Select(a => (string)a["AirlineId"] + " " + a["Name"]));
            // Airlines('LH') addresses one entity by its key, AirlineId.
            Assert.Equal("Lufthansa", (string)Call("GET", "AirlineData/Airlines('LH')")["Name"]);

            // The POST runs the create BAPI with the whole entity. The PATCH sends only Name, and
            // the later GET shows the key and currency from the create kept and the name changed.
            Call("POST", "AirlineData/Airlines", "{\"AirlineId\":\"JL\",\"Name\":\"Japan Airlines\",\"Currency\":\"JPY\"}");
            Call("PATCH", "AirlineData/Airlines('JL')", "{\"Name\":\"JAL\"}");
            var created = Call("GET", "AirlineData/Airlines('JL')");
            Assert.Equal(new[] { "JL", "JAL", "JPY" }, Properties.Select(p => (string)created[p]));
        }
    }
}
