/*
 * Looks up a key in the ERPConnectServicesUI resources for the current UI culture; key X becomes
 * "$Resources:ERPConnectServicesUI,X".
 */
using System.Globalization;

namespace ERPConnectServices.WebParts
{
    internal static class ResourceHelper
    {
        public static string GetLocalizedString(string resourceKey)
        {
            return Microsoft.SharePoint.Utilities.SPUtility.GetLocalizedString("$Resources:ERPConnectServicesUI," + resourceKey, "ERPConnectServicesUI", (uint)(CultureInfo.CurrentUICulture.LCID));
        }
    }
}
