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
        /// The context of the innermost open SPServiceContextScope, else of the current request's
        /// site, or null outside a request.
        /// </summary>
        public static SPServiceContext Current
        {
            get
            {
                if (SPServiceContextScope.s_current != null)
                    return SPServiceContextScope.s_current;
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

    /// <summary>
    /// Makes a service context the current one on this thread until it is disposed.
    /// </summary>
    public sealed class SPServiceContextScope : IDisposable
    {
        [ThreadStatic]
        internal static SPServiceContext s_current;

        private readonly SPServiceContext _previous;

        public SPServiceContextScope(SPServiceContext context)
        {
            _previous = s_current;
            s_current = context;
        }

        public void Dispose()
        {
            s_current = _previous;
        }
    }
}
