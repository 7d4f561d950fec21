namespace ERPConnectServices
{
    /// <summary>
    /// What one caller carries across calls of an <see cref="ERPConnectServiceApplicationProxy"/>:
    /// the SSO ticket sent with each call, replaced by the ticket the service application returns.
    /// </summary>
    public class ERPConnectServiceApplicationProxyContext
    {
        public string SSOTicket { get; set; }
    }
}
