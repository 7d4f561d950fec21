/*
 * Chooses the message formatter of a web HTTP endpoint for each operation and each direction.
 * Where an operation has a request body or a non-void result, JsonOperationFormatter handles that
 * direction; otherwise WebHttpBehavior's own formatter is kept. The dispatch formatters receive
 * true for the request and false for the reply, and the client formatters receive the endpoint.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace ERPConnectServices
{
    /// <summary>
    /// The web HTTP behaviour with JSON bodies written and read by <see cref="JsonOperationFormatter"/>
    /// (Json.NET and the ERP converters). GET requests and operations without a request body or
    /// result keep the standard formatters.
    /// </summary>
    public class JsonOperationFormatterBehavior : WebHttpBehavior
    {
        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            if (!HasRequestBody(operationDescription))
                return base.GetRequestDispatchFormatter(operationDescription, endpoint);

            return new JsonOperationFormatter(operationDescription, true);
        }

        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            if (!HasResult(operationDescription))
                return base.GetReplyDispatchFormatter(operationDescription, endpoint);

            return new JsonOperationFormatter(operationDescription, false);
        }

        protected override IClientMessageFormatter GetRequestClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            if (!HasRequestBody(operationDescription))
                return base.GetRequestClientFormatter(operationDescription, endpoint);

            return new JsonOperationFormatter(operationDescription, endpoint);
        }

        protected override IClientMessageFormatter GetReplyClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            if (!HasResult(operationDescription))
                return base.GetReplyClientFormatter(operationDescription, endpoint);

            return new JsonOperationFormatter(operationDescription, endpoint);
        }

        private static bool HasRequestBody(OperationDescription operation)
        {
            // A [WebGet] operation never counts as having a body; any other operation needs at
            // least one body part in its first (request) message.
            return operation.Behaviors.Find<WebGetAttribute>() == null && operation.Messages[0].Body.Parts.Count > 0;
        }

        private static bool HasResult(OperationDescription operation)
        {
            // A one-way operation has only the request message, so Count is 1. A void return type
            // also counts as having no result.
            return operation.Messages.Count > 1 && operation.Messages[1].Body.ReturnValue != null
                && operation.Messages[1].Body.ReturnValue.Type != typeof(void);
        }
    }
}
