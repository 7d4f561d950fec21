/*
 * Publishes an airline model that also holds an airline function entity, exports it as a Visual
 * Studio solution into a new temporary directory, and checks what the export wrote for two target
 * versions and two languages. Export builds and publishes the model, runs the generator and
 * returns the solution folder. Each test then reads the solution, project and model files from
 * that folder. The C# test also compiles the generated sources against the runtime assemblies and
 * inspects the compiled types by reflection.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BCSConnector.Core;
using BCSConnector.Generator;
using BCSConnector.Helper;
using BCSConnector.Objects;
using Microsoft.CSharp;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using Xunit;

namespace BCSConnector.Designer.Tests
{
    /// <summary>Job 5: the export of a saved model to a Visual Studio solution.</summary>
    public class VisualStudioExportTests
    {
        /// <summary>
        /// Returns the solution folder, which is the Airlines subfolder of the output directory;
        /// the tests find the project one level deeper under the same name.
        /// </summary>
        private static string Export(bool vs2012, CodeLanguage language)
        {
            SharePointConnection sharePoint = Designer.SharePoint();
            ModelInfo model = Designer.NewModelWithAirlines();
            model.LobSystem.Entities.Add(Designer.AirlineFunctionEntity());
            // The generator gets the XML of the published model and also the unpublished ModelInfo
            // it was built from.
            Model saved = Designer.Publish(model, sharePoint);
            // The suffix tags the model, system and instance names, so VS2010 yields "SAP Model
            // VS2010", which the C# test reads back from the .bdcm file.
            string suffix = vs2012 ? "VS2012" : "VS2010";
            // A new GUID in "N" form on each call gives every export its own directory, so the two
            // tests and repeated runs never share files.
            string directory = Path.Combine(Path.GetTempPath(), "bcsd-export-" + Guid.NewGuid().ToString("N"));
            new SolutionGenerator(vs2012, "Airlines", language, ModelHelper.ExportToXml(saved), model, "Airlines", "SAP Model " + suffix, "SAP System " + suffix, "SAP System Instance " + suffix, suffix, Designer.Sap(), sharePoint)
                .CreateSolution(directory);
            return Path.Combine(directory, "Airlines");
        }

        [Fact]
        public void CSharpSolution_IsWrittenAndItsClassesCompileAgainstTheRuntime()
        {
            string solution = Export(false, CodeLanguage.CSharp);
            string project = Path.Combine(solution, "Airlines");

            Assert.Contains("# Visual Studio 2010", File.ReadAllText(Path.Combine(solution, "Airlines.sln")));
            XDocument csproj = XDocument.Load(Path.Combine(project, "Airlines.csproj"));
            string runtime = typeof(BCSConnector.Runtime).Assembly.FullName;
            // The project must reference the runtime by its full assembly name, so a runtime with
            // another version or key fails this check.
            Assert.Contains(csproj.Descendants().Where(e => e.Name.LocalName == "Reference"), r => (string)r.Attribute("Include") == runtime);
            Assert.True(File.Exists(Path.Combine(project, "key.snk")));

            XDocument bdcm = XDocument.Load(Path.Combine(project, "SAPModelVS2010", "SAPModelVS2010.bdcm"));
            Assert.Equal("SAP Model VS2010", (string)bdcm.Root.Attribute("Name"));
            Assert.Equal("DotNetAssembly", (string)bdcm.Descendants().Single(e => e.Name.LocalName == "LobSystem").Attribute("Type"));
            // The finder's type descriptor names a generic enumerable of the generated SCARR class
            // in the Airlines assembly.
            Assert.Contains(bdcm.Descendants().Where(e => e.Name.LocalName == "TypeDescriptor"), t => (string)t.Attribute("TypeName") == "System.Collections.Generic.IEnumerable`1[[Airlines.SCARR, Airlines]]");
            // Distinct must yield exactly one value, so every entity in the model carries the
            // namespace SAPVS2010.
            Assert.Equal(new[] { "SAPVS2010" }, bdcm.Descendants().Where(e => e.Name.LocalName == "Entity").Select(e => (string)e.Attribute("Namespace")).Distinct());

            // Include paths in the project use backslashes; replacing them gives Path.Combine a
            // path with forward slashes only.
            string[] sources = csproj.Descendants().Where(e => e.Name.LocalName == "Compile").Select(e => Path.Combine(project, ((string)e.Attribute("Include")).Replace('\\', '/'))).ToArray();
            Assert.Equal(6, sources.Length);
            string serviceCode = File.ReadAllText(sources.Single(s => s.EndsWith("SCARRService.cs")));
            Assert.Contains("table.TableName = \"SCARR\";", serviceCode);

            // Besides the framework assemblies, the generated code compiles against the ERPConnect
            // assembly and the connector runtime, each located through a type it contains.
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll", typeof(ERPConnect.R3Connection).Assembly.Location, typeof(BCSConnector.Runtime).Assembly.Location });
            parameters.GenerateInMemory = false;
            parameters.OutputAssembly = Path.Combine(project, "Airlines.dll");
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, sources);
            // Warnings are allowed; only errors fail the test, and they are turned into text so a
            // failure shows them.
            Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
            // The compiled assembly must hold AIRLINE_LISTService with public ReadList and Update
            // methods.
            Type service = results.CompiledAssembly.GetType("Airlines.AIRLINE_LISTService");
            Assert.NotNull(service.GetMethod("ReadList"));
            Assert.NotNull(service.GetMethod("Update"));
        }

        [Fact]
        public void VisualBasicSolution_IsWrittenForVisualStudio2012()
        {
            string solution = Export(true, CodeLanguage.VisualBasic);
            string project = Path.Combine(solution, "Airlines");

            Assert.Contains("# Visual Studio 2012", File.ReadAllText(Path.Combine(solution, "Airlines.sln")));
            // The 2012 export targets .NET Framework 4.5 and puts AssemblyInfo.vb under the My
            // Project folder, as Visual Basic projects do.
            Assert.Contains("<TargetFrameworkVersion>v4.5</TargetFrameworkVersion>", File.ReadAllText(Path.Combine(project, "Airlines.vbproj")));
            Assert.True(File.Exists(Path.Combine(project, "My Project", "AssemblyInfo.vb")));
            string service = File.ReadAllText(Path.Combine(project, "SAPModelVS2012", "AIRLINE_LISTService.vb"));
            Assert.Contains("Shared Public Function ReadList(", service);
            Assert.Contains("Inherits ServiceBase", service);
        }
    }
}
