/*
 * Builds a SharePoint solution package (.wsp) for a PackageInfo. The constructor reads four text
 * templates from embedded resources. CreateSolution compiles the package's generated source into
 * an assembly in a fresh temporary folder, derives names and IDs, fills the templates and packs
 * the folder. Every solution property is set before the private Create* methods run, because those
 * methods only read the properties and each writes one file into OutputDirectory: the .svc under
 * ISAPI, Feature.xml under a folder named after namespace and service, and manifest.xml at the
 * root. Packing comes last so that it picks up every written file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Generators.VisualStudio;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Generators.SharePoint
{
    internal class SharePointSolutionGenerator
    {
        #region Resource Path Help
        /// <summary>
        /// Manifest resource names of the embedded templates. Each must match a resource's full
        /// name in this assembly exactly; otherwise GetManifestResourceStream returns null and the
        /// StreamReader in the constructor throws.
        /// </summary>
        public static class ResourceKeys
        {
            public const string FeatureFile = "WebServiceDesigner.Resources.Templates.SharePoint.FeatureFile.txt";

            public const string ManifestFile = "WebServiceDesigner.Resources.Templates.SharePoint.ManifestFile.txt";

            public const string ServiceFile = "WebServiceDesigner.Resources.Templates.SharePoint.ServiceFile.txt";
            
            public const string ServiceODataFile = "WebServiceDesigner.Resources.Templates.SharePoint.ServiceODataFile.txt";
        }
        #endregion

        #region Properties
        public PackageInfo Package { get; private set; }

        /// <summary>
        /// A new random subfolder of the temp path, set on each CreateSolution call and passed to
        /// the assembly generator as its output folder. The generated files and the .wsp are
        /// written here as well.
        /// </summary>
        public string OutputDirectory { get; private set; }

        public string FeatureFileTemplate { get; private set; }

        public string ManifestFileTemplate { get; private set; }

        public string ServiceFileTemplate { get; private set; }

        public string ServiceODataFileTemplate { get; private set; }
        #endregion

        #region Solution Properties
        public string Namespace { get; private set; }

        public string SolutionID { get; private set; }

        public string SolutionFileName { get; private set; }

        public string SolutionPath { get; private set; }

        public string AssemblyName { get; private set; }

        public string ServiceName { get; private set; }

        public string ServiceFullName { get; private set; }

        public string ServiceFactoryFullName { get; private set; }

        public string FeatureID { get; private set; }

        public string FeatureTitle { get; private set; }

        public string FeatureReceiverAssembly { get; private set; }

        public string FeatureReceiverClass { get; private set; }

        public string FeatureFolderName { get; private set; }

        public string FeaturePropertyName { get; private set; }

        public string FeaturePropertyTitle { get; private set; }

        public string FeaturePropertyVersion { get; private set; }

        public string FeaturePropertyECSService { get; private set; }

        public string FeaturePropertyDescription { get; private set; }

        public string FeaturePropertyUnicodeSystem { get; private set; }

        public string FeaturePropertyWebServiceType { get; private set; }

        public string FeaturePropertyWebServiceData { get; private set; }
        #endregion
        #region Constructor

        /// <summary>
        /// ThrowIfNull rejects a null package. All four templates are read eagerly, so a missing
        /// resource fails here rather than partway through CreateSolution. Namespace comes from
        /// SourceCodeHelper and prefixes the generated type names and the feature folder name.
        /// </summary>
        public SharePointSolutionGenerator(PackageInfo package)
        {
            package.ThrowIfNull(nameof(package));

            this.Package = package; 
            this.Namespace = SourceCodeHelper.GetNamespace();

            var assembly = Assembly.GetExecutingAssembly();

            // Gets the FeatureFile file template from the assembly resource
            this.FeatureFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.FeatureFile)).ReadToEnd();

            // Gets the ManifestFile file template from the assembly resource
            this.ManifestFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ManifestFile)).ReadToEnd();

            // Gets the service file template from the assembly resource
            this.ServiceFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ServiceFile)).ReadToEnd();

            // Gets the OData service file template from the assembly resource
            this.ServiceODataFileTemplate = new StreamReader(assembly.GetManifestResourceStream(ResourceKeys.ServiceODataFile)).ReadToEnd();
        }
        #endregion


        /// <summary>
        /// Same as the overload below, with a progress callback that discards its messages.
        /// </summary>
        public void CreateSolution()
        {
            this.CreateSolution(x => { });
        }

        /// <summary>
        /// Runs the build in a fixed order: refresh web-service data, compile, derive properties,
        /// write files, pack. reportProgress is invoked before each stage and must not be null; use
        /// the parameterless overload when no progress is wanted.
        /// </summary>
        public void CreateSolution(Action<string> reportProgress)
        {
            reportProgress.Invoke("Creating SharePoint solution...");

            // Updates the WebServiceData property
            this.Package.UpdateWebServiceData();

            reportProgress.Invoke("Creating web service assembly...");

            // Uses SharePoint assembly generator to generate a sharepoint assembly
            this.OutputDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            // Path.GetRandomFileName gives a new name on each call, so every run builds in its own
            // empty folder under the temp path. Folders from earlier runs are not removed here.
            Directory.CreateDirectory(this.OutputDirectory);

            // Package.Name is used unchanged. For example, Orders gives Orders.dll here and
            // Orders.wsp below.
            this.AssemblyName = this.Package.Name + ".dll";

            // The compiler receives only the Value of each generated source entry; the keys are
            // not passed on.
            var assemblyGenerator = new SharePointAssemblyGenerator(this.Package.WebService.Type, this.AssemblyName, this.OutputDirectory);

            foreach (var sourceCode in this.Package.GenerateSourceCodes(false))
                assemblyGenerator.SourceCodes.Add(sourceCode.Value);

            var token = string.Empty;  // will be filled in GenerateAssembly()

            // Generates a web service assembly
            assemblyGenerator.GenerateAssembly(out token);

            // Updates the properties
            this.SolutionID = Guid.NewGuid().ToString("B").ToUpper();

            this.SolutionFileName = this.Package.Name + ".wsp";

            // The .wsp path lies inside OutputDirectory, which is the same folder CabFileHelper
            // packs.
            this.SolutionPath = Path.Combine(this.OutputDirectory, this.SolutionFileName);

            this.ServiceName = this.Package.Name;

            // Assembly-qualified service type: namespace, a dot and the service name, then, after
            // the comma, the token produced by GenerateAssembly. With namespace N and package
            // Orders this reads N.Orders followed by ", " and the token.
            this.ServiceFullName = "{0}.{1}, {2}".ReplaceWith(this.Namespace, this.ServiceName, token);

            // The factory class depends on the service type. For a package named Orders, OData
            // selects OrdersMultipleBaseAddressDataServiceHostFactory and every other type selects
            // OrdersMultipleBaseAddressBasicHttpBindingServiceHostFactory. The result is then
            // qualified with namespace and token, like ServiceFullName.
            this.ServiceFactoryFullName = "{0}.{1}, {2}".ReplaceWith(this.Namespace,
                (this.Package.WebService.Type == WebServiceTypes.OData ?
                "{0}MultipleBaseAddressDataServiceHostFactory" : "{0}MultipleBaseAddressBasicHttpBindingServiceHostFactory").ReplaceWith(this.ServiceName), token);

            // This is an uppercase GUID in braces, newly generated on every call. Like SolutionID,
            // it differs between runs even for the same package.
            this.FeatureID = Guid.NewGuid().ToString("B").ToUpper();

            // Falls back to Name when Title is null, empty or whitespace. The result is
            // XML-encoded because it is inserted into Feature.xml.
            this.FeatureTitle = XmlHelper.EncodeText(this.Package.Title.IsNullOrWhiteSpace() ? this.Package.Name : this.Package.Title);

            // The same token used in ServiceFullName, so the feature receiver class is resolved
            // from the assembly just generated.
            this.FeatureReceiverAssembly = token;

            this.FeatureReceiverClass = "{0}.Features.Feature.FeatureEventReceiver".ReplaceWith(this.Namespace);

            // This name is both the subfolder CreateFeatureFile writes into and the value
            // CreateManifestFile puts into the manifest, which keeps the two files consistent.
            this.FeatureFolderName = "{0}.{1}".ReplaceWith(this.Namespace, this.ServiceName);


            this.FeaturePropertyName = XmlHelper.EncodeText(this.Package.Name);

            // Unlike FeatureTitle, a null Title becomes empty here instead of falling back to
            // Name, and a whitespace Title is kept as is.
            this.FeaturePropertyTitle = XmlHelper.EncodeText(this.Package.Title ?? string.Empty);

            this.FeaturePropertyVersion = XmlHelper.EncodeText(this.Package.Version ?? "1.0.0.0");

            this.FeaturePropertyECSService = XmlHelper.EncodeText(this.Package.ServiceApplication ?? string.Empty);

            this.FeaturePropertyDescription = XmlHelper.EncodeText(this.Package.Description ?? string.Empty);

            // Rendered with ToString and inserted without XML encoding.
            this.FeaturePropertyUnicodeSystem = this.Package.UnicodeSystem.ToString();

            this.FeaturePropertyWebServiceType = this.Package.WebService.Type.ToString();

            // Read after UpdateWebServiceData ran at the start of this method. It is inserted into
            // Feature.xml as is, without the XmlHelper encoding applied to the text properties
            // above.
            this.FeaturePropertyWebServiceData = this.Package.WebServiceData;

            reportProgress.Invoke("Creating solution folders and files...");

            // Creates files
            this.CreateServiceFile();

            // The three files are independent of each other, so their order does not matter; only
            // the packing step has to follow all of them.
            this.CreateFeatureFile();

            this.CreateManifestFile();


            reportProgress.Invoke("Creating WSP file...");


            // Makes a solution wsp file
            this.CreateWSPSolutionFile();
        }

        #region Private Methods
        /// <summary>
        /// Writes ISAPI\&lt;ServiceName&gt;.svc. OData services use the OData template and all
        /// other types use the standard one; both receive the same two placeholders.
        /// CreateSubdirectory returns the existing folder if it is already there.
        /// </summary>
        private void CreateServiceFile()
        {
            var directoryInfo = new DirectoryInfo(this.OutputDirectory);
            var filePath = Path.Combine(directoryInfo.CreateSubdirectory("ISAPI").FullName, this.ServiceName + ".svc");
            var text = string.Empty;

            if (this.Package.WebService.Type == WebServiceTypes.OData)
            {
                text = this.ServiceODataFileTemplate.
                    Replace("${SERVICEFULLNAME}", this.ServiceFullName).
                    Replace("${SERVICEFACTORYFULLNAME}", this.ServiceFactoryFullName);
            }
            else
            {
                text = this.ServiceFileTemplate.
                    Replace("${SERVICEFULLNAME}", this.ServiceFullName).
                    Replace("${SERVICEFACTORYFULLNAME}", this.ServiceFactoryFullName);
            }

            this.CreateFile(filePath, text);
        }

        /// <summary>
        /// Each Replace runs on the result of the previous one, and String.Replace changes every
        /// occurrence while leaving the text alone when a placeholder is absent. A value that
        /// itself contains a later placeholder, such as ${WCSTITLE}, would therefore be replaced
        /// again.
        /// </summary>
        private void CreateFeatureFile()
        {
            var directoryInfo = new DirectoryInfo(this.OutputDirectory);
            var filePath = Path.Combine(directoryInfo.CreateSubdirectory(this.FeatureFolderName).FullName, "Feature.xml");
            var text = this.FeatureFileTemplate.
                Replace("${FEATUREID}", this.FeatureID).
                Replace("${FEATURETITLE}", this.FeatureTitle).
                Replace("${FEATURERECEIVERASSEMBLY}", this.FeatureReceiverAssembly).
                Replace("${FEATURERECEIVERCLASS}", this.FeatureReceiverClass).
                Replace("${WCSNAME}", this.FeaturePropertyName).
                Replace("${WCSTITLE}", this.FeaturePropertyTitle).
                Replace("${WCSVERSION}", this.FeaturePropertyVersion).
                Replace("${WCSECSSERVICE}", this.FeaturePropertyECSService).
                Replace("${WCSDESCRIPTION}", this.FeaturePropertyDescription).
                Replace("${WCSUNICODESYSTEM}", this.FeaturePropertyUnicodeSystem).
                Replace("${WCSWEBSERVICETYPE}", this.FeaturePropertyWebServiceType).
                Replace("${WCSWEBSERVICEDATA}", this.FeaturePropertyWebServiceData);

            this.CreateFile(filePath, text);
        }

        private void CreateManifestFile()
        {
            var directoryInfo = new DirectoryInfo(this.OutputDirectory);
            // The manifest sits at the root of OutputDirectory, next to the assembly and the
            // feature folder it lists.
            var filePath = Path.Combine(directoryInfo.FullName, "manifest.xml");
            // The SharePoint major version comes from SharePointHelper, the same source the Visual
            // Studio generator uses for its project and package files.
            var text = this.ManifestFileTemplate.
                Replace("${SOLUTIONID}", this.SolutionID).
                Replace("${SHAREPOINTPRODUCTVERSION}", SharePointHelper.GetSupportedProductMajorVersion()).
                Replace("${ASSEMBLYNAME}", this.AssemblyName).
                Replace("${SERVICENAME}", this.ServiceName).
                Replace("${FEATUREFOLDERNAME}", this.FeatureFolderName);

            this.CreateFile(filePath, text);
        }

        /// <summary>
        /// Must run last. It packs whatever OutputDirectory holds at that moment, so a file written
        /// afterwards would be missing from the .wsp.
        /// </summary>
        private void CreateWSPSolutionFile()
        {
            // Makes a SharePoint CAB file with the outputdirectory
            CabFileHelper.Create(this.SolutionPath, this.OutputDirectory);
        }

        /// <summary>
        /// File.CreateText creates or overwrites the file and writes UTF-8 without a byte order
        /// mark. The writer is flushed and closed before returning, so the packing step reads
        /// complete files.
        /// </summary>
        private void CreateFile(string filePath, string text)
        {
            var sw = File.CreateText(filePath);

            sw.Write(text);
            sw.Flush();
            sw.Close();
        }
        #endregion
    }
}
