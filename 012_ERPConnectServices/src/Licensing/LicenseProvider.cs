/*
 * Keeps the farm's licenses as one XML string in the SharePoint farm property bag and checks
 * whether a product is licensed for the current farm or server. GetLicensesFromSharePointFarm
 * parses that string into a LicenseList. SetLicensesFromSharePointFarm serializes a list back and
 * persists it through UpdateSharePointFarmObject, so callers change licenses by reading the whole
 * list, editing it and writing it back. CheckLicense finds the license by product name and walks
 * its server entries, with CheckExtension and HasFeature handling extension names. Failures
 * surface as SPException.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Linq;

namespace ERPConnectServices.Licensing
{
    internal static class LicenseProvider
    {
        #region Constants
        public const string ERPConnectServicesProductNameKey = "ERPConnect Services";

        /// <summary>
        /// Property-bag key under which the serialized list is kept; every read, write, create and
        /// delete in this class uses it.
        /// </summary>
        private const string LicenseManagerKey = "WellanoSoftware_LicenseManager_Licenses";
        #endregion Constants

        #region Check License Functions
        public static void CheckLicense(string productName)
        {
            CheckLicense(productName, (string)null);
        }

        /// <summary>
        /// Supplies the local server name and farm ID, and throws SPException when no farm or
        /// server context is available.
        /// </summary>
        public static void CheckLicense(string productName, string extensionName)
        {
            // Get current SharePoint level
            SPFarm currentFarm = SPFarm.Local;
            SPServer currentServer = SPServer.Local;

            // Check if farm and server context exist
            if (currentFarm == null)
            {
                throw new SPException("SharePoint farm context is not available.");
            }
            if (currentServer == null)
            {
                throw new SPException("SharePoint server context is not available.");
            }

            CheckLicense(productName, currentServer.Name, currentFarm.Id, extensionName);
        }

        /// <summary>
        /// Returns normally when the product is licensed and throws SPException otherwise. A trial
        /// license passes once it is valid and unexpired, with no server check. Other licenses are
        /// matched through LicensedServers entries, each a name, GUID or '*' optionally followed by
        /// ':'-separated extension names.
        /// </summary>
        public static void CheckLicense(string productName, string serverName, Guid serverFarmID, string extensionName)
        {
            // Check function input
            if (string.IsNullOrEmpty(productName))
            {
                throw new ArgumentNullException("productName");
            }
            if (string.IsNullOrEmpty(serverName))
            {
                throw new ArgumentNullException("serverName");
            }
            if (serverFarmID == Guid.Empty)
            {
                throw new ArgumentNullException("serverFarmID");
            }

            // Load licenses
            try
            {
                LicenseList licenseList = Licensing.LicenseProvider.GetLicensesFromSharePointFarm();
                // GetLicensesFromSharePointFarm returns an empty list instead of null when nothing
                // is stored, so the Count test catches an unconfigured farm.
                if (licenseList == null || licenseList.Count == 0)
                {
                    throw new SPException("No licenses available.");
                }
                License license = licenseList[productName];
                if (license == null)
                {
                    throw new SPException(string.Format("License for product '{0}' is not available.", productName));
                }

                // Check license for validity
                if (!license.IsValid)
                {
                    throw new SPException("License is not valid.");
                }
                if (license.IsExpired)
                {
                    throw new SPException(string.Format("License has expired on {0}.", license.ExpirationDateAsString));
                }
                if (!license.IsTrail)
                {
                    if (license.LicensedServers == null || license.LicensedServers.Length == 0)
                    {
                        throw new SPException("License does not contain any server data.");
                    }

                    // Check if licensed for all farms / servers
                    if (license.LicensedServers.Length == 1 && license.LicensedServers[0].Split(':')[0] == "*")
                    {
                        // A single entry whose part before the first ':' is '*' covers every
                        // server and farm. For example, '*:ExtA' passes for any server, and also
                        // passes the check for extension 'ExtA'.
                        CheckExtension(license.LicensedServers[0], extensionName);
                    }
                    else
                    {
                        // Check if we have a farm signature
                        if (license.LicensedServers.Length > 1 && license.LicensedServers[0] == "~")
                        {
                            // Check against all available farm signatures
                            for (int i = 1; i < license.LicensedServers.Length; i++)
                            {
                                // A first entry of '~' marks the remaining entries as farm
                                // signatures. For example, ['~', '<farm GUID>:ExtA'] passes when
                                // that GUID equals serverFarmID. Entries whose leading part is not
                                // a GUID are skipped.
                                if (CheckForFarm(license.LicensedServers[i], serverFarmID, extensionName))
                                {
                                    return;
                                }
                            }
                            throw new SPException(string.Format("License is not issued for server farm with ID '{0}'.", serverFarmID.ToString()));
                        }
                        else
                        {
                            // Both sides are upper-cased with the invariant culture, so 'web01' in
                            // the license matches server 'WEB01'. Only the first matching entry is
                            // used, and its extension list alone decides the extension check.
                            serverName = serverName.ToUpperInvariant();
                            foreach (string serverNameLicense in license.LicensedServers)
                            {
                                if (serverNameLicense.Split(':')[0].ToUpperInvariant() == serverName)
                                {
                                    CheckExtension(serverNameLicense, extensionName);
                                    return;
                                }
                            }
                            throw new SPException(string.Format("License is not issued for server '{0}'.", serverName));
                        }
                    }
                }
            }
            catch (SPException)
            {
                // SPExceptions from the checks above pass through unchanged; any other error, such
                // as a failed parse, is wrapped with the product name.
                throw;
            }
            catch (Exception ex)
            {
                throw new SPException(string.Format("License for product '{0}' cannot be correctly processed.", productName), ex);
            }
        }

        /// <summary>
        /// When the part before the first ':' parses as a GUID equal to the farm ID, runs the
        /// extension check and returns true. A malformed GUID returns false, so the caller tries
        /// the next signature instead of failing.
        /// </summary>
        private static bool CheckForFarm(string farmLicenseSignature, Guid serverFarmID, string extensionName)
        {
            string[] parts = farmLicenseSignature.Split(':');
            Guid farmIDLicense;
            try
            {
                farmIDLicense = new Guid(parts[0]);
            }
            catch
            {
                return false;
            }
            if (serverFarmID == farmIDLicense)
            {
                CheckExtension(farmLicenseSignature, extensionName);
                return true;
            }
            return false;
        }
        #endregion Check License Functions

        #region SharePoint License Functions
        /// <summary>
        /// Reports only whether the key exists, whether or not its value holds any licenses.
        /// </summary>
        public static bool IsLicenseSystemInstalled()
        {
            SPFarm farm = GetSharePointFarmObject();
            try
            {
                return farm.Properties.ContainsKey(LicenseManagerKey);
            }
            catch (Exception ex)
            {
                throw new SPException(string.Format("Cannot access license system. [{0}]", ex.Message));
            }
        }

        /// <summary>
        /// Removes the stored key entirely, which clearing the list does not do, then persists the
        /// farm.
        /// </summary>
        public static void DeleteLicenseSystem(SPWeb currentWeb)
        {
            SPFarm farm = GetSharePointFarmObject();
            try
            {
                farm.Properties.Remove(LicenseManagerKey);
                UpdateSharePointFarmObject(farm, currentWeb);
            }
            catch (Exception ex)
            {
                throw new SPException(string.Format("Cannot access license system. [{0}]", ex.Message));
            }
        }

        /// <summary>
        /// Never returns null: a missing key, a non-string value or an empty string all give an
        /// empty list. XML that cannot be parsed also gives an empty or partial list, because the
        /// LicenseList constructor stops at the first failing entry without throwing.
        /// </summary>
        public static LicenseList GetLicensesFromSharePointFarm()
        {
            SPFarm farm = GetSharePointFarmObject();
            LicenseList result = null;
            try
            {
                // Check if property exist
                if (farm != null && farm.Properties.ContainsKey(LicenseManagerKey))
                {
                    string licenseXml = farm.Properties[LicenseManagerKey] as string;
                    if (!string.IsNullOrEmpty(licenseXml))
                    {
                        result = new LicenseList(licenseXml);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new SPException(string.Format("License list cannot be correctly processed. [{0}]", ex.Message));
            }
            if (result == null)
            {
                result = new LicenseList(); // no data
            }
            return result;
        }

        /// <summary>
        /// Takes the web from SPContext.Current, so this overload needs a SharePoint request
        /// context.
        /// </summary>
        public static void SetLicensesFromSharePointFarm(LicenseList licenses)
        {
            SetLicensesFromSharePointFarm(licenses, SPContext.Current.Web);
        }
        /// <summary>
        /// Replaces the whole stored value with licenses.ToXml(), adding the key on first write. An
        /// empty list is stored as an empty Licenses element, not removed.
        /// </summary>
        public static void SetLicensesFromSharePointFarm(LicenseList licenses, SPWeb currentWeb)
        {
            if (licenses == null)
            {
                throw new ArgumentNullException("licenses");
            }

            SPFarm farm = GetSharePointFarmObject();
            try
            {
                // Check if property exist
                if (farm.Properties.ContainsKey(LicenseManagerKey))
                {
                    farm.Properties[LicenseManagerKey] = licenses.ToXml();
                }
                else
                {
                    farm.Properties.Add(LicenseManagerKey, licenses.ToXml());
                }

                UpdateSharePointFarmObject(farm, currentWeb);
            }
            catch (Exception ex)
            {
                throw new SPException(string.Format("Licenses cannot be loaded or not valid. [{0}]", ex.Message));
            }
        }

        /// <summary>
        /// Seeds the key with an empty list only when it is absent, so existing licenses are kept
        /// and repeated calls change nothing.
        /// </summary>
        public static void CreateLicensesInSharePointFarm(SPWeb currentWeb)
        {
            SPFarm farm = GetSharePointFarmObject();
            try
            {
                // Check if property not exist
                if (!farm.Properties.ContainsKey(LicenseManagerKey))
                {
                    farm.Properties.Add(LicenseManagerKey, new LicenseList().ToXml());
                    UpdateSharePointFarmObject(farm, currentWeb);
                }
            }
            catch (Exception ex)
            {
                throw new SPException(string.Format("Licenses cannot be loaded or not valid. [{0}]", ex.Message));
            }
        }

        /// <summary>
        /// Throws instead of returning null, so callers can use the farm directly.
        /// </summary>
        private static SPFarm GetSharePointFarmObject()
        {
            SPFarm farm = SPFarm.Local;
            if (farm == null)
            {
                throw new SPException("SharePoint farm object is not available");
            }
            return farm;
        }

        /// <summary>
        /// Runs farm.Update with AllowUnsafeUpdates temporarily enabled on the web. The finally
        /// block restores the earlier flag value whatever the outcome. When currentWeb is null, the
        /// web comes from SPContext.Current.
        /// </summary>
        private static void UpdateSharePointFarmObject(SPFarm farm, SPWeb currentWeb)
        {
            if (farm == null)
            {
                throw new SPException("SharePoint farm object is not available");
            }

            // Get SPWeb, if it is not available in method get it explicit from current context
            SPWeb web = currentWeb == null ? SPContext.Current.Web : currentWeb;
            bool allowUnsafeUpdates = web.AllowUnsafeUpdates;
            try
            {
                // Update SharePoint Object
                web.AllowUnsafeUpdates = true;
                farm.Update(true);
            }
            catch { }
            finally
            {
                web.AllowUnsafeUpdates = allowUnsafeUpdates;
            }
        }
        #endregion SharePoint License Functions

        #region Specific Functions for each Service Application Extensions
        /// <summary>
        /// Splits the signature on ':' and looks for an exact, case-sensitive match of
        /// extensionName among the parts. For example, 'WEB01:ExtA:ExtB' with 'ExtB' gives true,
        /// while a bare 'WEB01' gives false.
        /// </summary>
        public static bool HasFeature(string serverOrFarmSignature, string extensionName)
        {
            if (serverOrFarmSignature.IndexOf(':') == -1) // no extension part in given values
            {
                // return value false in this case, you have a license key without any extension
                return false;
            }
            return serverOrFarmSignature.Split(':').Contains(extensionName);
        }

        /// <summary>
        /// Returns false when no extension was requested and true when the signature lists it. A
        /// missing extension throws SPException, so CheckLicense relies on the exception, not the
        /// return value.
        /// </summary>
        public static bool CheckExtension(string serverOrFarmSignature, string extensionName)
        {
            if (string.IsNullOrEmpty(extensionName)) // no check needed
            {
                return false;
            }

            // check for extension name
            if (!HasFeature(serverOrFarmSignature, extensionName)) // no license for extension available
            {
                throw new SPException(string.Format("License for the extension '{0}' not valid.", extensionName));
            }

            // extension available and assigned for the current farm / server
            return true;
        }

        #endregion Specific Functions for each Service Application Extensions
    }
}
