using System;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Web;
using Microsoft.SharePoint.Utilities;
using Microsoft.Office.SecureStoreService.Server;

namespace ERPConnectServices
{
    /// <summary>
    /// Provides an HTTP module that adds CORS headers to responses of the 
    /// ERP Connect Service endpoints.
    /// </summary>
    public class ERPConnectServiceCorsModule : IHttpModule
    {
        /// <summary>
        /// Enables a HTTP module to handle CORS requests
        /// </summary>
        public void Init(HttpApplication context)
        {
            context.PreSendRequestHeaders += delegate(object sender, EventArgs e)
            {
                HttpResponse response = context.Response;
                string requestUri = context.Request.Url.ToString();

                if (!String.IsNullOrEmpty(context.Request.Headers["Origin"]))
                {
                    if ((requestUri.Contains("/ERPConnectService.svc") || requestUri.Contains("/ERPConnectServiceRest.svc"))
                        && IsFarmOrigin(context.Request.Headers["Origin"]))
                    {
                        response.AddHeader("Access-Control-Allow-Origin", context.Request.Headers["Origin"]);
                        response.AddHeader("Access-Control-Allow-Methods", "*");
                        response.AddHeader("Access-Control-Allow-Credentials", "true");
                        response.AddHeader("Access-Control-Allow-Headers", "Accept, Authorization, Content-Type");

                        if (context.Request.HttpMethod.ToUpperInvariant() == "OPTIONS")
                        {
                            response.StatusCode = 200;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Determines whether the origin matches a URL configured in the farm's alternate access mappings.
        /// </summary>
        private static bool IsFarmOrigin(string origin)
        {
            Uri originUri;
            if (!Uri.TryCreate(origin, UriKind.Absolute, out originUri))
            {
                return false;
            }

            return SPFarm.Local.AlternateUrlCollections.Cast<SPAlternateUrlCollection>()
                .SelectMany(c => c.Cast<SPAlternateUrl>())
                .Any(u => Uri.Compare(u.Uri, originUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Releases all resource used by the ERPConnectServiceCorsModule object.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
