using System;
using System.Text;
using ERPConnect;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Resources;
using WebServiceDesigner.Properties;

namespace WebServiceDesigner.Core {
	/// <summary>
	/// Represent a SAP connection.
	/// NOTE: This object is mutable.
	/// </summary>
	internal class SAPConnection : InfoObject {
		/// <summary>
		/// This object is mutable. Only the fields belonging to the current ConnectionType are read
		/// by Validate, ToString and ToR3ConnectionString.
		/// </summary>
		private string _client;
		private string _language;
		private string _username;
		private string _password;
		private ConnectionTypes _connectionType;
		private string _host;
		private string _system;
		private string _messageServer;
		private string _group;
		private string _sid;
		private string _httpUrl;
		private bool? _isUnicode;

		/// <summary>
		/// SAP client number.
		/// </summary>
		public string Client {
			get { return _client; }
			set { SetProperty(value, ref _client, "Client"); }
		}
		/// <summary>
		/// SAP login language.
		/// </summary>
		public string Language {
			get { return _language; }
			set { SetProperty(value, ref _language, "Language"); }
		}
		/// <summary>
		/// SAP user name.
		/// </summary>
		public string Username {
			get { return _username; }
			set { SetProperty(value, ref _username, "Username"); }
		}
		/// <summary>
		/// SAP password.
		/// </summary>
		public string Password {
			get { return _password; }
			set { SetProperty(value, ref _password, "Password"); }
		}
		/// <summary>
		/// Connection type.
		/// </summary>
		public ConnectionTypes ConnectionType {
			get { return _connectionType; }
			set { SetProperty(value, ref _connectionType, "ConnectionType"); }
		}

		// Application server
		// NOTE: These properties are only required when ConnectionType = ApplicationServer.

		/// <summary>
		/// SAP server name or IP address.
		/// </summary>
		public string Host {
			get { return _host; }
			set { SetProperty(value, ref _host, "Host"); }
		}
		/// <summary>
		/// SAP system number.
		/// </summary>
		public string System {
			get { return _system; }
			set { SetProperty(value, ref _system, "System"); }
		}

		// Message server
		// NOTE: These properties are only required when ConnectionType = MessageServer.

		/// <summary>
		/// Message Server.
		/// </summary>
		public string MessageServer {
			get { return _messageServer; }
			set { SetProperty(value, ref _messageServer, "MessageServer"); }
		}
		/// <summary>
		/// SAP Group.
		/// </summary>
		public string Group {
			get { return _group; }
			set { SetProperty(value, ref _group, "Group"); }
		}
		/// <summary>
		/// SAP SID.
		/// </summary>
		public string SID {
			get { return _sid; }
			set { SetProperty(value, ref _sid, "SID"); }
		}

		// HTTP URL
		// NOTE: These properties are only required when ConnectionType = HttpUrl.

		/// <summary>
		/// HTTP(S) URL for XML communication mode.
		/// </summary>
		public string HTTPURL {
			get { return _httpUrl; }
			set { SetProperty(value, ref _httpUrl, "HTTPURL"); }
		}
		/// <summary>
		/// Whether or not the SAP system is a Unicode system.
		/// </summary>
		public bool? IsUnicode {
			get { return _isUnicode; }
			set { SetProperty(value, ref _isUnicode, "IsUnicode"); }
		}

		/// <summary>
		/// Descriptive text expressing this object's current state.
		/// </summary>
		public string StatusText {
			// Only IsUnicode == true adds the suffix, so null counts as not Unicode. A None type
			// with fields set falls through to the empty text, as an empty instance does.
			get {
				if (IsEmpty() == false) {
					string unicodeSuffix = IsUnicode == true ? " (UNICODE)" : string.Empty;
					switch (ConnectionType) {
						case ConnectionTypes.ApplicationServer:
							return string.Format("{0}: {1}{2}", StringTable.SAPConnectionText, (string.IsNullOrEmpty(Host) ? string.Empty : Host), unicodeSuffix);
						case ConnectionTypes.MessageServer:
							return string.Format("{0}: {1}{2}", StringTable.SAPConnectionText, (string.IsNullOrEmpty(MessageServer) ? string.Empty : MessageServer), unicodeSuffix);
						case ConnectionTypes.HttpUrl:
							return string.Format("{0}: {1}{2}", StringTable.SAPConnectionText, (string.IsNullOrEmpty(HTTPURL) ? string.Empty : HTTPURL), unicodeSuffix);
					}
				}
				return StringTable.SAPConnectionTextEmpty;
			}
		}

		/// <summary>
		/// Create a SAP connection object from settings saved in local user settings.
		/// </summary>
		public SAPConnection() {
			// Set before loading, so a saved type that is missing or fails to parse leaves None.
			ConnectionType = ConnectionTypes.None;
			LoadSettings();
			// Called after loading, so the values just loaded become the unchanged baseline.
			SetUnchanged();
		}

		/// <summary>
		/// Create a deep copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a deep copy of the current instance.</returns>
		public override object Clone() {
			// The object initializer runs the parameterless constructor first, which reads user
			// settings. Every property is then overwritten. HasChangesInternal is assigned last,
			// so the source's change state replaces anything the setters above recorded.
			return new SAPConnection {
				Client = Client,
				Language = Language,
				Username = Username,
				Password = Password,
				ConnectionType = ConnectionType,

				// Application Server properties
				Host = Host,
				System = System,

				// Message Server properties
				MessageServer = MessageServer,
				Group = Group,
				SID = SID,

				// HTTP(S) URL properties
				HTTPURL = HTTPURL,
				IsUnicode = IsUnicode,

				HasChangesInternal = HasChangesInternal
			};
		}

		/// <summary>
		/// Determine whether or not the current instance is empty.
		/// </summary>
		public bool IsEmpty() {
			// Only null counts as unset. An empty string, which LoadSettings assigns to Client,
			// Language and Username, makes the instance non-empty.
			return (ConnectionType == ConnectionTypes.None &&
					Client == null &&
					Language == null &&
					Username == null &&
					Password == null &&
					Host == null &&
					System == null &&
					MessageServer == null &&
					Group == null &&
					SID == null &&
					HTTPURL == null);
		}
		/// <summary>
		/// Perform simple validation.
		/// </summary>
		public bool Validate() {
			// Credentials are required for every connection type. Password is never loaded from
			// settings, so a freshly loaded instance fails here until a password is entered.
			if (string.IsNullOrEmpty(Client) ||
				string.IsNullOrEmpty(Language) ||
				string.IsNullOrEmpty(Username) ||
				string.IsNullOrEmpty(Password)) {
				return false;
			}
			switch (ConnectionType) {
				case ConnectionTypes.ApplicationServer:
					// System must parse as an integer: "00" passes and "0a" fails.
					int systemNumber;
					return (string.IsNullOrEmpty(Host) == false &&
							string.IsNullOrEmpty(System) == false &&
							int.TryParse(System, out systemNumber));
				case ConnectionTypes.MessageServer:
					return (string.IsNullOrEmpty(MessageServer) == false &&
							string.IsNullOrEmpty(Group) == false &&
							string.IsNullOrEmpty(SID) == false);
				case ConnectionTypes.HttpUrl:
					return (string.IsNullOrEmpty(HTTPURL) == false);
			}
			// None and any other type are invalid.
			return false;
		}

		/// <summary>
		/// Load connection details from local user settings.
		/// </summary>
		public void LoadSettings() {
			try {
				Client = Settings.Default.SAPConnectionClient ?? string.Empty;
				Language = Settings.Default.SAPConnectionLanguage ?? string.Empty;
				Username = Settings.Default.SAPConnectionUsername ?? string.Empty;
				// The password is not read from settings and always starts empty.
				Password = string.Empty;
				// Enum.Parse throws on an unrecognised name. The empty catch swallows it, leaving
				// Client, Language and Username loaded and the type unchanged. Only the fields of
				// the loaded type are read.
				ConnectionType = string.IsNullOrEmpty(Settings.Default.SAPConnectionConnectionType) ? ConnectionTypes.None : (ConnectionTypes)Enum.Parse(typeof(ConnectionTypes), Settings.Default.SAPConnectionConnectionType);
				switch (ConnectionType) {
					case ConnectionTypes.ApplicationServer:
						Host = Settings.Default.SAPConnectionHost;
						System = Settings.Default.SAPConnectionSystem;
						break;
					case ConnectionTypes.MessageServer:
						MessageServer = Settings.Default.SAPConnectionMessageServer;
						Group = Settings.Default.SAPConnectionGroup;
						SID = Settings.Default.SAPConnectionSID;
						break;
					case ConnectionTypes.HttpUrl:
						HTTPURL = Settings.Default.SAPConnectionHTTPURL;
						break;
				}
			}
			catch { }
		}

		/// <summary>
		/// Return a descriptive connection string without the password.
		/// </summary>
		/// <returns>A descriptive connection string without the password.</returns>
		public override string ToString() {
			// Without client and language the result is empty, even if the server fields are set.
			if (string.IsNullOrEmpty(Client) && string.IsNullOrEmpty(Language)) {
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			// This uses display names, not R3 keys, and never includes the password. Client 100,
			// language EN and user ABC on an application server give "Client=100 Language=EN
			// Username=ABC Host=... System=...".
			AddValueToConnectionString(sb, "CLIENT", Client, "Client");
			AddValueToConnectionString(sb, "LANG", Language, "Language");
			AddValueToConnectionString(sb, "USER", Username, "Username");
			switch (ConnectionType) {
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
		/// <summary>
		/// Return the descriptive connection string, shortened to the specified length.
		/// </summary>
		/// <returns>The descriptive connection string, shortened to the specified length.</returns>
		public string ToString(int maxLength) {
			var connectionString = ToString();
			// The result is exactly maxLength characters long: for 20, the first 17 characters
			// plus "...". A maxLength below 3 makes Substring throw.
			if (connectionString.Length > maxLength) {
				connectionString = connectionString.Substring(0, maxLength - 3) + "...";
			}
			return connectionString;
		}

		/// <summary>
		/// Create an R3 connection string using the current instance.
		/// </summary>
		/// <returns>A string that can be used to create an R3Connection instance.</returns>
		public string ToR3ConnectionString() {
			// An invalid instance yields an empty string, never a partial one.
			if (Validate() == false) {
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			AddValueToConnectionString(sb, "CLIENT", Client);
			AddValueToConnectionString(sb, "LANG", Language);
			AddValueToConnectionString(sb, "USER", Username);
			// Unlike ToString, this includes the password in clear text.
			AddValueToConnectionString(sb, "PASSWD", Password);
			switch (ConnectionType) {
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
					throw new NotSupportedException("SAP Connection type is not valid.");
			}
			return sb.ToString();
		}

		protected void AddValueToConnectionString(StringBuilder sb, string key, string value) {
			AddValueToConnectionString(sb, key, value, key);
		}
		protected void AddValueToConnectionString(StringBuilder sb, string key, string value, string keyName) {
			// Null becomes empty, so the key is still written, e.g. "USER=".
			string v = string.IsNullOrEmpty(value) ? string.Empty : value;
			if (sb.Length > 0) {
				sb.Append(" ");
			}
			// Only a space triggers quoting, and a value without one is written as is, double
			// quotes included. Inside quotes each double quote becomes '*', so a b"c gives KEY="a
			// b*c".
			if (v.Contains(" ") == false) {
				// If there are no spaces in the string, we can omit the quotes.
				sb.AppendFormat("{0}={1}", keyName, v);
			}
			else {
				// Otherwise, add quotes around the value.
				// Any double quotes that appear are replaced.
				if (v.Contains("\"")) {
					v = v.Replace("\"", "*");
				}
				sb.AppendFormat("{0}=\"{1}\"", keyName, v);
			}
		}

		/// <summary>
		/// Check connection state and reopen it if necessary.
		/// </summary>
		public static bool CheckConnection(R3Connection connection) {
			if (connection == null) {
				return false;
			}
			// A connection that answers the ping is returned untouched.
			if (connection.Ping()) {
				return true;
			}
			// Close errors are ignored so a broken connection still gets a reopen attempt. Open
			// errors are ignored too, so only the final Ping decides the result.
			try {
				connection.Close();
			}
			catch { }
			try {
				connection.Open(connection.ConnectionString);
			}
			catch { }
			return connection.Ping();
		}

	}
}
