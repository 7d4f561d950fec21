namespace ERPConnectServices
{
    /// <summary>
    /// One row of the Web Service Quotas tab: a web service file and the largest message it
    /// receives.
    /// </summary>
    public class WebServiceQuotaInfo
    {
        public string Name { get; set; }

        public string MaxReceivedMessageSize { get; set; }
    }
}
