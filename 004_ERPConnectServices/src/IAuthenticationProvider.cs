namespace ERPConnectServices
{
    /// <summary>
    /// Provides the credentials and the cookie with which the client calls the service at a host.
    /// </summary>
    public interface IAuthenticationProvider
    {
        /// <summary>
        /// Whether the client runs as the user this provider names, or with its own credentials.
        /// </summary>
        AuthenticationScheme GetAuthenticationScheme(string host, string serviceUrl);

        /// <summary>
        /// The value of the Cookie header sent with every call, or null for none.
        /// </summary>
        string GetCookie(string host, string serviceUrl);

        /// <summary>
        /// The login name, either "user" or "DOMAIN\user"; read for <see cref="AuthenticationScheme.RunAs"/>.
        /// </summary>
        string GetUserID(string host, string serviceUrl);

        string GetPassword(string host, string serviceUrl);
    }
}
