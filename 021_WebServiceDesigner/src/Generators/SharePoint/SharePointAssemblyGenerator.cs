/*
 * Compiles generated C# source strings into a strong-named class library on disk that references
 * the SharePoint server and client runtime assemblies and the shared ERPConnect common library.
 * The constructor records the web service type, gives the output name a .dll ending and requires
 * an existing output directory. Callers fill SourceCodes and then call GenerateAssembly.
 * GenerateAssembly checks that the key file and each non-framework reference exist next to the
 * working directory, adds WCF Data Services references for OData services, and compiles with the
 * .NET 4 C# compiler. Compile errors are gathered into one InvalidOperationException; on success
 * the loaded assembly and its full name are returned.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using WebServiceDesigner.Core;

using Microsoft.CSharp;

using Newtonsoft.Json;
using System.Xml;

namespace WebServiceDesigner.Generators.SharePoint
{
    internal class SharePointAssemblyGenerator
    {
        public WebServiceTypes Type { get; private set; }
        public string OutputAssembly { get; private set; }
        public string OutputDirectory { get; private set; }
        /// <summary>
        /// Every entry is compiled together as one unit; GenerateAssembly refuses to run while this
        /// list is empty.
        /// </summary>
        public List<string> SourceCodes { get; private set; }

        public SharePointAssemblyGenerator(WebServiceTypes type, string outputAssembly, string outputDirectory)
        {
            this.Type = type;

            // Check output assembly.
            // Convert the value to end with ".dll"
            outputAssembly.ThrowIfNullOrWhiteSpace("outputAssembly");
            // The comparison ignores case, so "Svc.DLL" is left unchanged while "Svc" becomes
            // "Svc.dll"; the result is combined with OutputDirectory to form the compiler output
            // path.
            if (!outputAssembly.ToLower().EndsWith(".dll"))
            {
                outputAssembly += ".dll";
            }
            this.OutputAssembly = outputAssembly;

            // Check output directory.
            outputDirectory.ThrowIfNullOrWhiteSpace("outputDirectory");
            // Only existence is checked and nothing is created, so the caller must make the
            // directory beforehand.
            if (!new DirectoryInfo(outputDirectory).Exists)
            {
                throw new ArgumentException("Output directory does not exist.", "outputDirectory");
            }
            this.OutputDirectory = outputDirectory;

            this.SourceCodes = new List<string>();
        }

        public System.Reflection.Assembly GenerateAssembly(out string assemblyFullName)
        {
            if (this.SourceCodes.Count == 0)
            {
                throw new InvalidOperationException("No source code defined.");
            }

            // The key file and SharePoint and common DLLs are looked up from the current working
            // directory rather than from this assembly's folder; a directory named "Catalog" is
            // replaced by its parent.
            DirectoryInfo exeDir = new DirectoryInfo(Directory.GetCurrentDirectory());
            if (exeDir.Name == "Catalog")
            {
                exeDir = exeDir.Parent;
            }
            var keyFile = Path.Combine(exeDir.FullName, "ECSKey.snk");
            var msSharePointDll = Path.Combine(exeDir.FullName, "Microsoft.SharePoint.dll");
            var msSharePointClientDll = Path.Combine(exeDir.FullName, "Microsoft.SharePoint.Client.ServerRuntime.dll");
            var commonDll = Path.Combine(exeDir.FullName, "ERPConnectServices.Server.Common.dll");

            // Check assemblies existence.
            if (!File.Exists(keyFile))
            {
                // Checking each file up front turns a missing dependency into an error naming its
                // full path instead of an unclear compiler reference failure.
                throw new InvalidOperationException($"File 'ECSKey.snk' does not exist. [{keyFile}]");
            }
            if (!File.Exists(msSharePointDll))
            {
                throw new InvalidOperationException($"File 'Microsoft.SharePoint.dll' does not exist. [{msSharePointDll}]");
            }
            if (!File.Exists(msSharePointClientDll))
            {
                throw new InvalidOperationException($"File 'Microsoft.SharePoint.Client.ServerRuntime.dll' does not exist. [{msSharePointClientDll}]");
            }
            if (!File.Exists(commonDll))
            {
                throw new InvalidOperationException($"File 'ERPConnectServices.Server.Common.dll' does not exist. [{commonDll}]");
            }

            CompilerParameters parameters = new CompilerParameters();
            parameters.OutputAssembly = Path.Combine(this.OutputDirectory, this.OutputAssembly);
            // With GenerateInMemory false the compiler writes the DLL to the output path, and
            // CompiledAssembly loads it from there afterwards.
            parameters.GenerateInMemory = false;
            parameters.GenerateExecutable = false;
            // Warnings never stop the build; only entries that set HasErrors cause the exception
            // below.
            parameters.TreatWarningsAsErrors = false;
            // The /keyfile option strong-names the output with the located key; quoting keeps
            // paths that contain spaces intact.
            parameters.CompilerOptions = $"/optimize /keyfile:\"{keyFile}\"";
            // Framework assemblies are given by file name only, while the three dependencies that
            // ship with the tool use the full paths checked above.
            parameters.ReferencedAssemblies.AddRange(new string[]
            {
                    "System.dll",
                    "System.Core.dll",
                    "System.Data.dll",
                    "System.Data.DataSetExtensions.dll",
                    "System.Runtime.Serialization.dll",
                    "System.ServiceModel.dll",
                    "System.Xml.dll",
                    "System.ServiceModel.Activation.dll",

                    msSharePointDll,
                    msSharePointClientDll,
                    commonDll
            });

            // If generating OData assembly, add additional references.
            if (this.Type == WebServiceTypes.OData)
            {
                // The ERPConnect OData library is only required for OData services, so its absence
                // fails only in this branch.
                var oDataDll = Path.Combine(exeDir.FullName, "ERPConnectServices.Server.OData.dll");
                if (!File.Exists(oDataDll))
                {
                    throw new InvalidOperationException($"File 'ERPConnectServices.Server.OData.dll' does not exist. [{oDataDll}]");
                }

                // The framework data services and web libraries are added by name alongside the
                // OData DLL found above.
                parameters.ReferencedAssemblies.AddRange(new string[]
                {
                    "System.Data.Services.dll",
                    "System.Data.Services.Client.dll",
                    "System.ServiceModel.Web.dll",
                    oDataDll
                });
            }

            // CompilerVersion v4.0 selects the .NET Framework 4 C# compiler, which limits the
            // language features available to the generated sources.
            using (var cs = new Microsoft.CSharp.CSharpCodeProvider(
                   new Dictionary<string, string>() { { "CompilerVersion", "v4.0" } }))
            {
                var results = cs.CompileAssemblyFromSource(parameters, this.SourceCodes.ToArray());
                if (results.Errors.HasErrors)
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Compile errors:");
                    foreach (CompilerError error in results.Errors)
                    {
                        // The Errors collection also contains warnings, so their text appears in
                        // the message together with the errors.
                        sb.AppendLine().AppendLine(error.ErrorText);
                    }

                    throw new InvalidOperationException(sb.ToString());
                }

                var assembly = results.CompiledAssembly;
                // The full name includes name, version, culture and the public key token taken
                // from the strong-name key.
                assemblyFullName = assembly.GetName().FullName;
                return assembly;
            }
        }
    }
}
