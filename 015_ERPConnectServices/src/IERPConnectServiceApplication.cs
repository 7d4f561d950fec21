/*
 * Declares the WCF service contract for one service application. It covers reading the
 * application's name, info and settings, changing a setting, a ping, and running queries, function
 * calls and table reads. The data operations all take an ERPConnectionScope that
 * BeginConnectionScope returns and EndConnectionScope takes back, so a caller opens a scope,
 * passes it to each call, then ends it. Each operation declares ERPConnectServiceFault as a typed
 * SOAP fault, so generated clients can catch that detail type instead of a plain FaultException.
 */
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;

namespace ERPConnectServices
{
    [ServiceContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public interface IERPConnectServiceApplication
    {
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        string GetServiceApplicationName();

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        string GetSettingSAPLanguage();

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        string GetSettingSSOType();

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        string CheckExtensionLisence(string extensionName);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPServiceApplicationInfo GetServiceApplicationInfo();

        /// <summary>
        /// GetSetting and UpdateSetting take a free-form string key, so which keys exist is decided
        /// by the implementation rather than by this contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        string GetSetting(string key);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        void UpdateSetting(string key, string value);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        void ExecuteSAPPing();

        /// <summary>
        /// The returned object is the first argument of every later query and function operation
        /// here, and the same object is handed back to EndConnectionScope.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPConnectionScope BeginConnectionScope();

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        void EndConnectionScope(ERPConnectionScope connectionScope);

        /// <summary>
        /// The three XQL operations take the same query and parameter collection and differ only in
        /// result shape: ERPDataTable, a System.Data DataTable, or an ERPXtractQLResultCollection.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPDataTable ExecuteXQL(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        DataTable ExecuteXQLAndReturnDataTable(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters);

        /// <summary>
        /// CreateFunction builds an ERPFunction from a name, and ExecuteFunction takes an
        /// ERPFunction and returns one, so a caller can create a function, fill it in, send it back
        /// and use the returned object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPFunction CreateFunction(ERPConnectionScope connectionScope, string name);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPFunction ExecuteFunction(ERPConnectionScope connectionScope, ERPFunction function);

        /// <summary>
        /// Table queries come in the same two result shapes as XQL, with query options carried in
        /// ExecuteTableQuerySettings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        ERPDataTable ExecuteTableQuery(ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings);

        [OperationContract]
        [FaultContract(typeof(ERPConnectServiceFault), Name = "ERPConnectServiceFault")]
        DataTable ExecuteTableQueryAndReturnDataTable(ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings);
    }
}
