/*
 * Copies logon fields between application settings and a Connection object, and persists a named
 * list of parameters. Connection reads the stored fields when it is constructed. The password
 * starts empty and Save does not write it back. ToString formats the fields as a key=value string,
 * and Validate checks that they are complete. Parameter keeps a static dictionary that is filled
 * from settings on first use of the class and written back by SaveList.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ERPConnectServices
{
    public class Connection
    {
        public string Host;
        public string SystemNumber;
        public string Client;
        public string Language;
        public string Username;
        public string Password;

        public Connection()
        {
            Host = Settings.Default.Host;
            SystemNumber = Settings.Default.SystemNumber;
            Client = Settings.Default.Client;
            Language = Settings.Default.Language;
            Username = Settings.Default.Username;
            // The password is not loaded from settings, so Validate fails until the caller sets
            // it.
            Password = string.Empty;
        }

        public void Save()
        {
            Settings.Default.Host = Host;
            Settings.Default.SystemNumber = SystemNumber;
            Settings.Default.Client = Client;
            Settings.Default.Language = Language;
            Settings.Default.Username = Username;
            Settings.Default.Save();
        }

        public override string ToString()
        {
            // Produces, for example, ASHOST="h" SYSNR="00" USER="u" PASSWD="p" LANG="EN"
            // CLIENT="800"; the keys come in a different order from the fields.
            return new StringBuilder().AppendFormat("ASHOST=\"{0}\" SYSNR=\"{1}\" USER=\"{2}\" PASSWD=\"{3}\" LANG=\"{4}\" CLIENT=\"{5}\"", Host, SystemNumber, Username, string.IsNullOrEmpty(Password) ? string.Empty : Password, Language, Client).ToString();
        }

        public bool Validate()
        {
            if (string.IsNullOrEmpty(Client) || string.IsNullOrEmpty(Language) || string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
                return false;
            // SystemNumber must parse as an Int32, so "00" passes while "0a" fails; the string
            // itself keeps its leading zeros.
            if (string.IsNullOrEmpty(Host) || string.IsNullOrEmpty(SystemNumber) || !Int32.TryParse(SystemNumber, out int result))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Saved query parameters, keyed by name, are persisted as three parallel "|"-separated
    /// settings strings. A "%" or "|" in a value is written as "%25" or "%7C".
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Filled by the static constructor on first use of Parameter. LoadList replaces it with a
        /// new dictionary rather than clearing it.
        /// </summary>
        public static Dictionary<string, Parameter> List;

        static Parameter()
        {
            LoadList();
        }

        public static void LoadList()
        {
            List = new Dictionary<string, Parameter>();
            // If any of the three settings is empty, the list stays empty. An empty dictionary is
            // also exactly what SaveList writes out.
            if (string.IsNullOrEmpty(Settings.Default.ParameterKeys) || string.IsNullOrEmpty(Settings.Default.ParameterTypes) || string.IsNullOrEmpty(Settings.Default.ParameterValues))
                return;
            char[] separator = "|".ToCharArray();
            string[] keys = Settings.Default.ParameterKeys.Split(separator);
            string[] types = Settings.Default.ParameterTypes.Split(separator);
            string[] values = Settings.Default.ParameterValues.Split(separator);
            // Lists whose lengths do not match are dropped silently.
            if (types.Length != keys.Length || values.Length != keys.Length)
                return;
            // Decoding "%7C" before "%25" matters. A stored "%257C" (originally "%7C") has no
            // "%7C" match in the first pass and then becomes "%7C"; in the other order it would
            // turn into "|". A repeated key makes Dictionary.Add throw.
            for (int i = 0; i < keys.Length; i++)
                List.Add(keys[i], new Parameter(types[i], values[i].Replace("%7C", "|").Replace("%25", "%")));
        }

        public static void SaveList()
        {
            string[] parameterKeys = new string[List.Count];
            string[] parameterTypes = new string[List.Count];
            string[] parameterValues = new string[List.Count];
            int index = 0;
            foreach (KeyValuePair<string, Parameter> parameter in List)
            {
                parameterKeys[index] = parameter.Key;
                parameterTypes[index] = parameter.Value.Type;
                // Percent signs are escaped before bars so that the "%" in a newly written "%7C"
                // is not escaped again. Keys and types are joined unescaped.
                parameterValues[index++] = parameter.Value.Value.Replace("%", "%25").Replace("|", "%7C");
            }
            string separator = "|";
            Settings.Default.ParameterKeys = string.Join(separator, parameterKeys);
            Settings.Default.ParameterTypes = string.Join(separator, parameterTypes);
            Settings.Default.ParameterValues = string.Join(separator, parameterValues);
            Settings.Default.Save();
        }

        public Parameter(string type, string value)
        {
            Type = type;
            Value = value;
        }

        public string Type;

        public string Value;
    }
}
