using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ERPConnectServices
{
    /// <summary>
    /// Sends every error that is not already a fault to the caller as an ERPConnect Services fault
    /// (as an error reply at a REST endpoint), so that clients see the message instead of a generic
    /// server error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceFaultBehaviorAttribute : Attribute, IServiceBehavior, IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (version == MessageVersion.None)
            {
                // A REST endpoint (e.g. a body its formatter refused): the error goes back as its
                // operations give theirs, since a SOAP fault cannot be written there.
                fault = JsonOperationFormatter.SerializeReply(version, null, new ERPExecutionInfo<object>(new ERPErrorInfo(
                    error.GetType().FullName, error.Message, error.StackTrace)));
                return;
            }
            if (error is FaultException)
            {
                return;
            }
            FaultException<ERPConnectServiceFault> faultException = error.GetFaultException();
            fault = Message.CreateMessage(version, faultException.CreateMessageFault(), faultException.Action);
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)channelDispatcher).ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
