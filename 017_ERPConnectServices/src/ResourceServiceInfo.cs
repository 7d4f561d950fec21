namespace ERPConnectServices
{
    /// <summary>
    /// One row of the Resources tab: an ERPConnectServices resource file installed in Central
    /// Administration's App_GlobalResources.
    /// </summary>
    public class ResourceServiceInfo
    {
        public string FileName { get; set; }
    }
}
