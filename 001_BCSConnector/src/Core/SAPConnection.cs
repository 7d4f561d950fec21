/*
 * Holds the parameters for one SAP logon and turns them into two kinds of text. ToString builds a
 * display form without the password. ToR3ConnectionString builds the string passed to
 * ERPConnect.R3Connection, but only after Validate accepts the fields. Both go through
 * AddValueToConnectionString, which joins KEY=value pairs with single spaces and quotes values
 * that contain a space. ConnectionType decides which server fields are written: Host and System,
 * or MessageServer, SID and Group, or HTTPURL alone.
 */
using BCSConnector.Objects;
using System;
using System.Linq;
using System.Text;

namespace BCSConnector.Core
{
    /// <summary>
    /// Connection string definition of an SAP system
    /// </summary>
    internal enum ConnectionTypes
    {
        /// <summary>
        /// Application server mode
        /// </summary>
        ApplicationServer,
        /// <summary>
        /// Message server mode with group logon
        /// </summary>
        MessageServer,
        /// <summary>
        /// Logon through an HTTP URL
        /// </summary>
        HttpUrl,
        /// <summary>
        /// Connection type not specified
        /// </summary>
        None
    }


    /// <summary>
    /// Parameters for connecting to SAP
    /// </summary>
    internal class SAPConnection : InfoObject
    {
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
        /// Null until set. Clone copies it, but none of the string builders, Validate or IsEmpty
        /// read it.
        /// </summary>
        private bool? _isUnicode;

        /// <summary>
        /// SAP client used to connect to SAP
        /// </summary>
        public string Client
        {
            get { return _client; }
            set { SetProperty(value, ref _client, "Client"); }
        }
        /// <summary>
        /// Language used to connect to SAP
        /// </summary>
        public string Language
        {
            get { return _language; }
            set { SetProperty(value, ref _language, "Language"); }
        }
        /// <summary>
        /// Username used to connect to SAP
        /// </summary>
        public string Username
        {
            get { return _username; }
            set { SetProperty(value, ref _username, "Username"); }
        }
        /// <summary>
        /// Password used to connect to SAP
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { SetProperty(value, ref _password, "Password"); }
        }
        /// <summary>
        /// Names a SharePoint Secure Store target application. When it is set, SAPConnectionManager
        /// takes Username and Password from that store instead of from this object.
        /// </summary>
        public string SecureStoreID
        {
            get { return _secureStoreID; }
            set { SetProperty(value, ref _secureStoreID, "SecureStoreID"); }
        }

        /// <summary>
        /// Connection type used to connect to SAP
        /// </summary>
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

        /// <summary>
        /// Constructor
        /// </summary>
        public SAPConnection() : base()
        {
            // Starting at None makes Validate return false until a real connection type is chosen.
            this.ConnectionType = ConnectionTypes.None;
            this.SetUnchanged();
        }

        /// <summary>
        /// Clones the current connection 
        /// </summary>
        /// <returns>New connection object with same info</returns>
        public override object Clone()
        {
            // The object initializer runs the setters in the order listed, so HasChangesInternal
            // is assigned last and the copy ends with the source's value for it. The copy keeps
            // Password and SecureStoreID, and SAPConnectionManager then overwrites only Username
            // and Password on it.
            return new SAPConnection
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
        /// <summary>
        /// True only when ConnectionType is None and every string field is null. An empty string
        /// counts as set, and IsUnicode is not checked, so an object whose only value is IsUnicode
        /// = true is still empty.
        /// </summary>
        public bool IsEmpty()
        {
            return this.ConnectionType == ConnectionTypes.None &&
                this.Client == null &&
                this.Language == null &&
                this.Username == null &&
                this.Password == null &&
                this.SecureStoreID == null &&
                this.Host == null &&
                this.System == null &&
                this.MessageServer == null &&
                this.Group == null &&
                this.SID == null &&
                this.HTTPURL == null;
        }
        /// <summary>
        /// Checks current connection parameters
        /// </summary>
        /// <returns><b>True</b> if parameters are correct. <b>False</b> otherwise</returns>
        public bool Validate()
        {
            // Client, Language, Username and Password are required for every connection type, so a
            // missing password fails before any server field is looked at.
            if (string.IsNullOrEmpty(this.Client) ||
                string.IsNullOrEmpty(this.Language) ||
                string.IsNullOrEmpty(this.Username) ||
                string.IsNullOrEmpty(this.Password))
            {
                return false;
            }
            switch (this.ConnectionType)
            {
                // System must parse as an int: "00" passes, while "A0" or " " fails.
                case ConnectionTypes.ApplicationServer:
                    int sysnr;
                    return (!string.IsNullOrEmpty(this.Host) &&
                        !string.IsNullOrEmpty(this.System) &&
                        int.TryParse(this.System, out sysnr));
                case ConnectionTypes.MessageServer:
                    return (!string.IsNullOrEmpty(this.MessageServer) &&
                        !string.IsNullOrEmpty(this.Group) &&
                        !string.IsNullOrEmpty(this.SID));
                case ConnectionTypes.HttpUrl:
                    return (!string.IsNullOrEmpty(this.HTTPURL));
                // None, and any value outside the enum, is rejected.
                default:
                    return false;
            }
        }
        public override string ToString()
        {
            // Returns empty only when both Client and Language are missing. If either one is set,
            // all three logon keys are written, and a blank one appears as a key with nothing
            // after the equals sign.
            if ((string.IsNullOrEmpty(this.Client)) &&
                    string.IsNullOrEmpty(this.Language))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            // The fourth argument is the name that gets written, so this output reads like
            // Client=800 Language=EN Username=user1 Host=sap01 System=00. Password is never added
            // here.
            this.AddValueToConnectionString(sb, "CLIENT", this.Client, "Client");
            this.AddValueToConnectionString(sb, "LANG", this.Language, "Language");
            this.AddValueToConnectionString(sb, "USER", this.Username, "Username");
            switch (this.ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    this.AddValueToConnectionString(sb, "ASHOST", this.Host, "Host");
                    this.AddValueToConnectionString(sb, "SYSNR", this.System, "System");
                    break;
                case ConnectionTypes.MessageServer:
                    this.AddValueToConnectionString(sb, "MSHOST", this.MessageServer, "MS");
                    this.AddValueToConnectionString(sb, "R3NAME", this.SID, "SID");
                    this.AddValueToConnectionString(sb, "GROUP", this.Group, "Group");
                    break;
                case ConnectionTypes.HttpUrl:
                    this.AddValueToConnectionString(sb, "HTTPURL", this.HTTPURL, "HttpUrl");
                    break;
                default:
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Truncated text is exactly maxLength characters, including the trailing "...". For
        /// example, a 20-character string with maxLength 10 becomes its first 7 characters plus
        /// "...". Text no longer than maxLength is returned as is. When truncation happens,
        /// maxLength must be at least 3, or Substring gets a negative length.
        /// </summary>
        public string ToString(int maxLength)
        {
            string result = this.ToString();
            if (result.Length > maxLength)
            {
                result = result.Substring(0, maxLength - 3) + "...";
            }
            return result;
        }
        public string ToR3ConnectionString()
        {
            // Any parameter set that Validate rejects yields an empty string rather than an
            // exception.
            if (!this.Validate())
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            this.AddValueToConnectionString(sb, "CLIENT", this.Client);
            this.AddValueToConnectionString(sb, "LANG", this.Language);
            this.AddValueToConnectionString(sb, "USER", this.Username);
            // Unlike ToString, this form carries the password and uses the upper-case keys, e.g.
            // CLIENT=800 LANG=EN USER=user1 PASSWD=pw ASHOST=sap01 SYSNR=00.
            this.AddValueToConnectionString(sb, "PASSWD", this.Password);
            switch (this.ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    this.AddValueToConnectionString(sb, "ASHOST", this.Host);
                    this.AddValueToConnectionString(sb, "SYSNR", this.System);
                    break;
                case ConnectionTypes.MessageServer:
                    this.AddValueToConnectionString(sb, "MSHOST", this.MessageServer);
                    this.AddValueToConnectionString(sb, "R3NAME", this.SID);
                    this.AddValueToConnectionString(sb, "GROUP", this.Group);
                    break;
                case ConnectionTypes.HttpUrl:
                    this.AddValueToConnectionString(sb, "HTTPURL", this.HTTPURL);
                    break;
                default:
                    throw new NotSupportedException(Resources.StringTable.ConnectionTypeIsNotValid);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uses key itself as the written name, which is the form ToR3ConnectionString relies on.
        /// </summary>
        protected void AddValueToConnectionString(StringBuilder sb,
            string key,
            string value)
        {
            this.AddValueToConnectionString(sb, key, value, key);
        }
        /// <summary>
        /// Only keyName is written to sb; key is not. A null value is written as an empty one, such
        /// as LANG=. A value containing a space is wrapped in double quotes and any quotes inside
        /// it become *, so PUBLIC "A" is written as GROUP="PUBLIC *A*". A value with a quote but no
        /// space is written unchanged.
        /// </summary>
        protected void AddValueToConnectionString(StringBuilder sb,
            string key,
            string value,
            string keyName)
        {
            string innerValue = string.IsNullOrEmpty(value) ? string.Empty : value;
            if (sb.Length > 0)
            {
                sb.Append(" ");
            }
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

        /// <summary>
        /// Returns false for null and true if the first Ping succeeds. Otherwise it closes the
        /// connection and reopens it with its own ConnectionString, discarding any exception from
        /// either step. The result is a second Ping, so a failed reopen shows up as false instead
        /// of as an exception.
        /// </summary>
        public static bool CheckConnection(ERPConnect.R3Connection connection)
        {
            if (connection == null)
            {
                return false;
            }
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
                }
                try
                {
                    connection.Open(connection.ConnectionString);
                }
                catch
                {
                }
                return connection.Ping();
            }
        }

    }
}
