// Stands in for the SAP RFC library (ERPConnect45): the client connection. It reaches no network;
// it logs on to the SAP system held in memory (SapSystem), whose data file names the host names
// and system number it answers to.
using System;
using System.Collections.Generic;
using System.Text;
using ERPConnect.BW;
using ERPConnect.Queries;

namespace ERPConnect
{
    public class R3Connection : IDisposable
    {
        private string connectionString = string.Empty;

        internal SapSystem System { get; private set; }

        public R3Connection()
        {
        }

        public R3Connection(string connectionString) : this()
        {
            ConnectionString = connectionString;
        }

        public R3Connection(string host, int systemNumber, SNCSettings sncSettings, string language, string client) : this()
        {
            Host = host;
            SystemNumber = systemNumber;
            SNCSettings = sncSettings;
            Language = language;
            Client = client;
        }

        public string Host { get; set; }

        internal int SystemNumber { get; set; }

        internal string UserName { get; set; }

        internal string Password { get; set; }

        public string Language { get; set; }

        public string Client { get; set; }

        public ClientProtocol Protocol { get; set; }

        public bool UsesLoadBalancing { get; set; }

        public string MessageServer { get; set; }

        public string LogonGroup { get; set; }

        public string SID { get; set; }

        public SNCSettings SNCSettings { get; set; }

        public bool MultithreadingEnvironment { get; set; }

        /// <summary>Whether the logged-on system is a Unicode system.</summary>
        public bool IsUnicode
        {
            get { return RequireOpen().Unicode; }
        }

        /// <summary>
        /// The R/3 connection string: KEY=VALUE pairs parted by blanks, values optionally in quotes
        /// (CLIENT, LANG, USER, PASSWD, ASHOST, SYSNR, MSHOST, R3NAME, GROUP). Setting it sets the
        /// properties it names.
        /// </summary>
        public string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? string.Empty;
                foreach (KeyValuePair<string, string> pair in ParseConnectionString(connectionString))
                    Apply(pair.Key, pair.Value);
            }
        }

        public void Open()
        {
            if (System != null)
                return;
            SapSystem system = SapSystem.Find(this);
            system.Logon(this);
            System = system;
        }

        public void Open(string connectionString)
        {
            ConnectionString = connectionString;
            Open();
        }

        /// <summary>Logs on with an SAP logon ticket instead of user and password.</summary>
        public void OpenSSO(string ticket)
        {
            if (System != null)
                return;
            SapSystem system = SapSystem.Find(this);
            system.LogonWithTicket(this, ticket);
            System = system;
        }

        public bool Ping()
        {
            // This stub only reports whether Open has succeeded and Close has not run since. The
            // library's Ping checks with the SAP system that the connection still answers.
            return System != null;
        }

        public void Close()
        {
            System = null;
        }

        public void Dispose()
        {
            Close();
        }

        public RFCFunction CreateFunction(string name)
        {
            return RequireOpen().CreateFunction(this, name);
        }

        public Query CreateQuery(WorkSpace workSpace, string userGroup, string queryName)
        {
            return RequireOpen().Queries.Create(workSpace, userGroup, queryName);
        }

        public BWCube CreateBWCube(string name)
        {
            return RequireOpen().Cubes.Create(name);
        }

        internal SapSystem RequireOpen()
        {
            if (System == null)
                throw new ERPException("Connection is not open.");
            return System;
        }

        private void Apply(string key, string value)
        {
            switch (key)
            {
                case "CLIENT": Client = value; break;
                case "LANG": Language = value; break;
                case "USER": UserName = value; break;
                case "PASSWD": Password = value; break;
                case "ASHOST": Host = value; break;
                case "SYSNR":
                    int number;
                    if (!int.TryParse(value, out number))
                        throw new ERPException("SYSNR '" + value + "' is not a system number.");
                    SystemNumber = number;
                    break;
                case "MSHOST": MessageServer = value; UsesLoadBalancing = true; break;
                case "R3NAME": SID = value; break;
                case "GROUP": LogonGroup = value; break;
            }
        }

        internal static IEnumerable<KeyValuePair<string, string>> ParseConnectionString(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                while (i < text.Length && (char.IsWhiteSpace(text[i]) || text[i] == ';' || text[i] == ','))
                    i++;
                int start = i;
                while (i < text.Length && text[i] != '=' && !char.IsWhiteSpace(text[i]))
                    i++;
                if (i >= text.Length || text[i] != '=')
                {
                    if (i > start)
                        throw new ERPException("Connection string is not valid near '" + text.Substring(start) + "'.");
                    continue;
                }
                string key = text.Substring(start, i - start).ToUpperInvariant();
                i++;
                StringBuilder value = new StringBuilder();
                if (i < text.Length && (text[i] == '"' || text[i] == '\''))
                {
                    char quote = text[i++];
                    while (i < text.Length && text[i] != quote)
                        value.Append(text[i++]);
                    i++;
                }
                else
                {
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != ';')
                        value.Append(text[i++]);
                }
                yield return new KeyValuePair<string, string>(key, value.ToString());
            }
        }
    }
}
