// Stand-in for SharePoint's service applications, their service instances, IIS web services and
// application pools: farm objects (see SPFarm.cs). An IIS web service application's endpoint is
// http://<local server's address>:<SPIisWebServiceSettings.HttpPort>/<application id>/<VirtualPath>,
// where the host that opens it (see SPServiceHostOperations) listens. The farm keeps no access
// control lists: every caller holds every right.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SharePoint.Administration.AccessControl;

namespace Microsoft.SharePoint.Administration
{
    public class SPServiceInstance : SPPersistedObject
    {
        [Persisted]
        private SPService m_Service;

        public SPServiceInstance()
        {
        }

        protected SPServiceInstance(string name, SPServer server, SPService service)
            : base(name, server)
        {
            m_Service = service;
        }

        public SPService Service
        {
            get { return m_Service; }
        }

        public SPServer Server
        {
            get { return Parent as SPServer; }
        }
    }

    public class SPIisWebServiceInstance : SPServiceInstance
    {
        public SPIisWebServiceInstance()
        {
        }

        protected SPIisWebServiceInstance(SPServer server, SPIisWebService service)
            : base(string.Empty, server, service)
        {
        }
    }

    public class SPIisWebService : SPService
    {
        public SPIisWebService()
        {
        }

        protected SPIisWebService(SPFarm farm)
            : base(string.Empty, farm)
        {
        }
    }

    public class SPServiceApplication : SPPersistedObject
    {
        public SPServiceApplication()
        {
        }

        protected SPServiceApplication(string name, SPService service)
            : base(name, service)
        {
        }

        public virtual Guid ApplicationClassId
        {
            get { return Guid.Empty; }
        }

        public virtual SPAdministrationLink ManageLink
        {
            get { return null; }
        }

        public virtual SPAdministrationLink PropertiesLink
        {
            get { return null; }
        }

        /// <summary>
        /// Where the application's proxies reach it.
        /// </summary>
        public virtual Uri Uri
        {
            get { return null; }
        }

        public override void Unprovision()
        {
            Unprovision(false);
        }

        public virtual void Unprovision(bool deleteData)
        {
            base.Unprovision();
        }
    }

    public enum SPIisWebServiceBindingType
    {
        Http,
        Https
    }

    public abstract class SPIisWebServiceApplication : SPServiceApplication
    {
        [Persisted]
        private SPIisWebServiceApplicationPool m_ApplicationPool;

        /// <summary>
        /// Endpoint name to "Http|relative address" or "Https|relative address".
        /// </summary>
        [Persisted]
        private Dictionary<string, string> m_Endpoints = new Dictionary<string, string>();

        protected SPIisWebServiceApplication()
        {
        }

        protected SPIisWebServiceApplication(string name, SPIisWebService service, SPIisWebServiceApplicationPool applicationPool)
            : base(name, service)
        {
            m_ApplicationPool = applicationPool;
        }

        public SPIisWebServiceApplicationPool ApplicationPool
        {
            get { return m_ApplicationPool; }
            set { m_ApplicationPool = value; }
        }

        protected abstract string DefaultEndpointName { get; }

        protected abstract string InstallPath { get; }

        protected abstract string VirtualPath { get; }

        protected virtual SPNamedIisWebServiceApplicationRights[] AccessRights
        {
            get { return new[] { SPNamedIisWebServiceApplicationRights.FullControl }; }
        }

        protected virtual SPNamedCentralAdministrationRights[] AdministrationAccessRights
        {
            get { return new[] { SPNamedCentralAdministrationRights.FullControl }; }
        }

        /// <summary>
        /// The address of the default endpoint.
        /// </summary>
        public override Uri Uri
        {
            get
            {
                string endpoint;
                if (m_Endpoints == null || DefaultEndpointName == null || !m_Endpoints.TryGetValue(DefaultEndpointName, out endpoint))
                    return null;
                string[] parts = endpoint.Split('|');
                bool https = parts[0] == SPIisWebServiceBindingType.Https.ToString();
                SPIisWebServiceSettings settings = SPIisWebServiceSettings.Default;
                var address = new UriBuilder(https ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, SPServer.Local.Address, https ? settings.HttpsPort : settings.HttpPort,
                    "/" + Id.ToString("N") + "/" + VirtualPath + (parts[1].Length == 0 ? string.Empty : "/" + parts[1]));
                return address.Uri;
            }
        }

        public void AddServiceEndpoint(string name, SPIisWebServiceBindingType bindingType)
        {
            AddServiceEndpoint(name, bindingType, string.Empty);
        }

        public void AddServiceEndpoint(string name, SPIisWebServiceBindingType bindingType, string relativeAddress)
        {
            m_Endpoints[name] = bindingType + "|" + (relativeAddress ?? string.Empty);
        }

        /// <summary>
        /// Always true, and the two Demand methods below never throw, whereas SharePoint gives
        /// false or throws for a caller who lacks the rights.
        /// </summary>
        public bool CheckAdministrationAccess(SPCentralAdministrationRights rights)
        {
            return true;
        }

        public void DemandAdministrationAccess(SPCentralAdministrationRights rights)
        {
        }

        public void DemandAccess(SPIisWebServiceApplicationRights rights)
        {
        }
    }

    public sealed class SPIisWebServiceApplicationPool : SPPersistedObject
    {
        public SPIisWebServiceApplicationPool()
        {
        }

        public SPIisWebServiceApplicationPool(string name, SPFarm farm)
            : base(name, farm)
        {
        }
    }

    /// <summary>
    /// The ports of the web site that hosts the service applications' endpoints.
    /// </summary>
    public sealed class SPIisWebServiceSettings : SPPersistedObject
    {
        private const string ObjectName = "SharePoint Web Services";

        [Persisted]
        private int m_HttpPort = 32843;

        [Persisted]
        private int m_HttpsPort = 32844;

        public SPIisWebServiceSettings()
        {
        }

        private SPIisWebServiceSettings(SPFarm farm)
            : base(ObjectName, farm)
        {
        }

        public static SPIisWebServiceSettings Default
        {
            get
            {
                var farm = SPFarm.Local;
                return new SPPersistedObjectCollection<SPIisWebServiceSettings>(farm).Ensure(ObjectName, () => new SPIisWebServiceSettings(farm));
            }
        }

        public int HttpPort
        {
            get { return m_HttpPort; }
            set { m_HttpPort = value; }
        }

        public int HttpsPort
        {
            get { return m_HttpsPort; }
        }
    }

    public sealed class SPAdministrationLink
    {
        public SPAdministrationLink(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IisWebServiceApplicationBackupBehaviorAttribute : Attribute
    {
    }

    public sealed class SPIisSettings
    {
        private SPIisSettings(DirectoryInfo path)
        {
            Path = path;
        }

        /// <summary>
        /// A web application's folder per zone: here the one folder of the running ASP.NET
        /// application (the current folder outside ASP.NET).
        /// </summary>
        internal static Dictionary<SPUrlZone, SPIisSettings> OfRunningApplication()
        {
            string path = System.Web.HttpRuntime.AppDomainAppPath ?? Environment.CurrentDirectory;
            return new Dictionary<SPUrlZone, SPIisSettings> { { SPUrlZone.Default, new SPIisSettings(new DirectoryInfo(path)) } };
        }

        public DirectoryInfo Path { get; private set; }
    }
}
