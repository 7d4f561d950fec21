// Stand-in for the Central Administration web application: its address, kept in the farm, and its
// folder per zone. The address is http://localhost/ unless the environment variable
// ECS_CENTRAL_ADMIN_URL names another one when the farm first needs it. The folder is, as for
// SPWebApplication, the folder of the running ASP.NET application (the current folder outside
// ASP.NET).
using System;
using System.Collections.Generic;

namespace Microsoft.SharePoint.Administration
{
    public enum SPUrlZone
    {
        Default,
        Intranet,
        Internet,
        Custom,
        Extranet
    }

    public sealed class SPAdministrationWebApplication : SPPersistedObject
    {
        private const string ObjectName = "SharePoint Central Administration v4";

        [Persisted]
        private string m_Url;

        private SPAdministrationWebApplication()
        {
        }

        private SPAdministrationWebApplication(SPFarm farm)
            : base(ObjectName, farm)
        {
            m_Url = Environment.GetEnvironmentVariable("ECS_CENTRAL_ADMIN_URL") ?? "http://localhost/";
        }

        public static SPAdministrationWebApplication Local
        {
            get
            {
                var farm = SPFarm.Local;
                return new SPPersistedObjectCollection<SPAdministrationWebApplication>(farm).Ensure(ObjectName, () => new SPAdministrationWebApplication(farm));
            }
        }

        public Dictionary<SPUrlZone, SPIisSettings> IisSettings
        {
            get { return SPIisSettings.OfRunningApplication(); }
        }

        /// <summary>
        /// The site collections of Central Administration: the one at its address.
        /// </summary>
        public IList<SPSite> Sites
        {
            get { return new[] { new SPSite(m_Url) }; }
        }

        public Uri GetResponseUri(SPUrlZone zone)
        {
            return new Uri(m_Url);
        }
    }
}
