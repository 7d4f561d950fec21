// Stand-in for the SharePoint Secure Store service: the farm has one store, held in memory by this
// process. A host creates target applications and sets the current user's credentials on
// MemorySecureStore.Current; the store hands out copies of the credentials.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.SharePoint;

namespace Microsoft.Office.SecureStoreService.Server
{
    public class SecureStoreServiceProxy
    {
        /// <summary>The store serving the context's site: the farm's only store.</summary>
        public ISecureStore GetSecureStore(SPServiceContext context)
        {
            // The context argument is ignored here. In SharePoint, the store returned depends on
            // the Secure Store service application proxy associated with the context; here every
            // context gets the one in-memory store.
            return MemorySecureStore.Current;
        }
    }

    public class MemorySecureStore : ISecureStore
    {
        private readonly Dictionary<string, TargetApplication> _applications = new Dictionary<string, TargetApplication>();
        private readonly Dictionary<string, IList<TargetApplicationField>> _fields = new Dictionary<string, IList<TargetApplicationField>>();
        private readonly Dictionary<string, Dictionary<SecureStoreCredentialType, string>> _credentials = new Dictionary<string, Dictionary<SecureStoreCredentialType, string>>();

        public static MemorySecureStore Current { get; } = new MemorySecureStore();

        public void CreateApplication(TargetApplication application, IList<TargetApplicationField> fields)
        {
            _applications[application.ApplicationId] = application;
            _fields[application.ApplicationId] = fields;
        }

        public void SetUserCredentials(string applicationId, SecureStoreCredentialType credentialType, string value)
        {
            GetApplication(applicationId);
            if (!_credentials.ContainsKey(applicationId))
                _credentials[applicationId] = new Dictionary<SecureStoreCredentialType, string>();
            _credentials[applicationId][credentialType] = value;
        }

        public SecureStoreCredentialCollection GetCredentials(string applicationId)
        {
            GetApplication(applicationId);
            Dictionary<SecureStoreCredentialType, string> values;
            if (!_credentials.TryGetValue(applicationId, out values))
                throw new SecureStoreServiceCredentialsNotFoundException(string.Format("The current user has no credentials for the target application '{0}'.", applicationId));
            return new SecureStoreCredentialCollection(values
                .Select(v => (ISecureStoreCredential)new SecureStoreCredential(ToSecureString(v.Value), v.Key))
                .ToList());
        }

        public TargetApplication GetApplication(string applicationId)
        {
            TargetApplication application;
            // An unknown or null id throws InvalidOperationException in this stub, where
            // SharePoint's Secure Store throws
            // SecureStoreServiceTargetApplicationNotFoundException.
            if (applicationId == null || !_applications.TryGetValue(applicationId, out application))
                throw new InvalidOperationException(string.Format("The target application '{0}' does not exist.", applicationId));
            return application;
        }

        public IList<TargetApplication> GetApplications()
        {
            return _applications.Values.ToList();
        }

        public IList<TargetApplicationField> GetUserApplicationFields(string applicationId)
        {
            GetApplication(applicationId);
            return _fields[applicationId];
        }

        public IList<TargetApplicationField> GetApplicationFields(string applicationId)
        {
            return GetUserApplicationFields(applicationId);
        }

        /// <summary>Stores the credentials as the current user's: the store serves one user.</summary>
        public void SetUserCredentials(string applicationId, SecureStoreServiceClaim claim, SecureStoreCredentialCollection credentials)
        {
            foreach (ISecureStoreCredential credential in credentials)
                SetUserCredentials(applicationId, credential.CredentialType, new System.Net.NetworkCredential(string.Empty, credential.Credential).Password);
        }

        private static SecureString ToSecureString(string value)
        {
            var secure = new SecureString();
            foreach (char c in value)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }
}
