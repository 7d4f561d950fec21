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
