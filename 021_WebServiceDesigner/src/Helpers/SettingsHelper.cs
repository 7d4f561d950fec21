/*
 * Stores connection details, OpenAPI options, the file dialog folder and the recently used objects
 * list in the application settings, saving after each update. Recent objects become one string:
 * fields joined with "#" and entries joined with "|", where ConvertHelper.Join swaps any delimiter
 * inside a value for "&hs;" or "&ts;" and ConvertHelper.Split swaps it back, so
 * ReadRecentUsedObjects reverses SaveRecentUsedObjects.
 */
namespace WebServiceDesigner.Helpers
{
    #region Usings
    using System.Collections.Generic;
    using WebServiceDesigner.Core;
    using WebServiceDesigner.Properties;
    #endregion

    class SettingsHelper
    {
        #region Methods public
        public static void SaveSAPConnection(SAPConnection sapConnection)
        {
            // A null or empty connection writes nothing, so the stored values from an earlier save
            // stay in place.
            if (sapConnection != null && !sapConnection.IsEmpty())
            {
                Settings.Default.SAPConnectionClient = sapConnection.Client;
                Settings.Default.SAPConnectionLanguage = sapConnection.Language;
                Settings.Default.SAPConnectionUsername = sapConnection.Username;
                // The connection type is stored as its enum name string.
                Settings.Default.SAPConnectionConnectionType = sapConnection.ConnectionType.ToString();
                Settings.Default.SAPConnectionHost = sapConnection.Host;
                Settings.Default.SAPConnectionSystem = sapConnection.System;
                Settings.Default.SAPConnectionMessageServer = sapConnection.MessageServer;
                Settings.Default.SAPConnectionGroup = sapConnection.Group;
                Settings.Default.SAPConnectionSID = sapConnection.SID;
                Settings.Default.SAPConnectionHTTPURL = sapConnection.HTTPURL;
                // Save is called once, after all fields are assigned.
                Settings.Default.Save();
            }
        }

        public static void SaveECSCoreConnection(ECSCoreConnection ecsCoreConnection)
        {
            if (ecsCoreConnection != null && !ecsCoreConnection.IsEmpty())
            {
                Settings.Default.ECSCoreConnectionBaseAddress = ecsCoreConnection.BaseAddress;
                Settings.Default.ECSCoreConnectionUserName = ecsCoreConnection.UserName;
                Settings.Default.Save();
            }
        }

        public static void SaveOpenAPIOptions(OpenAPIOptions openAPIOptions)
        {
            if (openAPIOptions != null)
            {
                Settings.Default.ECSCoreOpenAPIAddDefaultApis = openAPIOptions.AddDefaultApis;
                Settings.Default.ECSCoreOpenAPIUseVariableNamesAsTitles = openAPIOptions.UseVariableNamesAsTitles;
                Settings.Default.ECSCoreOpenAPIUseYaml = openAPIOptions.UseYaml;
                Settings.Default.ECSCoreOpenAPIAddXmsSummaryProperty = openAPIOptions.AddXmsSummaryProperty;
                Settings.Default.ECSCoreOpenAPIAddServiceApplicationParameterToWebServices = openAPIOptions.AddServiceApplicationParameterToWebServices;
                Settings.Default.Save();
            }
        }

        public static void SaveFileDialogDirectory(string path)
        {
            // A blank path is ignored; GetFileDialogPath falls back to the Personal folder when
            // the stored path is blank or no longer exists.
            if (!string.IsNullOrWhiteSpace(path))
            {
                Settings.Default.FileDialogPath = path;
                Settings.Default.Save();
            }
        }

        public static void SaveRecentUsedObjects(RecentUsedObjectCollection recentUsedObjects)
        {
            if (recentUsedObjects != null)
            {
                var values = new List<string>();
                foreach (var recentUsedObject in recentUsedObjects)
                {
                    // Fields are escaped before joining, e.g. Name "A#B" with Description "x"
                    // gives "A&hs;B#x#" followed by the ObjectType name.
                    values.Add(ConvertHelper.Join("#", "&hs;", recentUsedObject.Name, recentUsedObject.Description, recentUsedObject.ObjectType.ToString()));
                }

                // Joining with "|" turns any "|" inside an entry into "&ts;" but leaves the inner
                // "&hs;" markers untouched.
                Settings.Default.RecentUsedObjects = ConvertHelper.Join("|", "&ts;", values.ToArray());
                Settings.Default.Save();
            }
        }

        public static RecentUsedObjectCollection ReadRecentUsedObjects()
        {
            var values = Settings.Default.RecentUsedObjects;
            var recentUsedObjects = new RecentUsedObjectCollection();
            // A missing or whitespace setting yields an empty collection.
            if (!string.IsNullOrWhiteSpace(values))
            {
                try
                {
                    // The outer split on "|" must come before the inner split on "#", mirroring
                    // the order used when saving.
                    foreach (var entry in ConvertHelper.Split("|", "&ts;", values))
                    {
                        // Fields are read by position as Name, Description and ObjectType; an
                        // entry with fewer than three fields or an unknown type name throws.
                        var fields = ConvertHelper.Split("#", "&hs;", entry);
                        recentUsedObjects.Add(new RecentUsedObject
                        {
                            Name = fields[0],
                            Description = fields[1],
                            ObjectType = (ObjectTypes)System.Enum.Parse(typeof(ObjectTypes), fields[2])
                        });
                    }
                }
                catch
                {
                }
            }

            return recentUsedObjects;
        }
        #endregion
    }
}
