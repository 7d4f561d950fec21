/*
 * Holds the settings of one R3 connection as public string fields and converts between them and a
 * space-separated KEY=value connection string. The string constructor first rewrites a comma or
 * semicolon separated form with long key names into the short-key form, then Parse fills the
 * fields, keeps unknown keys in Extensions and picks Type from the fields that are set. Validate
 * gates ToString, Test and ToR3Connection: invalid data yields an empty string, false or null.
 * ToString writes the fields back in the form Parse reads, and Test opens and closes a real
 * R3Connection built from that string.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ERPConnect;

namespace ERPConnectServices.Designer
{
    internal class Connection
    {
        /// <summary>
        /// Only Parse changes this after construction: MSHOST wins over HTTPURL, and anything else
        /// falls back to SingleApplicationServer. Validate and ToString use it to decide which
        /// group of fields counts.
        /// </summary>
        public ConnectionType Type;
        /// <summary>
        /// Space-separated KEY="value" pairs for every key Parse does not map to a field, with keys
        /// upper-cased. ToString appends it unchanged after all known keys.
        /// </summary>
        public string Extensions;

        #region General
        public string Client;
        public string Language;
        #endregion

        #region Authentication
        public string Username;
        /// <summary>
        /// ToString runs this value through one of two helper transforms before writing it, so
        /// ToR3Connection (flag false) and ToString() (flag true) write different forms of it.
        /// </summary>
        public string Password;
        #endregion

        #region Single application server
        public string Host;
        public string SystemNumber;
        #endregion

        #region Load balancing
        public string MessageServer;
        public string LogonGroup;
        /// <summary>
        /// Read from and written as the R3NAME key.
        /// </summary>
        public string SID;
        #endregion

        #region HTTP URL
        public string HTTPUrl;
        #endregion

        public Connection()
        {
            this.Type = ConnectionType.SingleApplicationServer;
            this.Extensions = string.Empty;
            this.Client = string.Empty;
            this.Language = string.Empty;
            this.Username = string.Empty;
            this.Password = string.Empty;
            this.Host = string.Empty;
            this.SystemNumber = string.Empty;
            this.MessageServer = string.Empty;
            this.LogonGroup = string.Empty;
            this.SID = string.Empty;
            this.HTTPUrl = string.Empty;
        }

        /// <summary>
        /// With a null or empty string, conversion yields empty, Parse is skipped and all fields
        /// keep the defaults set by this().
        /// </summary>
        public Connection(string connectionString) : this()
        {
            string convertedConnectionString = ConvertConnectionString(connectionString);
            if (string.IsNullOrEmpty(convertedConnectionString))
                return;

            Parse(convertedConnectionString);
        }

        /// <summary>
        /// Splits on ',' and ';' and then on '=', so a word whose value itself contains '=' gives
        /// more than two parts and is skipped. Keys match case-insensitively; values lose
        /// surrounding single or double quotes but not spaces. Example: "Client=800; Username=bob"
        /// becomes "CLIENT=800 USER=bob". A native string such as "ASHOST=h SYSNR=00" is one word
        /// with three parts, so nothing matches and it passes through unchanged.
        /// </summary>
        private string ConvertConnectionString(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return string.Empty;

            bool convert = false;
            StringBuilder sb = new StringBuilder();
            string[] words = (connectionString ?? string.Empty).Split(",;".ToCharArray());

            foreach (string word in words)
            {
                string[] connParts = word.Split("=".ToCharArray());
                if (connParts.Length != 2)
                    continue;
                string key = connParts[0].Trim().ToUpper();
                string value = connParts[1].Trim("'\"".ToCharArray());
                switch (key)
                {
                    case "CLIENT":
                        convert = true;
                        this.AddValueToConnectionString(sb, "CLIENT", value);
                        break;
                    case "LANGUAGE":
                        convert = true;
                        this.AddValueToConnectionString(sb, "LANG", value);
                        break;
                    case "USERNAME":
                        convert = true;
                        this.AddValueToConnectionString(sb, "USER", value);
                        break;
                    case "PASSWORD":
                        convert = true;
                        this.AddValueToConnectionString(sb, "PASSWD", value);
                        break;
                    case "HOST":
                        convert = true;
                        this.AddValueToConnectionString(sb, "ASHOST", value);
                        break;
                    case "SYSTEM":
                    case "SYSTEMNUMBER":
                        convert = true;
                        this.AddValueToConnectionString(sb, "SYSNR", value);
                        break;
                }
            }

            // When at least one long key was recognised, only the recognised keys survive; any
            // other keys in the input are left out of the returned string.
            if (!convert)
                return connectionString;

            return sb.ToString();
        }

        /// <summary>
        /// Entries are separated by one space. A value containing a space is wrapped in double
        /// quotes, and any double quote inside it becomes '*', since the quoted form has no escape
        /// here. A value without spaces is written raw, quotes included. Example: key LANG, value
        /// "E N" gives LANG="E N".
        /// </summary>
        private void AddValueToConnectionString(StringBuilder sb, string key, string value)
        {
            string val = value;

            if (sb.Length > 0) sb.Append(" ");
            if (val.Contains(" "))
            {
                if (val.Contains("\""))
                    val = val.Replace("\"", "*");

                sb.AppendFormat("{0}=\"{1}\"", key, val);
            }
            else
            {
                sb.AppendFormat("{0}={1}", key, val);
            }
        }

        private void Parse(string connectionString)
        {
            StringBuilder extensions = new StringBuilder();
            try
            {
                // \G anchors every match where the previous one ended, so matching stops at the
                // first token that does not fit, and the rest of the string is ignored without
                // error. A value is either a double-quoted run, in which a doubled quote stands
                // for one quote, or a run of non-space characters.
                string unquotedvalueRegex = "\\G\\s*(?<Key>\\w+)\\s*\\=\\s*(?<Value>(\\x22)((?!\\1).|\\1{2})*\\1|((?!\\x20).)*)\\s*";

                MatchCollection mc = new Regex(unquotedvalueRegex).Matches(connectionString);
                // An empty match collection means even the first token did not start with KEY=.
                if (mc == null || mc.Count == 0)
                    throw new ERPException("Format is not valid.");

                foreach (Match m in mc)
                {
                    if (!m.Success)
                        throw new ERPException("Format is not valid.");

                    var intro = m.Value;
                    // Splitting on the first '=' only keeps any further '=' inside the value.
                    var parts = intro.Split("=".ToCharArray(), 2);
                    string key = parts[0].Trim().ToUpper();
                    // Surrounding spaces and double quotes are stripped, but doubled quotes inside
                    // a quoted value stay doubled.
                    string value = parts[1].Trim(" \"".ToCharArray());

                    switch (key)
                    {
                        // General
                        case "CLIENT":
                            this.Client = value;
                            break;
                        case "LANG":
                            this.Language = value;
                            break;
                        // Authentication
                        case "USER":
                            this.Username = value;
                            break;
                        case "PASSWD":
                            this.Password = value;
                            break;
                        // Single application server
                        case "ASHOST":
                            this.Host = value;
                            break;
                        case "SYSNR":
                            this.SystemNumber = value;
                            break;
                        // Load balancing
                        case "MSHOST":
                            this.MessageServer = value;
                            break;
                        case "GROUP":
                            this.LogonGroup = value;
                            break;
                        case "R3NAME":
                            this.SID = value;
                            break;
                        // HTTP URL
                        case "HTTPURL":
                            this.HTTPUrl = value;
                            break;
                        // Default case, add to conn. string extensions other than specified
                        default:
                            if (extensions.Length > 0) extensions.Append(" ");
                            // Example: TRACE="x y" is kept as TRACE="x y" in Extensions, and
                            // trace=3 becomes TRACE="3".
                            extensions.AppendFormat("{0}=\"{1}\"", key, value);
                            break;
                    }
                }

                this.Extensions = extensions.ToString();

                if (!string.IsNullOrEmpty(this.MessageServer))
                    this.Type = ConnectionType.LoadBalancing;
                else if (!string.IsNullOrEmpty(this.HTTPUrl))
                    this.Type = ConnectionType.HTTPUrl;
                else
                    this.Type = ConnectionType.SingleApplicationServer;
            }
            catch (Exception exc)
            {
                // Errors already of the connector's exception type keep their message; any other
                // failure is wrapped so callers only see ERPException.
                if (exc is ERPException)
                    throw;

                throw new ERPException("ConnectionString could not be processed.", exc);
            }
        }

        /// <summary>
        /// Client, language, user and password are required for every type, so ToFormatString also
        /// needs user and password set even though it writes placeholders for them. A single server
        /// needs a system number that int.TryParse accepts: "00" passes, "0A" fails. A Type outside
        /// the three handled cases is invalid.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrEmpty(this.Client) || string.IsNullOrEmpty(Language)
                || string.IsNullOrEmpty(this.Username) || string.IsNullOrEmpty(Password))
                return false;

            switch (this.Type)
            {
                case ConnectionType.SingleApplicationServer:
                    {
                        int systemNum;
                        return !string.IsNullOrEmpty(this.Host)
                            && !string.IsNullOrEmpty(this.SystemNumber)
                            && int.TryParse(this.SystemNumber, out systemNum);
                    }
                case ConnectionType.LoadBalancing:
                    return !string.IsNullOrEmpty(this.MessageServer)
                        && !string.IsNullOrEmpty(this.LogonGroup)
                        && !string.IsNullOrEmpty(this.SID);
                case ConnectionType.HTTPUrl:
                    return !string.IsNullOrEmpty(this.HTTPUrl);
            }

            return false;
        }

        public bool Test()
        {
            Exception ex;
            return this.Test(out ex);
        }

        /// <summary>
        /// Returns false in three ways: invalid data sets an InvalidOperationException, a failure
        /// while opening or closing sets the thrown exception, and a null from ToR3Connection
        /// leaves exception null.
        /// </summary>
        public bool Test(out Exception exception)
        {
            exception = null;
            if (this.Validate())
            {
                try
                {
                    R3Connection r3conn = this.ToR3Connection();
                    if (r3conn != null)
                    {
                        r3conn.Open();
                        r3conn.Close();

                        return true;
                    }
                }
                catch (Exception exc)
                {
                    exception = exc;
                }
            }
            else
            {
                exception = new InvalidOperationException("Connection data are not valid");
            }

            return false;
        }

        /// <summary>
        /// Passing false for both flags writes no password transform and puts placeholders in place
        /// of user and password.
        /// </summary>
        public string ToFormatString()
        {
            return this.ToString(false, false);
        }

        public override string ToString()
        {
            return this.ToString(true, true);
        }

        public string ToString(bool obfuscatePassword)
        {
            return this.ToString(obfuscatePassword, true);
        }

        /// <summary>
        /// Keys are written in a fixed order: USER, PASSWD, LANG, CLIENT, the keys of the current
        /// Type, then Extensions. Example for a single server: USER=bob PASSWD=… LANG=EN CLIENT=800
        /// ASHOST=host SYSNR=00.
        /// </summary>
        public string ToString(bool obfuscatePassword, bool fillUserAndPasswd)
        {
            if (!this.Validate())
                return string.Empty;

            string password = string.Empty;
            if (fillUserAndPasswd)
            {
                password = string.IsNullOrEmpty(this.Password) ? string.Empty : this.Password;
                password = obfuscatePassword
                    ? Obfuscation.ObfuscateMore(password)
                    : Obfuscation.DeobfuscateMore(password);
            }
            StringBuilder sb = new StringBuilder();
            // User and password are only filled when requested,
            // otherwise format placeholders are written
            if (fillUserAndPasswd)
            {
                this.AddValueToConnectionString(sb, "USER", this.Username);
                this.AddValueToConnectionString(sb, "PASSWD", password);
            }
            else
            {
                // The placeholder text contains no space, so it is written raw: USER=""{0}""
                // PASSWD=""{1}"".
                this.AddValueToConnectionString(sb, "USER", "\"\"{0}\"\"");
                this.AddValueToConnectionString(sb, "PASSWD", "\"\"{1}\"\"");
            }
            // others
            this.AddValueToConnectionString(sb, "LANG", this.Language);
            this.AddValueToConnectionString(sb, "CLIENT", this.Client);

            switch (this.Type)
            {
                case ConnectionType.SingleApplicationServer:
                    this.AddValueToConnectionString(sb, "ASHOST", this.Host);
                    this.AddValueToConnectionString(sb, "SYSNR", this.SystemNumber);
                    break;
                case ConnectionType.LoadBalancing:
                    this.AddValueToConnectionString(sb, "MSHOST", this.MessageServer);
                    this.AddValueToConnectionString(sb, "R3NAME", this.SID);
                    this.AddValueToConnectionString(sb, "GROUP", this.LogonGroup);
                    break;
                case ConnectionType.HTTPUrl:
                    this.AddValueToConnectionString(sb, "HTTPURL", this.HTTPUrl);
                    break;
            }
            if (!string.IsNullOrEmpty(this.Extensions))
                sb.Append(" ").Append(this.Extensions);

            return sb.ToString();
        }

        /// <summary>
        /// Returns null both for invalid data and when the R3Connection constructor throws; that
        /// exception is discarded, so Test cannot report it.
        /// </summary>
        public ERPConnect.R3Connection ToR3Connection()
        {
            if (this.Validate())
            {
                try
                {
                    string connectionString = this.ToString(false);
                    ERPConnect.R3Connection r3conn = new R3Connection(connectionString);

                    return r3conn;
                }
                catch { }
            }

            return null;
        }
    }
}
