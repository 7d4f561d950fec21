// Stand-in for SharePoint's services, service proxies and servers: farm objects whose children are
// read from the farm's store (see SPFarm.cs).
using System;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    public class SPService : SPPersistedObject
    {
        public SPService()
        {
        }

        public SPService(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        public SPPersistedObjectCollection<SPServiceApplication> Applications
        {
            get { return new SPPersistedObjectCollection<SPServiceApplication>(this); }
        }

        /// <summary>
        /// The instances of this service on the farm's servers.
        /// </summary>
        public SPPersistedObjectCollection<SPServiceInstance> Instances
        {
            get { return new SPPersistedObjectCollection<SPServiceInstance>(() => SPFarm.Objects.OfType<SPServiceInstance>().Where(i => i.Service != null && i.Service.Id == Id)); }
        }
    }

    public class SPServiceProxy : SPPersistedObject
    {
        public SPServiceProxy()
        {
        }

        public SPServiceProxy(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        public SPPersistedObjectCollection<SPServiceApplicationProxy> ApplicationProxies
        {
            get { return new SPPersistedObjectCollection<SPServiceApplicationProxy>(this); }
        }
    }

    public class SPIisWebServiceProxy : SPServiceProxy
    {
        public SPIisWebServiceProxy()
        {
        }

        public SPIisWebServiceProxy(SPFarm farm)
            : base(string.Empty, farm)
        {
        }
    }

    public interface IServiceProxyAdministration
    {
        Type[] GetProxyTypes();

        SPPersistedTypeDescription GetProxyTypeDescription(Type serviceApplicationProxyType);

        SPServiceApplicationProxy CreateProxy(Type serviceApplicationProxyType, string name, Uri serviceApplicationUri, SPServiceProvisioningContext provisioningContext);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SupportedServiceApplicationAttribute : Attribute
    {
        public SupportedServiceApplicationAttribute(string applicationClassId, string applicationVersion, Type proxyType)
        {
            ApplicationClassId = new Guid(applicationClassId);
            ApplicationVersion = new Version(applicationVersion);
            ProxyType = proxyType;
        }

        public Guid ApplicationClassId { get; private set; }

        public Version ApplicationVersion { get; private set; }

        public Type ProxyType { get; private set; }
    }

    /// <summary>
    /// What a proxy is told when it is created; the callers here pass none.
    /// </summary>
    public sealed class SPServiceProvisioningContext
    {
    }

    public sealed class SPPersistedTypeDescription
    {
        public SPPersistedTypeDescription(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }
    }

    public enum SPServerRole
    {
        Invalid,
        WebFrontEnd,
        Application,
        SingleServer
    }

    public class SPServer : SPPersistedObject
    {
        [Persisted]
        private SPServerRole m_Role;

        [Persisted]
        private string m_Address;

        public SPServer()
        {
        }

        public SPServer(string name, SPFarm farm)
            : base(name, farm)
        {
            m_Role = SPServerRole.SingleServer;
            m_Address = name;
        }

        public SPServerRole Role
        {
            get { return m_Role; }
        }

        /// <summary>
        /// The host name that other machines reach this server by.
        /// </summary>
        public string Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        public SPPersistedObjectCollection<SPServiceInstance> ServiceInstances
        {
            get { return new SPPersistedObjectCollection<SPServiceInstance>(this); }
        }

        public static SPServerRole LocalServerRole
        {
            get { return Local.Role; }
        }

        /// <summary>
        /// This machine; it joins the farm the first time it is asked for.
        /// </summary>
        public static SPServer Local
        {
            // SharePoint gives null here on a machine outside the farm; this stub instead adds the
            // machine, with role SingleServer and its name as address.
            get { return SPFarm.Local.Servers.Ensure(Environment.MachineName, () => new SPServer(Environment.MachineName, SPFarm.Local)); }
        }
    }
}
