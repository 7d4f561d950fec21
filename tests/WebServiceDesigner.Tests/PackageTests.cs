using System.IO;
using System.Linq;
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
            Assert.Equal(5, package.WebService.Operations[0].Activities.Count);

            string saved = Path.Combine(TestData.NewFolder(), "Orders.wcsm");
            File.WriteAllText(saved, package.ToXml());
            var reopened = PackageInfo.CreateFromXml(File.ReadAllText(saved));
            Assert.Equal(File.ReadAllText(TestData.OrdersFile), reopened.ToXml());

            ValidationInfoCollection messages;
            Assert.True(reopened.Validate(out messages));
            Assert.Empty(messages);
        }

        [Fact]
        public void ValidateReportsErrorsAndWarnings()
        {
            var package = TestData.LoadOrders();
            package.Name = "Table";
            ValidationInfoCollection messages;
            Assert.False(package.Validate(out messages));
            Assert.Empty(messages.Errors);
            Assert.Contains("reserved name", Assert.Single(messages.Warnings).Message);

            package = TestData.LoadOrders();
            package.WebService.Operations.Add(new WebServiceOperationInfo { Name = "GetTotal" });
            Assert.False(package.Validate(out messages));
            Assert.Contains("more than once", Assert.Single(messages.Errors).Message);

            package = TestData.LoadOrders();
            package.WebService.Operations[0].Parameters.Add(new ParameterInfo { Name = "count", DataType = "Int32", Direction = ParameterDirections.Input });
            Assert.False(package.Validate(out messages));
            Assert.Contains(messages.Errors, m => m.Message.Contains("GetTotal"));
        }

        [Fact]
        public void GenerateSourcesOfEachActivityKind()
        {
            var sources = TestData.LoadOrders().GenerateSourceCodes(false);

            Assert.Contains(@"Contracts\IOrders", sources.Keys);
            Assert.Contains(@"Features\Feature\Feature.EventReceiver", sources.Keys);
            string service = sources[@"ISAPI\Orders.svc"];
            Assert.Contains("public string GetTotal(int count, string prefix)", service);
            Assert.Contains("total = count * 2;", service);
            Assert.Contains("while(names.Count < total)", service);
            Assert.Contains("prefix = prefix + \"b\";", service);
            Assert.Contains("names.Add(prefix);", service);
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
            using (ObjectContext.BeginScope())
            {
                ObjectContext.Set(package);
                ObjectContext.Set(package.WebService);
                ObjectContext.Set(operation);
                var objects = MappingItemHelper.GetItemCollectionForParametersAndVariables();
                string error;

                Assert.True(ExpressionHelper.Validate("total", "${Parameter:count} * 2 + ${Variable:total}", "Int32", objects, out error), error);

                Assert.False(ExpressionHelper.Validate("total", "${Parameter:count} * (2", "Int32", objects, out error));
                Assert.False(string.IsNullOrEmpty(error));

                Assert.False(ExpressionHelper.Validate("total", "${Variable:missing} + 1", "Int32", objects, out error));
                Assert.Contains("${Variable:missing}", error);
            }
        }
    }
}
