/*
 * Copies localized display names onto a BCS metadata object. The collection overload feeds each
 * entry through the string overload, so both overloads apply the same null and blank checks.
 */
using System;
using System.Windows.Threading;
using BCSConnector.Objects;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.SharePoint.BusinessData.Administration.Client;

namespace BCSConnector.Helper
{
    class LocalizationHelper
    {
        public static void Add(MetadataObject mo, string lcid, string localizedName)
        {
            if (mo == null)
            {
                throw new ArgumentNullException("mo");
            }

            if (string.IsNullOrWhiteSpace(lcid))
            {
                throw new ArgumentNullException("lcid");
            }

            if (string.IsNullOrWhiteSpace(localizedName))
            {
                throw new ArgumentNullException("localizedName");
            }

            // The LCID arrives as text and is parsed here, so a non-numeric value or one outside
            // the UInt32 range throws from Convert rather than from the checks above.
            mo.LocalizedDisplayNames.Add(Convert.ToUInt32(lcid), localizedName);
        }

        public static void Add(MetadataObject mo, LocalizedDisplayNameInfoCollection localizedNames)
        {
            if (mo == null)
            {
                throw new ArgumentNullException("mo");
            }

            if (localizedNames == null)
            {
                throw new ArgumentNullException("localizedNames");
            }

            foreach (LocalizedDisplayNameInfo ldn in localizedNames)
            {
                // A blank LCID or name in any entry throws partway through, and entries added
                // before it stay on the object.
                Add(mo, ldn.LCID, ldn.DisplayName);
            }
        }
    }
}
