/*
 * Reads and writes a user name and password pair for a Secure Store target application, and lists
 * the applications that can hold such a pair. Credential reads and writes first validate the
 * application with CheckApplication. It accepts only a Group or Individual application that has
 * both a UserName and a Password field, and throws InvalidOperationException otherwise. Validation
 * and writes run inside RunWithElevatedPrivileges, while the credential read itself runs in the
 * caller's own context. Reads decode the returned SecureStrings into a Credential, writes encode
 * plain strings into SecureStrings stored against one claim at a time, and GetUserClaims supplies
 * those claims for a SharePoint user.
 */
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.Office.SecureStoreService.Server;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Administration.Claims;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

namespace ERPConnectServices
{
    internal static class SecureStore
    {
        /// <summary>
        /// Uses the default store of the current service context. Only the application check runs
        /// elevated; the read after it is outside the delegate, so it happens under the calling
        /// user's own context.
        /// </summary>
        public static Credential GetCredentials(string applicationID)
        {
            // Set sufficient rights for calling method
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                // Check application ID
                CheckApplication(applicationID);
            });

            return GetCredentials(GetDefault().GetCredentials(applicationID));
        }

        /// <summary>
        /// Works like the single-argument overload but validates and reads through the given
        /// provider instead of the default store; a null provider makes the check throw
        /// ArgumentNullException.
        /// </summary>
        public static Credential GetCredentials(string applicationID, Microsoft.Office.SecureStoreService.Server.SecureStoreProvider secureStoreProvider)
        {
            // Set sufficient rights for calling method
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                // Check application ID
                CheckApplication(applicationID, secureStoreProvider);
            });

            return GetCredentials(secureStoreProvider.GetCredentials(applicationID));
        }

        public static void SetCredentials(string applicationID, string loginName, string username, string password)
        {
            // Turns a Windows login name into a Windows-issued user claim before storing.
            SecureStoreServiceClaim claim = new SecureStoreServiceClaim(SPClaimProviderManager.CreateUserClaim(loginName, SPOriginalIssuerType.Windows));
            SetCredentials(applicationID, claim, username, password);
        }

        public static void SetCredentials(string applicationID, SPClaim claim, string username, string password)
        {
            // Wraps the SharePoint claim in the Secure Store claim type and delegates to the
            // overload that does the work.
            SetCredentials(applicationID, new SecureStoreServiceClaim(claim), username, password);
        }

        public static void SetCredentials(string applicationID, SecureStoreServiceClaim claim, string username, string password)
        {
            // Set sufficient rights for calling method
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                // Check application ID
                CheckApplication(applicationID);

                // Walks the application's own field definitions so each value is tagged with the
                // matching credential type; fields of any other type get no value.
                ISecureStore secureStoreService = GetDefault();
                IList<TargetApplicationField> fields = secureStoreService.GetApplicationFields(applicationID);
                IList<ISecureStoreCredential> secureStoreCredentials = new List<ISecureStoreCredential>(fields.Count);
                // The collection is constructed with the list, which the loop below fills before
                // SetUserCredentials is called; the using block disposes the collection after the
                // write.
                using (SecureStoreCredentialCollection credentials = new SecureStoreCredentialCollection(secureStoreCredentials))
                {
                    foreach (TargetApplicationField field in fields)
                    {
                        switch (field.CredentialType)
                        {
                            case Microsoft.BusinessData.Infrastructure.SecureStore.SecureStoreCredentialType.UserName:
                                // MakeSecureString returns null for a null argument, so a null
                                // user name passes null into the SecureStoreCredential.
                                secureStoreCredentials.Add(new SecureStoreCredential(MakeSecureString(username), Microsoft.BusinessData.Infrastructure.SecureStore.SecureStoreCredentialType.UserName));
                                break;

                            case Microsoft.BusinessData.Infrastructure.SecureStore.SecureStoreCredentialType.Password:
                                secureStoreCredentials.Add(new SecureStoreCredential(MakeSecureString(password), Microsoft.BusinessData.Infrastructure.SecureStore.SecureStoreCredentialType.Password));
                                break;

                            default:
                                break;
                        }
                    }

                    // Stores the pair for this one claim only; callers that cover several claims
                    // call this once per claim.
                    secureStoreService.SetUserCredentials(applicationID, claim, credentials);
                }
            });
        }

        /// <summary>
        /// Returns the IDs of Group and Individual applications whose fields, as returned for the
        /// current user, include both a UserName and a Password; the editor part fills its
        /// drop-down from this list.
        /// </summary>
        public static List<string> GetAllAppropriableApplications()
        {
            List<string> applications = new List<string>();
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                ISecureStore secureStoreService = GetDefault();
                foreach (TargetApplication application in secureStoreService.GetApplications())
                {
                    // At the moment sharepoint supports only group and individual retrieval type
                    if (application.Type == TargetApplicationType.Group || application.Type == TargetApplicationType.Individual)
                    {
                        // The user can't read the target applicatons if he is not an administrator
                        IList<TargetApplicationField> fields = null;
                        try
                        {
                            // If reading the fields throws, the failure is traced and fields stays
                            // null. The loop below treats null as an empty list, so that
                            // application is left out instead of aborting the whole listing.
                            fields = secureStoreService.GetUserApplicationFields(application.ApplicationId);
                        }
                        catch
                        {
                            LoggingService.WriteTrace(
                                TraceSeverity.Unexpected,
                                "Could not read fields for target application with name '{0}'",
                                application.Name);
                        }

                        // Check if the target application has username and password fields                        
                        bool hasUsername = false;
                        bool hasPassword = false;
                        foreach (TargetApplicationField field in fields ?? new List<TargetApplicationField>())
                        {
                            if (field.CredentialType == SecureStoreCredentialType.UserName)
                            {
                                hasUsername = true;
                            }
                            else if (field.CredentialType == SecureStoreCredentialType.Password)
                            {
                                hasPassword = true;
                            }
                        }

                        // Both kinds are required; an application with two user name fields and no
                        // password field is skipped.
                        if (hasUsername && hasPassword)
                        {
                            applications.Add(application.ApplicationId);
                        }
                    }
                }
            });

            return applications;
        }

        /// <summary>
        /// Returns the claims under which credentials are stored for a user: one per configured
        /// account for the system account, one otherwise. The list is empty when the system account
        /// has no SystemAccountName farm property.
        /// </summary>
        public static IList<SPClaim> GetUserClaims(SPUser currentUser)
        {
            if (currentUser == null)
            {
                throw new ArgumentNullException("currentUser");
            }

            List<SPClaim> resultList = new List<SPClaim> { };

            string currentUserLogin = currentUser.LoginName.ToLower();
            // The comparison uses the lower-cased login, so any casing of the system account login
            // matches.
            if (currentUserLogin == @"sharepoint\system")
            {
                object systemAccountNames = SPFarm.Local.Properties["SystemAccountName"];
                List<string> systemAccountsList = new List<string> { };
                if (systemAccountNames != null)
                {
                    // The farm property is a semicolon-separated list with empty entries dropped,
                    // so a value of "a;;b;" yields claims for a and b only.
                    systemAccountsList.AddRange(systemAccountNames.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    foreach (string systemAccount in systemAccountsList)
                    {
                        resultList.Add(SPClaimProviderManager.CreateUserClaim(systemAccount, SPOriginalIssuerType.Windows));
                    }
                }
            }
            else if (currentUserLogin.Contains(":")) //user with local/role claim encoded
            {
                // Login names containing a colon are treated as encoded claims and decoded from
                // the original, not lower-cased, text.
                resultList.Add(SPClaimProviderManager.Local.DecodeClaim(currentUser.LoginName));
            }
            else
            {
                // Plain logins are converted to a claim by the local claim provider manager.
                resultList.Add(SPClaimProviderManager.Local.ConvertSPUserToClaim(currentUser));
            }

            return resultList;
        }

        private static ISecureStore GetDefault()
        {
            // Creates a new proxy on each call and resolves the store for
            // SPServiceContext.Current, so a current SharePoint context is required.
            SecureStoreServiceProxy proxy = new SecureStoreServiceProxy();
            var storeProxy = proxy.GetSecureStore(SPServiceContext.Current);
            return storeProxy;
        }

        private static void CheckApplication(string applicationID)
        {
            if (string.IsNullOrEmpty(applicationID))
            {
                throw new ArgumentNullException("applicationID");
            }

            ISecureStore secureStore = GetDefault();
            // The field lookup is passed as a delegate, so fields are only fetched once the
            // application is found with a supported type.
            CheckApplication(applicationID, secureStore.GetApplications().Cast<TargetApplication>(), () => secureStore.GetApplicationFields(applicationID).Cast<TargetApplicationField>());
        }

        private static void CheckApplication(string applicationID, SecureStoreProvider secureStoreProvider)
        {
            if (secureStoreProvider == null)
            {
                throw new ArgumentNullException("secureStoreProvider");
            }

            CheckApplication(
                applicationID,
                secureStoreProvider.GetTargetApplications().Cast<TargetApplication>(),
                () => secureStoreProvider.GetTargetApplicationFields(applicationID).Cast<TargetApplicationField>());
        }

        /// <summary>
        /// Returns normally only when applicationID names a Group or Individual application whose
        /// fields include both a UserName and a Password. Any other outcome, including an unknown
        /// ID, throws InvalidOperationException.
        /// </summary>
        private static void CheckApplication(string applicationID, IEnumerable<TargetApplication> applications, Func<IEnumerable<TargetApplicationField>> getFieldsFunc)
        {
            if (string.IsNullOrEmpty(applicationID))
            {
                throw new ArgumentNullException("applicationID");
            }

            if (applications == null)
            {
                throw new ArgumentNullException("applications");
            }

            if (getFieldsFunc == null)
            {
                throw new ArgumentNullException("getFieldsFunc");
            }

            // Because ID and type are tested together, an ID that exists with any other type
            // counts as not found.
            if (applications.FirstOrDefault(a => a.ApplicationId == applicationID && (a.Type == TargetApplicationType.Group || a.Type == TargetApplicationType.Individual)) != null)
            {
                bool hasUsername = false, hasPassword = false;
                IEnumerable<TargetApplicationField> fields = getFieldsFunc.Invoke();
                foreach (TargetApplicationField field in fields)
                {
                    if (field.CredentialType == SecureStoreCredentialType.UserName)
                    {
                        hasUsername = true;
                    }
                    else if (field.CredentialType == SecureStoreCredentialType.Password)
                    {
                        hasPassword = true;
                    }
                }

                if (hasUsername && hasPassword)
                {
                    return;
                }
            }

            throw new InvalidOperationException("Secure store application for ERPConnectService is not available or not valid");
        }

        /// <summary>
        /// Decodes the collection returned by the store into a Credential. The using block disposes
        /// the collection even when a later step throws.
        /// </summary>
        private static Credential GetCredentials(SecureStoreCredentialCollection data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string username = string.Empty;
            string password = string.Empty;
            using (data)
            {
                foreach (ISecureStoreCredential credential in data)
                {
                    if (credential != null)
                    {
                        // Each SecureString is copied into an unmanaged BSTR and read into a
                        // managed string; the BSTR is zeroed and freed in finally even if the read
                        // throws.
                        IntPtr bstr = Marshal.SecureStringToBSTR(credential.Credential);
                        string value;
                        try
                        {
                            value = Marshal.PtrToStringUni(bstr);
                        }
                        finally
                        {
                            Marshal.ZeroFreeBSTR(bstr);
                        }
                        // If several entries share a type, the last one wins; entries of other
                        // types are read but ignored.
                        if (credential.CredentialType == SecureStoreCredentialType.UserName)
                        {
                            username = value;
                        }
                        else if (credential.CredentialType == SecureStoreCredentialType.Password)
                        {
                            password = value;
                        }
                    }
                }
            }

            // A missing or empty user name or password throws with this exact message, which the
            // web part matches by text to show its not-available state.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                throw new InvalidOperationException("SAP credentials are not valid");
            }

            return new Credential(username, password);
        }

        /// <summary>
        /// Returns null for null input. Otherwise each character is appended to a new SecureString,
        /// and the temporary char array entry is overwritten with '0' right after, so the array no
        /// longer holds the text.
        /// </summary>
        private static SecureString MakeSecureString(string text)
        {
            if (text == null)
            {
                return null;
            }

            SecureString secureString = new SecureString();
            char[] charArray = text.ToCharArray();
            for (int index = 0; index < charArray.Length; ++index)
            {
                secureString.AppendChar(charArray[index]);
                charArray[index] = '0';
            }

            return secureString;
        }
    }
}
