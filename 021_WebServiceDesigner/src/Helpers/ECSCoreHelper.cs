/*
 * Lists the packages stored as extensions on an ERPConnect Services Core connection. Only
 * extensions whose Type property is "WSD" become PackageInfo entries. Text properties are decoded
 * before use, but the web service data is kept as read. The result is an empty list, not null,
 * when the server returns no extensions.
 */
using Newtonsoft.Json;
using ERPConnect;
using ERPConnectServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Helpers
{
    class ECSCoreHelper
    {
        public static List<PackageInfo> GetPackages(ECSCoreConnection ecsCoreConnection)
        {
            ecsCoreConnection.ThrowIfNull("ecsCoreConnection");

            ECSCoreClient client = new ECSCoreClient(ecsCoreConnection);
            ERPExtensionInfoCollection extensions = client.GetExtensions();

            List<PackageInfo> packages = new List<PackageInfo>();
            if (extensions != null)
            {
                // Extensions with null or empty property sets are skipped, so the lookups below
                // run only on populated sets.
                foreach (var extension in extensions.Where(e => e.Properties != null && e.Properties.Count > 0))
                {
                    if (extension.Properties.GetPropertyValue("Type") == "WSD")
                    {
                        string name = extension.Properties.GetPropertyValue("Name").DecodeText();
                        string title = extension.Properties.GetPropertyValue("Title").DecodeText();
                        string version = extension.Properties.GetPropertyValue("Version").DecodeText();
                        string serviceApplication = extension.Properties.GetPropertyValue("ServiceApplication").DecodeText();
                        string description = extension.Properties.GetPropertyValue("Description").DecodeText();
                        // "True" is passed as the default for UnicodeSystem; Convert.ToBoolean
                        // throws on any other text it cannot parse.
                        bool unicodeSystem = Convert.ToBoolean(extension.Properties.GetPropertyValue("UnicodeSystem", "True"));
                        string webServiceData = extension.Properties.GetPropertyValue("WebServiceData");
                        // SolutionFileName reuses the decoded name, and every package is tagged
                        // with the same fixed target platform.
                        packages.Add(new PackageInfo() { Name = name, Title = title, Version = version, ServiceApplication = serviceApplication, Description = description, UnicodeSystem = unicodeSystem, WebServiceData = webServiceData, SolutionFileName = name, TargetPlatform = "ERPConnect Services Core" });
                    }
                }
            }

            return packages;
        }
    }
}
