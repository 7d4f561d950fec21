// Stand-in for SharePoint's request context: there is one only while an ASP.NET request runs
// (pages under xsp4), and its site is the site of the requested URL.
using System.Web;

namespace Microsoft.SharePoint
{
    public sealed class SPContext
    {
        private const string ItemKey = "Microsoft.SharePoint.SPContext";

        private SPContext(SPSite site)
        {
            Site = site;
            Web = site.OpenWeb();
        }

        public static SPContext Current
        {
            get
            {
                HttpContext http = HttpContext.Current;
                if (http == null)
                    return null;
                var context = http.Items[ItemKey] as SPContext;
                if (context == null)
                    http.Items[ItemKey] = context = new SPContext(new SPSite(http.Request.Url.ToString()));
                return context;
            }
        }

        public SPSite Site { get; private set; }

        public SPWeb Web { get; private set; }
    }
}
