// Stand-in for SharePoint's site collections and sites: here a site is just its URL; the content
// itself is not kept.
using System;

namespace Microsoft.SharePoint
{
    public class SPSite : IDisposable
    {
        public SPSite(string requestUrl)
        {
            Url = new Uri(requestUrl).GetLeftPart(UriPartial.Authority);
        }

        public string Url { get; private set; }

        public string HostName
        {
            get { return new Uri(Url).Host; }
        }

        public Microsoft.SharePoint.Administration.SPWebApplication WebApplication
        {
            get { return Microsoft.SharePoint.Administration.SPWebApplication.Lookup(Url); }
        }

        public SPWeb RootWeb
        {
            get { return OpenWeb(); }
        }

        public SPWeb OpenWeb()
        {
            return new SPWeb(this);
        }

        public void Dispose()
        {
        }
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(SPSite site)
        {
            Site = site;
        }

        public SPSite Site { get; private set; }

        public string Url
        {
            get { return Site.Url; }
        }

        /// <summary>
        /// Whether changes may be saved during a GET request; callers switch it on around an update.
        /// </summary>
        public bool AllowUnsafeUpdates { get; set; }

        /// <summary>
        /// The user of the current request (or of this process outside a request).
        /// </summary>
        public SPUser CurrentUser
        {
            get
            {
                var http = System.Web.HttpContext.Current;
                string name = http != null && http.User != null ? http.User.Identity.Name : null;
                return new SPUser(string.IsNullOrEmpty(name) ? System.Environment.UserDomainName + "\\" + System.Environment.UserName : name);
            }
        }

        /// <summary>
        /// The features activated on this site.
        /// </summary>
        public SPFeatureCollection Features
        {
            get { return new SPFeatureCollection(Url); }
        }

        public void Dispose()
        {
        }
    }
}
