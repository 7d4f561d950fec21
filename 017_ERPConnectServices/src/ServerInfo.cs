namespace ERPConnectServices
{
    using System;

    /// <summary>
    /// One row of the Servers tab: a farm server with its role (Type), status, whether the
    /// ERPConnect service instance is installed on it (Service) and its context menu's Actions.
    /// </summary>
    public class ServerInfo
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Status { get; set; }

        public string Service { get; set; }

        public string Actions { get; set; }
    }
}
