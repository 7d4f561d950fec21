/*
 * Marks CORS preflight requests when they arrive and adds the Access-Control headers when the
 * reply leaves. AfterReceiveRequest puts a CorsPreflightDetected into the current operation
 * context, where CorsOperationInvoker looks for it to skip the service method. It also returns
 * that object, which WCF passes back to BeforeSendReply as the correlation state, so the reply
 * step knows to answer the preflight.
 */
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ERPConnectServices
{
    /// <summary>
    /// Marks CORS preflight requests (OPTIONS with Access-Control-Request-Method) with
    /// <see cref="CorsPreflightDetected"/> and adds the Access-Control-* headers to every reply.
    /// </summary>
    public class CorsMessageInspector : IDispatchMessageInspector
    {
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            object property;
            // Without an HTTP request property there are no headers to inspect, so the request is
            // treated as an ordinary call.
            if (!request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
                return null;

            var http = (HttpRequestMessageProperty)property;
            // A plain OPTIONS request without Access-Control-Request-Method is not a preflight and
            // goes on to the operation as usual.
            if (http.Method == "OPTIONS" && http.Headers["Access-Control-Request-Method"] != null)
            {
                var preflight = new CorsPreflightDetected(http.Headers["Access-Control-Request-Headers"]);
                OperationContext.Current.Extensions.Add(preflight);
                return preflight;
            }

            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            if (reply == null)
                return;

            object property;
            HttpResponseMessageProperty http;
            // A reply may carry no HTTP response property yet, so one is added to hold the
            // headers.
            if (reply.Properties.TryGetValue(HttpResponseMessageProperty.Name, out property))
                http = (HttpResponseMessageProperty)property;
            else
                reply.Properties.Add(HttpResponseMessageProperty.Name, http = new HttpResponseMessageProperty());

            http.Headers["Access-Control-Allow-Origin"] = "*";
            var preflight = correlationState as CorsPreflightDetected;
            // Only preflights get a forced 200 and the allowed methods and headers; ordinary
            // replies get just the origin header.
            if (preflight != null)
            {
                http.StatusCode = HttpStatusCode.OK;
                http.Headers["Access-Control-Allow-Methods"] = "GET, POST, OPTIONS";
                http.Headers["Access-Control-Allow-Headers"] = preflight.RequestedHeaders;
            }
        }
    }
}
