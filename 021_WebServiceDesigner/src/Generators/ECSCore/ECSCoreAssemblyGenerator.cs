/*
 * Compiles a set of generated C# source strings into a strong-named class library on disk for the
 * ECS Core web service runtime. The constructor fixes the web service type, gives the output file
 * name a .dll ending and checks that the output directory exists. Callers then add sources to
 * SourceCodes and call GenerateAssembly. GenerateAssembly finds the key file and reference DLLs
 * relative to the working directory, adds the OData reference only when the type is OData, and
 * compiles with the .NET 4 C# compiler. Any compile error becomes one InvalidOperationException
 * holding all messages; otherwise the loaded assembly and its full name are returned.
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

namespace WebServiceDesigner.Generators.ECSCore
{
    internal class ECSCoreAssemblyGenerator
    {
        public WebServiceTypes Type { get; private set; }
        public string OutputAssembly { get; private set; }
        public string OutputDirectory { get; private set; }
        /// <summary>
        /// All sources are compiled together as one unit; GenerateAssembly throws if this list is
        /// still empty when it runs.
        /// </summary>
        public List<string> SourceCodes { get; private set; }

        public ECSCoreAssemblyGenerator(WebServiceTypes type, string outputAssembly, string outputDirectory)
        {
            this.Type = type;

            // Check output assembly.
            // Convert the value to end with ".dll"
            outputAssembly.ThrowIfNullOrWhiteSpace("outputAssembly");
            // The check ignores case, so "Svc.DLL" is kept as it is while "Svc" becomes "Svc.dll";
            // the name is later combined with OutputDirectory to form the compiler output path.
            if (!outputAssembly.ToLower().EndsWith(".dll"))
            {
                outputAssembly += ".dll";
            }
            this.OutputAssembly = outputAssembly;

            // Check output directory.
            outputDirectory.ThrowIfNullOrWhiteSpace("outputDirectory");
            // Only existence is checked and the directory is not created here, so callers must
            // create it before constructing the generator.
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

            // Reference DLLs and the key file are looked up from the current working directory,
            // not from this assembly's location; when that directory is named "Catalog", its
            // parent is searched instead.
            DirectoryInfo exeDir = new DirectoryInfo(Directory.GetCurrentDirectory());
            if (exeDir.Name == "Catalog")
            {
                exeDir = exeDir.Parent;
            }
            var keyFile = Path.Combine(exeDir.FullName, "ECSKey.snk");
            var newtonsoftJsonDll = Path.Combine(exeDir.FullName, "Newtonsoft.Json.dll");
            var systemWebHttpDll = Path.Combine(exeDir.FullName, "System.Web.Http.dll");
            var runtimeDll = Path.Combine(exeDir.FullName, "ERPConnectServices.Server.Runtime.dll");

            // Check assemblies existence.
            if (!File.Exists(keyFile))
            {
                // Each required file is checked before compiling, so a missing one fails with its
                // full path in the message instead of as a compiler reference error.
                throw new InvalidOperationException($"File 'ECSKey.snk' does not exist. [{keyFile}]");
            }
            if (!File.Exists(systemWebHttpDll))
            {
                throw new InvalidOperationException($"File 'System.Web.Http.dll' does not exist. [{systemWebHttpDll}]");
            }
            if (!File.Exists(runtimeDll))
            {
                throw new InvalidOperationException($"File 'ERPConnectServices.Server.Runtime.dll' does not exist. [{runtimeDll}]");
            }

            CompilerParameters parameters = new CompilerParameters();
            parameters.OutputAssembly = Path.Combine(this.OutputDirectory, this.OutputAssembly);
            // With GenerateInMemory false the assembly is written to the OutputAssembly path, and
            // CompiledAssembly later loads it from that file.
            parameters.GenerateInMemory = false;
            parameters.GenerateExecutable = false;
            // Warnings do not fail the build; only entries that make HasErrors true lead to the
            // exception below.
            parameters.TreatWarningsAsErrors = false;
            // The /keyfile option strong-names the output with the located key, and the quotes
            // keep paths with spaces intact.
            parameters.CompilerOptions = $"/optimize /keyfile:\"{keyFile}\"";
            parameters.ReferencedAssemblies.AddRange(new string[]
            {
                    "System.dll",
                    "System.Core.dll",
                    "System.Data.dll",
                    "System.Data.DataSetExtensions.dll",
                    "System.Runtime.Serialization.dll",
                    "System.Xml.dll",

                    systemWebHttpDll,
                    runtimeDll
            });

            // If generating OData assembly, add additional references.
            if (this.Type == WebServiceTypes.OData)
            {
                // This reference is only needed for OData services, so a missing file is an error
                // only in this branch.
                var systemWebHttpODataDll = Path.Combine(exeDir.FullName, "System.Web.Http.OData.dll");
                if (!File.Exists(systemWebHttpODataDll))
                {
                    throw new InvalidOperationException($"File 'System.Web.Http.OData.dll' does not exist. [{systemWebHttpODataDll}]");
                }

                parameters.ReferencedAssemblies.AddRange(new string[]
                {
                    systemWebHttpODataDll
                });
            }

            // CompilerVersion v4.0 selects the .NET Framework 4 C# compiler, which limits the
            // language features the generated sources may use.
            using (var cs = new Microsoft.CSharp.CSharpCodeProvider(
                   new Dictionary<string, string>() { { "CompilerVersion", "v4.0" } }))
            {
                var results = cs.CompileAssemblyFromSource(parameters, this.SourceCodes.ToArray());
                if (results.Errors.HasErrors)
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Compile errors:");
                    // The Errors collection also holds warnings, so their text appears in the
                    // message alongside the real errors.
                    foreach (CompilerError error in results.Errors)
                    {
                        sb.AppendLine().AppendLine(error.ErrorText);
                    }

                    throw new InvalidOperationException(sb.ToString());
                }

                var assembly = results.CompiledAssembly;
                // The full name carries name, version, culture and public key token, the token
                // coming from the strong-name key used above.
                assemblyFullName = assembly.GetName().FullName;
                return assembly;
            }
        }
    }
}
