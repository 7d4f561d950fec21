using System;
using System.Data;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices
{
    /// <summary>
    /// The client for code that runs inside the farm: it calls a service application through its
    /// <see cref="ERPConnectServiceApplicationProxy"/>, found by application name or as the default
    /// proxy of a service context, and keeps at most one connection scope, which every query and
    /// function call passes through. It is not synchronized for concurrent use.
    /// </summary>
    public class ERPConnectServiceClient : IDisposable
    {
        private readonly ERPConnectServiceApplicationProxy _proxy;
        private readonly ERPConnectServiceApplicationProxyContext _context = new ERPConnectServiceApplicationProxyContext();
        private ERPConnectionScope _connectionScope;

        /// <summary>
        /// Uses the default service application of the current request's site.
        /// </summary>
        public ERPConnectServiceClient()
            : this(SPServiceContext.Current)
        {
        }

        /// <param name="applicationName">The name of the service application proxy, e.g. Application-UseSSO1.</param>
        public ERPConnectServiceClient(string applicationName)
            : this(FindProxy(applicationName))
        {
        }

        public ERPConnectServiceClient(string applicationName, string ssoTicket)
            : this(applicationName)
        {
            SSOTicket = ssoTicket;
        }

        /// <summary>
        /// Uses the default service application of the given context.
        /// </summary>
        public ERPConnectServiceClient(SPServiceContext serviceContext)
            : this(GetDefaultProxy(serviceContext))
        {
        }

        public ERPConnectServiceClient(ERPConnectServiceApplicationProxy proxy)
        {
            if (proxy == null)
                throw new ERPConnectServiceException(Messages.ERPConnectServiceApplication_ServiceApplicationProxyNotFound);

            _proxy = proxy;
        }

        /// <summary>
        /// The SSO ticket sent with each call; a ticket the service returns replaces it.
        /// </summary>
        public string SSOTicket
        {
            get { return _context.SSOTicket; }
            set { _context.SSOTicket = value; }
        }

        private static ERPConnectServiceApplicationProxy FindProxy(string applicationName)
        {
            if (string.IsNullOrEmpty(applicationName))
                throw new ArgumentNullException("applicationName");

            return SPFarm.Local.ServiceProxies.OfType<ERPConnectServiceProxy>()
                .SelectMany(serviceProxy => serviceProxy.ApplicationProxies.OfType<ERPConnectServiceApplicationProxy>())
                .FirstOrDefault(proxy => proxy.Name == applicationName);
        }

        private static ERPConnectServiceApplicationProxy GetDefaultProxy(SPServiceContext serviceContext)
        {
            if (serviceContext == null)
                throw new ArgumentNullException("serviceContext");

            return serviceContext.GetDefaultProxy(typeof(ERPConnectServiceApplicationProxy)) as ERPConnectServiceApplicationProxy;
        }

        /// <summary>
        /// The client holds no connection of its own; an open connection scope stays open on the
        /// server, so that another client can take it over with <see cref="SetConnectionScope"/>.
        /// </summary>
        public void Dispose()
        {
        }

        public virtual string GetServiceApplicationName()
        {
            return _proxy.GetServiceApplicationName(_context);
        }

        public virtual string GetSettingSAPLanguage()
        {
            return _proxy.GetSettingSAPLanguage(_context);
        }

        public virtual string GetSettingSSOType()
        {
            return _proxy.GetSettingSSOType(_context);
        }

        /// <summary>
        /// Throws when the farm's licence does not cover the extension.
        /// </summary>
        public virtual string CheckExtensionLisence(string extensionName)
        {
            return _proxy.CheckExtensionLisence(_context, extensionName);
        }

        public virtual string GetSetting(string key)
        {
            return _proxy.GetSetting(_context, key);
        }

        public virtual void ExecuteSAPPing()
        {
            _proxy.ExecuteSAPPing(_context);
        }

        /// <summary>
        /// Opens a connection scope for the following calls.
        /// </summary>
        /// <returns>Disposable action which ends the connection scope.</returns>
        public virtual IDisposable BeginConnectionScope()
        {
            BeginConnectionScope(true);
            return new DisposableAction(EndConnectionScope);
        }

        /// <summary>
        /// Opens a connection scope on the server and returns it, so that it can be stored and taken
        /// over later with <see cref="SetConnectionScope"/>.
        /// </summary>
        /// <param name="setAsCurrent">Whether this client's following calls run in the new scope.</param>
        public virtual ERPConnectionScope BeginConnectionScope(bool setAsCurrent)
        {
            if (setAsCurrent && _connectionScope != null)
                throw new ERPConnectServiceException(Messages.ConnectionScopeIsAlreadyDefined);

            var scope = _proxy.BeginConnectionScope(_context);
            if (setAsCurrent)
                _connectionScope = scope;
            return scope;
        }

        /// <summary>
        /// Makes this client's following calls run in a scope opened before.
        /// </summary>
        /// <returns>Disposable action which ends the connection scope.</returns>
        public virtual IDisposable SetConnectionScope(ERPConnectionScope connectionScope)
        {
            if (_connectionScope != null)
                throw new ERPConnectServiceException(Messages.ConnectionScopeIsAlreadyDefined);

            _connectionScope = connectionScope;
            return new DisposableAction(EndConnectionScope);
        }

        /// <summary>
        /// Ends the current connection scope on the server.
        /// </summary>
        public virtual void EndConnectionScope()
        {
            if (_connectionScope == null)
                throw new ERPConnectServiceException(Messages.ConnectionScopeNotAvailable);

            _proxy.EndConnectionScope(_context, _connectionScope);
            _connectionScope = null;
        }

        public virtual DataTable ExecuteXQLAndReturnDataTable(string query)
        {
            return ExecuteXQLAndReturnDataTable(query, null);
        }

        public virtual DataTable ExecuteXQLAndReturnDataTable(string query, ERPXtractQLParameterCollection parameters)
        {
            return _proxy.ExecuteXQLAndReturnDataTable(_context, _connectionScope, query, parameters);
        }

        public virtual ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(string query)
        {
            return _proxy.ExecuteXQLAndReturnResultSet(_context, _connectionScope, query, null);
        }

        /// <summary>
        /// Creates a function bound to this client, so that <see cref="ERPFunction.Execute"/> runs it here.
        /// </summary>
        public virtual ERPFunction CreateFunction(string name)
        {
            var function = _proxy.CreateFunction(_context, _connectionScope, name);
            function.Client = this;
            return function;
        }

        protected internal ERPFunction ExecuteFunction(ERPFunction function)
        {
            var result = _proxy.ExecuteFunction(_context, _connectionScope, function);
            result.Client = this;
            return result;
        }

        public virtual DataTable ExecuteTableQuery(string tableName, ExecuteTableQuerySettings settings)
        {
            return _proxy.ExecuteTableQueryAndReturnDataTable(_context, _connectionScope, tableName, settings);
        }
    }
}
