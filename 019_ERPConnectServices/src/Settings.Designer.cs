using System.Configuration;

namespace ERPConnectServices
{
    /// <summary>
    /// The Explorer's settings: the connection (all but the password), the saved parameters and
    /// the last query are user settings; the ten statement templates come from app.config.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Host
        {
            get { return (string)this["Host"]; }
            set { this["Host"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SystemNumber
        {
            get { return (string)this["SystemNumber"]; }
            set { this["SystemNumber"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Client
        {
            get { return (string)this["Client"]; }
            set { this["Client"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Language
        {
            get { return (string)this["Language"]; }
            set { this["Language"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Username
        {
            get { return (string)this["Username"]; }
            set { this["Username"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ParameterKeys
        {
            get { return (string)this["ParameterKeys"]; }
            set { this["ParameterKeys"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ParameterTypes
        {
            get { return (string)this["ParameterTypes"]; }
            set { this["ParameterTypes"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ParameterValues
        {
            get { return (string)this["ParameterValues"]; }
            set { this["ParameterValues"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Command
        {
            get { return (string)this["Command"]; }
            set { this["Command"] = value; }
        }

        [ApplicationScopedSetting]
        public string TemplateSelectTable
        {
            get { return (string)this["TemplateSelectTable"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateSelectQuery
        {
            get { return (string)this["TemplateSelectQuery"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateSelectBWQuery
        {
            get { return (string)this["TemplateSelectBWQuery"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateExecuteFunction
        {
            get { return (string)this["TemplateExecuteFunction"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateExecuteMDX
        {
            get { return (string)this["TemplateExecuteMDX"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateDescribeTable
        {
            get { return (string)this["TemplateDescribeTable"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateDescribeQuery
        {
            get { return (string)this["TemplateDescribeQuery"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateDescribeBWQuery
        {
            get { return (string)this["TemplateDescribeBWQuery"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateDescribeFunction
        {
            get { return (string)this["TemplateDescribeFunction"]; }
        }

        [ApplicationScopedSetting]
        public string TemplateDescribeStructure
        {
            get { return (string)this["TemplateDescribeStructure"]; }
        }
    }
}
