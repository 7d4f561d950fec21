/*
 * Creates the SOAP service host for the ERP Connect service. It builds the host subclass that
 * swaps in the namespace-optimized serializer when opening, then makes sure exception details are
 * left out of faults sent to clients.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Client.Services;
using Microsoft.SharePoint.Utilities;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents the factory for service hosts targeting the endpoint defined for use by 
    /// this service application.
    /// </summary>
    public class ERPConnectServiceWSServiceHostFactory : MultipleBaseAddressBasicHttpBindingServiceHostFactory
    {
        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            var host = new ERPConnectServiceWSMultipleBaseAddressBasicHttpBindingServiceHost(serviceType, baseAddresses);

            if (host != null)
            {
                // Whether or not one was present, the host leaves this method with a
                // ServiceDebugBehavior whose IncludeExceptionDetailInFaults is false.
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
