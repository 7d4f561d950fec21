/*
 * Stores the farm's license list as XML in one SharePoint farm property and checks a product's
 * license against the local server or farm. The CheckLicense overloads narrow from a product name
 * to the local server name and farm ID, load the list, find the product's license and reject
 * missing, invalid or expired ones. For non-trial licenses the server list is matched in one of
 * three forms: a single "*" entry, a "~" marker followed by farm IDs, or server names, each
 * optionally followed by ":"-separated extension names. The create, set and delete methods write
 * the property and save it through farm.Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices.Licensing
{
    internal static class LicenseProvider
    {
        public const string ERPConnectServicesProductNameKey = "ERPConnect Services";

        /// <summary>
        /// All reads and writes here use this single farm property key, whose value is
        /// LicenseList.ToXml output.
        /// </summary>
        private const string LicenseManagerKey = "WellanoSoftware_LicenseManager_Licenses";

        public static void CheckLicense(string productName)
        {
            LicenseProvider.CheckLicense(productName, null);
        }

        /// <summary>
        /// Depends on SPFarm.Local and SPServer.Local, so it works only in a process with
        /// SharePoint farm context; a null extensionName means no extension is required.
        /// </summary>
        public static void CheckLicense(string productName, string extensionName)
        {
            // licensing for SharePoint is done on server farm level
            SPFarm serverFarm = SPFarm.Local;
            SPServer serverLocal = SPServer.Local;
            if(serverFarm == null)
                throw new SPException("SharePoint farm context is not available.");
            if(serverLocal == null)
                throw new SPException("SharePoint server context is not available.");

            LicenseProvider.CheckLicense(productName, serverLocal.Name, serverFarm.Id, extensionName);
        }

        public static void CheckLicense(string productName, string serverName, Guid serverFarmID, string extensionName)
        {
            // check parameters
            if(String.IsNullOrEmpty(productName))
                throw new ArgumentNullException("productName");
            if(String.IsNullOrEmpty(serverName))
                throw new ArgumentNullException("serverName");
            if(serverFarmID == Guid.Empty)
                throw new ArgumentNullException("serverFarmID");

            // get licenses from SharePoint farm
            try
            {
                LicenseList licenses = LicenseProvider.GetLicensesFromSharePointFarm();
                // A missing or empty property yields an empty list rather than null, which ends
                // here as "No licenses available".
                if(licenses == null || licenses.Count == 0)
                    throw new SPException("No licenses available.");

                // get license for this product
                License license = licenses[productName];
                if(license == null)
                    throw new SPException(String.Format("License for product '{0}' is not available.", productName));

                if(!license.IsValid)
                    throw new SPException("License is not valid.");

                if(license.IsExpired)
                    throw new SPException(String.Format("License has expired on {0}.", license.ExpirationDateAsString));

                // trial licenses are always accepted
                if(!license.IsTrail)
                {
                    // Non-trial licenses must list at least one server, farm or wildcard entry.
                    if(license.LicensedServers == null || license.LicensedServers.Length == 0)
                        throw new SPException("License does not contain any server data.");

                    // a license for the whole farm with all extensions was issued
                    if(license.LicensedServers.Length == 1 && license.LicensedServers[0].Split(':')[0] == "*")
                    {
                        LicenseProvider.CheckExtension(license.LicensedServers[0], extensionName);
                        // return, everything is OK
                    }
                    // a license for the whole farm was issued
                    else if(license.LicensedServers.Length > 1 && license.LicensedServers[0] == "~")
                    {
                        // check licenses for ServerFarmId
                        for(int i = 1; i < license.LicensedServers.Length; i++)
                        {
                            // The first entry whose GUID equals the farm ID decides; if it lacks
                            // the extension CheckExtension throws rather than trying later
                            // entries.
                            if(LicenseProvider.CheckForFarm(license.LicensedServers[i], serverFarmID, extensionName))
                                return; // everything is OK
                        }
                        throw new SPException(String.Format("License is not issued for server farm with ID '{0}'.", serverFarmID.ToString()));
                    }
                    // a license for the server of this name was issued
                    else
                    {
                        // check licenses for this server
                        serverName = serverName.ToUpperInvariant();
                        foreach(string serverLicense in license.LicensedServers)
                        {
                            if(serverLicense.Split(':')[0].ToUpperInvariant() == serverName)
                            {
                                LicenseProvider.CheckExtension(serverLicense, extensionName);
                                return; // everything is OK
                            }
                        }
                        throw new SPException(String.Format("License is not issued for server '{0}'.", serverName));
                    }
                }
            }
            catch(SPException)
            {
                // SPExceptions from the checks pass unchanged; any other error, such as a failed
                // parse, is wrapped below with the product name and the cause as inner exception.
                throw;
            }
            catch(Exception exp)
            {
                throw new SPException(String.Format("License for product '{0}' cannot be correctly processed.", productName), exp);
            }
        }

        /// <summary>
        /// True only when the text before the first ':' parses as a GUID equal to serverFarmID; an
        /// unparsable GUID returns false so the caller keeps scanning, and a match without the
        /// extension throws.
        /// </summary>
        private static bool CheckForFarm(string farmLicenseSignature, Guid serverFarmID, string extensionName)
        {
            string[] tokens = farmLicenseSignature.Split(':');
            // parse the server ID in token[0]
            Guid id;
            try
            {
                id = new Guid(tokens[0]);
            }
            catch
            {
                return false;   // no valid check, continue parsing in main procedure
            }

            // check ID
            if(serverFarmID == id)
            {
                // if yes check extensions
                LicenseProvider.CheckExtension(farmLicenseSignature, extensionName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports only whether the property exists, not whether it holds licenses; the farm lookup
        /// runs outside the try, so its own SPException passes through unwrapped.
        /// </summary>
        public static bool IsLicenseSystemInstalled()
        {
            // get licensing object in SharePoint
            SPFarm farm = LicenseProvider.GetSharePointFarmObject();
            try
            {
                return farm.Properties.ContainsKey(LicenseProvider.LicenseManagerKey);
            }
            catch(Exception exp)
            {
                throw new SPException(String.Format("Cannot access license system. [{0}]", exp.Message));
            }
        }

        /// <summary>
        /// Removes every stored license at once; the next GetLicensesFromSharePointFarm then
        /// returns an empty list.
        /// </summary>
        public static void DeleteLicenseSystem(SPWeb currentWeb)
        {
            // get licensing object in SharePoint
            SPFarm farm = LicenseProvider.GetSharePointFarmObject();
            try
            {
                farm.Properties.Remove(LicenseProvider.LicenseManagerKey);
                LicenseProvider.UpdateSharePointFarmObject(farm, currentWeb);
            }
            catch(Exception exp)
            {
                throw new SPException(String.Format("Cannot access license system. [{0}]", exp.Message));
            }
        }

        /// <summary>
        /// Never returns null: a missing property, empty text or non-string value gives an empty
        /// list, and undecodable entries are dropped by the LicenseList constructor.
        /// </summary>
        public static LicenseList GetLicensesFromSharePointFarm()
        {
            // get licensing object in SharePoint
            SPFarm farm = LicenseProvider.GetSharePointFarmObject();
            LicenseList license = null;
            try
            {
                if(farm != null && farm.Properties.ContainsKey(LicenseProvider.LicenseManagerKey))
                {
                    string licenseXml = farm.Properties[LicenseProvider.LicenseManagerKey] as string;
                    if(!String.IsNullOrEmpty(licenseXml))
                        license = new LicenseList(licenseXml);
                }
            }
            catch(Exception exp)
            {
                throw new SPException(String.Format("License list cannot be correctly processed. [{0}]", exp.Message));
            }

            if(license == null)
                license = new LicenseList();

            return license;
        }

        public static void SetLicensesFromSharePointFarm(LicenseList licenses)
        {
            // Needs an HTTP request context, because SPContext.Current supplies the web.
            LicenseProvider.SetLicensesFromSharePointFarm(licenses, SPContext.Current.Web);
        }

        public static void SetLicensesFromSharePointFarm(LicenseList licenses, SPWeb currentWeb)
        {
            if(licenses == null)
                throw new ArgumentNullException("licenses");

            // get licensing object in SharePoint
            SPFarm farm = LicenseProvider.GetSharePointFarmObject();
            try
            {
                // generate new license properties
                if(farm.Properties.ContainsKey(LicenseProvider.LicenseManagerKey))
                    farm.Properties[LicenseProvider.LicenseManagerKey] = licenses.ToXml();
                else
                    farm.Properties.Add(LicenseProvider.LicenseManagerKey, licenses.ToXml());
                // save configuration to SharePoint farm
                LicenseProvider.UpdateSharePointFarmObject(farm, currentWeb);
            }
            catch(Exception exp)
            {
                throw new SPException(String.Format("Licenses cannot be loaded or not valid. [{0}]", exp.Message));
            }
        }

        public static void CreateLicensesInSharePointFarm(SPWeb currentWeb)
        {
            // get licensing object in SharePoint
            SPFarm farm = LicenseProvider.GetSharePointFarmObject();
            try
            {
                // Writes an empty list only when the property is absent, so existing licenses are
                // never overwritten here.
                if(!farm.Properties.ContainsKey(LicenseProvider.LicenseManagerKey))
                {
                    // generate new property
                    farm.Properties.Add(LicenseProvider.LicenseManagerKey, new LicenseList().ToXml());
                    // save configuration to SharePoint farm
                    LicenseProvider.UpdateSharePointFarmObject(farm, currentWeb);
                }
            }
            catch(Exception exp)
            {
                throw new SPException(String.Format("Licenses cannot be loaded or not valid. [{0}]", exp.Message));
            }
        }

        // private helpers

        private static SPFarm GetSharePointFarmObject()
        {
            SPFarm farm = SPFarm.Local;
            if(farm == null)
                throw new SPException("SharePoint farm object is not available");
            return farm;
        }

        private static void UpdateSharePointFarmObject(SPFarm farm, SPWeb currentWeb)
        {
            if(farm == null)
                throw new SPException("SharePoint farm object is not available");

            // Falls back to the request's web when none is given; AllowUnsafeUpdates is raised
            // only around farm.Update(true) and the previous value is restored in finally.
            SPWeb web = currentWeb == null ? SPContext.Current.Web : currentWeb;
            bool unsafeFlag = web.AllowUnsafeUpdates;
            try
            {
                web.AllowUnsafeUpdates = true;
                farm.Update(true);
            }
            catch
            {
            }
            finally
            {
                web.AllowUnsafeUpdates = unsafeFlag;
            }
        }

        public static bool HasFeature(string serverOrFarmSignature, string extensionName)
        {
            // A signature with no ':' carries no extensions, e.g. "SP01" gives false while
            // "SP01:ExtA:ExtB" with "ExtB" gives true.
            if(serverOrFarmSignature.IndexOf(':') == -1)
                return false;
            return serverOrFarmSignature.Split(':').Contains(extensionName);
        }

        public static bool CheckExtension(string serverOrFarmSignature, string extensionName)
        {
            // An empty extension name means none was requested: it returns false without throwing,
            // which callers treat as a pass.
            if(String.IsNullOrEmpty(extensionName))
                return false;

            if(!LicenseProvider.HasFeature(serverOrFarmSignature, extensionName))
                throw new SPException(String.Format("License for the extension '{0}' not valid.", extensionName));

            return true;
        }
    }
}
