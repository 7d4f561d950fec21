/*
 * Resolves an ERPConnect service application by ID from the local service and decides whether the
 * current user may read its admin pages. The Guid overload of the permission check first looks the
 * application up and then defers to the object overload. As a result, a missing service raises
 * InvalidOperationException rather than returning false.
 */
using System;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Administration.AccessControl;

namespace ERPConnectServices
{
	internal static class AdminUIHelper
	{
		public static ERPConnectServiceApplication GetServiceApplication(Guid applicationID)
		{
			var service = ERPConnectService.Local;
			if (service == null)
			{
				throw new InvalidOperationException("ERPConnect Service is not installed");
			}
			return service.Applications.GetValue<ERPConnectServiceApplication>(applicationID);
		}

		/// <summary>
		/// Determines whether the current user has the 'Read' permission for the specified ERPConnect Service application
		/// </summary>
		/// <param name="serviceApplication"></param>
		/// <returns></returns>
        public static bool HasUserReadPermissionForCurrentPage(ERPConnectServiceApplication serviceApplication)
        {
            // A null application denies access instead of throwing.
            if (serviceApplication == null)
            {
                return false;
            }
            // Access is granted if any one of these holds: the user is a farm administrator, or
            // the user has any of the four Central Administration rights checked on this
            // application. No narrower read right is consulted.
            if (!SPFarm.Local.CurrentUserIsAdministrator() &&
                !serviceApplication.CheckCentralAdministrationRights(SPCentralAdministrationRights.ManageFarm) &&
                !serviceApplication.CheckCentralAdministrationRights(SPCentralAdministrationRights.ManageWebApplications) &&
                !serviceApplication.CheckCentralAdministrationRights(SPCentralAdministrationRights.ManageApplicationServices) &&
                !serviceApplication.CheckCentralAdministrationRights(SPCentralAdministrationRights.FullControl))
            {
                return false;
            }
            return true;
        }

        public static bool HasUserReadPermissionForCurrentPage(Guid serviceApplicationID)
		{
			return HasUserReadPermissionForCurrentPage(GetServiceApplication(serviceApplicationID));
		}
	}
}
