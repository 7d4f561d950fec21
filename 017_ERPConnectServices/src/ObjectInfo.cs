namespace ERPConnectServices
{
    using System;

    /// <summary>
    /// One row of the Services tab: a farm object (ID, indented Name, TypeName, the SSO setting of
    /// an application proxy, the context menu's Actions separated by '|', and in ExtraInfo the kind
    /// that DeleteObject deletes) or a header row with a name alone.
    /// </summary>
    public class ObjectInfo
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public string TypeName { get; set; }

        public string SSO { get; set; }

        public string Actions { get; set; }

        public string ExtraInfo { get; set; }
    }
}
