using System;
using Microsoft.SharePoint.Client.Services;
using Microsoft.SharePoint.Administration;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Microsoft.SharePoint;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents the service host for the underlying SOAP service.
    /// </summary>
    public class ERPConnectServiceWSMultipleBaseAddressBasicHttpBindingServiceHost : 
        MultipleBaseAddressBasicHttpBindingServiceHost
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of this class for the specified service type with the specified base addresses.
        /// </summary>
        /// <param name="serviceType">The type of hosted service.</param>
        /// <param name="baseAddresses">The Array of type <see cref="T:System.Uri"/> that contains the base addresses for the service hosted.</param>
        public ERPConnectServiceWSMultipleBaseAddressBasicHttpBindingServiceHost(Type serviceType, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// Called while the service host is opening to apply custom validation rules to a service 
        /// and modify the service runtime properties.
        /// </summary>
        protected override void OnOpening()
        {
            LoggingService.WriteTrace(
                TraceSeverity.Verbose, 
                "ERPConnectServiceWSMultipleBaseAddressBasicHttpBindingServiceHost: OnOpening Start");

            base.OnOpening();

            LoggingService.WriteTrace(
                TraceSeverity.Verbose, 
                "ERPConnectServiceWSMultipleBaseAddressBasicHttpBindingServiceHost: OnOpening Replacing DataContractSerializerOperationBehavior");

            foreach (ServiceEndpoint endpoint in this.Description.Endpoints)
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

            LoggingService.WriteTrace(
                TraceSeverity.Verbose, 
                "ERPConnectServiceWSMultipleBaseAddressBasicHttpBindingServiceHost: OnOpening End");
        }

        #endregion
    }
}
