namespace WebServiceDesigner.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringTable {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StringTable() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WebServiceDesigner.Resources.StringTable", typeof(StringTable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Service Designer.
        /// </summary>
        internal static string ApplicationTitle {
            get {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package has changed. Do you want to discard the changes?.
        /// </summary>
        internal static string ConfirmMessagePackageHasChanged {
            get {
                return ResourceManager.GetString("ConfirmMessagePackageHasChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package will be deployed to the SharePoint farm. Do you want to continue?.
        /// </summary>
        internal static string ConfirmMessagePackageDeployment {
            get {
                return ResourceManager.GetString("ConfirmMessagePackageDeployment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package will be deployed to the ECS Core server. Do you want to continue?.
        /// </summary>
        internal static string ConfirmMessagePackageDeploymentECSCore {
            get {
                return ResourceManager.GetString("ConfirmMessagePackageDeploymentECSCore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package will be deleted from the SharePoint farm. Do you want to continue?.
        /// </summary>
        internal static string ConfirmMessagePackageDeletion {
            get {
                return ResourceManager.GetString("ConfirmMessagePackageDeletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The package will be deleted from the ECS Core server. Do you want to continue?.
        /// </summary>
        internal static string ConfirmMessagePackageDeletionECSCore {
            get {
                return ResourceManager.GetString("ConfirmMessagePackageDeletionECSCore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to open a package deployed on this SharePoint server?.
        /// </summary>
        internal static string ConfirmOpeningPackagesFromSharePointServer {
            get {
                return ResourceManager.GetString("ConfirmOpeningPackagesFromSharePointServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No object named '{0}' is available in the current context..
        /// </summary>
        internal static string DataContextObjectNameInvalidFormat {
            get {
                return ResourceManager.GetString("DataContextObjectNameInvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No ECS Core connection.
        /// </summary>
        internal static string ECSCoreConnectionEmptyDisplayText {
            get {
                return ResourceManager.GetString("ECSCoreConnectionEmptyDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection to the ECS Core server is OK..
        /// </summary>
        internal static string ECSCoreConnectionIsOk {
            get {
                return ResourceManager.GetString("ECSCoreConnectionIsOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Fix value).
        /// </summary>
        internal static string FixValueText {
            get {
                return ResourceManager.GetString("FixValueText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name is not valid..
        /// </summary>
        internal static string FunctionNameNotValid {
            get {
                return ResourceManager.GetString("FunctionNameNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}.
        /// </summary>
        internal static string MessageBoxErrorMessageFormat {
            get {
                return ResourceManager.GetString("MessageBoxErrorMessageFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No package is available..
        /// </summary>
        internal static string OpenPackageDialogNoPackageAvailable {
            get {
                return ResourceManager.GetString("OpenPackageDialogNoPackageAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a package..
        /// </summary>
        internal static string OpenPackageDialogNoPackageSelected {
            get {
                return ResourceManager.GetString("OpenPackageDialogNoPackageSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred: {0}.
        /// </summary>
        internal static string ProgressDialogErrorFormat {
            get {
                return ResourceManager.GetString("ProgressDialogErrorFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred: {0}.
        /// </summary>
        internal static string ProgressDialogErrorFormat2 {
            get {
                return ResourceManager.GetString("ProgressDialogErrorFormat2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No SAP connection.
        /// </summary>
        internal static string SAPConnectionEmptyDisplayText {
            get {
                return ResourceManager.GetString("SAPConnectionEmptyDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The SAP connection is not valid..
        /// </summary>
        internal static string SAPConnectionIsNotValid {
            get {
                return ResourceManager.GetString("SAPConnectionIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection to the SAP system is OK..
        /// </summary>
        internal static string SAPConnectionIsOk {
            get {
                return ResourceManager.GetString("SAPConnectionIsOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No connection to the SAP system: {0}.
        /// </summary>
        internal static string SAPConnectionNoConnect {
            get {
                return ResourceManager.GetString("SAPConnectionNoConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SAP.
        /// </summary>
        internal static string SAPConnectionText {
            get {
                return ResourceManager.GetString("SAPConnectionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SAP: (not connected).
        /// </summary>
        internal static string SAPConnectionTextEmpty {
            get {
                return ResourceManager.GetString("SAPConnectionTextEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The search text is not valid..
        /// </summary>
        internal static string SearchTextNotValid {
            get {
                return ResourceManager.GetString("SearchTextNotValid", resourceCulture);
            }
        }
    }
}
