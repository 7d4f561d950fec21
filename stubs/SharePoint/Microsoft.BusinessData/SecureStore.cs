// Stand-in for the Secure Store contracts of Microsoft.BusinessData.dll: a target application, its
// fields and a user's credentials. The store itself is in the Microsoft.Office.SecureStoreService stand-in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security;

namespace Microsoft.BusinessData.Infrastructure.SecureStore
{
    public enum SecureStoreCredentialType
    {
        UserName,
        Password
    }

    public interface ISecureStoreCredential
    {
        SecureString Credential { get; }

        SecureStoreCredentialType CredentialType { get; }
    }

    public class SecureStoreCredential : ISecureStoreCredential
    {
        public SecureStoreCredential(SecureString credential, SecureStoreCredentialType credentialType)
        {
            Credential = credential;
            CredentialType = credentialType;
        }

        public SecureString Credential { get; private set; }

        public SecureStoreCredentialType CredentialType { get; private set; }
    }

    /// <summary>A user's credentials; disposing wipes them.</summary>
    public class SecureStoreCredentialCollection : ReadOnlyCollection<ISecureStoreCredential>, IDisposable
    {
        public SecureStoreCredentialCollection(IList<ISecureStoreCredential> credentials)
            : base(credentials)
        {
        }

        public void Dispose()
        {
            foreach (ISecureStoreCredential credential in this)
            {
                credential.Credential.Dispose();
            }
        }
    }

    public class TargetApplication
    {
        public string ApplicationId { get; set; }

        /// <summary>Where a user enters credentials for this application.</summary>
        public Uri CredentialManagementUrl { get; set; }
    }

    public class TargetApplicationField
    {
        public SecureStoreCredentialType CredentialType { get; set; }
    }

    public interface ISecureStore
    {
        SecureStoreCredentialCollection GetCredentials(string applicationId);

        TargetApplication GetApplication(string applicationId);

        IList<TargetApplication> GetApplications();

        IList<TargetApplicationField> GetUserApplicationFields(string applicationId);
    }
}
