/*
 * Wraps the operation's invoker so that a preflight marked by CorsMessageInspector never reaches
 * the service method. Only the synchronous Invoke checks for the marker; the other members pass
 * straight through to the wrapped invoker.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ERPConnectServices
{
    /// <summary>
    /// Answers a CORS preflight request with an empty reply (the inspector adds its headers);
    /// every other call goes to the wrapped invoker.
    /// </summary>
    public class CorsOperationInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker _invoker;

        public CorsOperationInvoker(IOperationInvoker invoker)
        {
            _invoker = invoker;
        }

        public bool IsSynchronous
        {
            get { return _invoker.IsSynchronous; }
        }

        public object[] AllocateInputs()
        {
            return _invoker.AllocateInputs();
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            // The inspector's AfterReceiveRequest adds this marker to the same operation context
            // before the operation is invoked.
            if (OperationContext.Current.Extensions.Find<CorsPreflightDetected>() != null)
            {
                outputs = new object[0];
                // An empty reply; the inspector's BeforeSendReply then sets status 200 and the
                // Access-Control headers on it.
                return Message.CreateMessage(MessageVersion.None, "*");
            }

            return _invoker.Invoke(instance, inputs, out outputs);
        }

        /// <summary>
        /// Asynchronous calls are forwarded without the preflight check.
        /// </summary>
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            return _invoker.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return _invoker.InvokeEnd(instance, out outputs, result);
        }
    }
}
