/*
 * Tests the designer. EcsFileTests load the sample Orders.ecs into a DSL store, save and reload
 * it, run menu validation and check load warnings and failures. GeneratorTests build function,
 * XtractQL and table definitions from XML and generate code: what belongs inside the context class
 * is returned, and what belongs outside is appended to a StringBuilder. The C# output is compiled
 * with CodeDom against the client or server library. ConnectionTests parse both connection-string
 * forms, and RegistrationTests record the registry changes of the custom-tool registration
 * attribute.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ERPConnectServices.Designer;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Validation;
using Microsoft.VisualStudio.Shell;
using Xunit;

namespace ERPConnectServices.Designer.Tests
{
    public class EcsFileTests
    {
        private static string Sample { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders.ecs"); } }

        private static ECSModel Load(string file, ValidationController validation = null)
        {
            // The store needs the core design-surface model as well as the ECS model. Validation
            // is optional and stays null for plain loads.
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            return ECSSerializationHelper.Instance.LoadModel(store, file, null, validation, null);
        }

        [Fact]
        public void SavedModelLoadsBackWithItsPropertiesAndElements()
        {
            ECSModel model = Load(Sample);
            string copy = Path.GetTempFileName();
            var result = new SerializationResult();
            ECSSerializationHelper.Instance.SaveModel(result, model, copy, Encoding.UTF8, false);
            // Reloading the saved copy, not the sample, shows that properties and elements survive
            // a save.
            Assert.False(result.Failed);

            ECSModel loaded = Load(copy);
            Assert.Equal("Contoso.Orders", loaded.Namespace);
            Assert.Equal("FlightContext", loaded.Class);
            Assert.True(loaded.ReuseClasses && loaded.CreateMetadataCache && loaded.CreateObjectsOutsideOfContextClass);
            Assert.Equal(new[] { "SFLIGHT" }, loaded.Tables.Select(t => t.Name));
            Assert.Equal(new[] { "BAPI_AIRLINE_GETDETAIL", "BAPI_AIRLINE_GETLIST" }, loaded.Functions.Select(f => f.Name));
            Assert.Equal(model.XtractQLs[0].InternalXML, loaded.XtractQLs[0].InternalXML);
            Assert.Equal(model.Functions[1].Id, loaded.Functions[1].Id);
            string text = File.ReadAllText(copy);
            // The saved file carries no modifier attribute, and relationships are written as
            // eCSModelHasFunctions elements.
            Assert.DoesNotContain("modifier=", text);
            Assert.Contains("<eCSModelHasFunctions", text);
        }

        [Fact]
        public void MenuValidationReportsEachMissingRequiredProperty()
        {
            string file = Path.GetTempFileName();
            // A model with an empty class, a blank modifier and nothing else loads without any
            // messages. Validating with the Menu category then reports five codes, sorted here so
            // their order does not matter.
            File.WriteAllText(file, "<eCSModel xmlns=\"http://schemas.microsoft.com/dsltools/ECS\" Id=\"6c0e0a5d-2f0b-4c0c-9d53-5f1f2f0b8a11\" class=\"\" modifier=\" \" />");
            var validation = new ValidationController();
            ECSModel model = Load(file, validation);
            Assert.Empty(validation.ValidationMessages);

            Assert.False(validation.Validate(model.Store, ValidationCategories.Menu));
            Assert.Equal(new[] { "E1001", "E1002", "E1003", "E1004", "E1005" }, validation.ValidationMessages.Select(m => m.Code).OrderBy(c => c));
        }

        [Fact]
        public void LoadReportsInvalidValuesAndFailsOnAnotherRootElement()
        {
            string file = Path.GetTempFileName();
            // "maybe" is not a boolean, so the loader keeps ReuseClasses false and reports a
            // warning that quotes the value without failing the load.
            File.WriteAllText(file, "<eCSModel xmlns=\"http://schemas.microsoft.com/dsltools/ECS\" dslVersion=\"1.0.0.0\" Id=\"6c0e0a5d-2f0b-4c0c-9d53-5f1f2f0b8a11\" reuseClasses=\"maybe\" />");
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            var result = new SerializationResult();
            ECSModel model = ECSSerializationHelper.Instance.LoadModel(result, store.DefaultPartition, file, null, null, null);
            Assert.False(model.ReuseClasses);
            Assert.False(result.Failed);
            Assert.Contains(result, m => m.Kind == SerializationMessageKind.Warning && m.Message.Contains("maybe"));

            File.WriteAllText(file, "<eCSModel xmlns=\"http://schemas.microsoft.com/dsltools/ECS\" dslVersion=\"2.0.0.0\" Id=\"6c0e0a5d-2f0b-4c0c-9d53-5f1f2f0b8a11\" />");
            Assert.Throws<SerializationException>(() => Load(file));
            File.WriteAllText(file, "<other />");
            Assert.Throws<SerializationException>(() => Load(file));
        }
    }

    public class GeneratorTests
    {
        /// <summary>
        /// An empty Definitions collection, so generated code references no other definitions.
        /// </summary>
        private static readonly Definitions NoOthers = new Definitions();

        private static string FunctionXml()
        {
            ECSModel model;
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            model = ECSSerializationHelper.Instance.LoadModel(store, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders.ecs"), null, null, null);
            // Single throws unless the sample has exactly one function with this name.
            return model.Functions.Single(f => f.Name == "BAPI_AIRLINE_GETLIST").InternalXML;
        }

        private static string Generate(Func<StringBuilder, string> generate, out string outside)
        {
            var sb = new StringBuilder();
            // The generator's return value is the code that goes inside the context class;
            // whatever it appends to sb goes outside it.
            string inside = generate(sb);
            outside = sb.ToString();
            return inside;
        }

        [Theory]
        [InlineData(ProjectType.Client)]
        [InlineData(ProjectType.SharePoint)]
        public void FunctionXtractQLAndTableWrappersCompileAgainstTheClientLibraries(ProjectType projectType)
        {
            FunctionDefinition function = FunctionDefinition.Create(FunctionXml());
            var map = new Dictionary<string, string>();
            string outside;
            // One name map is shared by all three generators in this test.
            string inside = Generate(sb => function.ToCSharp(projectType, true, NoOthers, map, true, ref sb), out outside);
            Assert.Contains("GetAirlines(", inside);
            Assert.Contains("class Airline", outside);

            var xql = XtractQLDefinition.Create("<xtractQL name=\"Q\" methodName=\"GetFlights\" accessModifier=\"Public\" statement=\"SELECT * FROM SFLIGHT WHERE CARRID = @carrier\" />");
            string query = Generate(sb => xql.ToCSharp(projectType, true, NoOthers, map, true, ref sb), out _);
            Assert.Contains("ExecuteXQL", query);

            var table = TableDefinition.Create("<table name=\"SFLIGHT\" className=\"Flight\" accessModifier=\"Public\"><fields><field name=\"CARRID\" memberName=\"AirlineId\" dataType=\"String\" selected=\"True\" /></fields></table>");
            string tableOutside;
            // The table's inside code is appended after the query's inside code, and its outside
            // code is appended after the function's.
            query += Generate(sb => table.ToCSharp(projectType, true, NoOthers, map, true, ref sb), out tableOutside);
            outside += tableOutside;

            // A Client project compiles against the client library and passes a URL to the context
            // base constructor; a SharePoint project uses the server library and passes nothing.
            string assembly = projectType == ProjectType.Client ? "ERPConnectServices.Client.dll" : "ERPConnectServices.Server.Common.dll";
            string source = "using System; using System.ComponentModel; using System.Collections; using System.Collections.Generic; using System.Data; using ERPConnectServices;\nnamespace N {\npublic partial class Context : ERPDataContext {\n public Context() : base(" +
                (projectType == ProjectType.Client ? "\"http://127.0.0.1/\"" : "") + ") {}\n" + inside + query + "}\n" + outside + "}";
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll", "System.Runtime.Serialization.dll", "System.ServiceModel.dll", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly) });
            CompilerResults results = CodeDomProvider.CreateProvider("C#").CompileAssemblyFromSource(parameters, source);
            // The generated source is appended to the error text, so a failure shows what did not
            // compile.
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())) + "\n" + source);
        }

        [Fact]
        public void VisualBasicWrapperAndSilverlightAsyncForm()
        {
            FunctionDefinition function = FunctionDefinition.Create(FunctionXml());
            string outside;
            string vb = Generate(sb => function.ToVisualBasic(ProjectType.Client, true, NoOthers, new Dictionary<string, string>(), true, ref sb), out outside);
            Assert.Contains("Function GetAirlines(", vb);
            Assert.Contains("Class Airline", outside);

            // A Silverlight project gets the asynchronous form: an Async method plus a
            // CompletedEventArgs class.
            string silverlight = Generate(sb => FunctionDefinition.Create(FunctionXml()).ToCSharp(ProjectType.Silverlight, true, NoOthers, new Dictionary<string, string>(), true, ref sb), out _);
            Assert.Contains("GetAirlinesAsync", silverlight);
            Assert.Contains("GetAirlinesCompletedEventArgs", silverlight);
        }

        [Fact]
        public void TableClassCarriesTableAndColumnAttributes()
        {
            // PRICE is not selected, so it must not appear at all; customFunction becomes
            // CustomFunctionName on the table attribute.
            var table = TableDefinition.Create("<table name=\"SFLIGHT\" className=\"Flight\" accessModifier=\"Public\" customFunction=\"Z_READ\"><fields><field name=\"CARRID\" memberName=\"AirlineId\" dataType=\"String\" selected=\"True\" /><field name=\"PRICE\" memberName=\"PRICE\" dataType=\"Decimal\" selected=\"False\" /></fields></table>");
            string outside;
            string inside = Generate(sb => table.ToCSharp(ProjectType.Client, true, NoOthers, new Dictionary<string, string>(), true, ref sb), out outside);
            string all = inside + outside;
            Assert.Contains("[ERPTable(\"SFLIGHT\", CustomFunctionName = \"Z_READ\")]", all);
            Assert.Contains("[ERPColumn(\"CARRID\")]", all);
            Assert.DoesNotContain("PRICE", all);
        }

        [Fact]
        public void XtractQLParameterUsedTwiceInTheStatementIsOneMethodParameter()
        {
            // @city appears twice in the statement but must yield a single method parameter.
            var xql = XtractQLDefinition.Create("<xtractQL name=\"Q\" methodName=\"GetConnections\" accessModifier=\"Public\" statement=\"SELECT * FROM SPFLI WHERE CITYFROM = @city OR CITYTO = @city\" />");
            string query = Generate(sb => xql.ToCSharp(ProjectType.Client, true, NoOthers, new Dictionary<string, string>(), true, ref sb), out _);
            Assert.Contains("GetConnections(string city)", query);
        }

        [Fact]
        public void SkippedNestedStructureAndTableFieldsKeepTheirColumnsAndCompile()
        {
            // ADDR and LINES are skipped, yet the generated code still assigns ADDR's nested
            // columns, and everything must compile.
            FunctionDefinition function = FunctionDefinition.Create(
                "<function name=\"Z_ORDER\" methodName=\"GetOrder\" accessModifier=\"Public\"><imports><import name=\"ORDER\" dataType=\"STRUCTURE\" returned=\"True\" passed=\"False\" structureName=\"Order\" abapStructureName=\"ZORDER\"><fields>" +
                "<field name=\"ID\" property=\"Id\" rfcType=\"CHAR\" length=\"3\" />" +
                "<field name=\"ADDR\" skip=\"True\" dataType=\"STRUCTURE\" rfcType=\"STRUCTURE\" length=\"10\" offset=\"3\" structureName=\"Address\" abapStructureName=\"ZADDR\"><fields><field name=\"CITY\" rfcType=\"CHAR\" length=\"10\" /></fields></field>" +
                "<field name=\"LINES\" skip=\"True\" dataType=\"ITAB\" rfcType=\"ITAB\" length=\"8\" offset=\"13\" structureName=\"Line\" abapStructureName=\"ZLINE\"><fields><field name=\"TXT\" rfcType=\"CHAR\" length=\"5\" /></fields></field>" +
                "</fields></import></imports><exports /><changings /><tables /></function>");
            var outside = new StringBuilder();
            string inside = function.ToCSharp(ProjectType.Client, true, NoOthers, new Dictionary<string, string>(), true, ref outside);
            Assert.Contains("c.NestedColumns = _ADDR.Structure.Columns;", outside.ToString());

            string source = "using System; using System.ComponentModel; using System.Collections; using System.Collections.Generic; using System.Data; using ERPConnectServices;\nnamespace N {\npublic partial class Context : ERPDataContext {\n public Context() : base(\"http://127.0.0.1/\") {}\n" + inside + "}\n" + outside + "}";
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll", "System.Runtime.Serialization.dll", "System.ServiceModel.dll", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ERPConnectServices.Client.dll") });
            CompilerResults results = CodeDomProvider.CreateProvider("C#").CompileAssemblyFromSource(parameters, source);
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())) + "\n" + source);
        }
    }

    public class ConnectionTests
    {
        [Fact]
        public void ParsesBothFormsAndWritesThePasswordObfuscated()
        {
            // The long-key form separates keys with semicolons. Writing it back with true turns
            // Host into ASHOST and never contains the plain password.
            var connection = new Connection("Client=800; Language=EN; UserName=ECSUSER; Password=Welcome1; Host=127.0.0.1; SystemNumber=00");
            Assert.True(connection.Validate());
            string stored = connection.ToString(true);
            Assert.DoesNotContain("Welcome1", stored);
            Assert.Contains("ASHOST=127.0.0.1", stored);

            // The short-key form separated by spaces, with a message-server host, writes back as
            // an empty string when passed false.
            Assert.Equal("", new Connection("USER=A PASSWD=B LANG=EN CLIENT=800 MSHOST=ms").ToString(false));
        }

        [Fact]
        public void KeepsAPasswordThatHoldsAnEqualsSign()
        {
            // Each value is taken after the first '=', so the password keeps its second one; SYSNR
            // fills SystemNumber.
            var connection = new Connection("CLIENT=800 LANG=EN USER=ECSUSER PASSWD=Wel=come1 ASHOST=127.0.0.1 SYSNR=00");
            Assert.Equal("Wel=come1", connection.Password);
            Assert.Equal("00", connection.SystemNumber);
        }
    }

    public class RegistrationTests
    {
        private class Recorder : RegistrationAttribute.RegistrationContext
        {
            /// <summary>
            /// Every SetValue is recorded as "path|name=value" and every RemoveKey as "-name", so a
            /// test can compare what registration writes with what unregistration removes.
            /// </summary>
            public readonly List<string> Changes = new List<string>();
            private readonly StringWriter log = new StringWriter();
            public override TextWriter Log { get { return log; } }
            public override RegistrationAttribute.Key CreateKey(string name) { return new RecordingKey(this, name); }
            public override void RemoveKey(string name) { Changes.Add("-" + name); }

            private class RecordingKey : RegistrationAttribute.Key
            {
                private readonly Recorder recorder; private readonly string path;
                public RecordingKey(Recorder recorder, string path) { this.recorder = recorder; this.path = path; }
                /// <summary>
                /// Subkeys extend the path with a backslash, so recorded values carry their full
                /// key path.
                /// </summary>
                public override RegistrationAttribute.Key CreateSubkey(string name) { return new RecordingKey(recorder, path + "\\" + name); }
                public override void SetValue(string name, object value) { recorder.Changes.Add(path + "|" + name + "=" + value); }
                public override void Close() { }
            }
        }

        [Fact]
        public void RegistersTheCustomToolForCSharpAndVisualBasicAndRemovesTheSameKeys()
        {
            var attribute = (ECSGeneratorRegistrationAttribute)Attribute.GetCustomAttribute(typeof(ECSPackage), typeof(ECSGeneratorRegistrationAttribute));
            var context = new Recorder();
            attribute.Register(context);
            // Registration writes the generator class entry, Generators entries under two
            // project-type keys, and an EditorFactoryNotify value for .ecs files.
            Assert.Contains(@"CLSID\{74449F6A-A596-408B-BB2E-16055205A858}|Class=ERPConnectServices.Designer.ECSGenerator", context.Changes);
            Assert.Contains(@"Generators\{FAE04EC1-301F-11D3-BF4B-00C04F79EFBC}\ECSGenerator|GeneratesDesignTimeSource=1", context.Changes);
            Assert.Contains(@"Generators\{164B10B9-B200-11D0-8C61-00A0C91E29D5}\ECSGenerator|CLSID={74449F6A-A596-408B-BB2E-16055205A858}", context.Changes);
            Assert.Contains(@"Projects\{F184B08F-C81C-45F6-A57F-5ABD9991F28F}\FileExtensions\.ecs|EditorFactoryNotify={5f78635a-e997-4118-bbb6-13a5249a40fb}", context.Changes);
            context.Changes.Clear();
            attribute.Unregister(context);
            // Unregistration removes five keys and logs "Success.".
            Assert.Equal(5, context.Changes.Count(c => c.StartsWith("-")));
            Assert.Contains("Success.", context.Log.ToString());
        }
    }
}
