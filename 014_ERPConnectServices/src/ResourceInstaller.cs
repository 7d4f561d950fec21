/*
 * Copies resource files from the SharePoint CONFIG Resources and AdminResources folders into the
 * App_GlobalResources folder of each IIS zone of a web application. Uninstall deletes them again.
 * Both operations select files by a wildcard pattern with '.resx' appended, which defaults to
 * 'ERPConnectServices*'.
 */
using System.IO;

using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace ERPConnectServices
{
    internal static class ResourceInstaller
    {
		public static void InstallFromConfigAdminResources(SPWebApplication webApplication)
		{
			InstallFromConfigAdminResources(webApplication, "ERPConnectServices*");
		}

		public static void InstallFromConfigAdminResources(SPWebApplication webApplication, string filesPattern)
		{
			if (webApplication == null) throw new System.ArgumentNullException("webApplication");
			if (string.IsNullOrEmpty(filesPattern)) throw new System.ArgumentNullException("filesPattern");

			foreach (var zone in webApplication.IisSettings.Keys)
			{
				// Each zone has its own IIS directory, so the files are copied once per zone. A
				// web application extended to a second zone, for example, gets two copies.
				string targetPath = Path.Combine(webApplication.IisSettings[zone].Path.ToString(), "App_GlobalResources");

				LoggingService.WriteTrace(TraceSeverity.Medium, "Updating resource files in '{0}'", targetPath);

				// AdminResources is copied after Resources and File.Copy overwrites, so a file
				// name present in both ends up as the AdminResources version.
				foreach (var folder in new[] 
					{
						string.Format(@"{0}\Resources\", SPUtility.GetCurrentGenericSetupPath("CONFIG")),
						string.Format(@"{0}\AdminResources\", SPUtility.GetCurrentGenericSetupPath("CONFIG")),
					})
				{
					// With the default pattern the search is 'ERPConnectServices*.resx', which
					// matches a name such as 'ERPConnectServices.de-DE.resx'.
					foreach (string file in Directory.GetFiles(folder, string.Format("{0}.resx", filesPattern)))
					{
						string filename = Path.GetFileName(file);
						File.Copy(file, Path.Combine(targetPath, filename), true);
					}
				}
			}
		}

        public static void Uninstall(SPWebApplication webApplication)
        {
			Uninstall(webApplication, "ERPConnectServices*");
        }

		public static void Uninstall(SPWebApplication webApplication, string filesPattern)
		{
			if (webApplication == null) throw new System.ArgumentNullException("webApplication");
			if (string.IsNullOrEmpty(filesPattern)) throw new System.ArgumentNullException("filesPattern");

			foreach (var zone in webApplication.IisSettings.Keys)
			{
				// Only matching files in each zone's App_GlobalResources are deleted; the CONFIG
				// source folders are left in place.
				foreach (string file in Directory.GetFiles(Path.Combine(webApplication.IisSettings[zone].Path.ToString(), "App_GlobalResources"), string.Format("{0}.resx", filesPattern)))
				{
					File.Delete(file);
				}
			}
		}
    }
}
