namespace ERPConnectServices
{
    /// <summary>
    /// How the client authenticates at the service.
    /// </summary>
    public enum AuthenticationScheme
    {
        /// <summary>
        /// With the default network credentials of the calling process.
        /// </summary>
        Default,

        /// <summary>
        /// As the user whose name and password the authentication provider gives.
        /// </summary>
        RunAs
    }
}
