// Stand-in for SharePoint's service context: which application proxies a site uses. Every site
// here uses the farm's default proxy group.
using System;
using System.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public sealed class SPServiceContext
    {
        private SPServiceContext(SPSite site)
        {
            Site = site;
        }

        /// <summary>
        /// The context of the current request's site, or null outside a request.
        /// </summary>
        public static SPServiceContext Current
        {
            get
            {
                SPContext context = SPContext.Current;
                return context == null ? null : GetContext(context.Site);
            }
        }

        public SPSite Site { get; private set; }

        public static SPServiceContext GetContext(SPSite site)
        {
            if (site == null)
                throw new ArgumentNullException("site");
            return new SPServiceContext(site);
        }

        public SPServiceApplicationProxy GetDefaultProxy(Type serviceApplicationProxyType)
        {
            return SPServiceApplicationProxyGroup.Default.DefaultProxies.FirstOrDefault(serviceApplicationProxyType.IsInstanceOfType);
        }
    }
}
