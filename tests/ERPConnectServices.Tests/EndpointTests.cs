/*
 * Hosts the SOAP and REST endpoints in-process. It reads each .svc file under the generic setup
 * path, takes its Factory and Service attributes, and opens the service host that factory makes at
 * a loopback address on the fixture's port. The farm endpoint is then called through a WCF channel
 * and the REST endpoint through WebClient. Refusals and malformed input must come back as fault
 * details or error JSON, and the REST endpoint must still answer afterwards. Opened hosts are kept
 * in a list and aborted in Dispose before the farm is removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SharePoint.Utilities;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The three endpoints opened from their .svc files, as the farm host example opens them: every
    /// operation passes the farm endpoint, the application proxy and the application endpoint, and
    /// ends at the licence check, whose refusal comes back to the caller.
    /// </summary>
    public class EndpointTests : FarmFixture
    {
        /// <summary>
        /// Hosts opened by this test; Dispose aborts them, which xUnit runs even when an assertion
        /// fails.
        /// </summary>
        private readonly List<ServiceHostBase> _hosts = new List<ServiceHostBase>();

        private ServiceHostBase Open(string svcFile, Uri address)
        {
            string directive = File.ReadAllText(SPUtility.GetCurrentGenericSetupPath(svcFile));
            // Type.GetType with throwOnError true fails at once on a factory name it cannot
            // resolve, and CreateInstance with nonPublic true allows a non-public constructor.
            var factory = (ServiceHostFactoryBase)Activator.CreateInstance(Type.GetType(Regex.Match(directive, "Factory=\"([^\"]+)\"").Groups[1].Value, true), true);
            // The Service attribute string goes to the factory as written, with the given address
            // as the base address.
            ServiceHostBase host = factory.CreateServiceHost(Regex.Match(directive, "Service=\"([^\"]+)\"").Groups[1].Value, new[] { address });
            host.Open();
            _hosts.Add(host);
            return host;
        }

        [Fact]
        public void SoapAndRestCallsEndAtTheLicenceRefusal()
        {
            string vtiBin = "http://127.0.0.1:" + Port + "/_vti_bin/";
            // The application endpoint must be open too, because farm endpoint calls go through
            // the proxy to it.
            Open(@"WebServices\ERPConnectServices\ERPConnectService.svc", Application.Uri);
            Open(@"ISAPI\ERPConnectService.svc", new Uri(vtiBin + "ERPConnectService.svc"));
            Open(@"ISAPI\ERPConnectServiceRest.svc", new Uri(vtiBin + "ERPConnectServiceRest.svc"));

            var factory = new ChannelFactory<IERPConnectServiceWS>(new BasicHttpBinding(), vtiBin + "ERPConnectService.svc");
            IERPConnectServiceWS farmEndpoint = factory.CreateChannel();
            var fault = Assert.Throws<FaultException<ERPConnectServiceFault>>(() => farmEndpoint.ExecuteTableQueryAndReturnDataTable(ApplicationName, null, "SCARR", null));
            Assert.Equal("No licenses available.", fault.Detail.Message);
            fault = Assert.Throws<FaultException<ERPConnectServiceFault>>(() => farmEndpoint.GetServiceApplicationInfoList());
            Assert.Equal("No licenses available.", fault.Detail.Message);
            // An unknown application fails earlier, at the proxy lookup.
            fault = Assert.Throws<FaultException<ERPConnectServiceFault>>(() => farmEndpoint.BeginConnectionScope("Nope"));
            Assert.Equal("Proxy object of service application Nope of type ERPConnectServiceApplicationProxy is not available.", fault.Detail.Message);
            // Abort rather than Close, so closing a channel that has carried faults cannot throw.
            factory.Abort();

            using (var web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                string reply = web.UploadString(vtiBin + "ERPConnectServiceRest.svc/ExecuteTableQuery",
                    "{\"applicationName\":\"\",\"connectionScope\":null,\"tableName\":\"SCARR\",\"settings\":{\"rowCount\":2}}");
                Assert.Contains("\"result\":null", reply);
                Assert.Contains("\"message\":\"No licenses available.\"", reply);
                // The Test operation answers a GET, showing that the endpoint still serves after
                // the refused call.
                Assert.Contains("Application: ECS", web.DownloadString(vtiBin + "ERPConnectServiceRest.svc/Test?applicationName=ECS"));
            }
        }

        [Fact]
        public void AMalformedRestBodyGetsTheErrorReplyAndTheEndpointStaysUp()
        {
            string rest = "http://127.0.0.1:" + Port + "/_vti_bin/ERPConnectServiceRest.svc/";
            // The base address is given without the trailing slash, and the operations are called
            // below it.
            Open(@"ISAPI\ERPConnectServiceRest.svc", new Uri(rest.TrimEnd('/')));

            using (var web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                // Truncated JSON: the reply carries the JSON reader's exception type name, and the
                // next call still succeeds.
                string reply = web.UploadString(rest + "ExecuteTableQuery", "{\"applicationName\":\"ECS\", broken");
                Assert.Contains("\"result\":null", reply);
                Assert.Contains("\"typeName\":\"Newtonsoft.Json.JsonReaderException\"", reply);
                Assert.Contains("Application: ECS", web.DownloadString(rest + "Test?applicationName=ECS"));
            }
        }

        /// <summary>
        /// Hosts go first; the base class then clears the farm file.
        /// </summary>
        public override void Dispose()
        {
            foreach (ServiceHostBase host in _hosts)
                host.Abort();
            base.Dispose();
        }
    }
}
