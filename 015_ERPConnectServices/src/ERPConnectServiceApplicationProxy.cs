/*
 * Each public operation forwards a lambda to Execute. Execute builds a new WCF channel factory for
 * the application's endpoint and attaches an inspector tied to the caller's context. It then runs
 * one operation of IERPConnectServiceApplication and closes the channel and the factory. Because
 * the inspector writes any ticket from a reply back into that context, a context reused for the
 * next call sends the newest ticket. Service faults and an unreachable endpoint surface as
 * ERPConnectServiceException. The binding chooses its security mode from the URI scheme and raises
 * size and quota limits.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    /// <summary>
    /// The farm's link to one ERPConnect service application: each method calls the operation of
    /// the same name at the application's endpoint through a WCF channel, sending the context's SSO
    /// ticket in the SOAP header ECSSSOTicket and taking back the ticket the application returns.
    /// </summary>
    [Guid("3F7B1B43-8E1C-4F0A-9E4F-6C2B8B9D5A17")]
    public sealed class ERPConnectServiceApplicationProxy : SPIisWebServiceApplicationProxy
    {
        /// <summary>
        /// Used both when adding the request header and when finding the reply header, so a reply
        /// header under any other namespace is not picked up.
        /// </summary>
        private const string SSOTicketHeaderNamespace = "http://www.wellano-software.com/ERPConnectServices";

        /// <summary>
        /// SharePoint needs a parameterless constructor to rebuild persisted objects.
        /// </summary>
        public ERPConnectServiceApplicationProxy()
        {
        }

        /// <summary>
        /// The base class keeps the endpoint URI that Execute later reads as ServiceEndpointUri.
        /// </summary>
        public ERPConnectServiceApplicationProxy(string name, ERPConnectServiceProxy serviceProxy, Uri serviceEndpointUri)
            : base(name, serviceProxy, serviceEndpointUri)
        {
        }

        public override string TypeName
        {
            get { return Messages.ERPConnectServiceApplicationProxy_DefaultName; }
        }

        public ERPConnectServiceClient GetClient()
        {
            // The new client carries its own context, so its ticket is not shared with other
            // clients of this proxy.
            return new ERPConnectServiceClient(this);
        }

        public string GetServiceApplicationName(ERPConnectServiceApplicationProxyContext context)
        {
            // Each call opens and closes its own channel; no connection is kept between calls.
            return Execute(context, application => application.GetServiceApplicationName());
        }

        public string GetSettingSAPLanguage(ERPConnectServiceApplicationProxyContext context)
        {
            return Execute(context, application => application.GetSettingSAPLanguage());
        }

        public string GetSettingSSOType(ERPConnectServiceApplicationProxyContext context)
        {
            return Execute(context, application => application.GetSettingSSOType());
        }

        public string CheckExtensionLisence(ERPConnectServiceApplicationProxyContext context, string extensionName)
        {
            return Execute(context, application => application.CheckExtensionLisence(extensionName));
        }

        public ERPServiceApplicationInfo GetServiceApplicationInfo(ERPConnectServiceApplicationProxyContext context)
        {
            return Execute(context, application => application.GetServiceApplicationInfo());
        }

        public string GetSetting(ERPConnectServiceApplicationProxyContext context, string key)
        {
            return Execute(context, application => application.GetSetting(key));
        }

        public void ExecuteSAPPing(ERPConnectServiceApplicationProxyContext context)
        {
            // The void operation returns null so that it can use the shared generic Execute.
            Execute<object>(context, application =>
            {
                application.ExecuteSAPPing();
                return null;
            });
        }

        public ERPConnectionScope BeginConnectionScope(ERPConnectServiceApplicationProxyContext context)
        {
            // The proxy keeps no scope; callers must pass the returned scope to later calls and to
            // EndConnectionScope.
            return Execute(context, application => application.BeginConnectionScope());
        }

        public void EndConnectionScope(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope)
        {
            Execute<object>(context, application =>
            {
                application.EndConnectionScope(connectionScope);
                return null;
            });
        }

        public ERPDataTable ExecuteXQL(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute(context, application => application.ExecuteXQL(connectionScope, query, parameters));
        }

        public DataTable ExecuteXQLAndReturnDataTable(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute(context, application => application.ExecuteXQLAndReturnDataTable(connectionScope, query, parameters));
        }

        public ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute(context, application => application.ExecuteXQLAndReturnResultSet(connectionScope, query, parameters));
        }

        public ERPFunction CreateFunction(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope, string name)
        {
            return Execute(context, application => application.CreateFunction(connectionScope, name));
        }

        public ERPFunction ExecuteFunction(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope, ERPFunction function)
        {
            return Execute(context, application => application.ExecuteFunction(connectionScope, function));
        }

        public ERPDataTable ExecuteTableQuery(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings)
        {
            return Execute(context, application => application.ExecuteTableQuery(connectionScope, tableName, settings));
        }

        public DataTable ExecuteTableQueryAndReturnDataTable(ERPConnectServiceApplicationProxyContext context, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings)
        {
            return Execute(context, application => application.ExecuteTableQueryAndReturnDataTable(connectionScope, tableName, settings));
        }

        private static Binding CreateBinding(Uri address)
        {
            // An https endpoint gets Transport security and any other scheme gets None. The size
            // limits are raised from the WCF default of 65536 bytes so that large results are not
            // rejected. MaxBufferSize is kept equal to MaxReceivedMessageSize, as buffered
            // transfer requires.
            var binding = new BasicHttpBinding(address.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                SendTimeout = TimeSpan.FromMinutes(5),
                ReceiveTimeout = TimeSpan.FromMinutes(5)
            };
            // Reader quotas limit XML parsing of the reply; the defaults, such as 8192 characters
            // per string, would reject large tables.
            binding.ReaderQuotas.MaxDepth = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            return binding;
        }

        private T Execute<T>(ERPConnectServiceApplicationProxyContext context, Func<IERPConnectServiceApplication, T> operation)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            // Without an endpoint no factory is built, and the same "not available" message is
            // used as for an unreachable endpoint.
            if (ServiceEndpointUri == null)
                throw new ERPConnectServiceException(Messages.ERPConnectServiceApplicationProxy_ServiceApplicationIsNotAvailable);

            // The factory and binding are built anew on every call.
            var factory = new ChannelFactory<IERPConnectServiceApplication>(CreateBinding(ServiceEndpointUri), new EndpointAddress(ServiceEndpointUri));
            // The inspector holds this context, so a ticket from the reply lands in the caller's
            // context.
            factory.Endpoint.Behaviors.Add(new SSOTicketInspector(context));
            try
            {
                IERPConnectServiceApplication channel = factory.CreateChannel();
                // If the operation throws, both closes are skipped and the finally block tears the
                // factory down.
                T result = operation(channel);
                ((IClientChannel)channel).Close();
                factory.Close();
                return result;
            }
            catch (FaultException<ERPConnectServiceFault> fault)
            {
                // The fault detail becomes the exception's Fault, so callers see the service's
                // error data.
                throw new ERPConnectServiceException(fault.Detail);
            }
            catch (EndpointNotFoundException exception)
            {
                // The WCF exception stays as the inner exception; other exceptions, such as
                // timeouts, propagate unchanged.
                throw new ERPConnectServiceException(Messages.ERPConnectServiceApplicationProxy_ServiceApplicationIsNotAvailable, exception);
            }
            finally
            {
                // Runs on every path and releases the factory after a failure.
                factory.Abort();
            }
        }

        /// <summary>
        /// Sends the context's SSO ticket with the request and takes a ticket in the reply back.
        /// </summary>
        private sealed class SSOTicketInspector : IClientMessageInspector, IEndpointBehavior
        {
            private readonly ERPConnectServiceApplicationProxyContext _context;

            public SSOTicketInspector(ERPConnectServiceApplicationProxyContext context)
            {
                _context = context;
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // A null or empty ticket sends no header at all.
                if (!string.IsNullOrEmpty(_context.SSOTicket))
                    request.Headers.Add(MessageHeader.CreateHeader(HeaderConstants.ECSSSOTicket, SSOTicketHeaderNamespace, _context.SSOTicket));
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
                // FindHeader returns -1 when the reply has no ticket, and the context keeps its
                // current ticket.
                int index = reply.Headers.FindHeader(HeaderConstants.ECSSSOTicket, SSOTicketHeaderNamespace);
                if (index >= 0)
                    _context.SSOTicket = reply.Headers.GetHeader<string>(index);
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                // Registering here is what makes the two inspector methods run for each call on
                // this endpoint.
                clientRuntime.MessageInspectors.Add(this);
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            /// <summary>
            /// Empty because the behavior is only added to client channel factories.
            /// </summary>
            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }
}
