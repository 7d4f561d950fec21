/*
 * Hosts a stub service application on a free loopback port, registers an application proxy for it
 * in the test's farm, and drives the in-farm client through a real WCF channel. The stub records
 * the sign-on ticket header it receives, the scope it ended and the scope a function ran in, so
 * the test can see what the client sent. The test covers the ticket round trip, one open scope at
 * a time, and function execution inside a scope. It also covers how a service-side error and an
 * unknown application name reach the caller.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace ERPConnectServices.Server.Common.Tests
{
    /// <summary>
    /// The in-farm client calls a service application registered in the farm through its
    /// application proxy and a real WCF channel; the service application here is the test's own.
    /// </summary>
    public class ClientTests : FarmFixture
    {
        private const string Ns = "http://www.wellano-software.com/ERPConnectServices";

        /// <summary>
        /// ServiceHost only accepts a ready-made instance under InstanceContextMode.Single, and
        /// that lets the test read the recorded fields from the same object the channel calls.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class ServiceApplication : IERPConnectServiceApplication
        {
            public string ReceivedTicket;
            public string EndedScope;
            public string FunctionScope;

            public string GetServiceApplicationName()
            {
                var headers = OperationContext.Current.IncomingMessageHeaders;
                // FindHeader gives a negative index when the request carries no ticket header, and
                // that case is recorded as null.
                int index = headers.FindHeader("ECSSSOTicket", Ns);
                ReceivedTicket = index < 0 ? null : headers.GetHeader<string>(index);
                // A reply header carries a new ticket value, and the test expects the client to
                // take it into SSOTicket.
                OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("ECSSSOTicket", Ns, "renewed"));
                return "App1";
            }

            public ERPConnectionScope BeginConnectionScope() { return new ERPConnectionScope("S1", "local"); }
            public void EndConnectionScope(ERPConnectionScope connectionScope) { EndedScope = connectionScope.ID; }

            public ERPFunction CreateFunction(ERPConnectionScope connectionScope, string name)
            {
                var function = new ERPFunction(name);
                function.Exports.Add(new ERPParameter("IV_VALUE", ERPType.INT, 4, 0, 0));
                function.Imports.Add(new ERPParameter("EV_VALUE", ERPType.INT, 4, 0, 0));
                return function;
            }

            public ERPFunction ExecuteFunction(ERPConnectionScope connectionScope, ERPFunction function)
            {
                FunctionScope = connectionScope == null ? null : connectionScope.ID;
                // Doubles the exported IV_VALUE into the imported EV_VALUE, so 21 sent comes back
                // as 42.
                function.Imports["EV_VALUE"].ParamValue = 2 * (int)function.Exports["IV_VALUE"].ParamValue;
                return function;
            }

            public string GetSetting(string key)
            {
                // The error is wrapped in a typed FaultException, which the test expects the
                // client to turn into ERPConnectServiceException carrying the inner message.
                throw new FaultException<ERPConnectServiceFault>(new ERPConnectServiceFault(new ArgumentException("Setting key '" + key + "' is not valid.")));
            }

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
            public DataTable ExecuteTableQueryAndReturnDataTable(ERPConnectionScope s, string t, ExecuteTableQuerySettings settings) { throw new NotSupportedException(); }
        }

        [Fact]
        public void ClientCallsTheServiceApplicationThroughItsProxy()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped at once so
            // the service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = new Uri("http://127.0.0.1:" + port + "/ERPConnectService.svc");

            var application = new ServiceApplication();
            var host = new ServiceHost(application);
            host.AddServiceEndpoint(typeof(IERPConnectServiceApplication), new BasicHttpBinding(), address);
            host.Open();
            try
            {
                var serviceProxy = new ERPConnectServiceProxy(SPFarm.Local);
                serviceProxy.Update();
                // The proxy is named App1 and points at the stub's address. Adding it to the
                // default proxy group also lets a site context find it.
                var applicationProxy = (ERPConnectServiceApplicationProxy)serviceProxy.CreateProxy(typeof(ERPConnectServiceApplicationProxy), "App1", address, null);
                applicationProxy.Update();
                SPServiceApplicationProxyGroup.Default.Add(applicationProxy);
                SPServiceApplicationProxyGroup.Default.Update();
                // Makes the client below read the proxy registration from the farm file afresh.
                ReloadFarm();

                using (var client = new ERPConnectServiceClient("App1", "ticket"))
                {
                    Assert.Equal("App1", client.GetServiceApplicationName());
                    Assert.Equal("ticket", application.ReceivedTicket);
                    Assert.Equal("renewed", client.SSOTicket);

                    using (client.BeginConnectionScope())
                    {
                        ERPFunction function = client.CreateFunction("Z_DOUBLE");
                        function.Exports["IV_VALUE"].ParamValue = 21;
                        function.Execute();
                        Assert.Equal(42, function.Imports["EV_VALUE"].ParamValue);
                        Assert.Equal("S1", application.FunctionScope);
                        // Only one scope may be open per client, so a second BeginConnectionScope
                        // throws while S1 is open.
                        Assert.Throws<ERPConnectServiceException>(() => client.BeginConnectionScope());
                    }
                    // Disposing the scope ends it on the service under its ID.
                    Assert.Equal("S1", application.EndedScope);
                    // With no scope open, ending one throws.
                    Assert.Throws<ERPConnectServiceException>(() => client.EndConnectionScope());

                    var fault = Assert.Throws<ERPConnectServiceException>(() => client.GetSetting("Nope"));
                    Assert.Equal("Setting key 'Nope' is not valid.", fault.Message);
                }

                // A client built from a site's service context resolves the application through
                // the default proxy group.
                using (var client = new ERPConnectServiceClient(SPServiceContext.GetContext(new SPSite("http://portal"))))
                    Assert.Equal("App1", client.GetServiceApplicationName());

                // An application name with no registered proxy throws when the client is
                // constructed.
                Assert.Throws<ERPConnectServiceException>(() => new ERPConnectServiceClient("Unknown"));
            }
            finally
            {
                // Closing the host in finally frees the port even when an assertion fails.
                host.Close();
            }
        }
    }
}
