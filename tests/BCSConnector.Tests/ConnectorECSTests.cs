/*
 * Hosts a WCF service over basic HTTP on a free loopback port and registers a proxy for it in the
 * local farm. The connector's finder and creator paths then run against that service.
 * AirlineService records the table name, the query settings and the function it receives, so each
 * test checks both what the connector returned and what it sent. The constructor must finish
 * hosting and registering the proxy before any test calls Run, which points the model's instance
 * at that application by name. Dispose closes the host after each test.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using ERPConnectServices;
using Microsoft.BusinessData.Host;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace BCSConnector.Tests
{
    /// <summary>
    /// Job 6: the connector's work through the service application, behind the licence check. The
    /// connector reaches the service application the model names through the in-farm client, its
    /// application proxy in the farm and a WCF channel on 127.0.0.1; the service application is the
    /// test's own (the product's one checks the licence and refuses): it keeps what the connector sends
    /// and answers from three airlines.
    /// </summary>
    public class ConnectorECSTests : IDisposable
    {
        /// <summary>
        /// InstanceContextMode.Single lets the host serve the very object the test holds, so the
        /// recorded fields are visible to the assertions; exception details go back to the caller
        /// as faults.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
        private class AirlineService : IERPConnectServiceApplication
        {
            /// <summary>
            /// Each row holds code, name and currency: two airlines use EUR and one uses USD.
            /// </summary>
            private static readonly string[][] Airlines = { new[] { "AA", "American Airlines", "USD" }, new[] { "AF", "Air France", "EUR" }, new[] { "LH", "Lufthansa", "EUR" } };

            /// <summary>
            /// Set by the service calls and read by the tests; each stays null until its call
            /// arrives.
            /// </summary>
            public string Table;
            public ExecuteTableQuerySettings Query;
            public ERPFunction Executed;

            /// <summary>
            /// Builds a new collection on each call, because every table or structure needs its
            /// own; the lengths are CARRID 6, CARRNAME 40 and CURRCODE 10.
            /// </summary>
            private static ERPTableColumnCollection Columns()
            {
                var columns = new ERPTableColumnCollection();
                columns.Add("CARRID", 6, 0, ERPType.CHAR);
                columns.Add("CARRNAME", 40, 0, ERPType.CHAR);
                columns.Add("CURRCODE", 10, 0, ERPType.CHAR);
                return columns;
            }

            /// <summary>
            /// BAPI_AIRLINE_GETLIST gets CURRENCY and MAX_ROWS exports and an AIRLINE_LIST table;
            /// every other name gets a single AIRLINE_DATA structure export with the three columns.
            /// </summary>
            public ERPFunction CreateFunction(ERPConnectionScope connectionScope, string name)
            {
                var function = new ERPFunction(name);
                if (name == "BAPI_AIRLINE_GETLIST")
                {
                    function.Exports.Add(new ERPParameter("CURRENCY", ERPType.CHAR, 10));
                    function.Exports.Add(new ERPParameter("MAX_ROWS", ERPType.INT, 4));
                    function.Tables.Add(new ERPTable("AIRLINE_LIST", Columns()));
                }
                else
                {
                    function.Exports.Add(new ERPParameter("AIRLINE_DATA", Columns()));
                }
                return function;
            }

            /// <summary>
            /// Only BAPI_AIRLINE_GETLIST adds rows; any other function is recorded and returned as
            /// sent, which is enough for the creator test to read AIRLINE_DATA afterwards.
            /// </summary>
            public ERPFunction ExecuteFunction(ERPConnectionScope connectionScope, ERPFunction function)
            {
                Executed = function;
                if (function.Name == "BAPI_AIRLINE_GETLIST")
                {
                    string currency = (string)function.Exports["CURRENCY"].ParamValue;
                    // A null or empty currency keeps all three airlines, and EUR keeps AF and LH.
                    // The connector's *Air* wildcard then leaves only AF.
                    foreach (string[] airline in Airlines.Where(a => string.IsNullOrEmpty(currency) || a[2] == currency))
                    {
                        ERPStructure row = function.Tables["AIRLINE_LIST"].AddRow();
                        row["CARRID"] = airline[0];
                        row["CARRNAME"] = airline[1];
                        row["CURRCODE"] = airline[2];
                    }
                }
                return function;
            }

            public DataTable ExecuteTableQueryAndReturnDataTable(ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings)
            {
                Table = tableName;
                Query = settings;
                var table = new DataTable(tableName);
                foreach (string column in settings.Fields)
                    table.Columns.Add(column);
                // Columns come from the requested fields and rows are taken up to RowCount; the
                // where clause is recorded but not applied, so RowCount 2 yields AA and AF.
                foreach (string[] airline in Airlines.Take(settings.RowCount))
                    table.Rows.Add(airline);
                return table;
            }

            /// <summary>
            /// Only the calls the connector makes in these tests are served; every other member
            /// throws NotSupportedException.
            /// </summary>
            public string GetServiceApplicationName() { return "ECS"; }
            public ERPConnectionScope BeginConnectionScope() { throw new NotSupportedException(); }
            public void EndConnectionScope(ERPConnectionScope connectionScope) { throw new NotSupportedException(); }
            public string GetSetting(string key) { throw new NotSupportedException(); }
            public string GetSettingSAPLanguage() { throw new NotSupportedException(); }
            public string GetSettingSSOType() { throw new NotSupportedException(); }
            public string CheckExtensionLisence(string extensionName) { throw new NotSupportedException(); }
            public ERPServiceApplicationInfo GetServiceApplicationInfo() { throw new NotSupportedException(); }
            public void UpdateSetting(string key, string value) { throw new NotSupportedException(); }
            public void ExecuteSAPPing() { throw new NotSupportedException(); }
            public ERPDataTable ExecuteXQL(ERPConnectionScope s, string q, ERPXtractQLParameterCollection p) { throw new NotSupportedException(); }
            public DataTable ExecuteXQLAndReturnDataTable(ERPConnectionScope s, string q, ERPXtractQLParameterCollection p) { throw new NotSupportedException(); }
            public ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(ERPConnectionScope s, string q, ERPXtractQLParameterCollection p) { throw new NotSupportedException(); }
            public ERPDataTable ExecuteTableQuery(ERPConnectionScope s, string t, ExecuteTableQuerySettings settings) { throw new NotSupportedException(); }
        }

        private readonly AirlineService _service = new AirlineService();
        private readonly ServiceHost _host;
        private readonly ConnectorECS _connector = new ConnectorECS();

        public ConnectorECSTests()
        {
            // Port 0 lets the operating system choose a free port, which is read and then released
            // for the WCF host to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = new Uri("http://127.0.0.1:" + port + "/ERPConnectService.svc");
            _host = new ServiceHost(_service);
            _host.AddServiceEndpoint(typeof(IERPConnectServiceApplication), new BasicHttpBinding(), address);
            _host.Open();

            // Registers the service proxy and an application proxy named "ECS " plus the port in
            // the local farm. Update persists each one, and the proxy's Name is what the model
            // instance must carry.
            var serviceProxy = new ERPConnectServiceProxy(SPFarm.Local);
            serviceProxy.Update();
            var applicationProxy = (ERPConnectServiceApplicationProxy)serviceProxy.CreateProxy(typeof(ERPConnectServiceApplicationProxy), "ECS " + port, address, null);
            applicationProxy.Update();
            ApplicationName = applicationProxy.Name;
        }

        private string ApplicationName { get; set; }

        private object Run(string body, Method method, MethodInstanceType type, params object[] args)
        {
            LobSystemInstance instance = Model.Instance();
            // ECSServiceApplication selects which farm application the connector calls.
            instance.Properties["ECSServiceApplication"] = ApplicationName;
            return Model.Run(_connector, body, Model.Context(method, type, args, instance));
        }

        [Fact]
        public void FindersReadThroughTheServiceApplication()
        {
            Method table = Model.Method("Table", "SCARR", Model.AirlineFields)
                .In("CARRNAME", filter: FilterType.Wildcard)
                .In("Limit", "System.Int32", filter: FilterType.Limit)
                .Return();
            table.DataClass.Properties["CustomFunction"] = "Z_XTRACT_IS_TABLE";
            table.Properties["TableWhereClause"] = "CURRCODE <> 'EUR'";
            // The where clause joins the wildcard, turned into LIKE with % for each *, and the
            // model's clause in parentheses. The limit 2 becomes RowCount 2, so the service
            // returns AA and AF.
            Assert.Equal(new[] { "AA", "AF" }, Model.Codes(Run("ExecuteStaticFinderMethodForTable", table, MethodInstanceType.Finder, "*Air*", 2, null)));
            Assert.Equal("SCARR", _service.Table);
            Assert.Equal("CARRNAME LIKE '%Air%' AND ( CURRCODE <> 'EUR' )", _service.Query.WhereClause);
            Assert.Equal(new[] { "CARRID", "CARRNAME", "CURRCODE" }, _service.Query.Fields.ToArray());
            // A CustomFunction set on the entity's data class is passed on in the query settings.
            Assert.Equal("Z_XTRACT_IS_TABLE", _service.Query.CustomFunction);

            Method function = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_GETLIST",
                    "CURRENCY#System.String#CHAR,10,0##CURRCODE|MAX_ROWS#System.Int32#INT,4,0#10#", "AIRLINE_LIST|Table~AIRLINE_LIST")
                .In("CURRENCY", filter: FilterType.Comparison, op: "ComparisonEqual", mapping: "InputParameter")
                .In("CARRNAME", filter: FilterType.Wildcard)
                .Return();
            Assert.Equal(new[] { "AF" }, Model.Codes(Run("ExecuteStaticFinderMethod", function, MethodInstanceType.Finder, "EUR", "*Air*", null)));
            // MAX_ROWS has no method argument, yet it reaches the function as 10, the value in its
            // parameter description.
            Assert.Equal("10", _service.Executed.Exports["MAX_ROWS"].ParamValue.ToString());
        }

        [Fact]
        public void CreatorFillsTheServicesStructureWithinTheAbapLengths()
        {
            Method creator = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_CREATE", "AIRLINE_DATA#BCSConnector.EntityObject###<<ENTITY>>").In("airline");
            EntityObject item = Model.Airline("ZZ", "Zed Air", "EUR");
            Run("ExecuteStaticCreatorMethod", creator, MethodInstanceType.Creator, item);
            // The creator fills the AIRLINE_DATA structure from the entity's fields.
            ERPStructure sent = _service.Executed.Exports["AIRLINE_DATA"].ToStructure();
            Assert.Equal("Zed Air", sent["CARRNAME"]);
            Assert.Equal("EUR", sent["CURRCODE"]);

            // EURO12 is six characters, and the connector refuses it with the limit of 5 that the
            // message names.
            item.SetFieldValue("Currency", "EURO12");
            var e = Assert.Throws<SPException>(() => Run("ExecuteStaticCreatorMethod", creator, MethodInstanceType.Creator, item));
            Assert.Equal("Value is too long for field 'CURRCODE'. Maximum characters allowed: 5.", e.Message);
        }

        [Fact]
        public void ExecuteStaticRefusesWithoutALicence()
        {
            Method table = Model.Method("Table", "SCARR", Model.AirlineFields).Return();
            // ExecuteStatic goes through the licence check, which fails here; the inner exception
            // carries the reason, and no table query reaches the service.
            var e = Assert.Throws<Microsoft.BusinessData.Runtime.RuntimeException>(() => _connector.ExecuteStatic(new MethodInstance { Name = "ReadList", MethodInstanceType = MethodInstanceType.Finder, Method = table }, Model.Instance(), new object[1], null));
            Assert.Equal("No licenses available.", e.InnerException.Message);
            Assert.Null(_service.Query);
        }

        public void Dispose()
        {
            // xUnit creates a new instance for each test, so every test gets its own host and
            // proxy, and closing the host frees its port.
            _host.Close();
        }
    }
}
