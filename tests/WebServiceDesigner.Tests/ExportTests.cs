/*
 * Checks two exports of the Orders test package: an OpenAPI 2 JSON definition and a Visual Studio
 * SharePoint solution written to disk. It also checks that OpenAPI options survive a save to the
 * settings. The OpenAPI helper builds a generator from a fixed connection, package and the given
 * options, then parses the JSON so the tests can walk its paths. The solution test must first put
 * sn.exe in the test folder, make that folder current and set MONO_IOMAP, because only then can
 * the generator make the key file.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using WebServiceDesigner.Core;
using WebServiceDesigner.Generators.ECSCore;
using WebServiceDesigner.Generators.VisualStudio;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Builds the generator around the Orders package and the given options, and returns the
        /// definition as a JObject so assertions can index into it by property name.
        /// </summary>
        private static JObject OpenAPI(OpenAPIOptions options)
        {
            var generator = new OpenAPI2Generator
            {
                ECSCoreConnection = new ECSCoreConnection { BaseAddress = "http://localhost:8080/" },
                PackageInfo = TestData.LoadOrders("ERPConnect Services Core"),
                OpenAPIOptions = options
            };
            return JObject.Parse(generator.GenerateDefinitionFromPackageInfo().GetJson());
        }

        [Fact]
        public void ExportOpenAPI2WithItsOptions()
        {
            // With all three options off, this gives the baseline that the full export below is
            // compared against.
            var plain = OpenAPI(new OpenAPIOptions { AddDefaultApis = false, UseVariableNamesAsTitles = false, AddServiceApplicationParameterToWebServices = false });
            Assert.Equal("2.0", (string)plain["swagger"]);
            Assert.Equal("localhost:8080", (string)plain["host"]);
            var paths = ((JObject)plain["paths"]).Properties().Select(p => p.Name).ToList();
            // With AddDefaultApis off, only the package's single operation appears and no "/ecs/"
            // path does.
            Assert.Equal(new[] { "/wsd/Orders/GetTotal" }, paths);
            // With UseVariableNamesAsTitles off, no schema under paths carries a title.
            Assert.DoesNotContain("\"title\"", plain["paths"].ToString());

            var full = OpenAPI(new OpenAPIOptions { AddDefaultApis = true, UseVariableNamesAsTitles = true, AddServiceApplicationParameterToWebServices = true });
            Assert.Contains(((JObject)full["paths"]).Properties(), p => p.Name.StartsWith("/ecs/"));
            var operation = full["paths"]["/wsd/Orders/GetTotal"]["post"];
            // With titles on, the response property takes its variable's name, "result", as its
            // title.
            Assert.Equal("result", (string)operation["responses"]["200"]["schema"]["properties"]["result"]["title"]);
            Assert.Contains(operation["parameters"], p => (string)p["name"] == "applicationName");
            // The same operation in the plain export lacks applicationName, so that parameter
            // comes only from AddServiceApplicationParameterToWebServices.
            Assert.DoesNotContain(plain["paths"]["/wsd/Orders/GetTotal"]["post"]["parameters"], p => (string)p["name"] == "applicationName");
        }

        [Fact]
        public void OpenAPIOptionsAreKeptInTheSettings()
        {
            var options = new OpenAPIOptions { UseYaml = true, AddDefaultApis = false, UseVariableNamesAsTitles = true, AddXmsSummaryProperty = true, AddServiceApplicationParameterToWebServices = true };
            SettingsHelper.SaveOpenAPIOptions(options);
            var loaded = new OpenAPIOptions();
            // A freshly constructed OpenAPIOptions is expected to carry the values just saved,
            // which shows that construction reads the settings.
            Assert.True(loaded.AddXmsSummaryProperty);
            Assert.True(loaded.AddServiceApplicationParameterToWebServices);
            Assert.True(loaded.UseVariableNamesAsTitles);
            Assert.False(loaded.AddDefaultApis);
            // Overwrites the stored settings so that the options saved above don't carry over into
            // later tests that construct OpenAPIOptions.
            SettingsHelper.SaveOpenAPIOptions(new OpenAPIOptions { AddDefaultApis = true });
        }

        [Fact]
        public void ExportVisualStudio2012Solution()
        {
            // The generator starts sn.exe in the application's folder, here the test's: Mono looks for
            // it in the current directory and runs it in that folder, so Mono's sn.exe stands there,
            // and MONO_IOMAP lets it take the backslash path.
            string sn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sn.exe");
            // The copy happens only when sn.exe is missing, so repeated runs reuse the file
            // already there.
            if (!File.Exists(sn))
                File.Copy("/usr/lib/mono/4.5/sn.exe", sn);
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            string folder = TestData.NewFolder();

            // The solution name "Orders Solution" becomes the folder and project name
            // "OrdersSolution", without the space, as the paths below show.
            new VisualStudioSharePointSolutionGenerator(TestData.LoadOrders(), "Orders Solution", "Contoso.Orders").CreateSolution(folder);

            string project = Path.Combine(folder, "OrdersSolution", "OrdersSolution");
            Assert.Contains("\"OrdersSolution\\OrdersSolution.csproj\"", File.ReadAllText(Path.Combine(folder, "OrdersSolution", "OrdersSolution.sln")));
            string csproj = File.ReadAllText(Path.Combine(project, "OrdersSolution.csproj"));
            Assert.Contains("<Compile Include=\"Contracts\\IOrders.cs\" />", csproj);
            Assert.Contains("<RootNamespace>Contoso.Orders</RootNamespace>", csproj);
            // No "${" placeholder may remain unreplaced in the project file.
            Assert.DoesNotContain("${", csproj);
            Assert.Contains("Factory=\"Contoso.Orders.OrdersMultipleBaseAddressBasicHttpBindingServiceHostFactory", File.ReadAllText(Path.Combine(project, "ISAPI", "Orders.svc")));
            string service = File.ReadAllText(Path.Combine(project, "ISAPI", "Orders.svc.cs"));
            Assert.DoesNotContain("DataSetExtensions", service);
            Assert.DoesNotContain("GetServiceInfo", service);
            Assert.True(File.Exists(Path.Combine(project, "Features", "Feature", "Feature.EventReceiver.cs")));
            // A non-empty key.snk shows that sn.exe actually ran.
            Assert.True(new FileInfo(Path.Combine(project, "key.snk")).Length > 0);
        }
    }
}
