using System.Linq;
using System.Text;
using ERPConnectServices.WebHost;
using Microsoft.SharePoint;
using Xunit;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The CORS module as the web application's web.config registers it (CONFIG\webconfig.erpconnectservices.xml):
    /// a browser's cross-origin call to a _vti_bin endpoint from a site of the farm (its alternate access
    /// mappings) gets the Access-Control headers and its preflight (OPTIONS) gets 200; a call from
    /// another origin or without Origin, and a page that is no endpoint, get none.
    /// </summary>
    public class CorsModuleTests : AdminPageFixture
    {
        private const string Endpoint = "/_vti_bin/ERPConnectServiceRest.svc/ExecuteTableQuery";

        private static string Header(Response response, string name)
        {
            for (int i = 0; i < response.Headers.Length; i += 2)
                if (response.Headers[i] == name)
                    return response.Headers[i + 1];
            return null;
        }

        [Fact]
        public void EndpointRequestsWithAnOriginGetTheCorsHeaders()
        {
            new SPSite("http://portal").WebApplication.Update();
            Response preflight = Send("OPTIONS", Endpoint, new byte[0], "Origin", "http://portal", "Access-Control-Request-Method", "POST");
            Assert.Equal(200, preflight.Status);
            Assert.Equal("http://portal", Header(preflight, "Access-Control-Allow-Origin"));
            Assert.Equal("*", Header(preflight, "Access-Control-Allow-Methods"));
            Assert.Equal("true", Header(preflight, "Access-Control-Allow-Credentials"));
            Assert.Equal("Accept, Authorization, Content-Type", Header(preflight, "Access-Control-Allow-Headers"));

            byte[] body = Encoding.UTF8.GetBytes("{\"applicationName\":\"ECS\",\"connectionScope\":null,\"tableName\":\"SCARR\",\"settings\":{}}");
            Response call = Send("POST", Endpoint, body, "Origin", "http://portal", "Content-Type", "application/json");
            Assert.Equal("http://portal", Header(call, "Access-Control-Allow-Origin"));

            call = Send("POST", Endpoint, body, "Origin", "http://elsewhere", "Content-Type", "application/json");
            Assert.DoesNotContain(call.Headers, header => header.StartsWith("Access-Control-"));
            call = Send("POST", Endpoint, body, "Content-Type", "application/json");
            Assert.DoesNotContain(call.Headers, header => header.StartsWith("Access-Control-"));
            Response page = Send("GET", Pages + "ServerList.aspx", new byte[0], "Origin", "http://portal");
            Assert.Equal(200, page.Status);
            Assert.DoesNotContain(page.Headers, header => header.StartsWith("Access-Control-"));
        }
    }
}
