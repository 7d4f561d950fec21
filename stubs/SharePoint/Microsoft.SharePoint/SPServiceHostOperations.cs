// Stand-in for SharePoint's set-up of a service application's WCF host. SharePoint serves each
// application at http://server:port/<application id>/<file>.svc and hands WCF the application
// object from its configuration database; here Configure adds a SOAP endpoint of each service
// contract at the host's base addresses and has every call served by the farm object whose id
// is the first segment of the base address, read afresh from the farm.
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Client.Services;

namespace Microsoft.SharePoint
{
    public enum SPServiceAuthenticationMode
    {
        Windows,
        Claims
    }

    public static class SPServiceHostOperations
    {
        public static void Configure(ServiceHostBase serviceHost, SPServiceAuthenticationMode authenticationMode)
        {
            var host = (ServiceHost)serviceHost;
            foreach (Uri address in host.BaseAddresses)
            {
                foreach (Type contract in ServiceContracts.Of(host.Description.ServiceType))
                    host.AddServiceEndpoint(contract, ServiceContracts.SoapBinding(address), address);
                Guid id;
                string segment = address.Segments.Length > 1 ? address.Segments[1].TrimEnd('/') : string.Empty;
                if (Guid.TryParseExact(segment, "N", out id) && host.Description.Behaviors.Find<ApplicationInstanceBehavior>() == null)
                    host.Description.Behaviors.Add(new ApplicationInstanceBehavior(id));
            }
        }

        private sealed class ApplicationInstanceBehavior : IServiceBehavior, IInstanceProvider
        {
            private readonly Guid _id;

            public ApplicationInstanceBehavior(Guid id)
            {
                _id = id;
            }

            public object GetInstance(InstanceContext instanceContext, Message message)
            {
                SPPersistedObject application = SPFarm.Local.GetObject(_id);
                if (application == null)
                    throw new EndpointNotFoundException("The service application '" + _id + "' is not in the farm.");
                return application;
            }

            public object GetInstance(InstanceContext instanceContext)
            {
                return GetInstance(instanceContext, null);
            }

            public void ReleaseInstance(InstanceContext instanceContext, object instance)
            {
            }

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                foreach (ChannelDispatcherBase channelDispatcher in serviceHostBase.ChannelDispatchers)
                    foreach (EndpointDispatcher endpoint in ((ChannelDispatcher)channelDispatcher).Endpoints)
                        endpoint.DispatchRuntime.InstanceProvider = this;
            }

            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            {
            }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
            }
        }
    }
}
