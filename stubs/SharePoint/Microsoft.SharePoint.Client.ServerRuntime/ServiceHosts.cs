// Stand-in for SharePoint's hosts of the _vti_bin web services: each adds, for every service
// contract the service class implements, an endpoint at each of its base addresses (plain SOAP
// over HTTP, or JSON/XML over HTTP for the web service host). No metadata endpoint is offered.
// As in WCF, the service class's own behaviour attributes apply (Mono's host skips them).
// The factories take the service type from the .svc file's Service attribute (the constructor
// string), which Mono's ServiceHostFactory does not do.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;

namespace Microsoft.SharePoint.Client.Services
{
    public class MultipleBaseAddressBasicHttpBindingServiceHost : ServiceHost
    {
        public MultipleBaseAddressBasicHttpBindingServiceHost(Type serviceType, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
        }

        protected override void OnOpening()
        {
            foreach (Uri address in BaseAddresses)
                foreach (Type contract in ServiceContracts.Of(Description.ServiceType))
                    AddServiceEndpoint(contract, ServiceContracts.SoapBinding(address), address);
            ServiceContracts.AddBehaviorAttributes(Description);
            base.OnOpening();
        }
    }

    public class MultipleBaseAddressBasicHttpBindingServiceHostFactory : ServiceHostFactory
    {
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            return CreateServiceHost(Type.GetType(constructorString, true), baseAddresses);
        }

        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            return new MultipleBaseAddressBasicHttpBindingServiceHost(serviceType, baseAddresses);
        }
    }

    public class MultipleBaseAddressWebServiceHost : WebServiceHost
    {
        public MultipleBaseAddressWebServiceHost(Type serviceType, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
        }

        protected override void OnOpening()
        {
            foreach (Uri address in BaseAddresses)
                foreach (Type contract in ServiceContracts.Of(Description.ServiceType))
                {
                    var binding = new WebHttpBinding(address.Scheme == Uri.UriSchemeHttps ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None);
                    ServiceEndpoint endpoint = AddServiceEndpoint(contract, binding, address);
                    endpoint.Behaviors.Add(new WebHttpBehavior());
                    endpoint.Behaviors.Add(new RawReplyBehavior());
                }
            ServiceContracts.AddBehaviorAttributes(Description);
            base.OnOpening();
        }

        /// <summary>
        /// Mono's web encoder writes a raw reply only from its own raw message class, while WCF
        /// writes any message whose body is one Binary element: such replies are handed on as
        /// Mono's raw message, and so are the replies that error handlers give.
        /// </summary>
        private sealed class RawReplyBehavior : IEndpointBehavior, IDispatchMessageInspector, IErrorHandler
        {
            private static readonly Type RawMessageType = typeof(WebHttpBehavior).Assembly.GetType("System.ServiceModel.Dispatcher.WebMessageFormatter+RawMessage");

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
                object format;
                if (RawMessageType == null || reply == null || reply.IsFault || reply.GetType() == RawMessageType
                    || !reply.Properties.TryGetValue(WebBodyFormatMessageProperty.Name, out format) || ((WebBodyFormatMessageProperty)format).Format != WebContentFormat.Raw)
                    return;
                byte[] content;
                using (XmlDictionaryReader reader = reply.GetReaderAtBodyContents())
                    content = reader.ReadElementContentAsBase64();
                var raw = (Message)Activator.CreateInstance(RawMessageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new MemoryStream(content) }, null);
                raw.Properties.CopyProperties(reply.Properties);
                reply = raw;
            }

            /// <summary>
            /// A raw request reaches the operation, as in WCF, with its bytes in one Binary element.
            /// </summary>
            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
            {
                if (RawMessageType == null || request.GetType() != RawMessageType)
                    return null;
                var content = new MemoryStream();
                var stream = (Stream)RawMessageType.GetProperty("Stream").GetValue(request, null);
                if (stream != null)
                    stream.CopyTo(content);
                Message binary = Message.CreateMessage(request.Version, request.Headers.Action, new BinaryBodyWriter(content.ToArray()));
                binary.Headers.CopyHeadersFrom(request);
                binary.Properties.CopyProperties(request.Properties);
                request = binary;
                return null;
            }

            /// <summary>
            /// The last error handler: Mono adds the service's before the endpoint's.
            /// </summary>
            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                BeforeSendReply(ref fault, null);
            }

            public bool HandleError(Exception error)
            {
                return false;
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
                endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(this);
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }

        private sealed class BinaryBodyWriter : BodyWriter
        {
            private readonly byte[] _content;

            public BinaryBodyWriter(byte[] content)
                : base(true)
            {
                _content = content;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement("Binary");
                writer.WriteBase64(_content, 0, _content.Length);
                writer.WriteEndElement();
            }
        }
    }

    public class MultipleBaseAddressWebServiceHostFactory : ServiceHostFactory
    {
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            return CreateServiceHost(Type.GetType(constructorString, true), baseAddresses);
        }

        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            return new MultipleBaseAddressWebServiceHost(serviceType, baseAddresses);
        }
    }

    /// <summary>
    /// Marks a service whose SharePoint host offers a metadata exchange endpoint; this stand-in
    /// offers none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BasicHttpBindingServiceMetadataExchangeEndpointAttribute : Attribute
    {
    }

    internal static class ServiceContracts
    {
        public static Type[] Of(Type serviceType)
        {
            return serviceType.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)).ToArray();
        }

        /// <summary>
        /// Mono's ASP.NET compatibility attribute is left out: its members are not implemented, and
        /// the services run without ASP.NET here.
        /// </summary>
        public static void AddBehaviorAttributes(ServiceDescription description)
        {
            foreach (IServiceBehavior behavior in description.ServiceType.GetCustomAttributes(true).OfType<IServiceBehavior>())
                if (!(behavior is AspNetCompatibilityRequirementsAttribute) && !description.Behaviors.Contains(behavior.GetType()))
                    description.Behaviors.Add(behavior);
        }

        public static BasicHttpBinding SoapBinding(Uri address)
        {
            var binding = new BasicHttpBinding(address.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return binding;
        }
    }
}
