// Stands in for the ECS Core runtime: the controller base class and connection client that the
// web services generated for ECS Core derive from and call. An operation runs inside Execute,
// which hands back its result, or the error that stopped it, as an ERPExecutionInfo. The client
// runs function modules and table reads in the SAP system of its service application through the
// SAP library.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Http;
using ERPConnect;
using ERPConnect.Utils;

namespace ERPConnectServices.Controllers
{
    public abstract class ECSControllerBase : ApiController
    {
        /// <summary>
        /// The name of the service application the last operation ran on (the server's default
        /// when the operation names none).
        /// </summary>
        public string ServiceApplication { get; private set; }

        protected ERPExecutionInfo<T> Execute<T>(string operationName, string serviceApplication, Func<ECSClient, T> operation)
        {
            ServiceApplication = string.IsNullOrEmpty(serviceApplication) ? ECSClient.DefaultServiceApplication : serviceApplication;
            try
            {
                using (var client = new ECSClient(ServiceApplication))
                    return new ERPExecutionInfo<T>(operation(client));
            }
            catch (Exception e)
            {
                return new ERPExecutionInfo<T>(new ERPErrorInfo(e.GetType().FullName, operationName + ": " + e.Message, e.StackTrace));
            }
        }
    }

    /// <summary>
    /// The connection an operation uses; it stays open across the operation's calls until the
    /// client is disposed, so a connection scope has nothing more to do.
    /// </summary>
    public sealed class ECSClient : IDisposable
    {
        public const string DefaultServiceApplication = "ECS";

        /// <summary>
        /// The R/3 connection string of each service application (the server's settings).
        /// </summary>
        public static readonly Dictionary<string, string> ConnectionStrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private R3Connection _connection;

        internal ECSClient(string serviceApplication)
        {
            ServiceApplication = serviceApplication;
        }

        public string ServiceApplication { get; private set; }

        public IDisposable BeginConnectionScope()
        {
            return new Scope();
        }

        /// <summary>
        /// The service application's SAP connection, opened at its first use.
        /// </summary>
        private R3Connection Connection
        {
            get
            {
                if (_connection == null)
                {
                    string connectionString;
                    if (!ConnectionStrings.TryGetValue(ServiceApplication, out connectionString))
                        throw new InvalidOperationException("The service application '" + ServiceApplication + "' has no SAP connection.");
                    var connection = new R3Connection(connectionString);
                    connection.Open();
                    _connection = connection;
                }
                return _connection;
            }
        }

        public ERPFunction CreateFunction(string name)
        {
            return new ERPFunction(Connection.CreateFunction(name));
        }

        /// <summary>
        /// The rows of an SAP table that the settings select (RFC_READ_TABLE or their custom function).
        /// </summary>
        public DataTable ExecuteTableQuery(string tableName, ExecuteTableQuerySettings settings)
        {
            var readTable = new ReadTable(Connection) { TableName = tableName, RowSkip = settings.RowSkip, RowCount = settings.RowCount, WhereClause = settings.WhereClause };
            if (!string.IsNullOrEmpty(settings.CustomFunction))
                readTable.SetCustomFunctionName(settings.CustomFunction);
            foreach (string field in settings.Fields)
                readTable.AddField(field);
            readTable.Run();
            readTable.Result.TableName = tableName;
            return readTable.Result;
        }

        public void Dispose()
        {
            if (_connection != null)
                _connection.Close();
            _connection = null;
        }

        private sealed class Scope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}

namespace ERPConnectServices
{
    /// <summary>
    /// Base of the request classes that carry several inputs of an operation in one body.
    /// </summary>
    public abstract class ERPRequest
    {
    }
}

namespace System.Data.DataSetExtensions
{
    /// <summary>
    /// The generated sources import this namespace; the runtime declares it so that they compile.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}
