/*
 * Exposes the REST operations of the service, mirroring the SOAP ones but wrapping every outcome
 * in an ERPExecutionInfo. Each method calls the inherited Execute with throwFaultException false,
 * so an ERPConnectServiceException is rethrown as it is. Each method's own catch-all then turns
 * that, or any other exception, into an ERPErrorInfo with the exception's full type name, message
 * and stack trace. Callers therefore receive a normal response on failure and must inspect it for
 * error information.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Client.Services;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a WCF client end point for the 'SharePoint-to-ERP' utility service.
    /// </summary>
    [ServiceFaultBehavior]
    [BasicHttpBindingServiceMetadataExchangeEndpoint]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class ERPConnectServiceWSRest : ERPConnectServiceWSBase, IERPConnectServiceWSRest
    {
        /// <summary>
        /// For testing purposes.
        /// </summary>
        /// <returns>Execution info.</returns>
        public ERPExecutionInfo<string> Test(string applicationName)
        {
            // Test touches no service application or proxy; it only reports the server time and
            // echoes the given name.
            try
            {
                // Null, empty or whitespace-only names give the timestamp alone.
                if (string.IsNullOrWhiteSpace(applicationName))
                {
                    // DateTime.Now.ToString formats the server's local time in the current
                    // culture.
                    return new ERPExecutionInfo<string>("Timestamp: {0}".ReplaceWith(DateTime.Now.ToString()));
                }

                return new ERPExecutionInfo<string>(
                    "Timestamp: {0}; Application: {1}".ReplaceWith(DateTime.Now.ToString(), applicationName));
            }
            catch (Exception e)
            {
                // Any exception while building the text is returned as error info instead of
                // propagating.
                return new ERPExecutionInfo<string>(new ERPErrorInfo(
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace));
            }
        }

        /// <summary>
        /// Begins a connection scope.
        /// </summary>
        /// <returns>Connection scope.</returns>
        public ERPExecutionInfo<ERPConnectionScope> BeginConnectionScope(string applicationName)
        {
            // With throwFaultException false, the ERPConnectServiceException is not converted, so
            // the catch below reports its own type and message instead of a FaultException's.
            try
            {
                // The scope produced by the proxy becomes the payload of a successful result.
                return new ERPExecutionInfo<ERPConnectionScope>(
                    this.Execute<ERPConnectionScope>(
                        applicationName,
                        (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                        {
                            return proxy.BeginConnectionScope(context);
                        },
                        throwFaultException: false));
            }
            catch (Exception e)
            {
                // The error info takes the place of a result, and the stack trace travels to the
                // caller inside the response.
                return new ERPExecutionInfo<ERPConnectionScope>(new ERPErrorInfo(
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace));
            }
        }

        /// <summary>
        /// End connection scope.
        /// </summary>
        /// <returns>The result.</returns>
        public ERPExecutionInfo<string> EndConnectionScope(
            string applicationName,
            ERPConnectionScope connectionScope)
        {
            try
            {
                this.Execute<object>(
                    applicationName,
                    (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                    {
                        proxy.EndConnectionScope(context, connectionScope);

                        // Execute needs a reference type, so the void proxy call is followed by
                        // returning null, which is ignored.
                        return null;
                    },
                    throwFaultException: false);

                // Reached only when Execute returned without throwing; the literal "OK" is the
                // success payload.
                return new ERPExecutionInfo<string>("OK");
            }
            catch (Exception e)
            {
                return new ERPExecutionInfo<string>(new ERPErrorInfo(
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace));
            }
        }

        /// <summary>
        /// Execute XQL.
        /// </summary>
        /// <returns>XQL result.</returns>
        public ERPExecutionInfo<ERPDataTable> ExecuteXQL(
            string applicationName,
            ERPConnectionScope connectionScope,
            string query)
        {
            try
            {
                return new ERPExecutionInfo<ERPDataTable>(
                    this.Execute<ERPDataTable>(
                        applicationName,
                        (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                        {
                            // The REST form takes no parameter collection, so null is passed where
                            // the SOAP ExecuteXQL forwards its parameters argument.
                            return proxy.ExecuteXQL(context, connectionScope, query, null);
                        },
                        throwFaultException: false));
            }
            catch (Exception e)
            {
                return new ERPExecutionInfo<ERPDataTable>(new ERPErrorInfo(
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace));
            }
        }

        /// <summary>
        /// Creates the function.
        /// </summary>
        /// <returns>The function.</returns>
        public ERPExecutionInfo<ERPFunction> CreateFunction(
            string applicationName,
            ERPConnectionScope connectionScope,
            string name)
        {
            try
            {
                return new ERPExecutionInfo<ERPFunction>(
                    this.Execute<ERPFunction>(
                        applicationName,
                        (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                        {
                            // The function created by name within the given scope is returned
                            // inside the result.
                            return proxy.CreateFunction(context, connectionScope, name);
                        },
                        throwFaultException: false));
            }
            catch (Exception e)
            {
                return new ERPExecutionInfo<ERPFunction>(new ERPErrorInfo(
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace));
            }
        }

        /// <summary>
        /// Executes the function.
        /// </summary>
        /// <returns>The function.</returns>
        public ERPExecutionInfo<ERPFunction> ExecuteFunction(
            string applicationName,
            ERPConnectionScope connectionScope, 
            ERPFunction function)
        {
            try
            {
                return new ERPExecutionInfo<ERPFunction>(
                    this.Execute<ERPFunction>(
                        applicationName,
                        (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                        {
                            // The function argument goes to the proxy as received, and the proxy's
                            // returned ERPFunction is wrapped as the payload.
                            return proxy.ExecuteFunction(context, connectionScope, function);
                        },
                        throwFaultException: false));
            }
            catch (Exception e)
            {
                // As in every operation here, the catch returns the failure instead of rethrowing
                // it.
                return new ERPExecutionInfo<ERPFunction>(new ERPErrorInfo(
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace));
            }
        }

        /// <summary>
        /// Execute Table query.
        /// </summary>
        /// <returns>Table query result.</returns>
        public ERPExecutionInfo<ERPDataTable> ExecuteTableQuery(
            string applicationName,
            ERPConnectionScope connectionScope,
            string tableName,
            ExecuteTableQuerySettings settings)
        {
            try
            {
                // Takes the same table name and settings as the SOAP ExecuteTableQuery. This class
                // has no DataTable-returning variant of this operation or of the XQL one.
                return new ERPExecutionInfo<ERPDataTable>(
                    this.Execute<ERPDataTable>(
                        applicationName,
                        (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                        {
                            return proxy.ExecuteTableQuery(context, connectionScope, tableName, settings);
                        },
                        throwFaultException: false));
            }
            catch (Exception e)
            {
                // Like the others, this catch-all takes every exception type, so even failures in
                // Execute's ticket header handling come back as error info.
                return new ERPExecutionInfo<ERPDataTable>(new ERPErrorInfo(
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace));
            }
        }
    }
}
