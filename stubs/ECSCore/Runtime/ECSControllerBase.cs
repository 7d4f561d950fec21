// Stands in for the ECS Core runtime: the controller base class and connection client that the
// web services generated for ECS Core derive from and call. An operation runs inside Execute,
// which hands back its result, or the error that stopped it, as an ERPExecutionInfo.
using System;
using System.Web.Http;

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
    /// The connection an operation uses; a connection scope keeps it open across several calls.
    /// </summary>
    public sealed class ECSClient : IDisposable
    {
        public const string DefaultServiceApplication = "ECS";

        internal ECSClient(string serviceApplication)
        {
            ServiceApplication = serviceApplication;
        }

        public string ServiceApplication { get; private set; }

        public int OpenScopes { get; private set; }

        public IDisposable BeginConnectionScope()
        {
            OpenScopes++;
            return new Scope(this);
        }

        public void Dispose()
        {
        }

        private sealed class Scope : IDisposable
        {
            private ECSClient _client;

            public Scope(ECSClient client)
            {
                _client = client;
            }

            public void Dispose()
            {
                if (_client != null)
                    _client.OpenScopes--;
                _client = null;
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
