/*
 * Tests the package model on the Orders test file. It covers an exact XML round trip, validation
 * warnings and errors, source generation for each activity kind, expression checks and the XML
 * round trip of switches and mappings. It also checks how backslashes and floats appear in
 * generated code. Expression and default-value helpers read the current package from
 * ObjectContext, so those tests set it inside a scope. SaveAndLoad serializes an object through
 * its ToXml writer method and returns the root element reparsed from the text.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    public class PackageTests
    {
        [Fact]
        public void OpenSaveAndValidatePackage()
        {
            var package = TestData.LoadOrders();
            Assert.Equal("Orders", package.Name);
            // The first operation of Orders holds five activities, one for each kind that the
            // generation test looks for.
            Assert.Equal(5, package.WebService.Operations[0].Activities.Count);

            string saved = Path.Combine(TestData.NewFolder(), "Orders.wcsm");
            File.WriteAllText(saved, package.ToXml());
            var reopened = PackageInfo.CreateFromXml(File.ReadAllText(saved));
            // The reopened package must serialize to the exact text of the original file, which
            // proves that saving loses nothing.
            Assert.Equal(File.ReadAllText(TestData.OrdersFile), reopened.ToXml());

            ValidationInfoCollection messages;
            // A valid package returns true and gives an empty message collection.
            Assert.True(reopened.Validate(out messages));
            Assert.Empty(messages);
        }

        [Fact]
        public void ValidateReportsErrorsAndWarnings()
        {
            var package = TestData.LoadOrders();
            package.Name = "Table";
            ValidationInfoCollection messages;
            // A name reserved by the generator gives only a warning, yet Validate still returns
            // false.
            Assert.False(package.Validate(out messages));
            Assert.Empty(messages.Errors);
            Assert.Contains("reserved name", Assert.Single(messages.Warnings).Message);

            package = TestData.LoadOrders();
            package.WebService.Operations.Add(new WebServiceOperationInfo { Name = "GetTotal" });
            // A second operation named GetTotal is reported once as a duplicate.
            Assert.False(package.Validate(out messages));
            Assert.Contains("more than once", Assert.Single(messages.Errors).Message);

            package = TestData.LoadOrders();
            package.WebService.Operations[0].Parameters.Add(new ParameterInfo { Name = "count", DataType = "Int32", Direction = ParameterDirections.Input });
            // GetTotal already takes count, as the generated signature below shows, so adding it
            // again is an error that names the operation.
            Assert.False(package.Validate(out messages));
            Assert.Contains(messages.Errors, m => m.Message.Contains("GetTotal"));
        }

        [Fact]
        public void GenerateSourcesOfEachActivityKind()
        {
            var sources = TestData.LoadOrders().GenerateSourceCodes(false);

            // Source keys are paths relative to the project, such as Contracts\IOrders.
            Assert.Contains(@"Contracts\IOrders", sources.Keys);
            Assert.Contains(@"Features\Feature\Feature.EventReceiver", sources.Keys);
            string service = sources[@"ISAPI\Orders.svc"];
            Assert.Contains("public string GetTotal(int count, string prefix)", service);
            Assert.Contains("total = count * 2;", service);
            Assert.Contains("while(names.Count < total)", service);
            Assert.Contains("prefix = prefix + \"b\";", service);
            Assert.Contains("names.Add(prefix);", service);
            // Loop variables are named after their foreach activity, here fe1_Item.
            Assert.Contains("foreach(var fe1_Item in names.ToArray())", service);
            Assert.Contains("result = result + name;", service);
            Assert.Contains("if(total > 10)", service);
            Assert.Contains("else if(total == count)", service);
            Assert.Contains("List<string> names = new List<string>();", service);
            Assert.DoesNotContain("${", service);
            // Generated lines end with CRLF (the Visual Studio export removes lines by that ending).
            Assert.DoesNotContain("\n", service.Replace("\r\n", string.Empty));
        }

        [Fact]
        public void ExpressionsAreCheckedWithTheCompilerParser()
        {
            var package = TestData.LoadOrders();
            var operation = package.WebService.Operations[0];
            // The scope holds the package, web service and operation that the item collection and
            // the validator resolve placeholders from.
            using (ObjectContext.BeginScope())
            {
                ObjectContext.Set(package);
                ObjectContext.Set(package.WebService);
                ObjectContext.Set(operation);
                var objects = MappingItemHelper.GetItemCollectionForParametersAndVariables();
                string error;

                // The error text is passed as the assertion message, so a failure shows why the
                // expression was rejected.
                Assert.True(ExpressionHelper.Validate("total", "${Parameter:count} * 2 + ${Variable:total}", "Int32", objects, out error), error);

                // An unbalanced parenthesis fails in the parser and still yields an error text.
                Assert.False(ExpressionHelper.Validate("total", "${Parameter:count} * (2", "Int32", objects, out error));
                Assert.False(string.IsNullOrEmpty(error));

                // An unknown variable is rejected, and its placeholder is quoted in the error.
                Assert.False(ExpressionHelper.Validate("total", "${Variable:missing} + 1", "Int32", objects, out error));
                Assert.Contains("${Variable:missing}", error);
            }
        }

        [Fact]
        public void SavedSwitchesAndMappingsLoadAsTheyWere()
        {
            // Cases in another order than their branches stay paired with them.
            var switchActivity = new SwitchActivityInfo { Variable = "total" };
            foreach (var id in new[] { "1", "2", "3" })
                switchActivity.Branches.Add(new BranchInfo { ID = id, Label = "Branch " + id });
            // The cases are added in the order 3, 1, 2 while the branches go 1, 2, 3, so a pairing
            // by position would give case 3 the label "Branch 1".
            foreach (var id in new[] { "3", "1", "2" })
                switchActivity.SwitchCases.Add(new SwitchCaseInfo { ID = id, Expression = id });
            var loaded = ActivityInfo.CreateFromXml<SwitchActivityInfo>(SaveAndLoad(switchActivity.ToXml));
            foreach (SwitchCaseInfo switchCase in loaded.SwitchCases)
                Assert.Equal("Branch " + switchCase.Expression, loaded.Branches[switchCase.ID].Label);

            // A table mapping with rows loads unchanged; a new mapping, still without a name, saves.
            var mapping = new MappingInfo(MappingDirections.Output) { Name = "ORDERS", DataType = "Table" };
            var row = new MappingRowInfo();
            row.Setters.Add(new MappingSetterInfo { Name = "ID", DataType = "String", Value = "1" });
            mapping.Rows.Add(row);
            // A table mapping with one row reloads without being marked as changed.
            Assert.False(MappingInfo.CreateFromXml(SaveAndLoad(mapping.ToXml)).HasChanges);
            // A new mapping with no name still saves, writing its direction as "Output".
            Assert.Equal("Output", SaveAndLoad(new MappingInfo(MappingDirections.Output).ToXml).Attributes["Direction"].Value);
        }

        [Fact]
        public void GeneratedCodeKeepsBackslashesAndFloatsAsDouble()
        {
            var package = TestData.LoadOrders();
            using (ObjectContext.BeginScope())
            {
                ObjectContext.Set(package);
                // The backslash is doubled in the C# literal: @"C:\Orders" becomes the quoted text
                // "C:\\Orders".
                Assert.Equal("\"C:\\\\Orders\"", SourceCodeHelper.GetDefaultValue("String".GetDataType(), @"C:\Orders"));
            }
            // ABAP type F, a floating-point number, maps to Double.
            Assert.Equal("Double", DataTypeHelper.GetDataTypeFromABAPType("F"));

            package.Description = "Orders of C:\\Orders\r\nby date";
            string service = package.GenerateSourceCodes(false)[@"ISAPI\Orders.svc"];
            // The backslash and the CR LF in the description appear as escapes inside one
            // generated string literal.
            Assert.Contains(@"Description = ""Orders of C:\\Orders\r\nby date""", service);
        }

        /// <summary>
        /// Writes through the given ToXml method into a string, reparses that string and returns
        /// the root element for CreateFromXml.
        /// </summary>
        static XmlNode SaveAndLoad(Action<XmlTextWriter> save)
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
                save(writer);
            var document = new XmlDocument();
            document.LoadXml(text.ToString());
            return document.DocumentElement;
        }
    }
}
