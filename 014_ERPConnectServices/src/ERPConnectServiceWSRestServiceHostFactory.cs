using System;
using Microsoft.SharePoint.Client.Services;
using Microsoft.SharePoint.Administration;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Microsoft.SharePoint;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a type for the creation of new REST service hosts to support service requests
    /// through the endpoint that is defined by this service application.
    /// </summary>
    public class ERPConnectServiceWSRestServiceHostFactory : MultipleBaseAddressWebServiceHostFactory
    {
        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            var host = new ERPConnectServiceWSRestMultipleBaseAddressWebServiceHost(serviceType, baseAddresses);

            if (host != null)
            {
                var debugBehavior = host.Description.Behaviors.Find<ServiceDebugBehavior>();

                if (debugBehavior != null)
                {
                    debugBehavior.IncludeExceptionDetailInFaults = false;
                }
                else
                {
                    debugBehavior = new ServiceDebugBehavior();
                    debugBehavior.IncludeExceptionDetailInFaults = false;

                    host.Description.Behaviors.Add(debugBehavior);
                }
            }

            return host;
        }
    }
}
