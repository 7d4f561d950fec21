// Stand-in for SharePoint's alternate access mappings: the farm has one collection of alternate URLs
// for Central Administration (which, as in every farm, is there: SPAdministrationWebApplication.Local
// adds it when the farm lacks it) and one per web application saved in the farm. A web application
// here has one address (its name, see SPWebApplication.cs) and no further zones, so each collection
// holds that address alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    public sealed class SPAlternateUrlCollectionManager : IEnumerable<SPAlternateUrlCollection>
    {
        internal SPAlternateUrlCollectionManager()
        {
        }

        public IEnumerator<SPAlternateUrlCollection> GetEnumerator()
        {
            return new[] { SPAdministrationWebApplication.Local.GetResponseUri(SPUrlZone.Default) }
                .Concat(SPFarm.Objects.OfType<SPWebApplication>().Select(w => new Uri(w.Name)))
                .Select(uri => new SPAlternateUrlCollection(uri))
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class SPAlternateUrlCollection : IEnumerable<SPAlternateUrl>
    {
        private readonly SPAlternateUrl[] _urls;

        internal SPAlternateUrlCollection(Uri uri)
        {
            _urls = new[] { new SPAlternateUrl(uri) };
        }

        public IEnumerator<SPAlternateUrl> GetEnumerator()
        {
            return ((IEnumerable<SPAlternateUrl>)_urls).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class SPAlternateUrl
    {
        internal SPAlternateUrl(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }
}
