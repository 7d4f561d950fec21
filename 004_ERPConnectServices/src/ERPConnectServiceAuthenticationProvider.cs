using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents an implementation of <see cref="IAuthenticationProvider"/> providing authentication based on specified credentials (username and password).
    /// </summary>
    public sealed class ERPConnectServiceAuthenticationProvider : IAuthenticationProvider
    {
        string _domain;
        string _username;
        string _password;
        string _cookieName;

        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        /// <param name="username">Specifies the username for the authentication.</param>
        /// <param name="password">Specifies the user's password for the authentication.</param>
        /// <param name="cookieName">Specifies the name of the authentication cookie to be used.</param>
        public ERPConnectServiceAuthenticationProvider(string domain, string username, string password, string cookieName)
        {
            // Domain is not validated here, so it may be null or empty; GetUserID then returns the
            // bare username.
            if (string.IsNullOrEmpty(username)) throw new ArgumentNullException("username");
            if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");
            if (string.IsNullOrEmpty(cookieName)) throw new ArgumentNullException("cookieName");

            _domain = domain;
            _username = username;
            _password = password;
            _cookieName = cookieName;
        }

        /// <summary>
        /// Returns the authentication scheme to use when connecting to the Web or SharePoint application if NTLM or Kerberos authentication is rejected by the server.
        /// </summary>
        /// <param name="host">Specifies the host name.</param>
        /// <param name="serviceUrl">Specifies the URL of the ERPConnectServices web service.</param>
        /// <returns>Authentication scheme to use when making specified request.</returns>
        public AuthenticationScheme GetAuthenticationScheme(string host, string serviceUrl)
        {
            // Always RunAs, so the proxy always replaces the default network credentials with the
            // username and password from this provider.
            return AuthenticationScheme.RunAs;
        }

        /// <summary>
        /// Returns the authentication cookie: the member value of the cookie to authenticate the request or null if no cookie should to be used.
        /// </summary>
        /// <param name="host">Specifies the host name.</param>
        /// <param name="serviceUrl">Specifies the URL of the ERPConnectServices web service.</param>
        /// <returns>Value of the cookie to be used for the request authentication or null if no cookie-based authentication is provided by the provider.</returns>
        public string GetCookie(string host, string serviceUrl)
        {
            // Returns the configured cookie name as the whole Cookie header value, and it is never
            // null, so the proxy attaches it to every request.
            return _cookieName;
        }

        /// <summary>
        /// Returns the login name to use when connecting to the web server if NTLM or Kerberos authentication is rejected by the server.
        /// </summary>
        /// <param name="host">Specifies the host name.</param>
        /// <param name="serviceUrl">Specifies the URL of the ERPConnectServices web service.</param>
        /// <returns>User id to use when making specified request.</returns>
        public string GetUserID(string host, string serviceUrl)
        {
            // The result is split on the backslash by the proxy, so "CORP" and "jdoe" become
            // "CORP\jdoe" and later domain "CORP" with user "jdoe".
            if (string.IsNullOrEmpty(_domain))
            {
                return _username;
            }
            else
            {
                return _domain + "\\" + _username;
            }
        }

        /// <summary>
        /// Returns the password corresponding to the login name to use when connecting to the web server if NTLM or Kerberos authentication is rejected by the server.
        /// </summary>
        /// <param name="host">Specifies the host name.</param>
        /// <param name="serviceUrl">Specifies the URL of the ERPConnectServices web service.</param>
        /// <returns>Password to use when making specified request.</returns>
        public string GetPassword(string host, string serviceUrl)
        {
            return _password;
        }
    }
}
