// Stand-in for SharePoint's host factory of the OData (WCF Data Services) web services.
using System;
using System.Data.Services;
using System.ServiceModel;

namespace Microsoft.SharePoint.Client.Services
{
    /// <summary>
    /// The factory of the OData (WCF Data Services) web services: a data service host for the
    /// service type of the .svc file's Service attribute. Mono's data service host does not serve
    /// requests.
    /// </summary>
    public class MultipleBaseAddressDataServiceHostFactory : DataServiceHostFactory
    {
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            return CreateServiceHost(Type.GetType(constructorString, true), baseAddresses);
        }
    }

    /// <summary>
    /// Tells SharePoint whether a service factory's endpoint addresses carry the authentication
    /// scheme.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceFactoryUsingAuthSchemeInEndpointAddressAttribute : Attribute
    {
        public bool UsingAuthSchemeInEndpointAddress { get; set; }
    }
}
