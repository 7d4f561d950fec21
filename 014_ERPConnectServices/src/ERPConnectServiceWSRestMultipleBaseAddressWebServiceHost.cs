using System;
using Microsoft.SharePoint.Client.Services;
using Microsoft.SharePoint.Administration;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using Microsoft.SharePoint;
using System.ServiceModel.Channels;
using System.Web;
using System.ServiceModel.Web;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents additional service host functionality to support REST services.
    /// </summary>
    public class ERPConnectServiceWSRestMultipleBaseAddressWebServiceHost : MultipleBaseAddressWebServiceHost
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of this class for the specified service type with the specified base addresses.
        /// </summary>
        /// <param name="serviceType">The type of hosted service.</param>
        /// <param name="baseAddresses">The Array of type <see cref="T:System.Uri"/> that contains the base addresses for the service hosted.</param>
        public ERPConnectServiceWSRestMultipleBaseAddressWebServiceHost(Type serviceType, params Uri[] baseAddresses)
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
                "ERPConnectServiceWSRestMultipleBaseAddressWebServiceHost: OnOpening Start");

            base.OnOpening();

            LoggingService.WriteTrace(
                TraceSeverity.Verbose, 
                "ERPConnectServiceWSRestMultipleBaseAddressWebServiceHost: OnOpening Replacing DataContractSerializerOperationBehavior and updating WebMessageEncodingBindingElement");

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

                // Configure JSON serialization - http://msdn.microsoft.com/en-us/library/bb924463.aspx
                if (endpoint.Binding != null)
                {
                    CustomBinding newBinding = new CustomBinding(endpoint.Binding);
                    WebMessageEncodingBindingElement webElement = newBinding.Elements.Find<WebMessageEncodingBindingElement>();

                    if (webElement != null)
                    {
                        if (webElement.ContentTypeMapper == null)
                        {
                            webElement.ContentTypeMapper = RawContentTypeMapper.Instance;
                            endpoint.Binding = newBinding;
                        }

                        WebHttpBehavior webBehavior = endpoint.Behaviors.Find<WebHttpBehavior>();
                        if (webBehavior != null)
                        {
                            endpoint.Behaviors.Remove(webBehavior);
                        }

                        endpoint.Behaviors.Add(new JsonOperationFormatterBehavior());
                    }
                }
            }

            LoggingService.WriteTrace(
                TraceSeverity.Verbose, 
                "ERPConnectServiceWSRestMultipleBaseAddressWebServiceHost: OnOpening End");
        }

        #endregion
    }
}
