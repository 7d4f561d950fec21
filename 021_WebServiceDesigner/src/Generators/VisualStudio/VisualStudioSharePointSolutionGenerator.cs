/*
 * Writes a complete Visual Studio C# SharePoint project for a PackageInfo to disk. The output is a
 * solution folder holding the .sln, with a project folder inside containing the .csproj, the
 * .csproj.user, feature, package and ISAPI service files, the generated code files and a
 * strong-name key. The constructor validates its arguments, turns names into identifiers,
 * generates and trims the source code, and loads every template from embedded resources.
 * CreateSolution then wipes and recreates the target folder, creates the GUIDs and calls the
 * private Create* steps in sequence. Those steps share state only through the properties, and
 * several GUIDs appear in more than one file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Generators.VisualStudio
{
    internal class VisualStudioSharePointSolutionGenerator
    {
        #region Resource Keys
        /// <summary>
        /// Manifest resource names of the embedded templates. Each must match an embedded resource
        /// name exactly, or the constructor throws when it tries to read it.
        /// </summary>
        public static class ResourceKeys
        {
            public const string SolutionFile = "WebServiceDesigner.Resources.Templates.VisualStudio.SolutionFile.txt";

            public const string ProjectCSharpFile = "WebServiceDesigner.Resources.Templates.VisualStudio.ProjectCSharpFile.txt";

            public const string ProjectUserCSharpFile = "WebServiceDesigner.Resources.Templates.VisualStudio.ProjectUserCSharpFile.txt";

            public const string ProjectVisualBasicFile = "WebServiceDesigner.Resources.Templates.VisualStudio.ProjectVisualBasicFile.txt";

            public const string AssemblyInfoCSharpFile = "WebServiceDesigner.Resources.Templates.VisualStudio.AssemblyInfoCSharpFile.txt";

            public const string AssemblyInfoVisualBasicFile = "WebServiceDesigner.Resources.Templates.VisualStudio.AssemblyInfoVisualBasicFile.txt";

            public const string FeatureFile = "WebServiceDesigner.Resources.Templates.VisualStudio.FeatureFile.txt";

            public const string FeatureTemplateFile = "WebServiceDesigner.Resources.Templates.VisualStudio.FeatureTemplateFile.txt";

            public const string PackageFile = "WebServiceDesigner.Resources.Templates.VisualStudio.PackageFile.txt";

            public const string PackageTemplateFile = "WebServiceDesigner.Resources.Templates.VisualStudio.PackageTemplateFile.txt";

            public const string ServiceFile = "WebServiceDesigner.Resources.Templates.VisualStudio.ServiceFile.txt";

            public const string ServiceODataFile = "WebServiceDesigner.Resources.Templates.VisualStudio.ServiceODataFile.txt";

            public const string SharePointProjectItemSPDataFile = "WebServiceDesigner.Resources.Templates.VisualStudio.SharePointProjectItemSPDataFile.txt";
        }
        #endregion Resource Keys

        #region Visual Studio Project Type GUIDs
        /// <summary>
        /// Microsoft Product Types (https://www.codeproject.com/Reference/720512/List-of-Visual-Studio-Project-Type-GUIDs)
        /// </summary>
        public class ProjectTypeGuids
        {
            /// <summary>
            /// C# Project Type
            /// </summary>
            public const string CSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

            /// <summary>
            /// C# Workflow Project Type
            /// </summary>
            public const string CSharpWorkflow = "{14822709-B5A1-4724-98CA-57A101D1B079}";
        }
        #endregion Visual Studio Project Type GUIDs

        #region Properties
        public PackageInfo Package { get; private set; }

        /// <summary>
        /// Identifier form of the name passed to the constructor. It names the solution folder, the
        /// project folder and the .sln, .csproj and .csproj.user files.
        /// </summary>
        public string Name { get; private set; }

        public string Namespace { get; private set; }

        /// <summary>
        /// Keys are backslash-separated relative paths without extension, which CreateProjectFile
        /// and CreateCodeFiles turn into .cs paths; values are the source text. UpdateSourceCodes
        /// replaces the whole collection.
        /// </summary>
        public SourceCodeCollection SourceCodes { get; private set; }

        public string ServiceName { get; private set; }

        /// <summary>
        /// Unqualified class name: no namespace or assembly is attached, unlike the SharePoint
        /// package generator, because the .svc templates receive the namespace separately.
        /// </summary>
        public string ServiceFactoryName { get; private set; }

        public string ServiceLanguage => "C#";
        #endregion Properties

        #region Solution Properties
        public string Folder { get; private set; }

        public string ProjectFolder { get; private set; }

        public string ProjectGuid { get; private set; }

        /// <summary>
        /// Written into both the .sln and the .csproj, so the two files name the same project type.
        /// </summary>
        public string ProjectTypeGuid => ProjectTypeGuids.CSharp;

        public string ProjectTypeWorkflowGuid => ProjectTypeGuids.CSharpWorkflow;

        public string ProjectTypeExtension => "csproj";

        public string ProjectFileExtension => ".cs";

        public string ProjectPropertiesFolder => "Properties";
        #endregion

        #region SharePoint Solution Properties
        /// <summary>
        /// CreateSolution sets all four of these GUIDs anew on each call; they remain null until it
        /// runs.
        /// </summary>
        public string ISAPIGuid { get; private set; }

        public string SPPackageGuid { get; private set; }

        public string SPFeatureGuid { get; private set; }

        /// <summary>
        /// Lowercase without braces, whereas the other three are uppercase in braces.
        /// </summary>
        public string SPFeatureEventReceiverGuid { get; private set; }
        #endregion SharePoint Solution Properties
        #region Generator Properties
        public string SolutionFileTemplate { get; private set; }

        /// <summary>
        /// The project, project-user and assembly-info templates used by the Create* steps resolve
        /// to the C# variants.
        /// </summary>
        public string ProjectFileTemplate => ProjectCSharpFileTemplate;

        public string ProjectCSharpFileTemplate { get; private set; }

        public string ProjectUserFileTemplate => ProjectUserCSharpFileTemplate;

        public string ProjectUserCSharpFileTemplate { get; private set; }

        public string ProjectVisualBasicFileTemplate { get; private set; }

        public string AssemblyInfoFileTemplate => AssemblyInfoCSharpFileTemplate;

        public string AssemblyInfoCSharpFileTemplate { get; private set; }

        public string AssemblyInfoVisualBasicFileTemplate { get; private set; }

        public string FeatureFileTemplate { get; private set; }

        public string FeatureTemplateFileTemplate { get; private set; }

        public string PackageFileTemplate { get; private set; }

        public string PackageTemplateFileTemplate { get; private set; }

        public string ServiceFileTemplate { get; private set; }

        public string ServiceODataFileTemplate { get; private set; }

        public string SharePointProjectItemSPDataFileTemplate { get; private set; }
        #endregion


        public VisualStudioSharePointSolutionGenerator(PackageInfo package, string name, string @namespace)
        {
            package.ThrowIfNull(nameof(package));
            name.ThrowIfNullOrWhiteSpace(nameof(name));
            @namespace.ThrowIfNullOrWhiteSpace("@namespace");

            this.Package = package;
            this.Name = ConvertHelper.ConvertNameToValidIdentifier(name); 
            this.Namespace = @namespace;
            this.SourceCodes = package.GenerateSourceCodes(true); 
            this.ServiceName = ConvertHelper.ConvertNameToValidIdentifier(package.Name); 
            // If ServiceName is Orders, OData gives
            // OrdersMultipleBaseAddressDataServiceHostFactory and any other type gives
            // OrdersMultipleBaseAddressBasicHttpBindingServiceHostFactory.
            this.ServiceFactoryName = (package.WebService.Type == WebServiceTypes.OData ?
                "{0}MultipleBaseAddressDataServiceHostFactory" : "{0}MultipleBaseAddressBasicHttpBindingServiceHostFactory").ReplaceWith(this.ServiceName);

            // UpdateSourceCodes below reads SourceCodes, so it must come after the
            // GenerateSourceCodes assignment above.
            var assembly = Assembly.GetExecutingAssembly();

            // Updates the source codes
            this.UpdateSourceCodes();

            // Gets the solution file template from the assembly resource
            this.SolutionFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.SolutionFile)).ReadToEnd();

            // Gets the project C# file template from the assembly resource
            this.ProjectCSharpFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ProjectCSharpFile)).ReadToEnd();

            // Gets the project user C# file template from the assembly resource
            this.ProjectUserCSharpFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ProjectUserCSharpFile)).ReadToEnd();

            // Gets the project Visual Basic file template from the assembly resource
            this.ProjectVisualBasicFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ProjectVisualBasicFile)).ReadToEnd();

            // Gets the assembly info C# file template from the assembly resource
            this.AssemblyInfoCSharpFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.AssemblyInfoCSharpFile)).ReadToEnd();

            // Gets the assembly info Visual Basic file template from the assembly resource
            this.AssemblyInfoVisualBasicFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.AssemblyInfoVisualBasicFile)).ReadToEnd();

            // Gets the feature file template from the assembly resource
            this.FeatureFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.FeatureFile)).ReadToEnd();

            // Gets the feature template file template from the assembly resource
            this.FeatureTemplateFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.FeatureTemplateFile)).ReadToEnd();

            // Gets the package file template from the assembly resource
            this.PackageFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.PackageFile)).ReadToEnd();

            // Gets the package template file template from the assembly resource
            this.PackageTemplateFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.PackageTemplateFile)).ReadToEnd();

            // Gets the service file template from the assembly resource
            this.ServiceFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ServiceFile)).ReadToEnd();

            // Gets the OData service file template from the assembly resource
            this.ServiceODataFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ServiceODataFile)).ReadToEnd();

            // Gets the SharePoint project item (spdata) file template from the assembly resource
            this.SharePointProjectItemSPDataFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.SharePointProjectItemSPDataFile)).ReadToEnd();
        }

        /// <summary>
        /// Rebuilds SourceCodes, keeping every key and removing from each text the exact line
        /// "using System.Data.DataSetExtensions;" followed by CRLF. A copy of that line ending in a
        /// bare LF, or spaced differently, stays. A second call changes nothing, because the line
        /// is already gone.
        /// </summary>
        public void UpdateSourceCodes()
        {
            var trimmedSourceCodes = new SourceCodeCollection();

            // It is safe to remove the following statement while generating a SharePoint assembly
            foreach (var sourceCode in this.SourceCodes)
                trimmedSourceCodes.Add(sourceCode.Key, sourceCode.Value.Replace("using System.Data.DataSetExtensions;\r\n", string.Empty));
            
            this.SourceCodes = trimmedSourceCodes;
        }

        #region Visual Studio Project Creation
        /// <summary>
        /// Creates a Visual Studio solution file (version 14.0) and its sub-resources, such as project, files.
        /// </summary>
        /// <param name="directory">Specifies a root directory of the files and folders, such as chosen root folder.</param>
        public void CreateSolution(string directory)
        {
            directory.ThrowIfNullOrWhiteSpace(nameof(directory));

            // Output goes to directory\Name. Any existing folder there is deleted recursively
            // first, so files from an earlier run are not mixed with the new ones.
            this.Folder = Path.Combine(directory, this.Name);
            if (Directory.Exists(this.Folder))
                Directory.Delete(this.Folder, true);

            // directory\Name holds the .sln, and directory\Name\Name is the project folder that
            // every later step writes under.
            var projectFolderInfo = Directory.CreateDirectory(this.Folder).CreateSubdirectory(this.Name);
            this.ProjectFolder = projectFolderInfo.FullName;

            // The GUIDs have to be set before any file is written: ProjectGuid goes into the .sln
            // and .csproj, SPFeatureGuid into the .csproj, feature and package, and ISAPIGuid and
            // SPPackageGuid into both the .csproj and the package.
            this.ISAPIGuid = Guid.NewGuid().ToString("B").ToUpper();
            this.ProjectGuid = Guid.NewGuid().ToString("B").ToUpper();
            this.SPPackageGuid = Guid.NewGuid().ToString("B").ToUpper();
            this.SPFeatureGuid = Guid.NewGuid().ToString("B").ToUpper();
            // The default D format gives lowercase hex in 8-4-4-4-12 groups with no braces, unlike
            // the uppercase braced form used above.
            this.SPFeatureEventReceiverGuid = Guid.NewGuid().ToString().ToLower();

            // Each step writes only its own files; CreateKeyFile, the last one, starts an external
            // process and waits for it to finish.
            this.CreateSolutionFile();

            this.CreateProjectFile();

            this.CreateProjectUserFile();

            this.CreateFeature();

            this.CreatePackage();

            this.CreateService();

            this.CreateCodeFiles();

            this.CreateKeyFile();
        }

        private void CreateSolutionFile()
        {
            // The .sln sits in the solution folder, one level above the project folder its
            // template points to.
            var filePath = Path.Combine(this.Folder, this.Name + ".sln");
            var text = this.SolutionFileTemplate.
                Replace("${SOLUTIONNAME}", this.Name).
                Replace("${PROJECTGUID}", this.ProjectGuid).
                Replace("${PROJECTTYPEGUID}", this.ProjectTypeGuid).
                Replace("${PROJECTTYPEEXTENSION}", this.ProjectTypeExtension);

            this.CreateFile(filePath, text);
        }

        /// <summary>
        /// Builds two fragments for the ${EXTRAREFERENCES} and ${COMPILEPARTS} placeholders, one
        /// indented line each, before filling the template.
        /// </summary>
        private void CreateProjectFile()
        {
            // Makes a .csproj file content
            var extraReferences = new StringBuilder();
            var compileParts = new StringBuilder();

            // OData services get four extra assembly references. Every service type then gets the
            // two references appended after this block.
            if (this.Package.WebService.Type == WebServiceTypes.OData)
            {
                extraReferences.AppendLine("    <Reference Include=\"System.Data.Services\" />");
                extraReferences.AppendLine("    <Reference Include=\"System.Data.Services.Client\" />");
                extraReferences.AppendLine("    <Reference Include=\"System.ServiceModel.Web\" />");
                extraReferences.AppendLine("    <Reference Include=\"ERPConnectServices.Server.OData\" />");
            }

            extraReferences.AppendLine("    <Reference Include=\"System.ServiceModel.Activation\" />");            
            extraReferences.AppendLine("    <Reference Include=\"ERPConnectServices.Server.Common\" />");

            // Every source key becomes a Compile item except those starting with ISAPI\ or
            // Features\Feature\Feature.EventReceiver. For example, key Models\Order gives <Compile
            // Include="Models\Order.cs" />. The excluded keys are still written to disk by
            // CreateCodeFiles.
            foreach (var sourceCode in this.SourceCodes)
            {
                if (!(sourceCode.Key.StartsWith("ISAPI\\") ||
                    sourceCode.Key.StartsWith("Features\\Feature\\Feature.EventReceiver")))
                {
                    compileParts.AppendFormat("    <Compile Include=\"{0}{1}\" />", sourceCode.Key, this.ProjectFileExtension).AppendLine();
                }
            }
            
            // A fixed target framework; it is not taken from the package.
            var targetFrameworkVersion = "v4.5";
            var filePath = Path.Combine(this.ProjectFolder, this.Name + "." + this.ProjectTypeExtension);
            // Each Replace works on the previous result and changes every occurrence, so a
            // placeholder that appears several times in the template is filled everywhere.
            var text = this.ProjectFileTemplate.
                Replace("${SOLUTIONNAME}", this.Name).
                Replace("${NAMESPACE}", this.Namespace).
                Replace("${PROJECTGUID}", this.ProjectGuid).
                Replace("${PROJECTTYPEGUID}", this.ProjectTypeGuid).
                Replace("${PROJECTTYPEWORKFLOWGUID}", this.ProjectTypeWorkflowGuid).
                Replace("${TARGETFRAMEWORKVERSION}", targetFrameworkVersion).
                Replace("${EXTRAREFERENCES}", extraReferences.ToString()).
                Replace("${COMPILEPARTS}", compileParts.ToString()).
                Replace("${SERVICENAME}", this.ServiceName).
                Replace("${ISAPIGUID}", this.ISAPIGuid).
                Replace("${SPPACKAGEGUID}", this.SPPackageGuid).
                Replace("${SPFEATUREGUID}", this.SPFeatureGuid).
                Replace("${SHAREPOINTPRODUCTVERSION}", SharePointHelper.GetSupportedProductMajorVersion());

            this.CreateFile(filePath, text);

            // Makes an AssemblyInfo file content
            var directoryInfo = Directory.CreateDirectory(Path.Combine(this.ProjectFolder, this.ProjectPropertiesFolder));            
            filePath = Path.Combine(directoryInfo.FullName, "AssemblyInfo" + this.ProjectFileExtension);
            text = this.AssemblyInfoFileTemplate.Replace("${SERVICENAME}", this.ServiceName).
                Replace("${ASSEMBLYGUID}", Guid.NewGuid().ToString().ToUpper()).
                Replace("${ASSEMBLYVERSION}", this.Package.Version ?? "1.0.0.0");

            this.CreateFile(filePath, text);

        }

        /// <summary>
        /// Fills ${SHAREPOINTSITEURL} with the Central Administration URL when running on a
        /// supported SharePoint server. Otherwise, or if either helper call throws, the URL stays
        /// empty and the .user file is still written.
        /// </summary>
        private void CreateProjectUserFile()
        {
            var siteUrl = string.Empty;

            try
            {
                // If the current SharePoint Server is supported
                if (SharePointHelper.IsRunningOnSupportedSharePointServer())
                    siteUrl = SharePointHelper.GetCentralAdministrationSiteUrl();
            }
            catch { /*ignore*/ }


            var filePath = Path.Combine(this.ProjectFolder, "{0}.{1}.user".ReplaceWith(this.Name, this.ProjectTypeExtension));
            var text = this.ProjectUserFileTemplate.Replace("${SHAREPOINTSITEURL}", siteUrl);

            this.CreateFile(filePath, text);
        }

        /// <summary>
        /// Creates Features\Feature under the project folder. Feature.feature receives the service
        /// name and two GUIDs, and Feature.Template.xml is written as the unchanged template text.
        /// </summary>
        private void CreateFeature()
        {
            var directoryInfo = Directory.CreateDirectory(Path.Combine(this.ProjectFolder, "Features")).CreateSubdirectory("Feature");
            var filePath = Path.Combine(directoryInfo.FullName, "Feature.feature");
            var text = this.FeatureFileTemplate.
                Replace("${SERVICENAME}", this.ServiceName).
                Replace("${SPFEATUREGUID}", this.SPFeatureGuid).
                Replace("${SPFEATUREEVENTRECEIVERGUID}", this.SPFeatureEventReceiverGuid); 

            this.CreateFile(filePath, text);

            filePath = Path.Combine(directoryInfo.FullName, "Feature.Template.xml");
            this.CreateFile(filePath, this.FeatureTemplateFileTemplate);
        }

        /// <summary>
        /// Package.package refers to the package, feature and ISAPI GUIDs set in CreateSolution and
        /// to the SharePoint major version. Package.Template.xml is written verbatim next to it.
        /// </summary>
        private void CreatePackage()
        {
            var directoryInfo = Directory.CreateDirectory(Path.Combine(this.ProjectFolder, "Package"));            
            var filePath = Path.Combine(directoryInfo.FullName, "Package.package");
            var text = this.PackageFileTemplate.
                Replace("${SOLUTIONNAME}", this.Name).
                Replace("${SPPACKAGEGUID}", this.SPPackageGuid).
                Replace("${SPFEATUREGUID}", this.SPFeatureGuid).
                Replace("${ISAPIGUID}", this.ISAPIGuid).
                Replace("${SHAREPOINTPRODUCTVERSION}", SharePointHelper.GetSupportedProductMajorVersion());

            this.CreateFile(filePath, text);

            filePath = Path.Combine(directoryInfo.FullName, "Package.Template.xml");
            this.CreateFile(filePath, this.PackageTemplateFileTemplate);
        }

        /// <summary>
        /// Writes ISAPI\&lt;ServiceName&gt;.svc from the OData template or the standard one; both
        /// are filled with the same four placeholders. The spdata file is then written unchanged.
        /// CreateCodeFiles may later add ISAPI\ source files to the same folder.
        /// </summary>
        private void CreateService()
        {
            var directoryInfo = Directory.CreateDirectory(Path.Combine(this.ProjectFolder, "ISAPI"));
            var filePath = Path.Combine(directoryInfo.FullName, this.ServiceName + ".svc");
            var text = string.Empty;

            if (this.Package.WebService.Type == WebServiceTypes.OData)
            {
                text = this.ServiceODataFileTemplate.
                    Replace("${SERVICELANGUAGE}", this.ServiceLanguage).
                    Replace("${SERVICENAME}", this.ServiceName).
                    Replace("${SERVICEFACTORYNAME}", this.ServiceFactoryName).
                    Replace("${NAMESPACE}", this.Namespace);
            }
            else
            {
                text = this.ServiceFileTemplate.
                    Replace("${SERVICELANGUAGE}", this.ServiceLanguage).
                    Replace("${SERVICENAME}", this.ServiceName).
                    Replace("${SERVICEFACTORYNAME}", this.ServiceFactoryName).
                    Replace("${NAMESPACE}", this.Namespace);
            }

            this.CreateFile(filePath, text);

            filePath = Path.Combine(directoryInfo.FullName, "SharePointProjectItem.spdata");
            text = this.SharePointProjectItemSPDataFileTemplate;

            this.CreateFile(filePath, text);
        }

        /// <summary>
        /// Maps each key to a path: every segment except the last becomes a folder under
        /// ProjectFolder, and the last segment plus .cs becomes the file name. ISAPI\Orders becomes
        /// ProjectFolder\ISAPI\Orders.cs, and a key with no backslash lands directly in
        /// ProjectFolder.
        /// </summary>
        private void CreateCodeFiles()
        {
            foreach (var sourceCode in this.SourceCodes)
            {
                var segments = sourceCode.Key.Split("\\".ToCharArray());
                var partFileName = segments.LastOrDefault();
                var directoryPath = this.ProjectFolder;

                for (int i = 0; i < segments.Length - 1; i++)
                    directoryPath = Path.Combine(directoryPath, segments[i]);

                var directoryInfo = new DirectoryInfo(directoryPath);

                // DirectoryInfo.Create also creates any missing parent folders, so a deeply nested
                // key needs no earlier step.
                if (!directoryInfo.Exists) // Meet a new Namespace
                    directoryInfo.Create();

                var filePath = Path.Combine(directoryInfo.FullName, partFileName + this.ProjectFileExtension);

                this.CreateFile(filePath, sourceCode.Value);
            }
        }

        /// <summary>
        /// Runs sn.exe -k to write key.snk into the project folder, in a hidden window through the
        /// shell, with the application's base directory as working folder. It blocks until the tool
        /// exits, so the tool has finished by the time CreateSolution returns.
        /// </summary>
        private void CreateKeyFile()
        {
            var info = new ProcessStartInfo("sn.exe"); // .Net Framework SDK

            // With ProjectFolder C:\Out\Demo\Demo the arguments read -k
            // "C:\Out\Demo\Demo\key.snk". The quotes keep a path that contains spaces together as
            // one argument.
            info.Arguments = "-k \"{0}\\key.snk\"".ReplaceWith(this.ProjectFolder);

            info.WindowStyle = ProcessWindowStyle.Hidden;

            info.UseShellExecute = true;

            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;

            var p = Process.Start(info);

            p.WaitForExit();

            p.Close();
        }
        #endregion

        /// <summary>
        /// Creates or overwrites the file as UTF-8 without a byte order mark. The using block
        /// disposes the writer even if Write throws.
        /// </summary>
        private void CreateFile(string filePath, string text)
        {
            using (var sw = File.CreateText(filePath))
            {
                sw.Write(text);
                sw.Flush();
                sw.Close();
            }
        }

    }
}
