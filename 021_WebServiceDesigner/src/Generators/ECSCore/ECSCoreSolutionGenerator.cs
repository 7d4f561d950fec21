/*
 * Builds the deployable files for one package. It prepares the package's web service data and
 * compiles the package's generated sources into a DLL inside a new random folder under the temp
 * path. It can also write an .espx metadata file next to the DLL, and CreatePackageFile later
 * bundles that folder into an .ecspackage file. The CreateSolution overloads chain to the
 * three-argument version, by default with a progress callback that does nothing and with no
 * metadata. CreateSolution must run before CreatePackageFile, because it sets the OutputDirectory
 * that packaging uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ERPConnectServices;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Generators.ECSCore
{
    internal class ECSCoreSolutionGenerator
    {
        public PackageInfo Package { get; private set; }
        public string OutputDirectory { get; private set; }
        public string Namespace { get; private set; }
        public string AssemblyName { get; private set; }
        public string AssemblyPath { get; private set; }
        public string ServiceName { get; private set; }
        public string PackageFileName { get; private set; }
        public string PackageFilePath { get; private set; }

        public ECSCoreSolutionGenerator(PackageInfo package)
        {
            package.ThrowIfNull("package");
            this.Package = package;

            this.Namespace = SourceCodeHelper.GetNamespace();
        }

        /// <summary>
        /// Creates the ECS Core solution for staging in ERPConnect.
        /// </summary>
        public void CreateSolution()
        {
            this.CreateSolution(message => { });
        }

        /// <summary>
        /// Creates the ECS Core solution for staging in ERPConnect.
        /// </summary>
        /// <param name="reportProgress">Reports progress.</param>
        public void CreateSolution(Action<string> reportProgress)
        {
            this.CreateSolution(reportProgress, false);
        }

        /// <summary>
        /// Creates the ECS Core solution for staging in ERPConnect.
        /// </summary>
        /// <param name="reportProgress">Reports progress.</param>
        /// <param name="createMetadata">Create package metadata .espx file.</param>
        public void CreateSolution(Action<string> reportProgress, bool createMetadata)
        {
            reportProgress("Creating ECS Core solution...");

            // Called before sources are generated and before WebServiceData is read into the
            // metadata below.
            this.Package.UpdateWebServiceData();

            reportProgress("Creating web service assembly...");
            // Each call gets its own new random folder under the temp path, so repeated calls
            // never overwrite earlier output; the folders are not removed here.
            this.OutputDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(this.OutputDirectory);
            // The name already ends in .dll, so the assembly generator does not add the extension
            // again; for a package named Orders the file is Orders.dll in the temp folder.
            this.AssemblyName = this.Package.Name + ".dll";
            this.AssemblyPath = Path.Combine(this.OutputDirectory, this.AssemblyName);

            var generator = new ECSCoreAssemblyGenerator(this.Package.WebService.Type, this.AssemblyName, this.OutputDirectory);
            // Only the source text of each generated entry is passed on; the keys are not used.
            foreach (var source in this.Package.GenerateSourceCodes(false))
            {
                generator.SourceCodes.Add(source.Value);
            }

            var assemblyFullName = string.Empty;
            // Compile failures throw here, so nothing below, including ServiceName, is set when
            // compilation fails.
            var assembly = generator.GenerateAssembly(out assemblyFullName);

            if (createMetadata)
            {
                var metadata = new Dictionary<string, string>()
                {
                    { "Type", "WSD" },
                    { "Name", this.Package.Name ?? string.Empty },
                    { "Title", this.Package.Title ?? string.Empty },
                    { "Version", this.Package.Version ?? "1.0.0.0" },
                    { "ServiceApplication", this.Package.ServiceApplication ?? string.Empty },
                    { "Description", this.Package.Description ?? string.Empty },
                    { "UnicodeSystem", this.Package.UnicodeSystem.ToString() },
                    { "WebServiceData", this.Package.WebServiceData ?? string.Empty }
                };

                var metadataXml = new ERPExtensionInfo();
                foreach (var entry in metadata)
                {
                    metadataXml.Properties.Add(entry.Key, entry.Value);
                }

                var espxFileName = this.Package.Name + ".espx";
                using (var writer = File.CreateText(Path.Combine(this.OutputDirectory, espxFileName)))
                {
                    // The .espx file goes into the same output folder as the DLL, the folder that
                    // CreatePackageFile later passes to CabFileHelper.Create.
                    writer.Write(metadataXml.ToECSPackageXml());
                }
            }

            this.ServiceName = this.Package.Name;
        }

        /// <summary>
        /// Creates the package file.
        /// </summary>
        public void CreatePackageFile()
        {
            // The package file is created inside OutputDirectory itself; if CreateSolution has not
            // run, OutputDirectory is null and Path.Combine throws.
            this.PackageFileName = this.Package.Name + ".ecspackage";
            this.PackageFilePath = Path.Combine(this.OutputDirectory, this.PackageFileName);

            CabFileHelper.Create(this.PackageFilePath, this.OutputDirectory);
        }
    }
}
