/*
 * Models the settings of an SAP connection and turns them into three forms: a readable summary for
 * display, an R3 connection string, and an XML element with an encrypted password. Construction
 * seeds the fields from application settings and then marks the object unchanged; CreateFromXml
 * and Clone start from such an object and overwrite it. Which fields count depends on
 * ConnectionType: Host and System for an application server; MessageServer, Group and SID for a
 * message server; HTTPURL for HTTP. Validate gates ToR3ConnectionString, and CheckConnection tries
 * to reopen a live R3Connection whose ping fails.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using BCSConnector.Helper;
using BCSConnector.Objects;
using ERPConnect;

namespace BCSConnector.Core
{
    /// <summary>
    /// SAP connection object
    /// </summary>
    internal class SAPConnection : InfoObject
    {
        #region Members

        private string _client;
        private string _language;
        private string _username;
        private string _password;
        private string _secureStoreID;
        private ConnectionTypes _connectionType;
        private string _host;
        private string _system;
        private string _messageServer;
        private string _group;
        private string _sid;
        private string _httpUrl;
        /// <summary>
        /// Null means unknown; StatusText treats it as false, and ToXml writes it as an empty
        /// attribute.
        /// </summary>
        private bool? _isUnicode;

        #endregion

        #region Display

        public string StatusText
        {
            get
            {
                // A connection that is not empty but has type None matches no case and also gets
                // the empty-connection text. Example: ApplicationServer with Host "srv1" and
                // IsUnicode true gives the SAPConnectionText resource followed by ": srv1
                // (UNICODE)".
                if (!IsEmpty())
                {
                    string unicode = (IsUnicode ?? false) ? " (UNICODE)" : String.Empty;
                    switch (ConnectionType)
                    {
                        case ConnectionTypes.ApplicationServer:
                            return String.Format("{0}: {1}{2}", Resources.StringTable.SAPConnectionText, (String.IsNullOrEmpty(Host) ? String.Empty : Host), unicode);
                        case ConnectionTypes.MessageServer:
                            return String.Format("{0}: {1}{2}", Resources.StringTable.SAPConnectionText, (String.IsNullOrEmpty(MessageServer) ? String.Empty : MessageServer), unicode);
                        case ConnectionTypes.HttpUrl:
                            return String.Format("{0}: {1}{2}", Resources.StringTable.SAPConnectionText, (String.IsNullOrEmpty(HTTPURL) ? String.Empty : HTTPURL), unicode);
                    }
                }

                return Resources.StringTable.SAPConnectionTextEmpty;
            }
        }

        public string LobSystemInstanceName
        {
            get
            {
                string systemInstanceName;
                // Only an application-server connection with a non-blank host is named after that
                // host. Example: Host "srv1" with SecureStoreID "ss1" gives "SAP System srv1
                // (Secure store: ss1)", while a message-server connection gives "SAP System
                // Instance (Secure store: ss1)".
                if (!IsEmpty() && ConnectionType == ConnectionTypes.ApplicationServer && !String.IsNullOrWhiteSpace(Host))
                {
                    systemInstanceName = String.Format("SAP System {0}", Host);
                }
                else
                {
                    systemInstanceName = "SAP System Instance";
                }

                if (!String.IsNullOrWhiteSpace(SecureStoreID))
                {
                    systemInstanceName += String.Format(" (Secure store: {0})", SecureStoreID);
                }

                return systemInstanceName;
            }
        }

        #endregion       
        
        #region Save

        public void ToXml(XmlTextWriter writer)
        {
            // Save as attributes
            writer.WriteStartElement("sapConnection");
            writer.WriteAttributeString("client", Client);
            writer.WriteAttributeString("language", Language);
            writer.WriteAttributeString("username", Username);
            // The password is stored only in the form returned by CryptoHelper.Encrypt;
            // CreateFromXml reverses this with CryptoHelper.Decrypt.
            writer.WriteAttributeString("password", CryptoHelper.Encrypt(Password));

            // Write SecureStore ID
            writer.WriteAttributeString("secureStoreID", SecureStoreID);
            // A null IsUnicode is written as an empty attribute, because Nullable<bool>.ToString
            // returns an empty string when there is no value.
            writer.WriteAttributeString("isUnicode", IsUnicode.ToString());

            writer.WriteAttributeString("connectionType", ConnectionType.ToString());
            // Only the fields of the current connection type are written, so values held for the
            // other types are not saved.
            switch (ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    writer.WriteAttributeString("host", Host);
                    writer.WriteAttributeString("system", System);
                    break;
                case ConnectionTypes.MessageServer:
                    writer.WriteAttributeString("messageServer", MessageServer);
                    writer.WriteAttributeString("group", Group);
                    writer.WriteAttributeString("sid", SID);
                    break;
                case ConnectionTypes.HttpUrl:
                    writer.WriteAttributeString("httpUrl", HTTPURL);
                    break;
            }

            writer.WriteEndElement();
        }

        public static SAPConnection CreateFromXml(XmlNode node)
        {
            // The new object has already loaded application settings in its constructor. The
            // attributes read below overwrite those values, while fields of the other connection
            // types keep their values from settings.
            var result = new SAPConnection();
            result.Client = XmlHelper.GetXmlAttributeValue(node, "client");
            result.Language = XmlHelper.GetXmlAttributeValue(node, "language");
            result.Username = XmlHelper.GetXmlAttributeValue(node, "username");
            result.Password = CryptoHelper.Decrypt(XmlHelper.GetXmlAttributeValue(node, "password"));
            result.SecureStoreID = XmlHelper.GetXmlAttributeValue(node, "secureStoreID", false, String.Empty); // optional
            result.IsUnicode = XmlHelper.GetXmlAttributeValueAsBoolean(node, "isUnicode", false, false);
            // If the enum falls back to None, no case below matches and no type-specific attribute
            // is read.
            result.ConnectionType = XmlHelper.GetXmlAttributeValueAsEnum(node, "connectionType", ConnectionTypes.None);
            switch (result.ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    result.Host = XmlHelper.GetXmlAttributeValue(node, "host");
                    result.System = XmlHelper.GetXmlAttributeValue(node, "system");
                    break;
                case ConnectionTypes.MessageServer:
                    result.MessageServer = XmlHelper.GetXmlAttributeValue(node, "messageServer");
                    result.Group = XmlHelper.GetXmlAttributeValue(node, "group");
                    result.SID = XmlHelper.GetXmlAttributeValue(node, "sid");
                    break;
                case ConnectionTypes.HttpUrl:
                    result.HTTPURL = XmlHelper.GetXmlAttributeValue(node, "httpUrl");
                    break;
            }

            // Runs after every setter, so the values just read become the unchanged baseline.
            result.SetUnchanged();
            return result;
        }

        #endregion

        #region LoadSettings

        private void LoadSettings()
        {
            try
            {
                Client = Resources.Settings.Default.SAPConnectionClient ?? String.Empty;
                Language = Resources.Settings.Default.SAPConnectionLanguage ?? String.Empty;
                Username = Resources.Settings.Default.SAPConnectionUsername ?? String.Empty;
                // The password is never taken from settings; it always starts empty.
                Password = String.Empty;

                // Optional SecureStore
                SecureStoreID = Resources.Settings.Default.SAPConnectionSecureStoreID ?? String.Empty;

                // Enum.Parse throws on a name that is not a ConnectionTypes member. The catch
                // below then ends loading, keeping the fields already assigned and skipping the
                // type-specific ones.
                ConnectionType = String.IsNullOrEmpty(Resources.Settings.Default.SAPConnectionConnectionType) ?
                ConnectionTypes.None : (ConnectionTypes)Enum.Parse(typeof(ConnectionTypes), Resources.Settings.Default.SAPConnectionConnectionType);

                switch (ConnectionType)
                {
                    case ConnectionTypes.ApplicationServer:
                        Host = Resources.Settings.Default.SAPConnectionHost;
                        System = Resources.Settings.Default.SAPConnectionSystem;
                        break;
                    case ConnectionTypes.MessageServer:
                        MessageServer = Resources.Settings.Default.SAPConnectionMessageServer;
                        Group = Resources.Settings.Default.SAPConnectionGroup;
                        SID = Resources.Settings.Default.SAPConnectionSID;
                        break;
                    case ConnectionTypes.HttpUrl:
                        HTTPURL = Resources.Settings.Default.SAPConnectionHTTPURL;
                        break;
                }
            }
            catch
            {
                return;
            }
        }

        #endregion       

        #region Properties

        public string Client
        {
            get { return _client; }
            // Each setter passes the new value, the backing field and its own property name to the
            // inherited SetProperty.
            set { SetProperty(value, ref _client, "Client"); }
        }

        public string Language
        {
            get { return _language; }
            set { SetProperty(value, ref _language, "Language"); }
        }

        public string Username
        {
            get { return _username; }
            set { SetProperty(value, ref _username, "Username"); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(value, ref _password, "Password"); }
        }

        public string SecureStoreID
        {
            get { return _secureStoreID; }
            set { SetProperty(value, ref _secureStoreID, "SecureStoreID"); }
        }

        public ConnectionTypes ConnectionType
        {
            get { return _connectionType; }
            set { SetProperty(value, ref _connectionType, "ConnectionType"); }
        }

        public string Host
        {
            get { return _host; }
            set { SetProperty(value, ref _host, "Host"); }
        }

        public string System
        {
            get { return _system; }
            set { SetProperty(value, ref _system, "System"); }
        }

        public string MessageServer
        {
            get { return _messageServer; }
            set { SetProperty(value, ref _messageServer, "MessageServer"); }
        }

        public string Group
        {
            get { return _group; }
            set { SetProperty(value, ref _group, "Group"); }
        }

        public string SID
        {
            get { return _sid; }
            set { SetProperty(value, ref _sid, "SID"); }
        }

        public string HTTPURL
        {
            get { return _httpUrl; }
            set { SetProperty(value, ref _httpUrl, "HTTPURL"); }
        }

        public bool? IsUnicode
        {
            get { return _isUnicode; }
            set { SetProperty(value, ref _isUnicode, "IsUnicode"); }
        }

        #endregion        

        #region Constructors

        public SAPConnection()
        {
            // The type is set before LoadSettings, so None remains if the settings name no type or
            // loading fails early. SetUnchanged comes last, so it covers everything that
            // LoadSettings assigned.
            ConnectionType = ConnectionTypes.None;
            LoadSettings();
            SetUnchanged();
        }

        public override object Clone()
        {
            // The new instance loads settings in its constructor, and the initializer then
            // overwrites every property. HasChangesInternal is assigned last, so the clone ends
            // with the same change state as the source regardless of what the setters did.
            return new SAPConnection()
           {
               Client = this.Client,
               Language = this.Language,
               Username = this.Username,
               Password = this.Password,
               SecureStoreID = this.SecureStoreID,
               ConnectionType = this.ConnectionType,
               Host = this.Host,
               System = this.System,
               MessageServer = this.MessageServer,
               Group = this.Group,
               SID = this.SID,
               HTTPURL = this.HTTPURL,
               IsUnicode = this.IsUnicode,
               HasChangesInternal = this.HasChangesInternal
           };
        }

        #endregion       

        #region Validate

        public bool IsEmpty()
        {
            // Only null counts as unset here, not an empty string. LoadSettings assigns at least
            // an empty string to Client, so after LoadSettings succeeds this returns false.
            return ConnectionType == ConnectionTypes.None &&
                Client == null &&
                Language == null &&
                Username == null &&
                Password == null &&
                SecureStoreID == null &&
                Host == null &&
                System == null &&
                MessageServer == null &&
                Group == null &&
                SID == null &&
                HTTPURL == null;
        }

        /// <summary>
        /// Checks if all properties are valid and can be used to connect with SAP
        /// </summary>
        /// <returns>True if valid; false if not</returns>
        public bool Validate()
        {
            // Client, Language, Username and Password are required for every connection type;
            // SecureStoreID plays no part in validation.
            if (String.IsNullOrEmpty(Client) || String.IsNullOrEmpty(Language) || String.IsNullOrEmpty(Username) || String.IsNullOrEmpty(Password))
            {
                return false;
            }

            switch (ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    int result;
                    // System must also parse as an Int32: "00" passes, and "0a" fails.
                    return !String.IsNullOrEmpty(Host) && !String.IsNullOrEmpty(System) && Int32.TryParse(System, out result);
                case ConnectionTypes.MessageServer:
                    return !String.IsNullOrEmpty(MessageServer) && !String.IsNullOrEmpty(Group) && !String.IsNullOrEmpty(SID);
                case ConnectionTypes.HttpUrl:
                    return !String.IsNullOrEmpty(HTTPURL);
            }

            // None, and any type not handled above, is never valid.
            return false;
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            // When both client and language are missing, the result is empty even if other fields
            // are set.
            if (String.IsNullOrEmpty(Client) && String.IsNullOrEmpty(Language))
            {
                return String.Empty;
            }

            StringBuilder sb = new StringBuilder();
            // The fourth argument is the name actually written, so this summary uses readable
            // names, e.g. "Client=100 Language=EN Username=bob Host=srv1 System=00". The password
            // is never included.
            AddValueToConnectionString(sb, "CLIENT", Client, "Client");
            AddValueToConnectionString(sb, "LANG", Language, "Language");
            AddValueToConnectionString(sb, "USER", Username, "Username");
            switch (ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    AddValueToConnectionString(sb, "ASHOST", Host, "Host");
                    AddValueToConnectionString(sb, "SYSNR", System, "System");
                    break;
                case ConnectionTypes.MessageServer:
                    AddValueToConnectionString(sb, "MSHOST", MessageServer, "MS");
                    AddValueToConnectionString(sb, "R3NAME", SID, "SID");
                    AddValueToConnectionString(sb, "GROUP", Group, "Group");
                    break;
                case ConnectionTypes.HttpUrl:
                    AddValueToConnectionString(sb, "HTTPURL", HTTPURL, "HttpUrl");
                    break;
            }

            return sb.ToString();
        }

        public string ToString(int maxLength)
        {
            String result = ToString();
            if (result.Length > maxLength)
            {
                // Example: with maxLength 10, a 15-character string becomes its first 7 characters
                // plus "...", exactly 10 characters.
                result = result.Substring(0, maxLength - 3) + "...";
            }
            return result;
        }

        #endregion

        #region ToR3ConnectionString

        public string ToR3ConnectionString()
        {
            // An invalid connection yields String.Empty rather than a partial string.
            if (!Validate())
            {
                return String.Empty;
            }

            StringBuilder sb = new StringBuilder();
            // Here the key is also the name written, giving e.g. "CLIENT=100 LANG=EN USER=bob
            // PASSWD=<password> ASHOST=srv1 SYSNR=00".
            AddValueToConnectionString(sb, "CLIENT", Client);
            AddValueToConnectionString(sb, "LANG", Language);
            AddValueToConnectionString(sb, "USER", Username);
            AddValueToConnectionString(sb, "PASSWD", Password);
            switch (ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    AddValueToConnectionString(sb, "ASHOST", Host);
                    AddValueToConnectionString(sb, "SYSNR", System);
                    break;
                case ConnectionTypes.MessageServer:
                    AddValueToConnectionString(sb, "MSHOST", MessageServer);
                    AddValueToConnectionString(sb, "R3NAME", SID);
                    AddValueToConnectionString(sb, "GROUP", Group);
                    break;
                case ConnectionTypes.HttpUrl:
                    AddValueToConnectionString(sb, "HTTPURL", HTTPURL);
                    break;
                default:
                    throw new NotSupportedException(Resources.StringTable.ConnectionTypeIsNotValid);
            }

            return sb.ToString();
        }

        #endregion       

        #region AddValueToConnectionString

        protected void AddValueToConnectionString(StringBuilder sb, string key, string value)
        {
            AddValueToConnectionString(sb, key, value, key);
        }

        /// <summary>
        /// Adds a key to the connection string if not empty
        /// </summary>
        /// <param name="sb">string builder</param>
        /// <param name="key">connection string key name</param>
        /// <param name="value">connection string value</param>
        protected void AddValueToConnectionString(StringBuilder sb, string key, string value, string keyName)
        {
            // Null and empty values are both written with an empty value, e.g. "USER=", rather
            // than skipped.
            String innerValue = String.IsNullOrEmpty(value) ? String.Empty : value;

            // A single space separates the pairs, and none is written before the first pair.
            if (sb.Length > 0)
            {
                sb.Append(" ");
            }

            // Only values that contain a space are quoted, and any double quotes inside them
            // become "*": the value a "b" c is written as KEY="a *b* c". A quote in a value
            // without spaces is written unchanged.
            if (!innerValue.Contains(" "))
            {
                sb.AppendFormat("{0}={1}", keyName, innerValue);
            }
            else
            {
                if (innerValue.Contains("\""))
                {
                    innerValue = innerValue.Replace("\"", "*");
                }

                sb.AppendFormat("{0}=\"{1}\"", keyName, innerValue);
            }
        }

        #endregion

        #region CheckConnection

        public static bool CheckConnection(R3Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // A connection that answers the ping is returned as true at once. Otherwise it is
            // closed and reopened with its own ConnectionString, ignoring failures in either step,
            // and a second Ping decides the result.
            if (connection.Ping())
            {
                return true;
            }
            else
            {
                try
                {
                    connection.Close();
                }
                catch
                {
                    // Ignore occurring exceptions
                }

                try
                {
                    connection.Open(connection.ConnectionString);
                }
                catch
                {
                    // Ignore occurring exceptions
                }

                return connection.Ping();
            }
        }
        #endregion
    }
}
