/*
 * Exposes the SOAP operations of the service. Each method hands the inherited Execute helper an
 * application name and a lambda that calls the matching proxy method with the per-call context. In
 * Execute's default mode, an ERPConnectServiceException, including one from failing to find the
 * application, becomes a FaultException carrying the exception's fault, so SOAP clients receive
 * typed faults. An empty application name selects the default proxy of the current service
 * context, and connection scope objects reach the proxy unchanged.
 */
using System.Collections.Concurrent;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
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
    public class ERPConnectServiceWS : ERPConnectServiceWSBase, IERPConnectServiceWS
    {
        public ERPServiceApplicationInfoCollection GetServiceApplicationInfoList()
        {
            ERPServiceApplicationInfoCollection result = new ERPServiceApplicationInfoCollection();

            // Names come from every ERP application proxy found in the farm, so a farm without any
            // gives an empty collection. The first name whose lookup or call throws ends the whole
            // call with a fault instead of returning a partial list.
            foreach (string applicationName in base.GetServiceApplicationNames())
            {
                // Each name gets its own Execute call, so the proxy lookup and SSO ticket handling
                // repeat per application. Duplicate names resolve to the same first matching
                // proxy.
                ERPServiceApplicationInfo info = this.Execute<ERPServiceApplicationInfo>(applicationName,
                    (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                    {
                        return proxy.GetServiceApplicationInfo(context);
                    });

                result.Add(info);
            }

            return result;
        }

        public ERPConnectionScope BeginConnectionScope(
            string applicationName)
        {
            // Only the application name is needed; the scope is produced by the proxy from the
            // per-call context.
            return this.Execute<ERPConnectionScope>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    return proxy.BeginConnectionScope(context);
                });
        }

        public void EndConnectionScope(
            string applicationName,
            ERPConnectionScope connectionScope)
        {
            this.Execute<object>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    proxy.EndConnectionScope(context, connectionScope);

                    // Execute requires a reference type argument, so this void operation runs as
                    // Execute<object> and the lambda returns null, which is discarded.
                    return null;
                });
        }

        public ERPDataTable ExecuteXQL(
            string applicationName,
            ERPConnectionScope connectionScope,
            string query,
            ERPXtractQLParameterCollection parameters)
        {
            // ExecuteXQL, ExecuteXQLAndReturnDataTable and ExecuteXQLAndReturnResultSet pass the
            // same four inputs to the proxy and differ only in the result shape the proxy returns.
            return this.Execute<ERPDataTable>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    return proxy.ExecuteXQL(context, connectionScope, query, parameters);
                });
        }

        public DataTable ExecuteXQLAndReturnDataTable(
            string applicationName,
            ERPConnectionScope connectionScope,
            string query,
            ERPXtractQLParameterCollection parameters)
        {
            // Returns a System.Data.DataTable rather than the service's own ERPDataTable.
            return this.Execute<DataTable>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    return proxy.ExecuteXQLAndReturnDataTable(context, connectionScope, query, parameters);
                });
        }

        public ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(
            string applicationName,
            ERPConnectionScope connectionScope,
            string query,
            ERPXtractQLParameterCollection parameters)
        {
            return this.Execute<ERPXtractQLResultCollection>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    return proxy.ExecuteXQLAndReturnResultSet(context, connectionScope, query, parameters);
                });
        }

        public ERPFunction CreateFunction(
            string applicationName, 
            ERPConnectionScope connectionScope, 
            string name)
        {
            return this.Execute<ERPFunction>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    // Only the name and scope are sent; the returned ERPFunction comes entirely
                    // from the proxy.
                    return proxy.CreateFunction(context, connectionScope, name);
                });
        }

        public ERPFunction ExecuteFunction(string applicationName, ERPConnectionScope connectionScope, ERPFunction function)
        {
            return this.Execute<ERPFunction>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    // The function argument is handed to the proxy as received, and the
                    // ERPFunction the proxy returns becomes the response.
                    return proxy.ExecuteFunction(context, connectionScope, function);
                });
        }

        public ERPDataTable ExecuteTableQuery(
            string applicationName,
            ERPConnectionScope connectionScope,
            string tableName,
            ExecuteTableQuerySettings settings)
        {
            // The table query pair mirrors the XQL pair: the same table name and settings go to
            // the proxy, and only the returned table type differs.
            return this.Execute<ERPDataTable>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    return proxy.ExecuteTableQuery(context, connectionScope, tableName, settings);
                });
        }

        public DataTable ExecuteTableQueryAndReturnDataTable(
            string applicationName,
            ERPConnectionScope connectionScope,
            string tableName,
            ExecuteTableQuerySettings settings)
        {
            return this.Execute<DataTable>(applicationName,
                (ERPConnectServiceApplicationProxy proxy, ERPConnectServiceApplicationProxyContext context) =>
                {
                    return proxy.ExecuteTableQueryAndReturnDataTable(context, connectionScope, tableName, settings);
                });
        }
    }
}
