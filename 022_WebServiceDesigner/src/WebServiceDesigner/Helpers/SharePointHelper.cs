/*
 * Reads SharePoint farm data for the designer. GetPackages walks every feature definition in the
 * local farm and keeps those that belong to an installed solution and carry the "ECS" type
 * property. For each, it builds a PackageData from the feature's properties plus the solution's id
 * and file name. IsApplicationProxyValid searches the farm's service proxies for an application
 * proxy with a given name. Both read SPFarm.Local, and GetPackages first calls
 * CheckForFarmAccessibility, so a missing farm raises SPException.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.Helpers
{
    internal class SharePointHelper
    {
        #region Constants

        /// <summary>
        /// Feature property names read from each feature definition; missing ones come back as
        /// empty strings, or as the given default, through GetPropertyValue.
        /// </summary>
        private const string FeaturePropertyType = "WCS-Type";
        private const string FeaturePropertyName = "WCS-Name";
        private const string FeaturePropertyTitle = "WCS-Title";
        private const string FeaturePropertyVersion = "WCS-Version";
        private const string FeaturePropertyECSService = "WCS-ECSService";
        private const string FeaturePropertyDescription = "WCS-Description";
        private const string FeaturePropertyUnicodeSystem = "WCS-UnicodeSystem";
        private const string FeaturePropertyWebServiceType = "WCS-WebServiceType";
        private const string FeaturePropertyWebServiceData = "WCS-WebServiceData";

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines all available web service ECS packages (Solution, Feature).
        /// </summary>
        public static List<PackageData> GetPackages()
        {
            CheckForFarmAccessibility();

            List<PackageData> packages = new List<PackageData>();
            SPFarm farm = SPFarm.Local;

            if (farm != null)
            {
                foreach (SPFeatureDefinition featureDefinitionItem in farm.FeatureDefinitions)
                {
                    // Only features deployed with a solution are considered; the lookup below also
                    // drops ids with no matching installed solution.
                    if (featureDefinitionItem.SolutionId != Guid.Empty)
                    {
                        SPSolution solutionItem = farm.Solutions[featureDefinitionItem.SolutionId];

                        // The type check is an exact, case-sensitive comparison.
                        if (solutionItem != null && featureDefinitionItem.GetPropertyValue(FeaturePropertyType) == "ECS")
                        {
                            // These text properties pass through XmlHelper.DecodeText, which turns
                            // entity references such as "&amp;" and "&lt;" back into characters.
                            string name = XmlHelper.DecodeText(featureDefinitionItem.GetPropertyValue(FeaturePropertyName));
                            string title = XmlHelper.DecodeText(featureDefinitionItem.GetPropertyValue(FeaturePropertyTitle));
                            string version = XmlHelper.DecodeText(featureDefinitionItem.GetPropertyValue(FeaturePropertyVersion));
                            string ecsApplicationName = XmlHelper.DecodeText(featureDefinitionItem.GetPropertyValue(FeaturePropertyECSService));
                            string description = XmlHelper.DecodeText(featureDefinitionItem.GetPropertyValue(FeaturePropertyDescription));
							// A feature without the Unicode property is treated as "True", and a
							// missing web service type becomes empty.
							string webServiceUnicodeSystem = featureDefinitionItem.GetPropertyValue(FeaturePropertyUnicodeSystem, "True");
                            string webServiceType = featureDefinitionItem.GetPropertyValue(FeaturePropertyWebServiceType, string.Empty);
                            // The web service data is kept as read, without entity decoding.
                            string webServiceData = featureDefinitionItem.GetPropertyValue(FeaturePropertyWebServiceData);

                            packages.Add(new PackageData
                            {
                                Name = name,
                                Title = title,
                                Version = version,
                                ServiceApplication = ecsApplicationName,
                                Description = description,
								UnicodeSystem = webServiceUnicodeSystem,
                                WebServiceType = webServiceType,
                                WebServiceData = webServiceData,
                                FeatureID = featureDefinitionItem.Id.ToString(),
                                SolutionID = solutionItem.Id.ToString(),
                                SolutionFileName = solutionItem.SolutionFile.Name
                            });
                        }
                    }
                }
            }

            return packages;
        }

        /// <summary>
        /// Throws if the SharePoint farm is not available.
        /// </summary>
        public static void CheckForFarmAccessibility()
        {
            if (SPFarm.Local == null)
            {
                throw new SPException("SharePoint farm is not available.");
            }
        }

        /// <summary>
        /// Returns true and the proxy name, if the application proxy was found in the SharePoint farm.
        /// </summary>
        public static bool IsApplicationProxyValid(string applicationName, out string name)
        {
            // Matching is case-insensitive through invariant lower-casing; a null name is treated
            // as empty.
            string applicationNameLowerCase = (applicationName ?? string.Empty).ToLowerInvariant();

            foreach (SPServiceProxy serviceProxyItem in SPFarm.Local.ServiceProxies)
            {
                // Only service proxies whose name contains this fixed text are searched, and that
                // test is case-sensitive.
                if (serviceProxyItem.Name.Contains("ERPConnect"))
                {
                    foreach (SPServiceApplicationProxy applicationProxyItem in serviceProxyItem.ApplicationProxies)
                    {
                        if (applicationProxyItem.Name.ToLowerInvariant() == applicationNameLowerCase)
                        {
                            // The first match wins, and the proxy's own spelling is returned, so
                            // "orders" may come back as "Orders".
                            name = applicationProxyItem.Name;
                            return true;
                        }
                    }
                }
            }

            // The out value is empty rather than null when nothing matches.
            name = string.Empty;
            return false;
        }

        #endregion
    }
}
