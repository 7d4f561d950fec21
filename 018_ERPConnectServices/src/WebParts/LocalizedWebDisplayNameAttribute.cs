/*
 * Display name attribute that keeps a resource key and resolves it to localized text each time
 * DisplayName is read.
 */
using System.Web.UI.WebControls.WebParts;

namespace ERPConnectServices.WebParts
{
    internal sealed class LocalizedWebDisplayNameAttribute : WebDisplayNameAttribute
    {
        public override string DisplayName
        {
            get
            {
                return ResourceHelper.GetLocalizedString(DisplayNameValue);
            }
        }

        internal LocalizedWebDisplayNameAttribute(string resourceKey) : base(resourceKey)
        {
        }
    }
}
