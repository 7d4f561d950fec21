/*
 * Web part description attribute that keeps a resource key and returns its localized text for the
 * current UI culture.
 */
using System.Web.UI.WebControls.WebParts;

namespace ERPConnectServices.WebParts
{
    internal sealed class LocalizedWebDescriptionAttribute : WebDescriptionAttribute
    {
        public override string Description
        {
            get
            {
                return ResourceHelper.GetLocalizedString(DescriptionValue);
            }
        }

        internal LocalizedWebDescriptionAttribute(string resourceKey) : base(resourceKey)
        {
        }
    }
}
