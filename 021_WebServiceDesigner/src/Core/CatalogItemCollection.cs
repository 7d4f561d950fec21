/*
 * Typed list of CatalogItem objects that adds nothing to Collection<T> behaviour.
 */
using System.Collections.ObjectModel;

namespace WebServiceDesigner.Core
{
    internal class CatalogItemCollection : Collection<CatalogItem>
    {
    }
}
