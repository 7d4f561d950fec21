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

    /// <summary>Whether one set of credentials serves a group or each user has their own.</summary>
    public enum TargetApplicationType
    {
        Individual,
        Group,
        IndividualWithTicketing,
        GroupWithTicketing
    }

    public class TargetApplication
    {
        public string ApplicationId { get; set; }

        public string Name { get; set; }

        public TargetApplicationType Type { get; set; }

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

        IList<TargetApplicationField> GetApplicationFields(string applicationId);

        void SetUserCredentials(string applicationId, Microsoft.Office.SecureStoreService.Server.SecureStoreServiceClaim claim, SecureStoreCredentialCollection credentials);
    }
}

namespace Microsoft.Office.SecureStoreService.Server
{
    /// <summary>The claim of the user (or group) that credentials are stored for.</summary>
    public class SecureStoreServiceClaim
    {
        public SecureStoreServiceClaim(Microsoft.SharePoint.Administration.Claims.SPClaim claim)
        {
            Claim = claim;
        }

        public Microsoft.SharePoint.Administration.Claims.SPClaim Claim { get; private set; }
    }
}
