/*
 * Declares a WCF service contract with the same data operations as IERPConnectServiceApplication,
 * each addressed to a service application chosen by name. Every operation except
 * GetServiceApplicationInfoList takes applicationName as its first argument. A caller can fetch
 * the info list, begin a scope for one application, pass that name and the returned
 * ERPConnectionScope to each query or function call, then end the scope with the same pair. The
 * settings and ping operations are not part of this contract.
 */
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ERPConnectServices
{
    [ServiceContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public interface IERPConnectServiceWS
    {
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPServiceApplicationInfoCollection GetServiceApplicationInfoList();

        /// <summary>
        /// The contract does not bind the returned scope to the application name, so passing the
        /// matching name with the scope on later calls is left to the caller.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPConnectionScope BeginConnectionScope(string applicationName);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        void EndConnectionScope(string applicationName, ERPConnectionScope connectionScope);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPDataTable ExecuteXQL(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters);

        /// <summary>
        /// Same query as ExecuteXQL, but the result is returned as a System.Data DataTable instead
        /// of the service's own ERPDataTable type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        DataTable ExecuteXQLAndReturnDataTable(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(string applicationName, ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPFunction CreateFunction(string applicationName, ERPConnectionScope connectionScope, string name);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPFunction ExecuteFunction(string applicationName, ERPConnectionScope connectionScope, ERPFunction function);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPDataTable ExecuteTableQuery(string applicationName, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        DataTable ExecuteTableQueryAndReturnDataTable(string applicationName, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings);
    }
}
