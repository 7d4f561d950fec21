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
    internal sealed class ERPConnectServiceApplicationHostFactory : ServiceHostFactory
    {
        /// <summary>
        /// Creates the ERP Connect Service application specific subclass of <see cref="ServiceHost"/>.
        /// </summary>
        /// <param name="constructorString">The source constructor string.</param>
        /// <param name="baseAddresses">An array of base addresses for the new <see cref="ServiceHost"/>.</param>
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            // Mono's ServiceHostFactory leaves the form with the constructor string unimplemented.
            ServiceHostBase result = CreateServiceHost(Type.GetType(constructorString, true), baseAddresses);

            // Remove the default 'DataContractSerializerOperationBehavior'
            // and replace it with NamespaceOptimizedDataContractSerializerOperationBehavior.
            foreach (ServiceEndpoint endpoint in result.Description.Endpoints)
            {
                foreach (OperationDescription operation in endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior serializerBehavior =
                        operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (serializerBehavior != null)
                    {
                        operation.Behaviors.Remove(serializerBehavior);
                    }

                    operation.Behaviors.Add(new NamespaceOptimizedDataContractSerializerOperationBehavior(operation));
                }
            }

            // Configures claims-based authentication
            SPServiceHostOperations.Configure(result, SPServiceAuthenticationMode.Claims);

            return result;
        }
    }
}
