// Stand-in for SharePoint's service application proxies and the farm's default proxy group.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    public class SPServiceApplicationProxy : SPPersistedObject
    {
        protected SPServiceApplicationProxy()
        {
        }

        protected SPServiceApplicationProxy(string name, SPServiceProxy serviceProxy)
            : base(name, serviceProxy)
        {
        }
    }

    public class SPIisWebServiceApplicationProxy : SPServiceApplicationProxy
    {
        [Persisted]
        private Uri m_ServiceEndpointUri;

        protected SPIisWebServiceApplicationProxy()
        {
        }

        protected SPIisWebServiceApplicationProxy(string name, SPIisWebServiceProxy serviceProxy, Uri serviceEndpointUri)
            : base(name, serviceProxy)
        {
            m_ServiceEndpointUri = serviceEndpointUri;
        }

        /// <summary>
        /// The address of the service application's endpoint that this proxy calls.
        /// </summary>
        public Uri ServiceEndpointUri
        {
            get { return m_ServiceEndpointUri; }
            set { m_ServiceEndpointUri = value; }
        }
    }

    /// <summary>
    /// A named set of application proxies; the one with the empty name is the farm's default group,
    /// whose proxies SPServiceContext.GetDefaultProxy hands out.
    /// </summary>
    public sealed class SPServiceApplicationProxyGroup : SPPersistedObject
    {
        [Persisted]
        private List<Guid> m_DefaultProxyIds = new List<Guid>();

        public SPServiceApplicationProxyGroup()
        {
        }

        private SPServiceApplicationProxyGroup(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        public static SPServiceApplicationProxyGroup Default
        {
            get
            {
                var group = SPFarm.Objects.OfType<SPServiceApplicationProxyGroup>().FirstOrDefault(g => string.IsNullOrEmpty(g.Name));
                // When the farm has no group with an empty name, this stub makes and saves one
                // here; in SharePoint the farm's default proxy group already exists once the farm
                // is set up.
                if (group == null)
                {
                    group = new SPServiceApplicationProxyGroup(string.Empty, SPFarm.Local);
                    group.Update();
                }
                return group;
            }
        }

        public IEnumerable<SPServiceApplicationProxy> DefaultProxies
        {
            get
            {
                var proxies = SPFarm.Objects.OfType<SPServiceApplicationProxy>().ToDictionary(p => p.Id);
                return m_DefaultProxyIds.Where(proxies.ContainsKey).Select(id => proxies[id]).ToList();
            }
        }

        public void Add(SPServiceApplicationProxy proxy)
        {
            if (!m_DefaultProxyIds.Contains(proxy.Id))
                m_DefaultProxyIds.Add(proxy.Id);
        }

        public void Remove(Guid proxyId)
        {
            m_DefaultProxyIds.Remove(proxyId);
        }
    }
}
