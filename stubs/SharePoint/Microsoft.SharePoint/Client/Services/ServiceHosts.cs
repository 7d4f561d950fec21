// Stand-in for SharePoint's hosts of the _vti_bin web services: each adds, for every service
// contract the service class implements, an endpoint at each of its base addresses (plain SOAP
// over HTTP, or JSON/XML over HTTP for the web service host). No metadata endpoint is offered.
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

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
            base.OnOpening();
        }
    }

    public class MultipleBaseAddressBasicHttpBindingServiceHostFactory : ServiceHostFactory
    {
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
                    AddServiceEndpoint(contract, binding, address).Behaviors.Add(new WebHttpBehavior());
                }
            base.OnOpening();
        }
    }

    public class MultipleBaseAddressWebServiceHostFactory : ServiceHostFactory
    {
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
