namespace BCSConnector.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringTable {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringTable() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BCSConnector.Resources.StringTable", typeof(StringTable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AllPossibleMethodsAreAlreadyAdded {
            get {
                return ResourceManager.GetString("AllPossibleMethodsAreAlreadyAdded", resourceCulture);
            }
        }
        
        internal static string ApplicationID {
            get {
                return ResourceManager.GetString("ApplicationID", resourceCulture);
            }
        }
        
        internal static string ApplicationTitle {
            get {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }
        
        internal static string BCSServiceMetadataErrorMessageFormat {
            get {
                return ResourceManager.GetString("BCSServiceMetadataErrorMessageFormat", resourceCulture);
            }
        }
        
        internal static string CannotConvertValueTypes {
            get {
                return ResourceManager.GetString("CannotConvertValueTypes", resourceCulture);
            }
        }
        
        internal static string ConfirmMessageEntityDeletion {
            get {
                return ResourceManager.GetString("ConfirmMessageEntityDeletion", resourceCulture);
            }
        }
        
        internal static string ConfirmMessageMethodDeletion {
            get {
                return ResourceManager.GetString("ConfirmMessageMethodDeletion", resourceCulture);
            }
        }
        
        internal static string ConfirmMessageModelDeletion {
            get {
                return ResourceManager.GetString("ConfirmMessageModelDeletion", resourceCulture);
            }
        }
        
        internal static string ConfirmMessageModelHasChanged {
            get {
                return ResourceManager.GetString("ConfirmMessageModelHasChanged", resourceCulture);
            }
        }
        
        internal static string ConfirmMessageModelSaving {
            get {
                return ResourceManager.GetString("ConfirmMessageModelSaving", resourceCulture);
            }
        }
        
        internal static string ConfirmMessageRejectChanges {
            get {
                return ResourceManager.GetString("ConfirmMessageRejectChanges", resourceCulture);
            }
        }
        
        internal static string ConnectionTypeIsNotValid {
            get {
                return ResourceManager.GetString("ConnectionTypeIsNotValid", resourceCulture);
            }
        }
        
        internal static string CouldNotExecutePreview {
            get {
                return ResourceManager.GetString("CouldNotExecutePreview", resourceCulture);
            }
        }
        
        internal static string CouldNotFindAnyData {
            get {
                return ResourceManager.GetString("CouldNotFindAnyData", resourceCulture);
            }
        }
        
        internal static string CredentialTypeIsNotValid {
            get {
                return ResourceManager.GetString("CredentialTypeIsNotValid", resourceCulture);
            }
        }
        
        internal static string DataContextObjectNameInvalid {
            get {
                return ResourceManager.GetString("DataContextObjectNameInvalid", resourceCulture);
            }
        }
        
        internal static string DefaultEntityNamespace {
            get {
                return ResourceManager.GetString("DefaultEntityNamespace", resourceCulture);
            }
        }
        
        internal static string DefaultMethodCreatorName {
            get {
                return ResourceManager.GetString("DefaultMethodCreatorName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodCreatorNameTable {
            get {
                return ResourceManager.GetString("DefaultMethodCreatorNameTable", resourceCulture);
            }
        }
        
        internal static string DefaultMethodDeleterName {
            get {
                return ResourceManager.GetString("DefaultMethodDeleterName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodDeleterNameTable {
            get {
                return ResourceManager.GetString("DefaultMethodDeleterNameTable", resourceCulture);
            }
        }
        
        internal static string DefaultMethodFinderName {
            get {
                return ResourceManager.GetString("DefaultMethodFinderName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodLimitFilterName {
            get {
                return ResourceManager.GetString("DefaultMethodLimitFilterName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodReadTableName {
            get {
                return ResourceManager.GetString("DefaultMethodReadTableName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodReadTableRecordName {
            get {
                return ResourceManager.GetString("DefaultMethodReadTableRecordName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodSpecificFinderName {
            get {
                return ResourceManager.GetString("DefaultMethodSpecificFinderName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodUpdaterName {
            get {
                return ResourceManager.GetString("DefaultMethodUpdaterName", resourceCulture);
            }
        }
        
        internal static string DefaultMethodUpdaterNameTable {
            get {
                return ResourceManager.GetString("DefaultMethodUpdaterNameTable", resourceCulture);
            }
        }
        
        internal static string DispatcherUnhandledExceptionMessageFormat {
            get {
                return ResourceManager.GetString("DispatcherUnhandledExceptionMessageFormat", resourceCulture);
            }
        }
        
        internal static string DuplicateMetadataObjectExceptionMessage {
            get {
                return ResourceManager.GetString("DuplicateMetadataObjectExceptionMessage", resourceCulture);
            }
        }
        
        internal static string EntityInfoObjectTypeInvalid {
            get {
                return ResourceManager.GetString("EntityInfoObjectTypeInvalid", resourceCulture);
            }
        }
        
        internal static string EventSource {
            get {
                return ResourceManager.GetString("EventSource", resourceCulture);
            }
        }
        
        internal static string FilterDescriptorInfoComaprisonTypeIsNotValid {
            get {
                return ResourceManager.GetString("FilterDescriptorInfoComaprisonTypeIsNotValid", resourceCulture);
            }
        }
        
        internal static string FilterTypeComparisonEqual {
            get {
                return ResourceManager.GetString("FilterTypeComparisonEqual", resourceCulture);
            }
        }
        
        internal static string FilterTypeComparisonGreaterThan {
            get {
                return ResourceManager.GetString("FilterTypeComparisonGreaterThan", resourceCulture);
            }
        }
        
        internal static string FilterTypeComparisonGreaterThanOrEqual {
            get {
                return ResourceManager.GetString("FilterTypeComparisonGreaterThanOrEqual", resourceCulture);
            }
        }
        
        internal static string FilterTypeComparisonLessThan {
            get {
                return ResourceManager.GetString("FilterTypeComparisonLessThan", resourceCulture);
            }
        }
        
        internal static string FilterTypeComparisonLessThanOrEqual {
            get {
                return ResourceManager.GetString("FilterTypeComparisonLessThanOrEqual", resourceCulture);
            }
        }
        
        internal static string FilterTypeLimit {
            get {
                return ResourceManager.GetString("FilterTypeLimit", resourceCulture);
            }
        }
        
        internal static string FilterTypeWildcard {
            get {
                return ResourceManager.GetString("FilterTypeWildcard", resourceCulture);
            }
        }
        
        internal static string LobSystemInfoNoLobSystemDefined {
            get {
                return ResourceManager.GetString("LobSystemInfoNoLobSystemDefined", resourceCulture);
            }
        }
        
        internal static string LobSystemInstanceInfoNoLobSystemInstanceDefined {
            get {
                return ResourceManager.GetString("LobSystemInstanceInfoNoLobSystemInstanceDefined", resourceCulture);
            }
        }
        
        internal static string MessageBoxErrorMessageFormat {
            get {
                return ResourceManager.GetString("MessageBoxErrorMessageFormat", resourceCulture);
            }
        }
        
        internal static string MethodInfoMethodIsInvalid {
            get {
                return ResourceManager.GetString("MethodInfoMethodIsInvalid", resourceCulture);
            }
        }
        
        internal static string MethodInfoParameterIsInvalid {
            get {
                return ResourceManager.GetString("MethodInfoParameterIsInvalid", resourceCulture);
            }
        }
        
        internal static string MethodTypeCreator {
            get {
                return ResourceManager.GetString("MethodTypeCreator", resourceCulture);
            }
        }
        
        internal static string MethodTypeDeleter {
            get {
                return ResourceManager.GetString("MethodTypeDeleter", resourceCulture);
            }
        }
        
        internal static string MethodTypeFinder {
            get {
                return ResourceManager.GetString("MethodTypeFinder", resourceCulture);
            }
        }
        
        internal static string MethodTypeSpecificFinder {
            get {
                return ResourceManager.GetString("MethodTypeSpecificFinder", resourceCulture);
            }
        }
        
        internal static string MethodTypeUnknown {
            get {
                return ResourceManager.GetString("MethodTypeUnknown", resourceCulture);
            }
        }
        
        internal static string MethodTypeUpdater {
            get {
                return ResourceManager.GetString("MethodTypeUpdater", resourceCulture);
            }
        }
        
        internal static string ModelSelectDialogNoItemSelected {
            get {
                return ResourceManager.GetString("ModelSelectDialogNoItemSelected", resourceCulture);
            }
        }
        
        internal static string ModelSelectDialogNoItemSelected1 {
            get {
                return ResourceManager.GetString("ModelSelectDialogNoItemSelected1", resourceCulture);
            }
        }
        
        internal static string ModelSelectDialogNoModelAvailable {
            get {
                return ResourceManager.GetString("ModelSelectDialogNoModelAvailable", resourceCulture);
            }
        }
        
        internal static string ModelSelectDialogNoModelDefined {
            get {
                return ResourceManager.GetString("ModelSelectDialogNoModelDefined", resourceCulture);
            }
        }
        
        internal static string ModelSuccessfullySavedMessageFormat {
            get {
                return ResourceManager.GetString("ModelSuccessfullySavedMessageFormat", resourceCulture);
            }
        }
        
        internal static string NewExternalListButtonLabel {
            get {
                return ResourceManager.GetString("NewExternalListButtonLabel", resourceCulture);
            }
        }
        
        internal static string NewExternalListNotSavedOrAvailableOnServer {
            get {
                return ResourceManager.GetString("NewExternalListNotSavedOrAvailableOnServer", resourceCulture);
            }
        }
        
        internal static string NoChangesToSave {
            get {
                return ResourceManager.GetString("NoChangesToSave", resourceCulture);
            }
        }
        
        internal static string NoConnectorAssemblyFoundMessageFormat {
            get {
                return ResourceManager.GetString("NoConnectorAssemblyFoundMessageFormat", resourceCulture);
            }
        }
        
        internal static string NoExportParameterInFunctionFound {
            get {
                return ResourceManager.GetString("NoExportParameterInFunctionFound", resourceCulture);
            }
        }
        
        internal static string NoExportParameterOfTypeStructureInFunctionFound {
            get {
                return ResourceManager.GetString("NoExportParameterOfTypeStructureInFunctionFound", resourceCulture);
            }
        }
        
        internal static string NoFunctionParametersFoundWithStructures {
            get {
                return ResourceManager.GetString("NoFunctionParametersFoundWithStructures", resourceCulture);
            }
        }
        
        internal static string NoIdentifiersDefinedForEntity {
            get {
                return ResourceManager.GetString("NoIdentifiersDefinedForEntity", resourceCulture);
            }
        }
        
        internal static string NoMoreLanguageLeftToAdd {
            get {
                return ResourceManager.GetString("NoMoreLanguageLeftToAdd", resourceCulture);
            }
        }
        
        internal static string NoObjectsFound {
            get {
                return ResourceManager.GetString("NoObjectsFound", resourceCulture);
            }
        }
        
        internal static string NoServiceEndpointFoundMessageFormat {
            get {
                return ResourceManager.GetString("NoServiceEndpointFoundMessageFormat", resourceCulture);
            }
        }
        
        internal static string NoTableParameterInFunctionFoundThatUsesEntityStructure {
            get {
                return ResourceManager.GetString("NoTableParameterInFunctionFoundThatUsesEntityStructure", resourceCulture);
            }
        }
        
        internal static string NotSupportedABAPTypesMessageFormat {
            get {
                return ResourceManager.GetString("NotSupportedABAPTypesMessageFormat", resourceCulture);
            }
        }
        
        internal static string ProgressDialogDefaultText {
            get {
                return ResourceManager.GetString("ProgressDialogDefaultText", resourceCulture);
            }
        }
        
        internal static string ProgressDialogErrorMessageFormat {
            get {
                return ResourceManager.GetString("ProgressDialogErrorMessageFormat", resourceCulture);
            }
        }
        
        internal static string ProgressDialogModelText {
            get {
                return ResourceManager.GetString("ProgressDialogModelText", resourceCulture);
            }
        }
        
        internal static string SAPConnectionEmptyDisplayText {
            get {
                return ResourceManager.GetString("SAPConnectionEmptyDisplayText", resourceCulture);
            }
        }
        
        internal static string SAPConnectionIsNotValid {
            get {
                return ResourceManager.GetString("SAPConnectionIsNotValid", resourceCulture);
            }
        }
        
        internal static string SAPConnectionIsOk {
            get {
                return ResourceManager.GetString("SAPConnectionIsOk", resourceCulture);
            }
        }
        
        internal static string SAPConnectionNoConnect {
            get {
                return ResourceManager.GetString("SAPConnectionNoConnect", resourceCulture);
            }
        }
        
        internal static string SAPConnectionText {
            get {
                return ResourceManager.GetString("SAPConnectionText", resourceCulture);
            }
        }
        
        internal static string SAPConnectionTextEmpty {
            get {
                return ResourceManager.GetString("SAPConnectionTextEmpty", resourceCulture);
            }
        }
        
        internal static string SearchTextNotValid {
            get {
                return ResourceManager.GetString("SearchTextNotValid", resourceCulture);
            }
        }
        
        internal static string SharePointConnectionEmptyDisplayText {
            get {
                return ResourceManager.GetString("SharePointConnectionEmptyDisplayText", resourceCulture);
            }
        }
        
        internal static string SharePointConnectionIsNotValid {
            get {
                return ResourceManager.GetString("SharePointConnectionIsNotValid", resourceCulture);
            }
        }
        
        internal static string SharePointConnectionIsOk {
            get {
                return ResourceManager.GetString("SharePointConnectionIsOk", resourceCulture);
            }
        }
        
        internal static string SharePointConnectionNoConnect {
            get {
                return ResourceManager.GetString("SharePointConnectionNoConnect", resourceCulture);
            }
        }
        
        internal static string SharePointSiteText {
            get {
                return ResourceManager.GetString("SharePointSiteText", resourceCulture);
            }
        }
        
        internal static string SharePointSiteTextEmpty {
            get {
                return ResourceManager.GetString("SharePointSiteTextEmpty", resourceCulture);
            }
        }
        
        internal static string StructureFieldsNotDefinedOrNotValid {
            get {
                return ResourceManager.GetString("StructureFieldsNotDefinedOrNotValid", resourceCulture);
            }
        }
    }
}
