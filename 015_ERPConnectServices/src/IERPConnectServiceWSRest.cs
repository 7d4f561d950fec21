/*
 * Declares a web-HTTP form of the named-application contract in which each operation wraps its
 * payload in ERPExecutionInfo<T> and declares no fault contract. It offers a subset of operations:
 * a GET Test call, scope begin and end, XQL without a parameter collection, function create and
 * execute, and table queries. The WebInvoke operations use HTTP POST by default, and no
 * ResponseFormat is set, so responses use the endpoint's default format.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ERPConnectServices
{
    [ServiceContract(Namespace = "http://www.wellano-software.com/ERPConnectServices")]
    public interface IERPConnectServiceWSRest
    {
        /// <summary>
        /// With WebGet and no UriTemplate, applicationName is read from the query string of a GET
        /// request.
        /// </summary>
        [OperationContract]
        [WebGet]
        ERPExecutionInfo<string> Test(string applicationName);

        /// <summary>
        /// No BodyStyle is set, so the request is bare: the JSON body is the applicationName string
        /// itself, not an object with a named member.
        /// </summary>
        [OperationContract]
        [WebInvoke(RequestFormat = WebMessageFormat.Json)]
        ERPExecutionInfo<ERPConnectionScope> BeginConnectionScope(string applicationName);


        /// <summary>
        /// WrappedRequest means the JSON body is an object whose members are named after the
        /// parameters, for example applicationName and connectionScope.
        /// </summary>
        [OperationContract]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.WrappedRequest,
        RequestFormat = WebMessageFormat.Json)]
        ERPExecutionInfo<string> EndConnectionScope(string applicationName, ERPConnectionScope connectionScope);

        [OperationContract]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.WrappedRequest,
        RequestFormat = WebMessageFormat.Json)]
        ERPExecutionInfo<ERPDataTable> ExecuteXQL(string applicationName, ERPConnectionScope connectionScope, string query);

        [OperationContract]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.WrappedRequest,
        RequestFormat = WebMessageFormat.Json)]
        ERPExecutionInfo<ERPFunction> CreateFunction(string applicationName, ERPConnectionScope connectionScope, string name);

        [OperationContract]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.WrappedRequest,
        RequestFormat = WebMessageFormat.Json)]
        ERPExecutionInfo<ERPFunction> ExecuteFunction(string applicationName, ERPConnectionScope connectionScope, ERPFunction function);

        [OperationContract]
        [WebInvoke(BodyStyle = WebMessageBodyStyle.WrappedRequest,
        RequestFormat = WebMessageFormat.Json)]
        ERPExecutionInfo<ERPDataTable> ExecuteTableQuery(string applicationName, ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings settings);
    }
}
