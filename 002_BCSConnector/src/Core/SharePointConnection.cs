using System;
using System.Net;
using BCSConnector.Objects;
using BCSConnector.Resources;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using Microsoft.SharePoint.Client;

namespace BCSConnector.Core
{
    /// <summary>
    /// The SharePoint site whose BDC catalog and lists the designer works on. A new connection
    /// starts with the site and user saved in the settings; the password is never saved.
    /// </summary>
    internal class SharePointConnection : InfoObject
    {
        private string _siteURL;
        private string _domain;
        private string _username;
        private string _password;

        public SharePointConnection()
        {
            try
            {
                SiteURL = Settings.Default.SharePointConnectionSiteURL;
                Domain = Settings.Default.SharePointConnectionDomain;
                Username = Settings.Default.SharePointConnectionUsername;
            }
            catch
            {
            }
            Password = string.Empty;
            SetUnchanged();
        }

        public string SiteURL
        {
            get { return _siteURL; }
            set { SetProperty(value, ref _siteURL); }
        }

        public string Domain
        {
            get { return _domain; }
            set { SetProperty(value, ref _domain); }
        }

        public string Username
        {
            get { return _username; }
            set { SetProperty(value, ref _username); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(value, ref _password); }
        }

        public string StatusText
        {
            get
            {
                return string.IsNullOrWhiteSpace(SiteURL)
                    ? StringTable.SharePointSiteTextEmpty
                    : string.Format("{0}: {1}", StringTable.SharePointSiteText, SiteURL);
            }
        }

        public bool IsEmpty()
        {
            return string.IsNullOrWhiteSpace(SiteURL) && string.IsNullOrWhiteSpace(Username);
        }

        /// <summary>
        /// The site URL must be an absolute http or https address.
        /// </summary>
        public bool Validate()
        {
            Uri uri;
            return Uri.TryCreate(SiteURL, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        public new SharePointConnection Clone()
        {
            var clone = new SharePointConnection
            {
                SiteURL = SiteURL,
                Domain = Domain,
                Username = Username,
                Password = Password
            };
            clone.HasChangesInternal = HasChangesInternal;
            return clone;
        }

        public AdministrationMetadataCatalog GetCatalog()
        {
            return AdministrationMetadataCatalog.GetCatalog(SiteURL);
        }

        /// <summary>
        /// A client context for the site, signed in as the user, or as the current Windows user
        /// when no user name is given.
        /// </summary>
        public ClientContext GetClientContext()
        {
            return new ClientContext(SiteURL)
            {
                Credentials = string.IsNullOrWhiteSpace(Username)
                    ? CredentialCache.DefaultNetworkCredentials
                    : new NetworkCredential(Username, Password, Domain)
            };
        }
    }
}
