/*
 * Placeholder tokens of the form ${NAME} for Visual Studio solution and project generation,
 * covering SharePoint settings, project and package GUIDs, and assembly and service values.
 */
namespace WebServiceDesigner.Generators.VisualStudio
{
    #region Using ...


    #endregion

    #region TemplateIDs

    internal static class TemplateIDs
    {
        // SharePoint properties

        public const string SharePointProductVersion = "${SHAREPOINTPRODUCTVERSION}";
        public const string SharePointSiteUrl = "${SHAREPOINTSITEURL}";

        // Core properties

        public const string SolutionName = "${SOLUTIONNAME}";
        public const string ProjectGuid = "${PROJECTGUID}";
        /// <summary>
        /// The closing brace keeps ${PROJECTTYPEGUID} from matching inside
        /// ${PROJECTTYPEWORKFLOWGUID} or ${PROJECTTYPEEXTENSION}.
        /// </summary>
        public const string ProjectTypeGuid = "${PROJECTTYPEGUID}";
        public const string ProjectTypeWorkflowGuid = "${PROJECTTYPEWORKFLOWGUID}";
        public const string ProjectTypeExtension = "${PROJECTTYPEEXTENSION}";
        public const string SPPackageGuid = "${SPPACKAGEGUID}";
        public const string SPFeatureGuid = "${SPFEATUREGUID}";
        public const string SPFeatureEventReceiverGuid = "${SPFEATUREEVENTRECEIVERGUID}";
        public const string ExtraReferences = "${EXTRAREFERENCES}";
        public const string CompileParts = "${COMPILEPARTS}";
        public const string Namespace = "${NAMESPACE}";
        public const string ISAPIGuid = "${ISAPIGUID}";
        public const string ServiceName = "${SERVICENAME}";
        /// <summary>
        /// ${SERVICENAME} and ${SERVICEFACTORYNAME} are distinct tokens; neither occurs inside the
        /// other.
        /// </summary>
        public const string ServiceFactoryName = "${SERVICEFACTORYNAME}";
        public const string ServiceLanguage = "${SERVICELANGUAGE}";
        public const string AssemblyGuid = "${ASSEMBLYGUID}";
        public const string AssemblyVersion = "${ASSEMBLYVERSION}";
        public const string TargetFrameworkVersion = "${TARGETFRAMEWORKVERSION}";
    }

    #endregion
}
