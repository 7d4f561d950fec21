using System;
using System.Collections.Generic;
using BCSConnector.Core;
using BCSConnector.Resources;

namespace BCSConnector.Helper
{
	/// <summary>
	/// Helper to handle the Settings object.
	/// </summary>
	internal class SettingsHelper
	{
		/// <summary>
		/// Save a SAPConnection instance.
		/// </summary>
		public static void SaveSAPConnection(SAPConnection sapConnection)
		{
			// Null or empty connections are ignored, so earlier saved values are kept. The
			// password is not among the saved values.
			if (sapConnection != null && !sapConnection.IsEmpty())
			{
				Settings.Default.SAPConnectionClient = sapConnection.Client;
				Settings.Default.SAPConnectionLanguage = sapConnection.Language;
				Settings.Default.SAPConnectionUsername = sapConnection.Username;
				Settings.Default.SAPConnectionSecureStoreID = sapConnection.SecureStoreID;
				Settings.Default.SAPConnectionConnectionType = sapConnection.ConnectionType.ToString();
				Settings.Default.SAPConnectionHost = sapConnection.Host;
				Settings.Default.SAPConnectionSystem = sapConnection.System;
				Settings.Default.SAPConnectionMessageServer = sapConnection.MessageServer;
				Settings.Default.SAPConnectionGroup = sapConnection.Group;
				Settings.Default.SAPConnectionSID = sapConnection.SID;
				Settings.Default.SAPConnectionHTTPURL = sapConnection.HTTPURL;
				Settings.Default.Save();
			}
		}

		/// <summary>
		/// Save a SharePointConnection instance.
		/// </summary>
		public static void SaveSharePointConnection(SharePointConnection sharePointConnection)
		{
			if (sharePointConnection != null && !sharePointConnection.IsEmpty())
			{
				Settings.Default.SharePointConnectionSiteURL = sharePointConnection.SiteURL;
				Settings.Default.SharePointConnectionDomain = sharePointConnection.Domain;
				Settings.Default.SharePointConnectionUsername = sharePointConnection.Username;
				Settings.Default.Save();
			}
		}

		/// <summary>
		/// Save a path for the directory of the FileDialog.
		/// </summary>
		public static void SaveFileDialogDirectory(string path)
		{
			if (!string.IsNullOrWhiteSpace(path))
			{
				Settings.Default.FileDialogPath = path;
				Settings.Default.Save();
			}
		}

		/// <summary>
		/// Serialized the recent used objects to a string.
		/// </summary>
		public static void SaveRecentUsedObjects(RecentUsedObjectCollection ruo)
		{
			if (ruo != null)
			{
				List<string> objects = new List<string>();

				foreach (RecentUsedObject o in ruo)
				{
					// Fields are joined with "#", records with "|"; the "&hs;" and "&ts;"
					// arguments are passed to ConvertHelper along with each separator.
					objects.Add(
						ConvertHelper.Join(
							"#", "&hs;",
							o.Name, o.Description, o.ObjectType.ToString()
						)
					);
				}

				Settings.Default.RecentUsedObjects = ConvertHelper.Join("|", "&ts;", objects.ToArray());
				Settings.Default.Save();
			}
		}

		/// <summary>
		/// Read Recent Used objects and return it as RecentUsedObjectCollection.
		/// </summary>
		public static RecentUsedObjectCollection ReadRecentUsedObjects()
		{
			string serializedObjects = Settings.Default.RecentUsedObjects;
			var recentUsedObjects = new RecentUsedObjectCollection();

			if (!string.IsNullOrWhiteSpace(serializedObjects))
			{
				try
				{
					// Any malformed record, such as one with missing fields or an unknown object
					// type, ends the read, but the entries already parsed are still returned.
					foreach (string serializedObject in ConvertHelper.Split("|", "&ts;", serializedObjects))
					{
						string[] fields = ConvertHelper.Split("#", "&hs;", serializedObject);
						recentUsedObjects.Add(new RecentUsedObject
							{
								Name = fields[0], Description = fields[1],
								ObjectType = (Objects.ObjectTypes)Enum.Parse(typeof(Objects.ObjectTypes), fields[2])
							}
						);
					}
				}
				catch
				{
					// Throw away any exception. This is no reason to stop the IDE designer.
				}
			}

			return recentUsedObjects;
		}
	}
}
