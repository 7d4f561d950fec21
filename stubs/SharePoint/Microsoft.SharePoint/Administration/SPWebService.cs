// Stand-in for SharePoint's content web service: its web applications and the WCF settings it keeps
// per .svc file.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Microsoft.SharePoint.Administration
{
    public class SPWebService : SPService
    {
        [Persisted]
        private Dictionary<string, SPWcfServiceSettings> m_WcfServiceSettings = new Dictionary<string, SPWcfServiceSettings>();

        public SPWebService()
        {
        }

        public SPWebService(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        /// <summary>
        /// The farm's content service (the one with the empty name); it is added to the farm the
        /// first time it is asked for.
        /// </summary>
        public static SPWebService ContentService
        {
            get { return SPFarm.Local.Services.Ensure(string.Empty, () => new SPWebService(string.Empty, SPFarm.Local)); }
        }

        /// <summary>
        /// The web applications saved in the farm.
        /// </summary>
        public SPPersistedObjectCollection<SPWebApplication> WebApplications
        {
            get { return new SPPersistedObjectCollection<SPWebApplication>(this); }
        }

        /// <summary>
        /// Applies the web applications' web.config modifications; here there is no web.config to
        /// write (see SPWebApplication.cs).
        /// </summary>
        public void ApplyWebConfigModifications()
        {
        }

        /// <summary>
        /// WCF binding settings by web service file name, e.g. "ERPConnectService.svc".
        /// </summary>
        public Dictionary<string, SPWcfServiceSettings> WcfServiceSettings
        {
            get { return m_WcfServiceSettings; }
        }
    }

    [DataContract]
    public sealed class SPWcfServiceSettings
    {
        [DataMember]
        public long? MaxReceivedMessageSize { get; set; }

        [DataMember]
        public int? MaxBufferSize { get; set; }

        [DataMember]
        public TimeSpan? OpenTimeout { get; set; }

        [DataMember]
        public TimeSpan? CloseTimeout { get; set; }

        [DataMember]
        public TimeSpan? ReceiveTimeout { get; set; }

        [DataMember]
        public int? ReaderQuotasMaxDepth { get; set; }

        [DataMember]
        public int? ReaderQuotasMaxStringContentLength { get; set; }

        [DataMember]
        public int? ReaderQuotasMaxArrayLength { get; set; }

        [DataMember]
        public int? ReaderQuotasMaxBytesPerRead { get; set; }

        [DataMember]
        public int? ReaderQuotasMaxNameTableCharCount { get; set; }
    }
}
