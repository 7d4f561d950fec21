// Stand-in for the Secure Store provider that web parts and services call: it reads the farm's
// only store (MemorySecureStore, see SecureStoreServiceProxy.cs).
using System;
using System.Collections.Generic;
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.SharePoint;

namespace Microsoft.Office.SecureStoreService.Server
{
    public class SecureStoreProvider
    {
        public SPServiceContext Context { get; set; }

        public SecureStoreCredentialCollection GetCredentials(string applicationId)
        {
            return Store.GetCredentials(applicationId);
        }

        public IList<TargetApplication> GetTargetApplications()
        {
            return Store.GetApplications();
        }

        public IList<TargetApplicationField> GetTargetApplicationFields(string applicationId)
        {
            return Store.GetApplicationFields(applicationId);
        }

        private ISecureStore Store
        {
            get { return new SecureStoreServiceProxy().GetSecureStore(Context); }
        }
    }

    /// <summary>The user has no credentials for the target application.</summary>
    [Serializable]
    public class SecureStoreServiceCredentialsNotFoundException : Exception
    {
        public SecureStoreServiceCredentialsNotFoundException(string message)
            : base(message)
        {
        }
    }
}
