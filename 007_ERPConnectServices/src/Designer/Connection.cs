#region Using Directives

using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ERPConnect;

#endregion

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Represents a RFC connection.
    /// Single point of truth for the connection data.
    /// </summary>
    internal class Connection
    {
        public ConnectionType Type;

        public string Extensions;

        public string Client;

        public string Language;

        public string Username;

        public string Password;

        public string Host;

        public string SystemNumber;

        public string MessageServer;

        public string LogonGroup;

        public string SID;

        public string HTTPUrl;

        // Initalize to avoid null reference warnings.
        public Connection()
        {
            // Every field starts non-empty-safe: strings are empty, never null, so IsNullOrEmpty
            // checks and string operations work on a fresh instance.
            Type = ConnectionType.SingleApplicationServer;
            Extensions = string.Empty;
            Client = string.Empty;
            Language = string.Empty;
            Username = string.Empty;
            Password = string.Empty;
            Host = string.Empty;
            SystemNumber = string.Empty;
            MessageServer = string.Empty;
            LogonGroup = string.Empty;
            SID = string.Empty;
            HTTPUrl = string.Empty;
        }

        /// <summary>
        /// Converts the connexion string to the connection string of the RFC provider,
        /// and parses it using the <see cref="Parse"/> method.
        /// </summary>
        public Connection(string connectionString)
            : this()
        {
            // Null or empty input leaves every field at its default.
            string destinationConnectionString = ConvertConnectionString(connectionString);
            if (string.IsNullOrEmpty(destinationConnectionString))
            {
                return;
            }

            Parse(destinationConnectionString);
        }

        #region Private Methods

        private string ConvertConnectionString(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return string.Empty;
            }

            // Check if client is part of the connectionString
            bool isSap = false;
            var sb = new StringBuilder();

            // Both comma and semicolon separate pairs, e.g. "Client=800;Host=srv".
            char[] separators = ",;".ToCharArray();
            // A ConnectionString may contain a connection to DestA and a connection to DestB 
            // e. g. "DestA.Usr=Foo;DestA.AsHost=Bar;DestB.Usr=Foo1;DestB.AsHost=Bar1;"
            string[] keyValuePairs = (connectionString ?? string.Empty).Split(separators);

            foreach (string p in keyValuePairs)
            {
                string[] keyValue = p.Split("=".ToCharArray());
                // A part without exactly one '=' is skipped, e.g. "Password=a=b" or "Foo".
                if (keyValue.Length == 2)
                {
                    // Keys match case-insensitively. The value loses surrounding single and double
                    // quotes but keeps its spaces.
                    string key = keyValue[0].Trim().ToUpper();
                    string value = keyValue[1].Trim("'\"".ToCharArray());

                    switch (key)
                    {
                        case "CLIENT":
                            isSap = true;
                            AddValueToConnectionString(sb, "CLIENT", value);
                            break;
                        case "LANGUAGE":
                            isSap = true;
                            AddValueToConnectionString(sb, "LANG", value);
                            break;
                        case "USERNAME":
                            isSap = true;
                            AddValueToConnectionString(sb, "USER", value);
                            break;
                        case "PASSWORD":
                            isSap = true;
                            AddValueToConnectionString(sb, "PASSWD", value);
                            break;
                        case "HOST":
                            isSap = true;
                            AddValueToConnectionString(sb, "ASHOST", value);
                            break;
                        case "SYSTEM":
                        case "SYSTEMNUMBER":
                            isSap = true;
                            AddValueToConnectionString(sb, "SYSNR", value);
                            break;
                    }
                }
            }

            // Once one known key is found, only known keys are kept: "Client=800;Foo=1" becomes
            // "CLIENT=800". Without any known key the input is passed on unchanged as provider
            // syntax, e.g. "CLIENT=800 LANG=EN".
            return isSap ? sb.ToString() : connectionString;
        }

        /// <summary>
        /// Pairs are separated by single spaces. A value without a space is appended as is. A value
        /// with a space is put in double quotes, and any inner double quotes become '*', e.g.
        /// PASSWD="my *pw* x". The value must not be null, because Contains is called on it.
        /// </summary>
        private void AddValueToConnectionString(StringBuilder sb, string key, string value)
        {
            string convertedValue = value;

            if (sb.Length > 0)
            {
                sb.Append(" ");
            }

            if (!convertedValue.Contains(" "))
            {
                sb.AppendFormat("{0}={1}", key, convertedValue);
            }
            else
            {
                if (convertedValue.Contains("\""))
                {
                    // in a quoted string escape sequences "" are not allowed (in ERPConnect ?!?)
                    convertedValue = convertedValue.Replace("\"", "*");
                }

                sb.AppendFormat("{0}=\"{1}\"", key, convertedValue);
            }
        }

        /// <summary>
        /// Parses the connection string and fills the corresponding members.
        /// </summary>
        private void Parse(string connectionString)
        {
            var extensions = new StringBuilder();

            try
            {
                // Unfortunately the word character class does not tell, which characters are treated to be word characters exactly.
                const string pattern = @"\G\s*(?<Key>\w+)\s*\=\s*(?<Value>(\x22)((?!\1).|\1{2})*\1|((?!\x20).)*)\s*";
                // \G makes each match start where the previous one ended, so parsing stops at the
                // first text that is not key=value. A value is either a double-quoted string in
                // which "" stands for a quote, or a run of non-blank characters, possibly empty.
                var parser = new Regex(pattern);
                MatchCollection keyValuePairs = parser.Matches(connectionString);
                if (keyValuePairs == null || keyValuePairs.Count == 0)
                {
                    throw new ERPException("Format is not valid.");
                }

                foreach (Match keyValuePair in keyValuePairs)
                {
                    if (!keyValuePair.Success)
                    {
                        throw new ERPException("Format is not valid.");
                    }

                    string[] keyValue = keyValuePair.Value.Split("=".ToCharArray(), 2);

                    // trim key and trim blanks and " from value
                    string key = keyValue[0].Trim().ToUpper();
                    // Surrounding blanks and double quotes are removed, so PASSWD="a b" gives a b.
                    string value = keyValue[1].Trim(" \"".ToCharArray());
                    switch (key)
                    {
                        case "CLIENT":
                            Client = value;
                            break;
                            
                        case "LANG":
                            Language = value;
                            break;
                            
                        case "USER":
                            Username = value;
                            break;
                            
                        case "PASSWD":
                            Password = value;
                            break;
                            
                        case "ASHOST":
                            Host = value;
                            break;
                            
                        case "SYSNR":
                            SystemNumber = value;
                            break;

                        case "MSHOST":
                            MessageServer = value;
                            break;
                            
                        case "GROUP":
                            LogonGroup = value;
                            break;
                            
                        case "R3NAME":
                            SID = value;
                            break;

                        case "HTTPURL":
                            HTTPUrl = value;
                            break;
                        // Unknown keys are kept, uppercased and re-quoted, in Extensions, and
                        // ToString appends them again.
                        default:
                            if (extensions.Length > 0)
                            {
                                extensions.Append(" ");
                            }

                            extensions.AppendFormat("{0}=\"{1}\"", key, value);
                            break;
                    }
                }

                Extensions = extensions.ToString();

                // when all required parameter are validated just parse, now detect the connection type
                if (!string.IsNullOrEmpty(MessageServer))
                {
                    Type = ConnectionType.LoadBalancing;
                }
                else if (!string.IsNullOrEmpty(HTTPUrl))
                {
                    Type = ConnectionType.HTTPUrl;
                }
                else
                {
                    Type = ConnectionType.SingleApplicationServer;
                }
            }
            catch (Exception e)
            {
                // Format errors pass through unchanged. Any other failure is wrapped, so callers
                // only need to handle ERPException.
                if (e is ERPException)
                {
                    // if it is a validation error, rethrow
                    throw;
                }

                throw new ERPException("ConnectionString could not be processed.", e);
            }
        }

        #endregion

        /// <summary>
        /// Checks, if all mandatory parameters are available.
        /// </summary>
        public bool Validate()
        {
            // If client or language or username or password is empty which are mandatory in each connection type, then quit
            if (string.IsNullOrEmpty(Client) || string.IsNullOrEmpty(Language) || string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                // These four are required by every connection type.
                return false;
            }

            // the rest of the mandatory parameters are connection type specific, so let's check according to the connection type
            switch (Type)
            {
                case ConnectionType.SingleApplicationServer:
                    // if host and SystemNumber are ok, then the connection is valid
                    int number;
                    // The system number must parse as Int32: "00" passes, "0a" fails.
                    return !string.IsNullOrEmpty(Host) && !string.IsNullOrEmpty(SystemNumber) &&
                           Int32.TryParse(SystemNumber, out number);

                case ConnectionType.LoadBalancing:
                    // if MessageServer, LogonGroup and SID are ok, the connection is valid
                    return !string.IsNullOrEmpty(MessageServer) && !string.IsNullOrEmpty(LogonGroup) &&
                           !string.IsNullOrEmpty(SID);

                case ConnectionType.HTTPUrl:
                    // if HTTPUrl is ok, the connection is valid
                    return !string.IsNullOrEmpty(HTTPUrl);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Try to connect to the SAP system.
        /// </summary>
        public bool Test()
        {
            System.Exception exception;
            return Test(out exception);
        }

        /// <summary>
        /// Try to connect to the SAP system. Provides the exception.
        /// </summary>
        /// <param name="exception">exception in case of error.</param>
        public bool Test(out Exception exception)
        {
            // On failure the exception is InvalidOperationException for invalid data, or whatever
            // Open threw. If ToR3Connection returns null, the result is false with exception still
            // null.
            exception = null;
            if (Validate())
            {
                try
                {
                    R3Connection r3Connection = ToR3Connection();
                    if (r3Connection != null)
                    {
                        // The connection is opened and closed immediately, so success only shows
                        // that a logon worked.
                        r3Connection.Open();
                        r3Connection.Close();
                        return true;
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
            }
            else
            {
                // try to explain the problem
                exception = new InvalidOperationException("Connection data are not valid");
            }

            return false;
        }

        /// <summary>
        /// Builds a string representation of the connection appropriate
        /// for usage in describing the data model.
        /// </summary>
        public string ToFormatString()
        {
            // Writes the placeholders USER=""{0}"" and PASSWD=""{1}"" instead of the credentials.
            return ToString(false, false);
        }

        // overridden to visualize the test connection a bit more friendly
        public override string ToString()
        {
            return ToString(true, true);
        }

        public string ToString(bool obfuscatePassword)
        {
            return ToString(obfuscatePassword, true);
        }

        public string ToString(bool obfuscatePassword, bool fillUserAndPasswd)
        {
            // Incomplete data gives an empty string, so ToR3Connection and debug views never see a
            // partial string.
            if (!Validate())
            {
                return string.Empty;
            }

            string practicalPassword = string.Empty;
            if (fillUserAndPasswd)
            {
                practicalPassword = string.IsNullOrEmpty(Password) ? string.Empty : Password;
                if (obfuscatePassword)
                {
                    practicalPassword = Obfuscation.ObfuscateMore(practicalPassword);
                }
                else
                {
                    practicalPassword = Obfuscation.DeobfuscateMore(practicalPassword);
                }
            }

            // we always use the .NET specific DataProviderParameters
            var sb = new StringBuilder();
            if (fillUserAndPasswd)
            {
                AddValueToConnectionString(sb, "USER", Username);
                AddValueToConnectionString(sb, "PASSWD", practicalPassword);
            }
            else
            {
                AddValueToConnectionString(sb, "USER", "\"\"{0}\"\"");
                AddValueToConnectionString(sb, "PASSWD", "\"\"{1}\"\"");
            }

            AddValueToConnectionString(sb, "LANG", Language);
            AddValueToConnectionString(sb, "CLIENT", Client);

            // Only the fields of the current type are written; a LoadBalancing connection drops
            // Host and SystemNumber.
            switch (Type)
            {
                case ConnectionType.SingleApplicationServer:
                    AddValueToConnectionString(sb, "ASHOST", Host);
                    AddValueToConnectionString(sb, "SYSNR", SystemNumber);
                    break;
                case ConnectionType.LoadBalancing:
                    AddValueToConnectionString(sb, "MSHOST", MessageServer);
                    AddValueToConnectionString(sb, "R3NAME", SID);
                    AddValueToConnectionString(sb, "GROUP", LogonGroup);
                    break;
                case ConnectionType.HTTPUrl:
                    AddValueToConnectionString(sb, "HTTPURL", HTTPUrl);
                    break;
            }

            if (!string.IsNullOrEmpty(Extensions))
            {
                sb.Append(" ").Append(Extensions);
            }

            return sb.ToString();
        }

        public R3Connection ToR3Connection()
        {
            if (Validate())
            {
                try
                {
                    // Any exception from the constructor is swallowed and null is returned, so
                    // callers must check for null.
                    return new R3Connection(ToString(false));
                }
                catch
                {
                }
            }
            return null;
        }
    }
}
