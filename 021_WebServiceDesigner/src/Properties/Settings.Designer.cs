namespace WebServiceDesigner.Properties {
    
    
    /// <summary>
    ///   The user settings of the designer (saved per user by the settings provider).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionClient {
            get {
                return ((string)(this["SAPConnectionClient"]));
            }
            set {
                this["SAPConnectionClient"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionLanguage {
            get {
                return ((string)(this["SAPConnectionLanguage"]));
            }
            set {
                this["SAPConnectionLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionUsername {
            get {
                return ((string)(this["SAPConnectionUsername"]));
            }
            set {
                this["SAPConnectionUsername"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionConnectionType {
            get {
                return ((string)(this["SAPConnectionConnectionType"]));
            }
            set {
                this["SAPConnectionConnectionType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionHost {
            get {
                return ((string)(this["SAPConnectionHost"]));
            }
            set {
                this["SAPConnectionHost"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionSystem {
            get {
                return ((string)(this["SAPConnectionSystem"]));
            }
            set {
                this["SAPConnectionSystem"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionMessageServer {
            get {
                return ((string)(this["SAPConnectionMessageServer"]));
            }
            set {
                this["SAPConnectionMessageServer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionGroup {
            get {
                return ((string)(this["SAPConnectionGroup"]));
            }
            set {
                this["SAPConnectionGroup"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionSID {
            get {
                return ((string)(this["SAPConnectionSID"]));
            }
            set {
                this["SAPConnectionSID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAPConnectionHTTPURL {
            get {
                return ((string)(this["SAPConnectionHTTPURL"]));
            }
            set {
                this["SAPConnectionHTTPURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ECSCoreConnectionBaseAddress {
            get {
                return ((string)(this["ECSCoreConnectionBaseAddress"]));
            }
            set {
                this["ECSCoreConnectionBaseAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ECSCoreConnectionUserName {
            get {
                return ((string)(this["ECSCoreConnectionUserName"]));
            }
            set {
                this["ECSCoreConnectionUserName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FileDialogPath {
            get {
                return ((string)(this["FileDialogPath"]));
            }
            set {
                this["FileDialogPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecentUsedObjects {
            get {
                return ((string)(this["RecentUsedObjects"]));
            }
            set {
                this["RecentUsedObjects"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ECSCoreOpenAPIUseYaml {
            get {
                return ((bool)(this["ECSCoreOpenAPIUseYaml"]));
            }
            set {
                this["ECSCoreOpenAPIUseYaml"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ECSCoreOpenAPIAddDefaultApis {
            get {
                return ((bool)(this["ECSCoreOpenAPIAddDefaultApis"]));
            }
            set {
                this["ECSCoreOpenAPIAddDefaultApis"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ECSCoreOpenAPIUseVariableNamesAsTitles {
            get {
                return ((bool)(this["ECSCoreOpenAPIUseVariableNamesAsTitles"]));
            }
            set {
                this["ECSCoreOpenAPIUseVariableNamesAsTitles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ECSCoreOpenAPIAddXmsSummaryProperty {
            get {
                return ((bool)(this["ECSCoreOpenAPIAddXmsSummaryProperty"]));
            }
            set {
                this["ECSCoreOpenAPIAddXmsSummaryProperty"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ECSCoreOpenAPIAddServiceApplicationParameterToWebServices {
            get {
                return ((bool)(this["ECSCoreOpenAPIAddServiceApplicationParameterToWebServices"]));
            }
            set {
                this["ECSCoreOpenAPIAddServiceApplicationParameterToWebServices"] = value;
            }
        }
    }
}
