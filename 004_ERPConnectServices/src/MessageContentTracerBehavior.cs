/*
 * WCF endpoint behavior that adds a MessageContentTracer to the message inspectors on both the
 * client and the dispatch side, all writing to the one writer given to the constructor. The
 * constructor rejects a null writer. Binding parameters and validation are left unchanged.
 */
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ERPConnectServices
{
    /// <summary>
    /// Traces the messages of an endpoint to a writer through a <see cref="MessageContentTracer"/>.
    /// </summary>
    public class MessageContentTracerBehavior : IEndpointBehavior
    {
        private readonly TextWriter _writer;

        public MessageContentTracerBehavior(TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            _writer = writer;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Each call adds a new tracer, but every tracer shares the same writer.
            clientRuntime.MessageInspectors.Add(new MessageContentTracer(_writer));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new MessageContentTracer(_writer));
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
