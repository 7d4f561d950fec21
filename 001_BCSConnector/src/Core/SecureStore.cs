/*
 * Reads a user name and password for the current user from a SharePoint Secure Store target
 * application. GetCredentials first calls CheckApplication, which requires that the default store
 * exists, lists the application ID, and defines both a UserName and a Password field.
 * GetCredentials then reads the stored values into a Credential. Both methods get the store
 * through the static GetDefault, which resolves it from the current SharePoint service context.
 */
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.BusinessData.Runtime;
using Microsoft.Office.SecureStoreService.Server;
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BCSConnector.Core
{
    internal class SecureStore
    {
        /// <summary>
        /// Identifier of SharePoint Secure Store application
        /// </summary>
        private string _applicationID;

        /// <summary>
        /// A null or empty ID is rejected here, so every later call has an ID to look up.
        /// </summary>
        public SecureStore(string applicationID)
        {
            if (string.IsNullOrEmpty(applicationID))
            {
                throw new ArgumentNullException("applicationID");
            }
            this._applicationID = applicationID;
        }

        public Credential GetCredentials()
        {
            this.CheckApplication();
            var store = SecureStore.GetDefault();
            string username = string.Empty;
            string password = string.Empty;
            try
            {
                using (SecureStoreCredentialCollection credentialCollection = store.GetCredentials(this._applicationID))
                {
                    // Each SecureString is copied into an unmanaged BSTR and read as a .NET
                    // string. The BSTR is zeroed and freed in finally even if reading fails. When
                    // several credentials share a type, the last one read wins, and other types
                    // are ignored.
                    foreach (ISecureStoreCredential item in credentialCollection)
                    {
                        if (item != null)
                        {
                            string clearTextValue;
                            IntPtr bstr = Marshal.SecureStringToBSTR(item.Credential);
                            try
                            {
                                clearTextValue = Marshal.PtrToStringUni(bstr);
                            }
                            finally
                            {
                                Marshal.ZeroFreeBSTR(bstr);
                            }
                            if (item.CredentialType == SecureStoreCredentialType.UserName)
                            {
                                username = clearTextValue;
                            }
                            else if (item.CredentialType == SecureStoreCredentialType.Password)
                            {
                                password = clearTextValue;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure while reading is rethrown as an AuthenticationException that carries
                // the original exception and the application's CredentialManagementUrl.
                var targetApplication = store.GetApplication(this._applicationID);
                throw new AuthenticationException(string.Format(
                    "No credentials not found for current user of the secure store application with ID '{0}'",
                    this._applicationID),
                    exc, targetApplication.CredentialManagementUrl);
            }
            // A stored entry with a blank user name or password is reported as invalid instead of
            // being passed on to build a connection string.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                throw new InvalidOperationException(string.Format(
                    "Credentials defined for current user of the secure store application with ID '{0}' are not valid",
                     this._applicationID));
            }
            return new Credential(username, password);
        }

        public void CheckApplication()
        {
            ISecureStore secureStore = null;
            // The null check throws inside the try, so a null store and an exception from
            // GetDefault both end as the same "Default secure store not found" error.
            try
            {
                secureStore = SecureStore.GetDefault();
                if (secureStore == null)
                {
                    throw new InvalidOperationException("Secure store not available");
                }
            }
            catch
            {
                throw new InvalidOperationException("Default secure store not found");
            }
            var appIDs = new List<string>();
            foreach (TargetApplication item in secureStore.GetApplications())
            {
                appIDs.Add(item.ApplicationId);
            }
            // The ID must match an ApplicationId exactly, using ordinal string equality. The
            // application must also define at least one UserName field and one Password field, and
            // a missing one throws.
            if (appIDs.Contains(this._applicationID))
            {
                var fields = secureStore.GetUserApplicationFields(this._applicationID);
                bool hasUsername = false, hasPassword = false;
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
                else
                {
                    throw new InvalidOperationException(string.Format("Field definition of secure store application with ID '{0}' is not valid", this._applicationID));
                }
            }
            else
            {
                throw new InvalidOperationException(string.Format("Secure store application with ID '{0}' is not available", this._applicationID));
            }

        }

        public static ISecureStore GetDefault()
        {
            var service = new SecureStoreServiceProxy();
            return service.GetSecureStore(SPServiceContext.Current);
        }
    }
}
