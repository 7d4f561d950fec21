/*
 * Tests the client library against WCF hosts on free loopback ports. FarmEndpoint implements the
 * service contract itself: it records the application name, scope id, SSO ticket header and cookie
 * of each call and answers from small DataTables, so assertions can check what the client sent.
 * The farm tests instead build a farm in a temporary farm file with Farm and open the real .svc
 * services with Open. They check that the application's licence refusal reaches the client as an
 * ERPConnectServiceException, and that the client's ticket is forwarded. Every test aborts its
 * hosts in finally, and the farm tests also clear the farm-file variable and delete the file
 * there.
 */
extern alias server;

using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Xunit;

namespace ERPConnectServices.Client.Tests
{
    public class ClientTests
    {
        /// <summary>
        /// Namespace of the ECSSSOTicket message header, used both when Record reads the header and
        /// when the forwarded request is matched.
        /// </summary>
        private const string Ns = "http://www.wellano-software.com/ERPConnectServices";

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose a free port. The listener is stopped at
            // once, so the port is only likely, not reserved, to be free when a host opens it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A farm endpoint of the test's own: it records what the client sent and answers from
        /// small tables.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class FarmEndpoint : IERPConnectServiceWS
        {
            /// <summary>
            /// ServiceHost built from an object instance needs InstanceContextMode.Single, so the
            /// test reads these fields from the same object that served the calls. Each call
            /// overwrites them, so they hold only the last call's values.
            /// </summary>
            public string Application, Scope, Ticket, Cookie, Query, Where;

            private void Record(string applicationName, ERPConnectionScope scope)
            {
                // Must run inside a WCF operation, since it reads OperationContext.Current and
                // WebOperationContext.Current. Scope is null when no scope was passed, as in
                // BeginConnectionScope.
                Application = applicationName;
                Scope = scope == null ? null : scope.ID;
                var headers = OperationContext.Current.IncomingMessageHeaders;
                int index = headers.FindHeader("ECSSSOTicket", Ns);
                // Ticket stays null when the request carries no ECSSSOTicket header.
                Ticket = index < 0 ? null : headers.GetHeader<string>(index);
                Cookie = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Cookie];
                // Every reply carries an ECSSSOTicket header with the value "renewed".
                OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("ECSSSOTicket", Ns, "renewed"));
            }

            private static DataTable Table(string name, string column, params string[] values)
            {
                // One column named by the caller; each value becomes one row, so Table("T", "C",
                // "A", "B") has two rows.
                var table = new DataTable(name);
                table.Columns.Add(column);
                foreach (string value in values)
                    table.Rows.Add(value);
                return table;
            }

            public ERPServiceApplicationInfoCollection GetServiceApplicationInfoList()
            {
                return new ERPServiceApplicationInfoCollection { new ERPServiceApplicationInfo("ECS", null, "UsernamePwd", null) };
            }

            public ERPConnectionScope BeginConnectionScope(string applicationName)
            {
                Record(applicationName, null);
                return new ERPConnectionScope("S1", "local");
            }

            public void EndConnectionScope(string applicationName, ERPConnectionScope connectionScope)
            {
                Record(applicationName, connectionScope);
            }

            public DataTable ExecuteXQLAndReturnDataTable(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
            {
                Record(applicationName, connectionScope);
                // Only the first parameter is recorded, in the form " @NAME=VALUE". For example,
                // CUR with EUR appends " @CUR=EUR" to the query text.
                Query = query + (parameters == null ? string.Empty : " @" + parameters[0].Name + "=" + parameters[0].Value);
                return Table("RESULT", "CARRID", "LH");
            }

            public ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
            {
                Record(applicationName, connectionScope);
                var results = new ERPXtractQLResultCollection();
                // The result set pairs a two-row table under RETVAL with the scalar "2" under
                // COUNT.
                results.Add("RETVAL", Table("RESULT", "CARRID", "AA", "UA"));
                results.Add("COUNT", "2");
                return results;
            }

            public ERPFunction CreateFunction(string applicationName, ERPConnectionScope connectionScope, string name)
            {
                Record(applicationName, connectionScope);
                var function = new ERPFunction(name);
                // The client sets the CURRENCY export, and ExecuteFunction fills the COUNT import.
                function.Exports.Add(new ERPParameter("CURRENCY", ERPType.CHAR, 5, 0, string.Empty));
                function.Imports.Add(new ERPParameter("COUNT", ERPType.INT, 4, 0, 0));
                return function;
            }

            public ERPFunction ExecuteFunction(string applicationName, ERPConnectionScope connectionScope, ERPFunction function)
            {
                Record(applicationName, connectionScope);
                // "USD" yields 2 and any other currency yields 0.
                function.Imports["COUNT"].ParamValue = (string)function.Exports["CURRENCY"].ParamValue == "USD" ? 2 : 0;
                return function;
            }

            public DataTable ExecuteTableQueryAndReturnDataTable(string applicationName, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings)
            {
                Record(applicationName, connectionScope);
                Where = settings == null ? null : settings.WhereClause;
                // A typed fault whose reason text the test expects as the client exception's
                // message.
                if (tableName == "NOPE")
                    throw new FaultException<ERPConnectServiceFault>(new ERPConnectServiceFault(new InvalidOperationException("Table NOPE is not active.")), "Table NOPE is not active.");
                return Table(tableName, "CARRID", "AF", "LH");
            }

            public ERPDataTable ExecuteXQL(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters) { throw new NotSupportedException(); }
            public ERPDataTable ExecuteTableQuery(string applicationName, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings) { throw new NotSupportedException(); }
        }

        [Fact]
        public void ClientRunsEachJobAgainstTheFarmEndpoint()
        {
            // The client is given only this site address, so it must add the _vti_bin service path
            // itself to reach the endpoint below.
            string site = "http://127.0.0.1:" + FreePort();
            var endpoint = new FarmEndpoint();
            var host = new ServiceHost(endpoint);
            host.AddServiceEndpoint(typeof(IERPConnectServiceWS), new BasicHttpBinding(), site + "/_vti_bin/ERPConnectService.svc");
            host.Open();
            try
            {
                var trace = new StringWriter();
                // Log collects the client's trace. After the client is disposed, the test asserts
                // the trace has operation names but no ticket header.
                using (var client = new ERPConnectServiceClient(site, "ECS", "ticket") { Log = trace })
                {
                    Assert.Equal("ECS", client.GetServiceApplicationInfoList()[0].Name);
                    // BeginConnectionScope returns scope "S1", and each call inside the using
                    // block carries it. Disposing the scope calls EndConnectionScope with S1,
                    // which is why Scope is still "S1" afterwards.
                    using (client.BeginConnectionScope())
                    {
                        DataTable table = client.ExecuteTableQuery("SCARR", new ExecuteTableQuerySettings { WhereClause = "CURRCODE = 'EUR'" });
                        Assert.Equal(2, table.Rows.Count);
                        Assert.Equal("CURRCODE = 'EUR'", endpoint.Where);
                        Assert.Equal("S1", endpoint.Scope);
                        Assert.Equal("ECS", endpoint.Application);
                        Assert.Equal("ticket", endpoint.Ticket);

                        var parameters = new ERPXtractQLParameterCollection { new ERPXtractQLParameter("CUR", "EUR") };
                        // Only the endpoint's ExecuteXQLAndReturnDataTable answers "LH" (its
                        // ExecuteXQL throws), so the client's ExecuteXQL must map to that
                        // operation and pass its parameters along.
                        Assert.Equal("LH", client.ExecuteXQL("SELECT CARRID FROM TABLE SCARR WHERE CURRCODE = @CUR", parameters).Rows[0]["CARRID"]);
                        Assert.Equal("SELECT CARRID FROM TABLE SCARR WHERE CURRCODE = @CUR @CUR=EUR", endpoint.Query);
                        ERPXtractQLResultCollection results = client.ExecuteXQLAndReturnResultSet("SELECT * FROM TABLE SCARR");
                        Assert.Equal(2, ((DataTable)results["RETVAL"].Value).Rows.Count);

                        // CreateFunction fetches the function's metadata from the endpoint.
                        // Execute sends the function back and reads COUNT, which is 2 for USD.
                        ERPFunction function = client.CreateFunction("Z_COUNT_AIRLINES");
                        function.Exports["CURRENCY"].ParamValue = "USD";
                        function.Execute();
                        Assert.Equal(2, function.Imports["COUNT"].ParamValue);
                    }
                    Assert.Equal("S1", endpoint.Scope);

                    var refusal = Assert.Throws<ERPConnectServiceException>(() => client.ExecuteTableQuery("NOPE"));
                    Assert.Equal("Table NOPE is not active.", refusal.Message);
                }
                Assert.Contains("ExecuteTableQueryAndReturnDataTable", trace.ToString());
                Assert.DoesNotContain("ECSSSOTicket", trace.ToString());

                // A client built with an authentication provider; its cookie value must arrive as
                // the HTTP Cookie header.
                using (var client = new ERPConnectServiceClient(site, "ECS", new ERPConnectServiceAuthenticationProvider("CORP", "jdoe", "secret", "FedAuth=77")))
                {
                    client.ExecuteTableQuery("SCARR");
                    Assert.Equal("FedAuth=77", endpoint.Cookie);
                }
            }
            finally
            {
                // Abort closes the host at once, without waiting for open sessions to finish.
                host.Abort();
            }
        }

        /// <summary>
        /// A context as the designer generates them, with its function metadata cache on.
        /// </summary>
        private class Context : ERPDataContext
        {
            /// <summary>
            /// Turns on the function metadata cache and exposes the base class's cache methods to
            /// the test.
            /// </summary>
            public Context(ERPConnectServiceClient client) : base(client) { UseMetadataCache = true; }
            public ERPFunction Function(string name) { return GetFromMetadataCacheOrCreateFunction(name); }
            public void Cache(ERPFunction function) { AddToMetadataCache(function.Name, function); }
        }

        [Fact]
        public void ContextTakesACachedFunctionWithoutAskingTheEndpoint()
        {
            string site = "http://127.0.0.1:" + FreePort();
            var endpoint = new FarmEndpoint();
            var host = new ServiceHost(endpoint);
            host.AddServiceEndpoint(typeof(IERPConnectServiceWS), new BasicHttpBinding(), site + "/_vti_bin/ERPConnectService.svc");
            host.Open();
            try
            {
                var context = new Context(new ERPConnectServiceClient(site, "ECS"));
                ERPFunction created = context.Function("Z_COUNT_AIRLINES");
                Assert.Equal("ECS", endpoint.Application);
                // Clearing Application lets the next assertion tell whether the following Function
                // call reached the endpoint.
                endpoint.Application = null;
                context.Cache(created);
                ERPFunction cached = context.Function("Z_COUNT_AIRLINES");
                // A null Application means the function came from the cache. NotSame shows the
                // cache returns a separate object, not the instance that was stored; that object
                // can still be executed against the endpoint.
                Assert.Null(endpoint.Application);
                Assert.NotSame(created, cached);
                cached.Exports["CURRENCY"].ParamValue = "USD";
                cached.Execute();
                Assert.Equal(2, cached.Imports["COUNT"].ParamValue);
                context.Dispose();
            }
            finally
            {
                host.Abort();
            }
        }

        /// <summary>
        /// A farm of its own (ECS_FARM_FILE) with the service, the application "ECS" and its proxy,
        /// its endpoints on the port given.
        /// </summary>
        private static server::ERPConnectServices.ERPConnectServiceApplication Farm(string farmFile, int port)
        {
            // The farm-file variable is set first so that SPFarm.Local and everything created
            // after it live in that file. The server address is pinned to loopback, and the
            // web-service HTTP port is set before the service, its proxy, the pool, the
            // application "ECS" and its proxy are created. Each object is persisted with Update.
            Environment.SetEnvironmentVariable(SPFarm.FarmFileVariable, farmFile);
            SPServer server = SPServer.Local;
            server.Address = "127.0.0.1";
            server.Update();
            SPIisWebServiceSettings settings = SPIisWebServiceSettings.Default;
            settings.HttpPort = port;
            settings.Update();
            var service = new server::ERPConnectServices.ERPConnectService(SPFarm.Local);
            service.Update();
            new server::ERPConnectServices.ERPConnectServiceProxy(SPFarm.Local).Update();
            var pool = new SPIisWebServiceApplicationPool("Pool", SPFarm.Local);
            pool.Update();
            var application = server::ERPConnectServices.ERPConnectServiceApplication.Create("ECS", service, pool);
            SPServiceApplicationProxy proxy = service.CreateProxy("ECS", true, application, null);
            proxy.Update();
            return application;
        }

        [Fact]
        public void ClientGetsTheLicenceRefusalThroughTheFarmHostsEndpoints()
        {
            // A unique temporary farm file keeps each test's farm separate.
            string farmFile = Path.Combine(Path.GetTempPath(), "ecs-farm-" + Guid.NewGuid().ToString("N") + ".xml");
            int port = FreePort();
            var application = Farm(farmFile, port);
            // Two hosts: the application's own endpoint at its URI, and the farm endpoint under
            // _vti_bin on the port. The client talks only to the farm endpoint, which passes the
            // call on to the application.
            ServiceHostBase applicationHost = Open(@"WebServices\ERPConnectServices\ERPConnectService.svc", application.Uri);
            ServiceHostBase farmHost = Open(@"ISAPI\ERPConnectService.svc", new Uri("http://127.0.0.1:" + port + "/_vti_bin/ERPConnectService.svc"));
            try
            {
                using (var client = new ERPConnectServiceClient("http://127.0.0.1:" + port, "ECS"))
                {
                    var refusal = Assert.Throws<ERPConnectServiceException>(() => client.ExecuteTableQuery("SCARR"));
                    Assert.Equal("No licenses available.", refusal.Message);
                    // The refusal also applies to listing service applications, not only to
                    // queries.
                    refusal = Assert.Throws<ERPConnectServiceException>(() => client.GetServiceApplicationInfoList());
                    Assert.Equal("No licenses available.", refusal.Message);
                }
            }
            finally
            {
                applicationHost.Abort();
                farmHost.Abort();
                Environment.SetEnvironmentVariable(SPFarm.FarmFileVariable, null);
                File.Delete(farmFile);
            }
        }

        [Fact]
        public void TicketOfTheClientReachesTheApplicationThroughTheFarmEndpoint()
        {
            string farmFile = Path.Combine(Path.GetTempPath(), "ecs-farm-" + Guid.NewGuid().ToString("N") + ".xml");
            int port = FreePort();
            var application = Farm(farmFile, FreePort());
            ServiceHostBase farmHost = Open(@"ISAPI\ERPConnectService.svc", new Uri("http://127.0.0.1:" + port + "/_vti_bin/ERPConnectService.svc"));
            // The application's endpoint is a listener of the test's own that keeps what the proxy sends.
            var listener = new HttpListener();
            // Resolving "." against the application URI drops the .svc file name and leaves a
            // directory ending in '/', which HttpListener requires of a prefix.
            listener.Prefixes.Add(new Uri(application.Uri, ".").ToString());
            listener.Start();
            // Takes exactly one request, answers 500 so that the forwarded call fails, and returns
            // the raw request body for the assertion.
            var received = System.Threading.Tasks.Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                string request = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.StatusCode = 500;
                context.Response.Close();
                return request;
            });
            try
            {
                using (var client = new ERPConnectServiceClient("http://127.0.0.1:" + port, "ECS", "ticket"))
                    Assert.ThrowsAny<Exception>(() => client.ExecuteTableQuery("SCARR"));
                // The pattern allows further attributes on the header element but requires the
                // client's ticket value unchanged.
                Assert.Matches("<ECSSSOTicket xmlns=\"" + Ns + "\"[^>]*>ticket</ECSSSOTicket>", received.Result);
            }
            finally
            {
                listener.Close();
                farmHost.Abort();
                Environment.SetEnvironmentVariable(SPFarm.FarmFileVariable, null);
                File.Delete(farmFile);
            }
        }

        /// <summary>
        /// Opens the service of a .svc file as the farm host example does.
        /// </summary>
        private static ServiceHostBase Open(string svcFile, Uri address)
        {
            // Reads the .svc file from the setup path and pulls the Factory and Service attribute
            // values out of its directive. The factory type is loaded with throwOnError set, and
            // it is created even if its constructor is non-public. The Service value is passed as
            // the host's constructor string.
            string directive = File.ReadAllText(SPUtility.GetCurrentGenericSetupPath(svcFile));
            var factory = (ServiceHostFactoryBase)Activator.CreateInstance(Type.GetType(Regex.Match(directive, "Factory=\"([^\"]+)\"").Groups[1].Value, true), true);
            ServiceHostBase host = factory.CreateServiceHost(Regex.Match(directive, "Service=\"([^\"]+)\"").Groups[1].Value, new[] { address });
            host.Open();
            return host;
        }
    }
}
