namespace ERPConnectServices
{
    using System;

    /// <summary>
    /// One row of the Logging tab: a farm server and whether the event log source of the logging
    /// area is registered on it (ServerRegistryStatus "Ok").
    /// </summary>
    public class LoggingServiceInfo
    {
        public Guid ServerID { get; set; }

        public string ServerName { get; set; }

        public string ServerStatus { get; set; }

        public string ServerRegistryStatus { get; set; }
    }
}
