// Stand-in for SharePoint's request context: there is one only while an ASP.NET request (pages
// under xsp4) or a WCF request (the _vti_bin services) runs, and its site is the site of the
// requested URL.
using System.ServiceModel;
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
                {
                    OperationContext operation = OperationContext.Current;
                    return operation == null ? null : new SPContext(new SPSite(operation.Channel.LocalAddress.Uri.ToString()));
                }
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
