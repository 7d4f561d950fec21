/*
 * Web part category attribute whose CategoryName is looked up at read time from the resource key
 * the constructor passed to the base class.
 */
using Microsoft.SharePoint.WebPartPages;

namespace ERPConnectServices.WebParts
{
    internal sealed class LocalizedWebCategoryNameAttribute : SPWebCategoryNameAttribute
    {
        public override string CategoryName
        {
            get
            {
                return ResourceHelper.GetLocalizedString(CategoryNameValue);
            }
        }

        internal LocalizedWebCategoryNameAttribute(string resourceKey) : base(resourceKey)
        {
        }
    }
}
