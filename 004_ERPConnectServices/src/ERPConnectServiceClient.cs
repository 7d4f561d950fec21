using System;
using System.Data;

namespace ERPConnectServices
{
	/// <summary>
	/// Wraps the web service proxy and keeps at most one connection scope, which every query and
	/// function call passes through; it is not synchronized for concurrent use.
	/// </summary>
	public class ERPConnectServiceClient : IDisposable
	{
		#region Private Fields
		private ERPConnectServiceWSProxy _proxy;
		private ERPConnectionScope _connectionScope;
		private bool _disposed;
		#endregion

		#region Public Properties
		/// <summary>
		/// Provide access to the client SSO-Ticket
		/// </summary>
		public virtual string SSOTicket
		{
			get
			{
				return _proxy.SSOTicket;
			}
			protected internal set
			{
				_proxy.SSOTicket = value;
			}
		}

		/// <summary>
		/// Gets or sets log place to diag web service calls. Default is null.
		/// </summary>
		public virtual System.IO.TextWriter Log
		{
			get
			{
				return _proxy.Log;
			}
			set
			{
				_proxy.Log = value;
			}
		}
		#endregion

		#region Constructors
		#region Site
		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
		public ERPConnectServiceClient(string siteUrl)
			: this(siteUrl, null, (IAuthenticationProvider)null, new ERPConnectServiceClientSettings())
		{ }

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
		/// <param name="settings">Specifies the web service client settings.</param>
		public ERPConnectServiceClient(string siteUrl, ERPConnectServiceClientSettings settings)
			: this(siteUrl, null, (IAuthenticationProvider)null, settings)
		{ }

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
		/// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
		public ERPConnectServiceClient(string siteUrl, string applicationName)
			: this(siteUrl, applicationName, (IAuthenticationProvider)null, new ERPConnectServiceClientSettings())
		{ }

        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        /// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
        /// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
        /// <param name="settings">Specifies the web service client settings.</param>
        public ERPConnectServiceClient(string siteUrl, string applicationName, ERPConnectServiceClientSettings settings)
			: this(siteUrl, applicationName, (IAuthenticationProvider)null, settings)
		{ }

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
		/// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
		/// <param name="ssoTicket">Specifies the SSO ticket for the client connection</param>
		public ERPConnectServiceClient(string siteUrl, string applicationName, string ssoTicket)
			: this(siteUrl, applicationName, (IAuthenticationProvider)null, new ERPConnectServiceClientSettings())
		{
			// Runs after the chained constructor has built the proxy, because the ticket is stored
			// on the proxy and the setter would fail on a null proxy.
			SSOTicket = ssoTicket;
		}

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
		/// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
		/// <param name="settings">Specifies the web service client settings.</param>
		public ERPConnectServiceClient(string siteUrl, string applicationName, string ssoTicket, ERPConnectServiceClientSettings settings)
			: this(siteUrl, applicationName, (IAuthenticationProvider)null, settings)
		{
			SSOTicket = ssoTicket;
		}

		/// <summary>
		/// Initializes new instance of the class.
		/// </summary>
		/// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
		/// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
		/// <param name="authenticationProvider">Implementation of <see cref="IAuthenticationProvider"/> interface which provides authentication for the client.</param>
		public ERPConnectServiceClient(string siteUrl, string applicationName, IAuthenticationProvider authenticationProvider)
			: this(siteUrl, applicationName, authenticationProvider, new ERPConnectServiceClientSettings())
		{ }

        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        /// <param name="siteUrl">Specifies the URL for the site or SharePoint site collection including protocol, hostname and address properties.</param>
        /// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
        /// <param name="authenticationProvider">Implementation of <see cref="IAuthenticationProvider"/> interface which provides authentication for the client.</param>
        /// <param name="settings">Specifies the web service client settings.</param>
		public ERPConnectServiceClient(string siteUrl, string applicationName, IAuthenticationProvider authenticationProvider, ERPConnectServiceClientSettings settings)
		{
			#region siteUrl validation
			// Check the site URL for possible null or empty values
			if (String.IsNullOrEmpty(siteUrl)) throw new ArgumentNullException("siteUrl");

			// Check if the site URL is not correct
			Uri locationUri;
			// Only absolute URLs are accepted, because the proxy appends the service path to this
			// base and reads its host.
			if (!Uri.TryCreate(siteUrl, UriKind.Absolute, out locationUri)) throw new ArgumentException(Messages.SiteUrlNotValid, "siteUrl");
			#endregion

			// A null settings object is replaced with defaults, so callers may pass null for
			// five-minute timeouts.
			settings = settings ?? new ERPConnectServiceClientSettings();

			if (authenticationProvider == null)
			{
				_proxy = new ERPConnectServiceWSProxy(locationUri.ToString().TrimEnd("/".ToCharArray()), applicationName, settings);
			}
			else
			{
				_proxy = new ERPConnectServiceWSProxy(locationUri.ToString().TrimEnd("/".ToCharArray()), applicationName, settings, authenticationProvider);
			}
		}
		#endregion
		#endregion

		#region Public methods
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Protected virtual methods
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="ERPConnectServiceClient"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Non-short-circuit '&' is harmless here because both operands are plain booleans; the
			// flag makes repeated Dispose calls a no-op.
			if (!_disposed & disposing)
			{
				if ((_proxy != null) && (_proxy != null))
				{
					((IDisposable)_proxy).Dispose();
				}

				_disposed = true;
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Gets the list of <see cref="ERPServiceApplicationInfoCollection"/> which are available at the server side.
		/// </summary>
		/// <returns>Collection of <see cref="ERPServiceApplicationInfoCollection"/> objects which are available at the server side.</returns>
		public ERPServiceApplicationInfoCollection GetServiceApplicationInfoList()
		{
			return _proxy.GetServiceApplicationInfoList();
		}
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes new ERP connection scope for the client.
        /// </summary>
        /// <returns>Disposable action which is responsible for ending the connection scope.</returns>
        public virtual IDisposable BeginConnectionScope()
        {
            // Only one scope can be active; a second begin or set must follow an end or a dispose
            // of the returned action.
            if (_connectionScope != null)
            {
                throw new ERPConnectServiceException(Messages.ConnectionScopeIsAlreadyDefined);

            }
            // The scope is created on the server before it is stored, so a failed call leaves the
            // client without a scope.
            _connectionScope = _proxy.BeginConnectionScope();
            return new DisposableAction(() =>
            {
                // The closure reads the field when it runs, so it ends whatever scope is current
                // at dispose time, which may not be the one this call opened.
                _proxy.EndConnectionScope(_connectionScope);
                _connectionScope = null;
            });
        }
        
        /// <summary>
        /// Sets the connection scope for the client
        /// </summary>
        /// <param name="erpConnectionScope">Specifies the connection scope</param>
        /// <returns>Disposable action which is responsible for ending the connection scope.</returns>
        public virtual IDisposable SetConnectionScope(ERPConnectionScope erpConnectionScope)
        {
            if (_connectionScope != null)
            {
                throw new ERPConnectServiceException(Messages.ConnectionScopeIsAlreadyDefined);

            }
            // An externally created scope is adopted, and disposing the returned action ends it on
            // the server too.
            _connectionScope = erpConnectionScope;
            return new DisposableAction(() =>
            {
                _proxy.EndConnectionScope(_connectionScope);
                _connectionScope = null;
            });
        }

        /// <summary>
        /// Ends the current connection scope for the client.
        /// </summary>
        public virtual void EndConnectionScope()
        {
            if (_connectionScope == null)
            {
                throw new ERPConnectServiceException(Messages.ConnectionScopeNotAvailable);

            }

            // The field is cleared only after the server call succeeds, so a failed end leaves the
            // scope set and a later begin still throws.
            _proxy.EndConnectionScope(_connectionScope);
            _connectionScope = null;
        }

        /// <summary>
        /// Executes the specified ERPXtractQL query.
        /// </summary>
        /// <param name="query">Specifies the ERPXtractQL query for execution.</param>
        /// <returns>A table containing the result set of ERPXtractQL query.</returns>
        public virtual DataTable ExecuteXQL(string query)
        {
            return ExecuteXQL(query, null);
        }

		/// <summary>
		/// Executes the specified ERPXtractQL query.
		/// </summary>
		/// <param name="query">Specifies the ERPXtractQL query for execution.</param>
		/// <param name="parameters">Specifies the collection of ERPXtractQL query parameters.</param>
		/// <returns>A table containing the result set of ERPXtractQL query.</returns>
		public virtual DataTable ExecuteXQL(string query, ERPXtractQLParameterCollection parameters)
		{
			// Passes the current scope, which is null when no scope is active; how the server
			// handles null is decided on the server side.
			return _proxy.ExecuteXQL(_connectionScope, query, parameters);
		}

		/// <summary>
		/// Executes the specified ERPXtractQL query.
		/// </summary>
		/// <param name="query">Specifies the ERPXtractQL query for execution.</param>
		/// <returns>A collection containing the multiple result set of ERPXtractQL query.</returns>
		public virtual ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(string query)
		{
			return _proxy.ExecuteXQLAndReturnResultSet(_connectionScope, query, null);
		}

		/// <summary>
		/// Executes the specified ERPXtractQL query.
		/// </summary>
		/// <param name="query">Specifies the ERPXtractQL query for execution.</param>
		/// <param name="parameters">Specifies the collection of ERPXtractQL query parameters.</param>
		/// <returns>A collection containing the multiple result set of ERPXtractQL query.</returns>
		public virtual ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(string query, ERPXtractQLParameterCollection parameters)
		{
			return _proxy.ExecuteXQLAndReturnResultSet(_connectionScope, query, parameters);
		}

		/// <summary>
		/// Creates new ERPFunction
		/// </summary>
		/// <param name="name">Specifies the name of ERPFunction</param>
		public virtual ERPFunction CreateFunction(string name)
        {
            var function = _proxy.CreateFunction(_connectionScope, name);
			// The returned function is bound to this client so that it can run itself later
			// through ExecuteFunction.
			function.Client = this;
			return function;
        }

		/// <summary>
		/// Executes the specified ERPFunction.
		/// </summary>
		/// <param name="function">Specifies the ERPFunction for execution.</param>
		/// <returns>Updated ERPFunction with import parameter values and result.</returns>
		protected internal ERPFunction ExecuteFunction(ERPFunction function)
		{
			var result = _proxy.ExecuteFunction(_connectionScope, function);
			// The result comes back deserialized from the service, so the client link is set again
			// on the new instance.
			result.Client = this;
			return result;
		}

        /// <summary>
        /// Executes the specified table query.
        /// </summary>
        /// <param name="tableName">Specifies the name of the table for query execution.</param>
        /// <returns>A table containing the result set of table query.</returns>
        public virtual DataTable ExecuteTableQuery(string tableName)
        {
            return ExecuteTableQuery(tableName, null);
        }

        /// <summary>
        /// Executes the specified table query.
        /// </summary>
        /// <param name="tableName">Specifies the name of the table for query execution.</param>
        /// <param name="setting">Specifies the table query settings.</param>
        /// <returns>A table containing the result set of table query.</returns>
        public virtual DataTable ExecuteTableQuery(string tableName, ExecuteTableQuerySettings settings)
        {
            return _proxy.ExecuteTableQuery(_connectionScope, tableName, settings);
        }
        #endregion
    }
}
