/*
 * Placeholder tokens of the form ${NAME} for SharePoint generation, grouped into SharePoint, core
 * and feature values; each constant is the literal token text.
 */
namespace WebServiceDesigner.Generators.SharePoint
{
    #region Using ...


    #endregion

    #region TemplateIDs

    /// <summary>
    /// A class with the same name exists in the VisualStudio namespace and shares some token texts,
    /// so code that imports both namespaces must qualify the name.
    /// </summary>
    internal static class TemplateIDs
    {
        // SharePoint properties

        public const string SharePointProductVersion = "${SHAREPOINTPRODUCTVERSION}";

        // Core properties

        public const string SolutionID = "${SOLUTIONID}";
        /// <summary>
        /// The closing brace keeps tokens apart: ${SERVICENAME} does not occur inside
        /// ${SERVICEFULLNAME}, so replacing one token leaves the other intact.
        /// </summary>
        public const string AssemblyName = "${ASSEMBLYNAME}";
        public const string ServiceName = "${SERVICENAME}";
        public const string ServiceFullName = "${SERVICEFULLNAME}";
        public const string ServiceFactoryFullName = "${SERVICEFACTORYFULLNAME}";

        // Features

        public const string FeatureID = "${FEATUREID}";
        public const string FeatureTitle = "${FEATURETITLE}";
        public const string FeatureReceiverAssembly = "${FEATURERECEIVERASSEMBLY}";
        public const string FeatureReceiverClass = "${FEATURERECEIVERCLASS}";
        public const string FeatureFolderName = "${FEATUREFOLDERNAME}";
        /// <summary>
        /// These tokens use a WCS prefix instead of FEATURE, so the constant name and its token
        /// text differ; look up the token by its value.
        /// </summary>
        public const string FeaturePropertyName = "${WCSNAME}";
        public const string FeaturePropertyTitle = "${WCSTITLE}";
        public const string FeaturePropertyVersion = "${WCSVERSION}";
        public const string FeaturePropertyECSService = "${WCSECSSERVICE}";
        public const string FeaturePropertyDescription = "${WCSDESCRIPTION}";
        public const string FeaturePropertyUnicodeSystem = "${WCSUNICODESYSTEM}";
        public const string FeaturePropertyWebServiceType = "${WCSWEBSERVICETYPE}";
        public const string FeaturePropertyWebServiceData = "${WCSWEBSERVICEDATA}";
    }

    #endregion
}
