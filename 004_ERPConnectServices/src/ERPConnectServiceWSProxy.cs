using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.Net;
using System.IO;
using System.Data;
using System.ServiceModel.Configuration;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents proxy of ERPConnectServiceWS webservice.
    /// </summary>
    public class ERPConnectServiceWSProxy : System.ServiceModel.ClientBase<IERPConnectServiceWS>
    {
        #region Private Fields
        /// <summary>
        /// Specifies the relative path to the web service.
        /// </summary>
        private const string WebServiceRelativeUrl = "/_vti_bin/ERPConnectService.svc";

        private System.IO.TextWriter _log;

        private string _address;
        private string _applicationName;
        private IAuthenticationProvider _authenticationProvider;
        #endregion

        #region Internal Properties
        internal System.IO.TextWriter Log
        {
            get
            {
                return _log;
            }
            set
            {
                _log = value;
                // Any earlier tracer is removed before a new one is added, so switching writers
                // never traces twice; setting null turns tracing off.
                this.Endpoint.Behaviors.RemoveAll<MessageContentTracerBehavior>();
                if (_log != null) this.Endpoint.Behaviors.Add(new MessageContentTracerBehavior(_log));
            }
        }

		/// <summary>
		/// Holds the single sign-on ticket; Execute sends it with each call and replaces it with
		/// any newer ticket the server returns.
		/// </summary>
		internal string SSOTicket { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Create the binding with the specific settings.
        /// </summary>
        /// <param name="address">The endpoint address.</param>
        /// <param name="settings">The client proxy settings.</param>
        /// <returns>Binding object.</returns>
        private static System.ServiceModel.Channels.Binding CreateBinding(string address, ERPConnectServiceClientSettings settings)
        {
            if (string.IsNullOrEmpty(address)) throw new ArgumentNullException("address");
            if (settings == null) throw new ArgumentNullException("settings");

            BasicHttpBinding httpBinding = new BasicHttpBinding
            {
                MaxBufferSize = settings.MaxBufferSize,
                MaxBufferPoolSize = settings.MaxBufferPoolSize,
                MaxReceivedMessageSize = settings.MaxReceivedMessageSize,
                ReaderQuotas = settings.ReaderQuotas,
                CloseTimeout = settings.CloseTimeout,
                SendTimeout = settings.SendTimeout,
                ReceiveTimeout = settings.ReceiveTimeout,
                Security =
                {
                    Transport = {ClientCredentialType = HttpClientCredentialType.Ntlm },
                    Mode = address.StartsWith("https", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly
                }
            };

            return httpBinding;
        }

        /// <summary>
        /// Initializes a new instance of the {ERPConnectServiceWSProxy} class.
        /// </summary>
        /// <param name="address">Specifies the location of the site or SharePoint site collection.</param>
        /// <param name="applicationName">Specifies the ERPConnectServices web server application name.</param>
        /// <param name="settings">Specifies the client proxy settings.</param>
		public ERPConnectServiceWSProxy(string address, string applicationName, ERPConnectServiceClientSettings settings)
            : base(CreateBinding(address, settings), new EndpointAddress(address + WebServiceRelativeUrl))
        {
            // Unreachable when address is empty, because CreateBinding in the base call has
            // already thrown, but it keeps the rule explicit.
            if (String.IsNullOrEmpty(address))
                throw new ArgumentNullException("address");

            _address = address;
            _applicationName = applicationName;

            // Default network credential
            ClientCredentials.Windows.ClientCredential = System.Net.CredentialCache.DefaultNetworkCredentials;
            // Mono's HTTP channel takes the Ntlm credential from the user name credential only.
            ClientCredentials.UserName.UserName = Environment.UserName;
            
            //Delegation is fine
            ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;
            
            // Every operation's default serializer is replaced by the namespace-optimized one, so
            // messages use the same format as the metadata cache.
            foreach (var operation in this.Endpoint.Contract.Operations)
            {
                var dataContractBehavior = operation.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();
                if (dataContractBehavior != null)
                {
                    operation.Behaviors.Remove(dataContractBehavior);
                }

                operation.Behaviors.Add(new NamespaceOptimizedDataContractSerializerOperationBehavior(operation));
            }
        }

        /// <summary>
        /// Initializes a new instance of the {ERPConnectServiceWSProxy} class.
        /// </summary>
        /// <param name="address">Specifies the location of the site or SharePoint site collection.</param>
        /// <param name="settings">Specifies the client proxy settings.</param>
        /// <param name="authenticationProvider">Implementation of <see cref="IAuthenticationProvider"/> interface which provides authentication for the client.</param>
		public ERPConnectServiceWSProxy(string address, string applicationName, ERPConnectServiceClientSettings settings, IAuthenticationProvider authenticationProvider)
			: this(address, applicationName, settings)
        {
            if (authenticationProvider == null)
                throw new ArgumentNullException("authenticationProvider");

            _authenticationProvider = authenticationProvider;

            // Host and service URL are derived the same way as in Execute, so the provider sees
            // identical arguments for both credential and cookie requests.
            Uri uri = new Uri(address);
            string hostname = uri.Host;
            string serviceUrlString = address + WebServiceRelativeUrl;
            if (_authenticationProvider.GetAuthenticationScheme(hostname, serviceUrlString) == AuthenticationScheme.RunAs)
            {
                var loginName = _authenticationProvider.GetUserID(hostname, serviceUrlString);
                var password = _authenticationProvider.GetPassword(hostname, serviceUrlString);
                ClientCredentials.UserName.UserName = loginName;
                ClientCredentials.UserName.Password = password;

                // For domain credentials, split provided userName into Domain and UserName
                string[] userNameParts = loginName.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;

                //local credentials
                if (userNameParts.Length == 1)
                {
                    ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(loginName, password, String.Empty);
                }
                //domain credentials
                else
                {
                    ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(userNameParts[1], password, userNameParts[0]);
                }
            }
        }
        #endregion

        #region Other members
        /// <summary>
        /// Executes the specified delegate on the ERPConnectService.
        /// </summary>
        /// <typeparam name="T">Type of the result value.</typeparam>
        /// <param name="operation">The actual delegate representing the action to perform
        /// on the client.</param>
        /// <returns>Result of procedural contract call (<paramref name="operation"/> delegate call).</returns>
        private T Execute<T>(Func<IERPConnectServiceWS, T> operation) where T : class
        {
            // Declared outside try so the catch blocks can tell whether cookie authentication was
            // in use.
            string authenticationCookie = null;

            try
            {
                var serviceApplication = this.Channel;
                var contextChannel = serviceApplication as System.ServiceModel.IContextChannel;

                if (_authenticationProvider != null)
                {
                    // get cookie
                    var uri = new Uri(_address);
                    var hostname = uri.Host;
                    var serviceUrlString = _address + WebServiceRelativeUrl;

                    authenticationCookie = _authenticationProvider.GetCookie(hostname, serviceUrlString);
                }

                // The headers and properties below attach only to the call made inside this scope.
                using (new System.ServiceModel.OperationContextScope(contextChannel))
                {
                    // add authentication cookie to the HTTP cookie header
                    if (authenticationCookie != null)
                    {
                        var httpRequestProperty = new System.ServiceModel.Channels.HttpRequestMessageProperty();
                        // The provider's value goes into the Cookie header unchanged, so it must
                        // already be in name=value form.
                        httpRequestProperty.Headers[System.Net.HttpRequestHeader.Cookie] = authenticationCookie;
                        System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[System.ServiceModel.Channels.HttpRequestMessageProperty.Name] = httpRequestProperty;
                    }

					// add ECS SSO ticket to SOAP header
					if (!string.IsNullOrEmpty(SSOTicket))
					{
						// The header name and namespace must match the ones the tracer strips and
						// the reply is read from.
						var msgHeader = new System.ServiceModel.MessageHeader<string>(SSOTicket).GetUntypedHeader("ECSSSOTicket", "http://www.wellano-software.com/ERPConnectServices");
						System.ServiceModel.OperationContext.Current.OutgoingMessageHeaders.Add(msgHeader);
					}

					// Run the query in the current context
					var result = operation(serviceApplication);

					// retrieve SSO ticket from SOAP header
					try
					{
						// Reading the reply header is best effort: if the header is missing, the
						// exception is swallowed and the old ticket is kept.
						var ssoTicket = System.ServiceModel.OperationContext.Current.IncomingMessageHeaders.GetHeader<string>("ECSSSOTicket", "http://www.wellano-software.com/ERPConnectServices");
						if (!string.IsNullOrEmpty(ssoTicket))
							SSOTicket = ssoTicket;
					}
					catch { }

					return result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The HTTP error body is turned into the exception message; without a Response
                // the original exception is rethrown.
                if (ex.Response == null) throw;
                throw new System.InvalidOperationException(new System.IO.StreamReader(ex.Response.GetResponseStream()).ReadToEnd());
            }
            catch (System.ServiceModel.Security.MessageSecurityException ex)
            {
                // Check if it's related to wrong authentication cookie.
                var webException = ex.InnerException as System.Net.WebException;
                // Only protocol errors while a cookie was sent are reported as a service
                // exception; any other security failure is rethrown unchanged.
                if (webException != null && webException.Status == System.Net.WebExceptionStatus.ProtocolError && authenticationCookie != null)
                {
                    throw new ERPConnectServiceException(webException.Message, webException);
                }

                throw;
            }
			catch (System.ServiceModel.FaultException<ERPConnectServiceFault> faultEx)
			{
				// Server-side faults are unwrapped into the library's own exception using their
				// detail object.
				throw new ERPConnectServiceException(faultEx.Detail);
			}
			catch (System.Exception)
            {
                throw;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Gets the list of <see cref="ERPServiceApplicationInfoCollection"/> which are available at the server side.
        /// </summary>
        /// <returns>Collection of <see cref="ERPServiceApplicationInfoCollection"/> objects which are available at the server side.</returns>
        internal ERPServiceApplicationInfoCollection GetServiceApplicationInfoList()
        {
            return Execute(serviceApplication => serviceApplication.GetServiceApplicationInfoList());
        }

        /// <summary>
        /// Initializes ERP connection scope for the client.
        /// </summary>
        /// <returns>The connection scope created by the service.</returns>
        internal ERPConnectionScope BeginConnectionScope()
        {
            return Execute(serviceApplication => serviceApplication.BeginConnectionScope(_applicationName));
        }

        /// <summary>
        /// Ends the current connection scope for the client.
        /// </summary>
        internal void EndConnectionScope(ERPConnectionScope connectionScope)
        {
            // Execute is limited to reference types, so this void call returns null as object.
            Execute<object>(serviceApplication =>
            {
                serviceApplication.EndConnectionScope(_applicationName, connectionScope);
                return null;
            });
        }

        /// <summary>
        /// Executes the specified ERPXtractQL query.
        /// </summary>
        /// <param name="query">Specifies the ERPXtractQL query for execution.</param>
        /// <returns>A table containing the result set of ERPXtractQL query.</returns>
        internal DataTable ExecuteXQL(ERPConnectionScope connectionScope, string query)
        {
            return ExecuteXQL(connectionScope, query, null);
        }
		
		/// <summary>
		/// Executes the specified ERPXtractQL query.
		/// </summary>
		/// <param name="query">Specifies the ERPXtractQL query for execution.</param>
		/// <param name="parameters">Specifies the collection of ERPXtractQL query parameters.</param>
		/// <returns>A table containing the result set of ERPXtractQL query.</returns>
		internal DataTable ExecuteXQL(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute(serviceApplication => serviceApplication.ExecuteXQLAndReturnDataTable(_applicationName, connectionScope, query, parameters));
        }

		/// <summary>
		/// Executes the specified ERPXtractQL query.
		/// </summary>
		/// <param name="query">Specifies the ERPXtractQL query for execution.</param>
		/// <param name="parameters">Specifies the collection of ERPXtractQL query parameters.</param>
		/// <returns>A table containing the result set of ERPXtractQL query.</returns>
		internal ERPXtractQLResultCollection ExecuteXQLAndReturnResultSet(ERPConnectionScope connectionScope, string query, ERPXtractQLParameterCollection parameters)
        {
            return Execute(serviceApplication => serviceApplication.ExecuteXQLAndReturnResultSet(_applicationName, connectionScope, query, parameters));
        }

        /// <summary>
        /// Initializes a new instance of ERPFunction
        /// </summary>
        /// <param name="name">Specifies the name of ERPFunction</param>
        internal ERPFunction CreateFunction(ERPConnectionScope connectionScope, string name)
        {
            return Execute(serviceApplication => serviceApplication.CreateFunction(_applicationName, connectionScope, name));
        }

		/// <summary>
		/// Executes the specified ERPFunction.
		/// </summary>
		/// <param name="function">Specifies the ERPFunction for execution.</param>
		/// <returns>Updated ERPFunction with import parameter values and result.</returns>
		internal ERPFunction ExecuteFunction(ERPConnectionScope connectionScope, ERPFunction function)
        {
			return Execute( serviceApplication => serviceApplication.ExecuteFunction(_applicationName, connectionScope, function) );
        }

        /// <summary>
        /// Executes the specified table query.
        /// </summary>
        /// <param name="tableName">Specifies the name of the table for query execution.</param>
        /// <returns>Result set of table query for execution.</returns>
        internal DataTable ExecuteTableQuery(ERPConnectionScope connectionScope, string tableName)
        {
            return Execute(serviceApplication => serviceApplication.ExecuteTableQueryAndReturnDataTable(_applicationName, connectionScope, tableName, null));
        }

        /// <summary>
        /// Executes the specified table query.
        /// </summary>
        /// <param name="tableName">Specifies the name of the table for query execution.</param>
        /// <param name="setting">Specifies the table query settings.</param>
        /// <returns>Result set of table query for execution.</returns>
        internal DataTable ExecuteTableQuery(ERPConnectionScope connectionScope, string tableName, ExecuteTableQuerySettings  settings)
        {
            return Execute(serviceApplication => serviceApplication.ExecuteTableQueryAndReturnDataTable(_applicationName, connectionScope, tableName, settings));
        }
        #endregion
    }
}
