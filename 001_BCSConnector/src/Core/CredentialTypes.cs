namespace BCSConnector.Core
{
    /// <summary>
    /// Credential type for reading connection parameters
    /// </summary>
    internal enum CredentialTypes
    {
        /// <summary>
        /// Username and password
        /// </summary>
        UserNamePassword,
        /// <summary>
        /// SharePoint Secure Store
        /// </summary>
        SecureStore,
        /// <summary>
        /// No credentials
        /// </summary>
        None
    }
}
