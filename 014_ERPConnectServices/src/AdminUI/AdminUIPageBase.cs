/*
 * Base class for admin pages that read the service application's ID from the query string and let
 * delegated admins in only when they may read that application.
 */
using System;
using System.Linq;
using System.Web;
using Microsoft.SharePoint.ApplicationPages;

namespace ERPConnectServices.AdminUI
{
    public class AdminUIPageBase : GlobalAdminPageBase
    {
        /// <summary>
        /// Gets service application ID from query string
        /// </summary>
        protected Guid ServiceApplicationID
        {
            get
            {
                if (Request.QueryString.Count != 0 && Request.QueryString["ID"] != null)
                {
                    // A malformed ID makes the Guid constructor throw a FormatException, while a
                    // missing ID returns Guid.Empty.
                    return new Guid(Request.QueryString["ID"]);
                }
                return Guid.Empty;
            }
        }

        protected override bool AccessibleByDelegatedAdminGroup
        {
            get
            {
                return AdminUIHelper.HasUserReadPermissionForCurrentPage(this.ServiceApplicationID);
            }
        }
    }
}
