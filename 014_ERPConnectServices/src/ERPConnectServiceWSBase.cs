/*
 * Provides the plumbing shared by the SOAP and REST service classes. GetServiceApplicationProxy
 * finds an ERP application proxy either as the current service context's default or by name among
 * the farm's ERP service proxies, and GetServiceApplicationNames lists names from the same farm
 * walk. Execute resolves the proxy and builds a fresh context carrying the incoming SSO ticket. It
 * then runs the caller's operation, echoes a changed ticket back as a response header, and decides
 * whether an ERPConnectServiceException leaves as a WCF fault or unchanged.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Client.Services;

namespace ERPConnectServices
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Channels;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.Client.Services;
    using Microsoft.SharePoint.Utilities;

    /// <summary>
    /// Represents a class that contains WCF 'management' type information and method calls for ERP Connect Services.  
    /// This type is usually used internally within the primary service class.
    /// </summary>
    public abstract class ERPConnectServiceWSBase
    {
        protected ERPConnectServiceApplicationProxy GetServiceApplicationProxy(
            string applicationName)
        {
            // The service context is required even when a name is given, although the farm lookup
            // below does not use it.
            if (SPServiceContext.Current == null)
            {
                throw new ERPConnectServiceException(ServerMessages.NoServiceContextAvailable);
            }

            ERPConnectServiceApplicationProxy result = null;

            // Null or empty names mean the default proxy; a name made of spaces is searched for
            // literally.
            if (String.IsNullOrEmpty(applicationName))
            {
                result = SPServiceContext.Current.GetDefaultProxy(
                    typeof(ERPConnectServiceApplicationProxy)) as ERPConnectServiceApplicationProxy;

                if (result == null)
                {
                    throw new ERPConnectServiceException(ServerMessages.NoDefaultApplicationProxyObjectAvailable);
                }
            }
            else
            {
                // Enumerate farm's settings
                SPFarm farm = SPFarm.Local;
                bool foundProxy = false;

                if (farm == null)
                {
                    throw new ERPConnectServiceException(ServerMessages.ManageObjects_NoFarmObjectAvialable);
                }

                // Only application proxies under ERPConnectServiceProxy service proxies are
                // considered. The first whose Name equals the requested one, compared ordinally
                // with case, wins, and the flag stops the outer loop once the inner one has
                // matched.
                foreach (SPServiceProxy farmProxy in farm.ServiceProxies)
                {
                    if (farmProxy is ERPConnectServiceProxy)
                    {
                        foreach (SPServiceApplicationProxy farmProxyChild in farmProxy.ApplicationProxies)
                        {
                            ERPConnectServiceApplicationProxy proxy = farmProxyChild as ERPConnectServiceApplicationProxy;
                            if (proxy != null && proxy.Name == applicationName)
                            {
                                result = proxy;
                                foundProxy = true;
                                break;
                            }
                        }
                    }

                    if (foundProxy) {
                        break;
                    }
                }

                // No match, including a farm with no ERP proxies at all, ends in an exception
                // naming both the application and the proxy type.
                if (!foundProxy || result == null)
                {
                    throw new ERPConnectServiceException(String.Format(
                        ServerMessages.ApplicationProxyObjectNotAvailableFormat, applicationName, typeof(ERPConnectServiceApplicationProxy).Name));
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the same proxies as the named lookup above and keeps every name in enumeration
        /// order. Duplicate names appear more than once, and the list may be empty.
        /// </summary>
        protected List<string> GetServiceApplicationNames()
        {
            List<string> result = new List<string>();

            // Enumerate farm's settings
            SPFarm farm = SPFarm.Local;
            
            if (farm == null)
            {
                throw new ERPConnectServiceException(ServerMessages.ManageObjects_NoFarmObjectAvialable);
            }

            foreach (SPServiceProxy farmProxy in farm.ServiceProxies)
            {
                if (farmProxy is ERPConnectServiceProxy)
                {
                    foreach (SPServiceApplicationProxy farmProxyChild in farmProxy.ApplicationProxies)
                    {
                        if (farmProxyChild is ERPConnectServiceApplicationProxy)
                        {
                            result.Add(farmProxyChild.Name);
                        }
                    }
                }
            }
            
            return result;
        }

        protected T Execute<T>(
            string applicationName,
            Func<ERPConnectServiceApplicationProxy, ERPConnectServiceApplicationProxyContext, T> operation)
            where T : class
        {
            // The two-argument form always converts ERPConnectServiceException to a fault; the
            // SOAP service uses this form.
            return this.Execute<T>(applicationName, operation, true);
        }

        protected T Execute<T>(
            string applicationName,
            Func<ERPConnectServiceApplicationProxy, ERPConnectServiceApplicationProxyContext, T> operation,
            bool throwFaultException)
            where T : class
        {
            T result = null;

            try
            {
                // The lookup sits inside the try so that its ERPConnectServiceException, for
                // example for a missing application, is handled like one thrown by the operation.
                ERPConnectServiceApplicationProxy proxy = this.GetServiceApplicationProxy(applicationName);

                ERPConnectServiceApplicationProxyContext context = new ERPConnectServiceApplicationProxyContext();
                // A REST caller sends the ticket as an HTTP header, the remote client as a SOAP header.
                int ticketHeaderIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader(HeaderConstants.ECSSSOTicket, "http://www.wellano-software.com/ERPConnectServices");
                // The HTTP header wins when both are present. FindHeader returns -1 when the SOAP
                // header is absent, which leaves the ticket null. The incoming value is kept apart
                // from context.SSOTicket so that a change made by the operation can be detected.
                string incomingRequestSSOTicket = context.SSOTicket = WebOperationContext.Current.IncomingRequest.Headers[HeaderConstants.ECSSSOTicket]
                    ?? (ticketHeaderIndex < 0 ? null : OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(ticketHeaderIndex));

                result = operation(proxy, context);

                // A ticket is echoed only if the operation left a non-empty one that differs from
                // the incoming value. Incoming null with resulting "t2" adds the header, while
                // "t1" left unchanged adds nothing. If the operation throws, no header is written.
                if (!String.IsNullOrEmpty(context.SSOTicket) && !StringComparer.InvariantCulture.Equals(incomingRequestSSOTicket, context.SSOTicket))
                {
                    WebOperationContext.Current.OutgoingResponse.Headers.Add(HeaderConstants.ECSSSOTicket, context.SSOTicket);
                }
            }
            catch (ERPConnectServiceException exception)
            {
                if (throwFaultException)
                {
                    // The fault carries the exception's Fault object. With throwFaultException
                    // false, the original exception is rethrown with its stack trace, and
                    // exceptions of other types are not caught here at all.
                    throw new FaultException<ERPConnectServiceFault>(exception.Fault);
                }
                else
                {
                    throw;
                }
            }

            return result;
        }
    }
}
