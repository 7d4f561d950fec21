using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;

namespace ERPConnectServices
{
    /// <summary>
    /// This class does implement:
    ///    control over the message inspectors in the dispatch operation
    ///    control over the dispatch runtime pipeline/message inspectors
    ///
    /// </summary>
    public class CorsSupportBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Only the service side is changed; client endpoints get nothing from this behavior.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // No implemented functionality applicable, but sometimes necessary to be implemented
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Runs for every message arriving at this endpoint.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new CorsMessageInspector());

            // Invoker interceptor allowing message to be inspected before
            // dispatching to operation, and after operation has returned, but before
            // reply is sent back to client. 
            var unhandledDispatchInvoker = endpointDispatcher.DispatchRuntime.UnhandledDispatchOperation.Invoker;
            // The unhandled dispatch operation receives messages that match no operation, such as
            // an OPTIONS preflight when no operation accepts OPTIONS. The previous invoker is
            // handed to the wrapper.
            endpointDispatcher.DispatchRuntime.UnhandledDispatchOperation.Invoker = new CorsOperationInvoker(unhandledDispatchInvoker);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
