/*
 * Generates a complete SharePoint Visual Studio solution on disk from a BDCM model. The
 * constructor checks its inputs, reads every text template from embedded resources (choosing
 * VS2012 variants for the solution and project files) and builds ClassInfos from the model's
 * entities. CreateSolution then recreates the target folder, makes four fresh GUIDs and runs the
 * private Create methods in a fixed order. Those methods fill ${...} placeholders in the templates
 * from the shared properties and write the results through CreateFile. They rely on Folder,
 * ProjectFolder and the GUIDs that CreateSolution sets, so they only work after it has assigned
 * them.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.Resources;
using ERPConnect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace BCSConnector.Generator
{
    class SolutionGenerator
    {
        # region Constants

        /// <summary>
        /// The same values also appear as literals inside ProjectTypeGuid and
        /// ProjectTypeWorkflowGuid, so editing a constant here does not change those properties.
        /// </summary>
        public class ProjectTypeGuids
        {
            public const string CSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
            public const string CSharpWorkflow = "{14822709-B5A1-4724-98CA-57A101D1B079}";
            public const string VisualBasic = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
            public const string VisualBasicWorkflow = "{D59BE175-2ED0-4C54-BE3D-CDAA9F3214C8}";
        }

        /// <summary>
        /// These are manifest resource names. GetManifestResourceStream returns null for a name
        /// that matches no embedded resource, and the StreamReader built from it then throws, so a
        /// wrong name makes the constructor fail.
        /// </summary>
        public static class ResourceKeys
        {
            public const string SolutionFile = "BCSConnector.Resources.Templates.SolutionFile.txt";
            public const string SolutionFile2012 = "BCSConnector.Resources.Templates.SolutionFile2012.txt";
            public const string ProjectCSharpFile = "BCSConnector.Resources.Templates.ProjectCSharpFile.txt";
            public const string ProjectCSharpFile2012 = "BCSConnector.Resources.Templates.ProjectCSharpFile2012.txt";
            public const string ProjectVisualBasicFile = "BCSConnector.Resources.Templates.ProjectVisualBasicFile.txt";
            public const string ProjectVisualBasicFile2012 = "BCSConnector.Resources.Templates.ProjectVisualBasicFile2012.txt";
            public const string ProjectUserFile = "BCSConnector.Resources.Templates.ProjectUserFile.txt";
            public const string AssemblyInfoCSharpFile = "BCSConnector.Resources.Templates.AssemblyInfoCSharpFile.txt";
            public const string AssemblyInfoVisualBasicFile = "BCSConnector.Resources.Templates.AssemblyInfoVisualBasicFile.txt";
            public const string FeatureFile = "BCSConnector.Resources.Templates.FeatureFile.txt";
            public const string FeatureTemplateFile = "BCSConnector.Resources.Templates.FeatureTemplateFile.txt";
            public const string PackageFile = "BCSConnector.Resources.Templates.PackageFile.txt";
            public const string PackageTemplateFile = "BCSConnector.Resources.Templates.PackageTemplateFile.txt";
            public const string ServiceBaseClassCSharpFile = "BCSConnector.Resources.Templates.ServiceBaseClassCSharpFile.txt";
            public const string ServiceBaseClassVisualBasicFile = "BCSConnector.Resources.Templates.ServiceBaseClassVisualBasicFile.txt";
            public const string SharePointProjectItemSPDataFile = "BCSConnector.Resources.Templates.SharePointProjectItemSPDataFile.txt";
            public const string BdcmDiagramFile = "BCSConnector.Resources.Templates.BdcmDiagramFile.txt";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exports to VS2012.
        /// </summary>
        public bool ExportToVS2012 { get; private set; }

        /// <summary>
        /// The solution name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The namespace.
        /// </summary>
        public string Namespace { get; private set; }

        /// <summary>
        /// The language.
        /// </summary>
        public CodeLanguage Language { get; private set; }

        /// <summary>
        /// The shared BDCM XML string.
        /// </summary>
        public string BdcmXml { get; private set; }

        /// <summary>
        /// The model info.
        /// </summary>
        public ModelInfo ModelInfo { get; private set; }

        /// <summary>
        /// The SAP connection.
        /// </summary>
        public SAPConnection SAPConnection { get; private set; }

        /// <summary>
        /// The SharePoint connection.
        /// </summary>
        public SharePointConnection SharePointConnection { get; private set; }

        /// <summary>
        /// The working directory.
        /// </summary>
        public string Folder { get; private set; }

        /// <summary>
        /// The project folder.
        /// </summary>
        public string ProjectFolder { get; private set; }

        /// <summary>
        /// The project GUID.
        /// </summary>
        public string ProjectGuid { get; private set; }

        /// <summary>
        /// The project type GUID.
        /// </summary>
        public string ProjectTypeGuid { get { return Language == CodeLanguage.CSharp ? "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}" : "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}"; } }

        /// <summary>
        /// The project workflow type GUID.
        /// </summary>
        public string ProjectTypeWorkflowGuid { get { return Language == CodeLanguage.CSharp ? "{14822709-B5A1-4724-98CA-57A101D1B079}" : "{D59BE175-2ED0-4C54-BE3D-CDAA9F3214C8}"; } }

        /// <summary>
        /// The project type extension.
        /// </summary>
        public string ProjectTypeExtension { get { return Language == CodeLanguage.CSharp ? "csproj" : "vbproj"; } }

        /// <summary>
        /// The file extension for CS / VB files.
        /// </summary>
        public string ProjectFileExtension { get { return Language == CodeLanguage.CSharp ? ".cs" : ".vb"; } }

        /// <summary>
        /// The project properties folder.
        /// </summary>
        public string ProjectPropertiesFolder { get { return Language == CodeLanguage.CSharp ? "Properties" : "My Project"; } }

        /// <summary>
        /// The model's name.
        /// </summary>
        public string ModelName { get; private set; }

        /// <summary>
        /// The model's name (converted).
        /// </summary>
        public string ModelNameConverted { get; private set; }

        /// <summary>
        /// The LOB system name. e. g. connection name like E90
        /// </summary>
        public string LOBSystemName { get; private set; }

        /// <summary>
        /// The LOB system instance name.
        /// </summary>
        public string LOBSystemInstanceName { get; private set; }

        /// <summary>
        /// The entity namespace appendix.
        /// </summary>
        public string EntityNamespaceAppendix { get; private set; }

        /// <summary>
        /// The SharePoint model GUID.
        /// </summary>
        public string SPModelGuid { get; private set; }

        /// <summary>
        /// The SharePoint package GUID.
        /// </summary>
        public string SPPackageGuid { get; private set; }

        /// <summary>
        /// The SharePoint feature GUID.
        /// </summary>
        public string SPFeatureGuid { get; private set; }

        /// <summary>
        /// The solution template file.
        /// </summary>
        public string SolutionFileTemplate { get; private set; }

        /// <summary>
        /// The project template file.
        /// </summary>
        public string ProjectFileTemplate { get { return Language == CodeLanguage.CSharp ? ProjectCSharpFileTemplate : ProjectVisualBasicFileTemplate; } }

        /// <summary>
        /// The CS project template file.
        /// </summary>
        public string ProjectCSharpFileTemplate { get; private set; }

        /// <summary>
        /// The VB project template file.
        /// </summary>
        public string ProjectVisualBasicFileTemplate { get; private set; }

        /// <summary>
        /// The project user template file.
        /// </summary>
        public string ProjectUserFileTemplate { get; private set; }

        /// <summary>
        /// The assembly info template file.
        /// </summary>
        public string AssemblyInfoFileTemplate { get { return Language == CodeLanguage.CSharp ? AssemblyInfoCSharpFileTemplate : AssemblyInfoVisualBasicFileTemplate; } }

        /// <summary>
        /// The CS assembly info template file.
        /// </summary>
        public string AssemblyInfoCSharpFileTemplate { get; private set; }

        /// <summary>
        /// The VB assembly info file.
        /// </summary>
        public string AssemblyInfoVisualBasicFileTemplate { get; private set; }

        /// <summary>
        /// The feature template file.
        /// </summary>
        public string FeatureFileTemplate { get; private set; }

        /// <summary>
        /// The feature template file.
        /// </summary>
        public string FeatureTemplateFileTemplate { get; private set; }

        /// <summary>
        /// The package template file.
        /// </summary>
        public string PackageFileTemplate { get; private set; }

        /// <summary>
        /// The package template file.
        /// </summary>
        public string PackageTemplateFileTemplate { get; private set; }

        /// <summary>
        /// The service base class template file.
        /// </summary>
        public string ServiceBaseClassFileTemplate { get { return Language == CodeLanguage.CSharp ? ServiceBaseClassCSharpFileTemplate : ServiceBaseClassVisualBasicFileTemplate; } }

        /// <summary>
        /// The CS service base class template file.
        /// </summary>
        public string ServiceBaseClassCSharpFileTemplate { get; private set; }

        /// <summary>
        /// The VB service base class template file.
        /// </summary>
        public string ServiceBaseClassVisualBasicFileTemplate { get; private set; }

        /// <summary>
        /// The SharePoint project item SPDATA template file.
        /// </summary>
        public string SharePointProjectItemSPDataFileTemplate { get; private set; }

        /// <summary>
        /// The BDCM diagram file.
        /// </summary>
        public string BdcmDiagramFileTemplate { get; private set; }

        /// <summary>
        /// The class infos.
        /// </summary>
        public ClassInfoCollection ClassInfos { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// bdcmXml, modelName and the two LOB system names must be non-empty, and modelInfo and
        /// both connections must be non-null. Namespace and entityNamespaceAppendix are not checked
        /// and may be null or empty.
        /// </summary>
        public SolutionGenerator(bool exportToVS2012, string name, CodeLanguage language, string bdcmXml, ModelInfo modelInfo, string @namespace, string modelName, string lobSystemName, string lobSystemInstanceName, string entityNamespaceAppendix, SAPConnection sapConnection, SharePointConnection sharePointConnection)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrEmpty(bdcmXml))
            {
                throw new ArgumentNullException("bdcmXml");
            }
            if (modelInfo == null)
            {
                throw new ArgumentNullException("modelInfo");
            }
            if (string.IsNullOrEmpty(modelName))
            {
                throw new ArgumentNullException("modelName");
            }
            if (string.IsNullOrEmpty(lobSystemName))
            {
                throw new ArgumentNullException("lobSystemName");
            }
            if (string.IsNullOrEmpty(lobSystemInstanceName))
            {
                throw new ArgumentNullException("lobSystemInstanceName");
            }
            if (sapConnection == null)
            {
                throw new ArgumentNullException("sapConnection");
            }
            if (sharePointConnection == null)
            {
                throw new ArgumentNullException("sharePointConnection");
            }

            ExportToVS2012 = exportToVS2012;
            // The converted name is used for the solution folder, project folder, .sln and project
            // file names, and the ${SOLUTIONNAME} placeholders.
            Name = name.ConvertNameToValidIdentifier();
            Namespace = @namespace;
            Language = language;
            BdcmXml = bdcmXml;
            ModelInfo = modelInfo;
            ModelName = modelName;
            // The identifier form names the model folder, the .bdcm file and the compile paths,
            // while the raw ModelName goes to the feature file and ModelGenerator.
            ModelNameConverted = (string.IsNullOrEmpty(modelName) ? modelInfo.Name : modelName).ConvertNameToValidIdentifier();
            LOBSystemName = lobSystemName;
            LOBSystemInstanceName = lobSystemInstanceName;
            EntityNamespaceAppendix = entityNamespaceAppendix;
            SAPConnection = sapConnection;
            SharePointConnection = sharePointConnection;

            // Templates come from the resources embedded in the assembly that contains this class.
            var assembly = Assembly.GetExecutingAssembly();

            // read all needed template files - solution
            SolutionFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ExportToVS2012 ? ResourceKeys.SolutionFile2012 : ResourceKeys.SolutionFile)).ReadToEnd();

            // read all needed template files - project
            ProjectCSharpFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ExportToVS2012 ? ResourceKeys.ProjectCSharpFile2012 : ResourceKeys.ProjectCSharpFile)).ReadToEnd();
            // Both the C# and the VB project templates are read whatever the language;
            // ProjectFileTemplate picks one when it is used. Only the solution and project
            // templates have VS2012 variants.
            ProjectVisualBasicFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ExportToVS2012 ? ResourceKeys.ProjectVisualBasicFile2012 : ResourceKeys.ProjectVisualBasicFile)).ReadToEnd();
            // The remaining templates are shared by both Visual Studio targets.
            ProjectUserFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ProjectUserFile)).ReadToEnd();
            AssemblyInfoCSharpFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.AssemblyInfoCSharpFile)).ReadToEnd();
            AssemblyInfoVisualBasicFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.AssemblyInfoVisualBasicFile)).ReadToEnd();
            FeatureFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.FeatureFile)).ReadToEnd();
            FeatureTemplateFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.FeatureTemplateFile)).ReadToEnd();
            PackageFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.PackageFile)).ReadToEnd();
            PackageTemplateFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.PackageTemplateFile)).ReadToEnd();
            ServiceBaseClassCSharpFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ServiceBaseClassCSharpFile)).ReadToEnd();
            ServiceBaseClassVisualBasicFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ServiceBaseClassVisualBasicFile)).ReadToEnd();
            SharePointProjectItemSPDataFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.SharePointProjectItemSPDataFile)).ReadToEnd();
            BdcmDiagramFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.BdcmDiagramFile)).ReadToEnd();

            // This must run after ModelInfo, Namespace and Name are assigned, because
            // CreateClassInfos reads all three.
            CreateClassInfos();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create the solution directory and files.
        /// </summary>
        /// <param name="directory">The directory in which the solution directory and files should be created. e.g. D:\Data</param>
        public void CreateSolution(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentNullException(@"directory");
            }

            // create the solution folder
            this.Folder = Path.Combine(directory, this.Name);
            // An existing solution folder is deleted recursively, so everything from an earlier
            // run in that folder is lost.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            var solutionDirectoryInfo = Directory.CreateDirectory(Folder);

            // create the project folder
            var projectDirectoryInfo = solutionDirectoryInfo.CreateSubdirectory(Name);
            // The solution and project folders share the converted name. For example, directory
            // D:\Data and Name "Sales" give D:\Data\Sales\Sales.
            this.ProjectFolder = projectDirectoryInfo.FullName;

            // generic guids
            this.ProjectGuid = Guid.NewGuid().ToString(@"B").ToUpper();
            // The "B" format puts braces around the GUID, and ToUpper turns its hex digits to
            // capitals. New GUIDs are made on every call, so two runs never share them.
            this.SPModelGuid = Guid.NewGuid().ToString(@"B").ToUpper();
            this.SPPackageGuid = Guid.NewGuid().ToString(@"B").ToUpper();
            this.SPFeatureGuid = Guid.NewGuid().ToString(@"B").ToUpper();

            // create the file content
            this.CreateSolutionFile();
            // Order matters only in that every step needs the folders and GUIDs set above. The
            // project file lists compile paths that CreateModel and CreateServiceBaseCode write
            // afterwards.
            this.CreateProjectFile();
            this.CreateFeature();
            this.CreatePackage();
            this.CreateModel();
            this.CreateServiceBaseCode();
            // The key file is made last by an external tool, after all text files exist.
            this.CreateKeyFile();
        }

        #region Create Files

        private void CreateSolutionFile()
        {
            // For example, Name "Sales" gives Sales.sln directly in the solution folder.
            var solutionPath = Path.Combine(Folder, Name + @".sln");

            // replace variables
            var solutionText = this.SolutionFileTemplate.Replace("${SOLUTIONNAME}", Name).Replace(@"${PROJECTGUID}", this.ProjectGuid).Replace(@"${PROJECTTYPEGUID}", ProjectTypeGuid).Replace(@"${PROJECTTYPEEXTENSION}", ProjectTypeExtension);

            CreateFile(solutionPath, solutionText);
        }

        private void CreateProjectFile()
        {
            #region Project

            var projectCompileParts = new StringBuilder();

            foreach (var classInfo in ClassInfos)
            {
                // Each class gets two compile entries, its entity file and its service file. For
                // example, model "SalesModel" and class "Customer" in C# give
                // SalesModel\Customer.cs and SalesModel\CustomerService.cs.
                projectCompileParts.AppendFormat(@"    <Compile Include=""{0}\{1}{2}"" />", ModelNameConverted, classInfo.Name, ProjectFileExtension);
                projectCompileParts.AppendLine();
                // CreateModel writes the service file under classInfo.ServiceClassName, so this
                // entry and the written file match only when that name is the class name followed
                // by "Service".
                projectCompileParts.AppendFormat(@"    <Compile Include=""{0}\{1}Service{2}"" />", ModelNameConverted, classInfo.Name, ProjectFileExtension);
                projectCompileParts.AppendLine();
            }

            // add service base class
            projectCompileParts.AppendFormat(@"    <Compile Include=""ServiceBase{0}"" />", ProjectFileExtension);
            // This entry matches the ServiceBase file that CreateServiceBaseCode writes at the
            // project root.
            projectCompileParts.AppendLine();

            // Only the simple name inside this assembly's full display name is swapped. Version,
            // culture and public key token are kept, and a name without "BCSConnector.Designer"
            // passes through unchanged.
            var assemblyFullName = this.GetType().Assembly.FullName.Replace("BCSConnector.Designer", "BCSConnector.Runtime");

            // For example, Name "Sales" in C# gives Sales.csproj inside the project folder.
            var projectPath = Path.Combine(ProjectFolder, Name + "." + ProjectTypeExtension);

            // replace variables
            var projectText = ProjectFileTemplate
                                .Replace(@"${SOLUTIONNAME}", Name).Replace(@"${NAMESPACE}", Namespace).Replace(@"${PROJECTGUID}", ProjectGuid).Replace(@"${PROJECTTYPEGUID}", ProjectTypeGuid).Replace(@"${PROJECTTYPEWORKFLOWGUID}", ProjectTypeWorkflowGuid)
                                .Replace(@"${MODELNAME}", ModelNameConverted).Replace(@"${SPMODELGUID}", SPModelGuid)
                                .Replace(@"${COMPILEPARTS}", projectCompileParts.ToString())
                                .Replace(@"${SPPACKAGEGUID}", SPPackageGuid).Replace(@"${SPFEATUREGUID}", SPFeatureGuid)
                                .Replace(@"${ERPCONNECT}", typeof(ERPConnect.R3Connection).Assembly.GetName().Name).Replace(@"${BCSCONNECTORRUNTIME}", assemblyFullName);

            // string.Replace substitutes every occurrence of a placeholder, and placeholders
            // missing from the template are simply skipped. ${ERPCONNECT} receives only the simple
            // name of the ERPConnect assembly, with no version.
            CreateFile(projectPath, projectText);

            #region Project.User

            // The .user file shares the project file's name plus ".user", and only the SharePoint
            // site URL is put into it.
            var projectUserPath = Path.Combine(ProjectFolder, Name + "." + ProjectTypeExtension + ".user");

            // replace variables
            var projectUserText = ProjectUserFileTemplate
                                .Replace(@"${SHAREPOINTSITEURL}", SharePointConnection.SiteURL);

            CreateFile(projectUserPath, projectUserText);

            #endregion

            #region AssemblyInfo

            // create the "Properties" directory
            var projectPropertiesDirectoryInfo = Directory.CreateDirectory(Path.Combine(ProjectFolder, ProjectPropertiesFolder));

            // The AssemblyInfo file goes into "Properties" for C# or "My Project" for VB, the
            // folder each project type expects.
            var assemblyInfoPath = Path.Combine(projectPropertiesDirectoryInfo.FullName, "AssemblyInfo" + ProjectFileExtension);

            // replace variables
            var assemblyInfoText = AssemblyInfoFileTemplate.Replace("${MODELNAME}", Name).Replace("${ASSEMBLYGUID}", Guid.NewGuid().ToString().ToUpper());

            // Here ${MODELNAME} receives the solution name, not the model name. The assembly GUID
            // is new on each run, uses the default hyphenated form without braces and is
            // uppercased.
            CreateFile(assemblyInfoPath, assemblyInfoText);

            #endregion

            #endregion
        }

        private void CreateFeature()
        {
            #region Feature

            // create the Feature directory
            var featureDirectoryInfo = Directory.CreateDirectory(Path.Combine(ProjectFolder, "Features"));

            // create the Feature subdirectory
            var featureSubdirectoryInfo = featureDirectoryInfo.CreateSubdirectory("Feature");

            // The feature goes into Features\Feature under the project folder.
            var featurePath = Path.Combine(featureSubdirectoryInfo.FullName, "Feature.feature");

            // replace variables
            var featureText = FeatureFileTemplate.Replace("${MODELNAME}", ModelName).Replace("${SPMODELGUID}", this.SPModelGuid).Replace("${SPFEATUREGUID}", SPFeatureGuid);

            // The feature file gets the raw ModelName plus the model and feature GUIDs made in
            // CreateSolution.
            CreateFile(featurePath, featureText);

            featurePath = Path.Combine(featureSubdirectoryInfo.FullName, "Feature.Template.xml");

            // The feature template is copied without any placeholder replacement.
            CreateFile(featurePath, FeatureTemplateFileTemplate);

            #endregion
        }

        private void CreatePackage()
        {
            #region Package

            // create the Package directory
            var packageDirectoryInfo = Directory.CreateDirectory(Path.Combine(ProjectFolder, "Package"));

            var packagePath = Path.Combine(packageDirectoryInfo.FullName, "Package.package");

            // replace variables
            var packageText = PackageFileTemplate.Replace("${SOLUTIONNAME}", Name).Replace(@"${SPPACKAGEGUID}", this.SPPackageGuid).Replace("${SPFEATUREGUID}", SPFeatureGuid);

            // The package file gets the solution name and the package and feature GUIDs, so it
            // refers to the same feature GUID written by CreateFeature.
            CreateFile(packagePath, packageText);

            packagePath = Path.Combine(packageDirectoryInfo.FullName, "Package.Template.xml");

            // The package template is copied without any placeholder replacement.
            CreateFile(packagePath, PackageTemplateFileTemplate);

            #endregion
        }

        private void CreateModel()
        {
            // create the model folder
            var modelDirectoryInfo = Directory.CreateDirectory(Path.Combine(ProjectFolder, ModelNameConverted));

            #region Model

            // The model folder and file use ModelNameConverted, matching the compile paths written
            // in CreateProjectFile. For example, "SalesModel" gives SalesModel\SalesModel.bdcm.
            var modelPath = Path.Combine(modelDirectoryInfo.FullName, ModelNameConverted + ".bdcm");

            // save the BDCM file
            var modelGenerator = new ModelGenerator(BdcmXml, ModelName, LOBSystemName, LOBSystemInstanceName, EntityNamespaceAppendix, ClassInfos);
            // ModelGenerator receives the shared BDCM XML, the LOB system names, the namespace
            // appendix and the same ClassInfos used for the code files, and it writes the .bdcm
            // file to modelPath.
            modelGenerator.CreateModel(modelPath);

            #region Code

            foreach (var classInfo in ClassInfos)
            {
                #region Entity

                // get the path
                var entityPath = Path.Combine(modelDirectoryInfo.FullName, classInfo.Name + ProjectFileExtension);

                // convert to CS / VB
                var entityGenerator = new EntityGenerator(classInfo, Language);
                // The entity and service code for each class is generated in the chosen language
                // and written into the model folder next to the .bdcm file.
                var entityFile = entityGenerator.CreateEntity();

                CreateFile(entityPath, entityFile);

                #endregion

                #region Service

                // get the path
                var serviceClassPath = Path.Combine(modelDirectoryInfo.FullName, classInfo.ServiceClassName + ProjectFileExtension);

                // convert to CS / VB
                var serviceClassGenerator = new ServiceClassGenerator(classInfo, Language);
                var serviceClassFile = serviceClassGenerator.CreateServiceClass();

                CreateFile(serviceClassPath, serviceClassFile);

                #endregion
            }

            #endregion

            #region Diagram

            // Entity shapes are placed 3 units apart. For three classes the first bounds values
            // are 0, 3 and 6.
            var entityShapeTop = 0;

            // add all entities
            var entityShapeNoteBuilder = new StringBuilder();

            foreach (var classInfo in ClassInfos)
            {
                // Namespace, appendix and entity name are joined with a dot only before the name,
                // and nulls count as empty. Namespace "Sap", appendix "Ext" and entity "Customer"
                // give "SapExt.Customer".
                var entityMonikerName = string.Format("{0}{1}.{2}", classInfo.EntityInfo.Namespace ?? string.Empty, EntityNamespaceAppendix ?? string.Empty, classInfo.EntityInfo.Name);

                // Every shape gets a new random Id, so the diagram differs between runs even for
                // the same model.
                entityShapeNoteBuilder.AppendFormat(@"    <entityShape Id=""{0}"" absoluteBounds=""{1}, 0, 2, 4"">", Guid.NewGuid().ToString(), entityShapeTop).AppendLine();
                entityShapeNoteBuilder.AppendFormat(@"      <entityMoniker name=""{0}"" />", entityMonikerName).AppendLine();
                entityShapeNoteBuilder.AppendLine(@"    </entityShape>");

                entityShapeTop += 3;
            }

            // replace variables
            var diagramText = BdcmDiagramFileTemplate
                                .Replace("${SOLUTIONNAME}", Name).Replace("${MODELNAME}", ModelNameConverted)
                                .Replace("${MODELDIAGRAMBOUNDS}", string.Format(@"0 0 {0} 5", ClassInfos.Count * 3))
                                .Replace("${ENTITYSHAPES}", entityShapeNoteBuilder.ToString());

            // The diagram file is named after the model file with ".diagram" added, for example
            // SalesModel.bdcm.diagram.
            CreateFile(modelPath + @".diagram", diagramText);

            #endregion

            #region SPDATA

            var spDataPath = Path.Combine(modelDirectoryInfo.FullName, "SharePointProjectItem.spdata");

            // Unlike the solution and project files, the spdata file receives the project GUID
            // with its braces trimmed. "{ABC...}" becomes "ABC...".
            var spDataText = SharePointProjectItemSPDataFileTemplate
                               .Replace("${SOLUTIONNAME}", Name).Replace(@"${MODELNAME}", ModelNameConverted).Replace("${PROJECTGUID}", ProjectGuid.Trim('{', '}')).Replace(@"${PROJECTTYPEEXTENSION}", ProjectTypeExtension)
                               .Replace(@"${SHAREPOINTSITEURL}", SharePointConnection.SiteURL);

            CreateFile(spDataPath, spDataText);

            #endregion

            #endregion
        }

        private void CreateServiceBaseCode()
        {
            var serviceBasePath = Path.Combine(ProjectFolder, @"ServiceBase" + ProjectFileExtension);

            // The ERPConnect license key is filled with literal marker text, so the generated
            // service base code needs the key inserted by hand.
            var serviceBaseText = ServiceBaseClassFileTemplate.Replace("${NAMESPACE}", Namespace).Replace("${ERPCONNECTLICENSEKEY}", "<<< ADD ERPCONNECT LICENSE KEY HERE >>>");

            if (SAPConnection != null)
            {
                // The SAP connection's R3 connection string is written into the generated source
                // as a literal.
                serviceBaseText = serviceBaseText.Replace("${R3CONNECTIONSTRING}", SAPConnection.ToR3ConnectionString());
            }
            else
            {
                serviceBaseText = serviceBaseText.Replace("${R3CONNECTIONSTRING}", @"<<< ADD SAP CONNECTION STRING HERE >>>");
            }

            CreateFile(serviceBasePath, serviceBaseText);
        }

        private void CreateKeyFile()
        {
            // sn.exe -k writes a new key pair to key.snk in the project folder. The quotes keep
            // paths with spaces intact, and the tool is started from the application's base
            // directory with a hidden window.
            var sn = Process.Start(new ProcessStartInfo(@"sn.exe") { Arguments = string.Format(@"-k ""{0}\key.snk""", ProjectFolder), WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            // Generation blocks until sn.exe has finished, so the key file is complete once
            // CreateSolution returns.
            sn.WaitForExit();
            sn.Close();
        }

        #endregion

        #region Helpers

        private void CreateClassInfos()
        {
            // create the ClassInfos
            ClassInfos = new ClassInfoCollection();

            // This maps each repeated raw entity name to the last number suffix used for it.
            var duplicateCheckDictionary = new Dictionary<string, int>();

            foreach (var entityInfo in this.ModelInfo.LobSystem.Entities)
            {
                // a entity name might exist multiple times if for example there are 2 methods with different X_PARAM values, we have to check this:
                if (ClassInfos.ContainsEntityName(entityInfo.Name))
                {
                    // assure that a unique name is used
                    int i;
                    // Traced for three entities named "Customer", when ContainsEntityName reports
                    // each repeat as present: the first is added as Customer, the second finds no
                    // counter and gets 2, the third finds 2 and gets 3.
                    if (!duplicateCheckDictionary.ContainsKey(entityInfo.Name))
                    {
                        // first -> 2 / second -> 3
                        i = 2;
                    }
                    else
                    {
                        // increase the counter
                        i = duplicateCheckDictionary[entityInfo.Name] + 1;
                    }

                    // set the counter
                    if (duplicateCheckDictionary.ContainsKey(entityInfo.Name))
                    {
                        duplicateCheckDictionary[entityInfo.Name] = i;
                    }
                    else
                    {
                        duplicateCheckDictionary.Add(entityInfo.Name, i);
                    }

                    // The suffix is added after the name is converted to an identifier, while the
                    // counter stays keyed by the raw entity name.
                    ClassInfos.Add(new ClassInfo(entityInfo.Name.ConvertNameToValidIdentifier() + i, this.Namespace, Name, entityInfo));
                }
                else
                {
                    ClassInfos.Add(new ClassInfo(entityInfo.Name.ConvertNameToValidIdentifier(), this.Namespace, Name, entityInfo));
                }
            }
        }

        private void CreateFile(string filePath, string text)
        {
            // File.CreateText overwrites any existing file and writes UTF-8 text without a byte
            // order mark.
            var stream = File.CreateText(filePath);
            stream.Write(text);
            stream.Flush();
            stream.Close();
        }

        #endregion
        #endregion
    }
}
