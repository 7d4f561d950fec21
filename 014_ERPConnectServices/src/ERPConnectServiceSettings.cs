/*
 * Holds a fixed set of named Setting<string> objects as public static fields and checks keys and
 * values against them by reflection. The static constructor writes each field's own name into its
 * Key property and indexes the fields by name in a private dictionary. ValidateKey checks a name
 * against that index, and ValidateKeyValue then calls the setting's Validate method and applies
 * per-key rules.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ERPConnectServices
{
    public static class ERPConnectServiceSettings
    {
        static ERPConnectServiceSettings()
        {
            // Only public static fields are returned, so the private dictionary below is not among
            // them. C# runs the field initializers before this body, so every returned field
            // already holds an instance.
            System.Reflection.FieldInfo[] settings = typeof(ERPConnectServiceSettings).GetFields(BindingFlags.Public | BindingFlags.Static);
            _settings = new Dictionary<string, FieldInfo>();

            if (settings != null)
            {
                foreach (System.Reflection.FieldInfo field in settings)
                {
                    // Every public static field's type must have a writable Key property;
                    // otherwise GetProperty yields null and type initialization fails.
                    field.FieldType.GetProperty("Key").SetValue(field.GetValue(null), field.Name, null);   // hard-code the key value in the class instance
                    // Only the generic type name is compared ("Setting`1"), so a Setting of any
                    // type argument would be indexed.
                    if (field.FieldType.Name == typeof(Setting<>).Name && !_settings.ContainsKey(field.Name))
                    {
                        _settings.Add(field.Name, field);
                    }
                }
            }
        }

        public static Setting<string> SAPClient			= new Setting<string>();
        public static Setting<string> SAPLanguage		= new Setting<string>();
        public static Setting<string> SAPConnectionType	= new Setting<string>();
        public static Setting<string> SAPHost			= new Setting<string>();
        public static Setting<string> SAPSystemNumber	= new Setting<string>();
        public static Setting<string> SAPMessageServer	= new Setting<string>();
        public static Setting<string> SAPGroup			= new Setting<string>();
        public static Setting<string> SAPSID			= new Setting<string>();
        public static Setting<string> SSOType			= new Setting<string>();
        public static Setting<string> SNCPartnerName	= new Setting<string>();
        public static Setting<string> SecureStoreApplicationID= new Setting<string>();
        public static Setting<string> Username			= new Setting<string>();
        public static Setting<string> Password			= new Setting<string>();
        public static Setting<string> PasswordRepeated	= new Setting<string>();
        public static Setting<string> SSOTicketURL = new Setting<string>();

        private static Dictionary<string, FieldInfo> _settings;

        /// <summary>
        /// Null, empty or all-blank keys give false. Other keys must match a field name exactly,
        /// including case, so "SAPHost" passes and "saphost" fails.
        /// </summary>
        public static bool ValidateKey(string key)
        {
            // string exists, not spaces, 
            return key == null || string.IsNullOrEmpty(key) || key.Trim().Length == 0
                ? false
                : _settings.ContainsKey(key);
        }

        public static bool ValidateKeyValue(string key, string value)
        {
            bool result = false;

            if (ValidateKey(key) && _settings.ContainsKey(key))
            {
                FieldInfo info = _settings[key];
                // Calls the Setting instance's own Validate method by reflection; its bool result
                // gates the key-specific checks below.
                bool validated = (bool)info.FieldType.InvokeMember("Validate", BindingFlags.InvokeMethod, null, info.GetValue(null), new object[] { value });

                if (validated)
                {
                    // Additional validations according to the key
                    result = true;

                    switch (key)
                    {
                        case "SAPConnectionType":
                            // SAPConnectionType accepts only "A" or "M", compared with case, even
                            // when the generic Validate accepted the value.
                            if (value != "A" && value != "M")
                            {
                                result = false;
                            }
                            break;
                    }
                }
            }

            return result;
        }

        public static bool ValidateKeyValue(string key, bool value)
        {
            // bool.ToString gives "True" or "False", so the string rules see those capitalised
            // forms.
            return ValidateKeyValue(key, value.ToString());
        }

        public static bool ValidateKeyValue(string key, int value)
        {
            return ValidateKeyValue(key, value.ToString());
        }
    }
}
