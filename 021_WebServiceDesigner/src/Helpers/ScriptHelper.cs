/*
 * Two static helpers used by the designer. SharePointHelper reads the registry and the local
 * SharePoint farm to detect the installed version and to list packages stored as farm feature
 * definitions. It also installs and removes solution packages: it checks the administration
 * service first, then polls the farm's timer jobs before each next step. SourceCodeHelper supplies
 * fixed namespace strings and turns designer default values into C# expression text. It also runs
 * callbacks only when the WebServiceInfo and PackageInfo held in ObjectContext match the requested
 * web service type or target.
 */
using System;
using System.Collections.Generic;
using Microsoft.CSharp;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.ServiceProcess;
using System.CodeDom;
using System.CodeDom.Compiler;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Helpers
{
    #region SharePointHelper

    internal class SharePointHelper
    {
        /// <summary>
        /// These HKLM keys mark an installed farm when their "SharePoint" value reads "Installed";
        /// GetInstalledVersion maps 14.0, 15.0 and 16.0 to SP2010, SP2013 and SP2016.
        /// </summary>
        private const string SharePoint2010RegistryKeyName = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\14.0";
        private const string SharePoint2013RegistryKeyName = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\15.0";
        private const string SharePoint2016RegistryKeyName = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\16.0";
        /// <summary>
        /// GetPackages reads these properties from each feature definition, and it treats a feature
        /// as a package only when WCS-Type equals "ECS".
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

        /// <summary>
        /// Only the 15.0 key is read here, so the result is true just when that key exists with
        /// SharePoint set to Installed; a missing key, another value or a registry exception all
        /// give false.
        /// </summary>
        public static bool IsRunningOnSupportedSharePointServer()
        {
            string keyName = SharePoint2013RegistryKeyName;
            try
            {
               using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName))
                {
                    if (key != null)
                    {
                        return (string)key.GetValue("SharePoint") == "Installed";
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Keys are checked in the order 14.0, 15.0, 16.0 and the first one reporting Installed
        /// wins, so a machine with both 14.0 and 15.0 marked installed reports SP2010; any registry
        /// exception yields Unknown.
        /// </summary>
        public static SharePointVersions GetInstalledVersion()
        {
            try
            {
                var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SharePoint2010RegistryKeyName);
                if ((key != null) && ((string)key.GetValue("SharePoint") == "Installed"))
                {
                    return SharePointVersions.SP2010;
                }
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SharePoint2013RegistryKeyName);
                if ((key != null) && ((string)key.GetValue("SharePoint") == "Installed"))
                {
                    return SharePointVersions.SP2013;
                }
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SharePoint2016RegistryKeyName);
                if ((key != null) && ((string)key.GetValue("SharePoint") == "Installed"))
                {
                    return SharePointVersions.SP2016;
                }
            }
            catch
            {
            }
            return SharePointVersions.Unknown;
        }

        public static string GetSupportedProductMajorVersion()
        {
            return "15";
        }

        public static string GetCentralAdministrationSiteUrl()
        {
            // Returns the Default-zone URL of the local Central Administration web application;
            // the install and uninstall steps activate and deactivate features on the root web of
            // this site.
            return SPAdministrationWebApplication.Local.GetResponseUri(SPUrlZone.Default).ToString();
        }

        public static string GetServerName()
        {
            // Without a local farm there is no Central Administration site to open, so an empty
            // string is returned instead of a host name.
            if (SPFarm.Local != null)
            {
                using (var adminWebSite = new SPSite(SharePointHelper.GetCentralAdministrationSiteUrl()))
                {
                    return adminWebSite.HostName;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        public static List<PackageInfo> GetPackages()
        {
            List<PackageInfo> packages = new List<PackageInfo>();
            var farm = SPFarm.Local;
            if (farm != null)
            {
                // Keeps only feature definitions that belong to a solution still present in the
                // farm store and carry WCS-Type "ECS"; with no local farm the list is empty.
                foreach (SPFeatureDefinition featureDefinition in farm.FeatureDefinitions)
                {
                    if (featureDefinition.SolutionId != Guid.Empty)
                    {
                        SPSolution solution = farm.Solutions[featureDefinition.SolutionId];
                        if (solution != null)
                        {
                            if (featureDefinition.GetPropertyValue(FeaturePropertyType) == "ECS")
                            {
                                // Text properties are decoded here to undo XML escaping;
                                // WebServiceData is copied as stored, without decoding.
                                string name = XmlHelper.DecodeText(featureDefinition.GetPropertyValue(FeaturePropertyName));
                                string title = XmlHelper.DecodeText(featureDefinition.GetPropertyValue(FeaturePropertyTitle));
                                string version = XmlHelper.DecodeText(featureDefinition.GetPropertyValue(FeaturePropertyVersion));
                                string serviceApplication = XmlHelper.DecodeText(featureDefinition.GetPropertyValue(FeaturePropertyECSService));
                                string description = XmlHelper.DecodeText(featureDefinition.GetPropertyValue(FeaturePropertyDescription));
                                // "True" is passed as the fallback for an absent property;
                                // Convert.ToBoolean throws FormatException for text other than
                                // true or false in any casing.
                                bool unicodeSystem = Convert.ToBoolean(featureDefinition.GetPropertyValue(FeaturePropertyUnicodeSystem, "True"));
                                string webServiceData = featureDefinition.GetPropertyValue(FeaturePropertyWebServiceData);
                                packages.Add(new PackageInfo()
                                {
                                    Name = name,
                                    Title = title,
                                    Version = version,
                                    ServiceApplication = serviceApplication,
                                    Description = description,
                                    UnicodeSystem = unicodeSystem,
                                    WebServiceData = webServiceData,
                                    TargetPlatform = "ERPConnect Services SharePoint",
                                    FeatureID = featureDefinition.Id.ToString(),
                                    SolutionID = solution.Id.ToString(),
                                    SolutionFileName = solution.SolutionFile.Name
                                });
                            }
                        }
                    }
                }
            }
            return packages;
        }

        public static void CheckForFarmAccessibility()
        {
            if (SPFarm.Local == null)
            {
                throw new SPException("SharePoint farm is not available.");
            }
        }

        /// <summary>
        /// Looks up the Windows service named SPAdminV4 and throws OperationCanceledException when
        /// it is absent or not Running, so install and uninstall stop before touching the farm.
        /// </summary>
        public static void CheckForAdminService()
        {
            ServiceController adminServiceController = null;
            ServiceController[] serviceControllers;
            try
            {
                serviceControllers = ServiceController.GetServices();
            }
            catch (NotImplementedException)
            {
                // Mono has no service control manager on Unix; the farm there (the SharePoint
                // stand-in) runs its solution jobs itself.
                return;
            }
            foreach (var serviceController in serviceControllers)
            {
                if (serviceController.ServiceName == "SPAdminV4")
                {
                    adminServiceController = serviceController;
                    break;
                }
            }
            if (adminServiceController == null)
            {
                throw new OperationCanceledException("SharePoint Administration service not found.");
            }
            if (adminServiceController.Status != ServiceControllerStatus.Running)
            {
                throw new OperationCanceledException("SharePoint Administration service is not running.");
            }
        }

        public static void CheckForJobCompletion(SPSolution solution, string timeoutMessage)
        {
            if (solution.JobExists)
            {
                // Polls every 250 ms while the solution still has a pending timer job, and throws
                // TimeoutException with the caller's message once the five-minute Timeout reports
                // expiry. If no job exists, the method returns at once.
                Timeout timeout = new Timeout(TimeSpan.FromMinutes(5.0));
                while (solution.JobExists)
                {
                    if (timeout.IsExpired)
                    {
                        throw new System.TimeoutException(timeoutMessage);
                    }
                    System.Threading.Thread.Sleep(250);
                }
            }
        }

        /// <summary>
        /// Removes any earlier solution, adds the file at solutionPath to the farm store and
        /// deploys it. It then waits for the deploy job, checks the outcome and finally activates
        /// the feature on the Central Administration root web. Each step is announced through
        /// reportProgress, which must not be null.
        /// </summary>
        public static void InstallSolution(string solutionPath, Guid featureID, string oldSolutionFileName, Guid oldFeatureID, Action<string> reportProgress)
        {
            reportProgress("Checking SharePoint Administration Service...");
            SharePointHelper.CheckForAdminService();
            reportProgress("Loading solution...");
            var farm = SPFarm.Local;
            // The old solution is removed before the new file is added; a blank file name, or one
            // not found in the store, skips removal.
            if (!oldSolutionFileName.IsNullOrWhiteSpace())
            {
                SPSolution oldSolution = farm.Solutions[oldSolutionFileName];
                if (oldSolution != null)
                {
                    UninstallSolution(oldSolutionFileName, oldFeatureID, reportProgress, farm, oldSolution);
                }
            }
            // install
            reportProgress("Installing solution to store...");
            SPSolution newSolution = farm.Solutions.Add(solutionPath);
            // deploy it
            reportProgress("Deploying solution...");
            // A deployment time one day in the past makes the job due immediately, and the last
            // argument forces deployment.
            newSolution.Deploy(DateTime.Now.AddDays(-1), true, true);
            reportProgress("Waiting for completion of solution deploying...");
            SharePointHelper.CheckForJobCompletion(newSolution, "Deploying solution timed out.");
            // Failure is assumed only when the solution is not deployed and its state is
            // NotDeployed. LastOperationDetails, or a fixed text when it is null, is flattened to
            // one line by replacing CRLF with spaces.
            if (!newSolution.Deployed && (newSolution.DeploymentState == SPSolutionDeploymentState.NotDeployed))
            {
                throw new SPException((newSolution.LastOperationDetails ?? "Solution could not deployed").Replace("\r\n", " "));
            }
            reportProgress($"Solution deployed...");
            string url = SharePointHelper.GetCentralAdministrationSiteUrl();
            reportProgress($"Activating feature on '{url}'...");
            using (var site = new SPSite(url))
            {
                // Activation is skipped if the feature is already active on the root web;
                // otherwise it is added with force set to true.
                if (site.RootWeb.Features[featureID] == null)
                {
                    site.RootWeb.Features.Add(featureID, true);
                }
            }
            reportProgress($"Solution completely installed...");
        }

        public static void UninstallSolution(string solutionFileName, Guid featureID, Action<string> reportProgress)
        {
            UninstallSolution(solutionFileName, featureID, reportProgress, null, null);
        }

        /// <summary>
        /// With farm null, this overload resolves the farm, checks the administration service and
        /// finds the solution by file name itself. InstallSolution passes the farm and the solution
        /// it already found, which skips those steps. A solution absent from the store makes the
        /// call do nothing.
        /// </summary>
        public static void UninstallSolution(string solutionFileName, Guid featureID, Action<string> reportProgress, SPFarm farm, SPSolution solution)
        {
            if (farm == null)
            {
                farm = SPFarm.Local;
                reportProgress("Checking SharePoint Administration Service...");
                SharePointHelper.CheckForAdminService();
                // find existing solution
                reportProgress("Loading solution...");
                solution = farm.Solutions[solutionFileName];
            }
            if (solution != null)
            {
                // A deployed solution has its feature deactivated and is retracted, with the
                // retract job awaited, before Delete; a solution that was only added to the store
                // goes straight to Delete.
                if (solution.Deployed)
                {
                    // remove feature
                    string url = SharePointHelper.GetCentralAdministrationSiteUrl();
                    reportProgress("Deactivating feature from '{0}'...".ReplaceWith(url));
                    using (var site = new SPSite(url))
                    {
                        if (site.RootWeb.Features[featureID] != null)
                        {
                            site.RootWeb.Features.Remove(featureID, true);
                        }
                    }
                    // retract it
                    reportProgress("Retracting solution...");
                    // As with deploying, a time in the past makes the retract job due at once.
                    solution.Retract(DateTime.Now.AddDays(-1));
                    reportProgress("Waiting for completion of solution retracting...");
                    SharePointHelper.CheckForJobCompletion(solution, "Retracting solution timed out.");
                }
                // uninstall
                reportProgress("Deleting solution from store...");
                solution.Delete();
            }
        }
    }

    #endregion

    #region SourceCodeHelper

    internal class SourceCodeHelper
    {
        public static string GetNamespaceForServiceContract()
        {
            return "http://www.wellano-software.com/ERPConnectServices/WebServices";
        }

        public static string GetNamespace()
        {
            return "ERPConnectServices.WebServices";
        }

        public static string GetLastNamespacePart()
        {
            return SourceCodeHelper.GetLastNamespacePart(SourceCodeHelper.GetNamespace());
        }

        public static string GetLastNamespacePart(string @namespace)
        {
            // Splits on dots and returns the last segment, so "A.B.C" gives "C"; a name without
            // dots is returned whole, and null or empty input gives an empty string.
            string[] parts = (@namespace ?? string.Empty).Split(".".ToCharArray());
            return parts[parts.Length - 1];
        }

        /// <summary>
        /// Produces the C# expression text for a parameter default. Blank input falls back to the
        /// data type's CSharpDefaultValue, and "$empty" in any casing means an empty value of the
        /// type. Other text is inserted mostly as given, with quoting for strings, a parse call for
        /// dates and a cast for some numeric types.
        /// </summary>
        public static string GetDefaultValue(DataType dataType, string defaultValue)
        {
            if (defaultValue.IsNullOrWhiteSpace())
            {
                return dataType.CSharpDefaultValue;
            }

            string result;
            // For collections and user-defined types "$empty" becomes a constructor call, so a
            // CSharpTypeName of Foo gives "new Foo()"; any other text is taken as an expression.
            if (dataType.IsCollection || dataType.IsUserDefined)
            {
                if (defaultValue.ToLower() == "$empty")
                {
                    result = $"new {dataType.CSharpTypeName}()";
                }
                else
                {
                    result = defaultValue;
                }
            }
            else
            {
                if (dataType.Name == "String")
                {
                    string explicitDefaultValue = defaultValue.ToLower();
                    if (explicitDefaultValue == "$empty")
                    {
                        result = "string.Empty";
                    }
                    else
                    {
                        // "$$empty" escapes the keyword: its first character is dropped, so
                        // "$$Empty" yields the string literal "$Empty" instead of string.Empty.
                        if (explicitDefaultValue == "$$empty")
                        {
                            defaultValue = defaultValue.Substring(1);
                        }
                        // Only backslashes and double quotes are escaped; the value is otherwise inserted verbatim
                        // into a C# string literal.
                        result = $"\"{defaultValue.Replace("\\", "\\\\").Replace("\"", "\\\"")}\"";
                    }
                }
                else
                {
                    // Other date text is emitted inside a ParseExact call, so a malformed value
                    // only fails when the generated code runs; that code also needs
                    // System.Globalization in scope for CultureInfo.
                    if (dataType.Name == "DateTime")
                    {
                        if (defaultValue.ToLower() == "$empty")
                        {
                            result = "DateTime.MinValue";
                        }
                        else
                        {
                            // Convert from SAP date representation YYYYMMDD
                            result = $"DateTime.ParseExact(\"{defaultValue}\", \"yyyyMMdd\", CultureInfo.InvariantCulture)";
                        }
                    }
                    else
                    {
                        // These three types get an explicit cast in front of the literal: the text
                        // "1.5" becomes "(" + CSharpTypeName + ")1.5". All remaining types take
                        // the text unchanged.
                        if (dataType.Name == "Decimal" || dataType.Name == "Int64" || dataType.Name == "Single")
                        {
                            result = $"({dataType.CSharpTypeName}){defaultValue}";
                        }
                        else
                        {
                            result = defaultValue;
                        }
                    }
                }
            }
            return result;
        }

        public static void RunIfWebServiceType(WebServiceTypes type, Action action)
        {
            // The action runs only when ObjectContext holds a WebServiceInfo whose Type equals
            // type; a missing info object or a null action makes the call a no-op.
            var webServiceInfo = ObjectContext.Get<WebServiceInfo>();
            if ((webServiceInfo != null) && (webServiceInfo.Type == type) && (action != null))
            {
                action();
            }
        }

        public static void RunIfResourceTypeIsDefinedSharePoint(string name, Action<ResourceTypeInfo> trueAction)
        {
            RunIfResourceTypeIsDefined(true, name, trueAction);
        }

        public static void RunIfResourceTypeIsDefinedECSCore(string name, Action<ResourceTypeInfo> trueAction)
        {
            RunIfResourceTypeIsDefined(false, name, trueAction);
        }

        /// <summary>
        /// sharePointTarget selects which PackageInfo flag must be set: IsSharePointTarget when
        /// true, IsECSCoreTarget when false. Only OData web services are searched, and trueAction
        /// runs once with the resource type found under name; an unknown name runs nothing.
        /// </summary>
        public static void RunIfResourceTypeIsDefined(bool sharePointTarget, string name, Action<ResourceTypeInfo> trueAction)
        {
            var packageInfo = ObjectContext.Get<PackageInfo>();
            if ((sharePointTarget && packageInfo.IsSharePointTarget) || ((!sharePointTarget) && packageInfo.IsECSCoreTarget))
            {
                var webServiceInfo = ObjectContext.Get<WebServiceInfo>();
                if ((webServiceInfo != null) && (webServiceInfo.Type == WebServiceTypes.OData))
                {
                    ResourceTypeInfo resourceType = webServiceInfo.ResourceTypes[name];
                    if (resourceType != null)
                    {
                        trueAction(resourceType);
                    }
                }
            }
        }
    }

    #endregion
}
