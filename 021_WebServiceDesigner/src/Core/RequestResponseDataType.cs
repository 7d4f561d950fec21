/*
 * Models a generated request or response class and writes its C# source. GenerateSourceCodes wraps
 * the class text from GetClassCode in using lines and a namespace block, then stores the result in
 * the given SourceCodeCollection under Models\ plus the class name. GetClassCode emits one
 * data-member property per descriptor, in collection order, and a constructor that assigns their
 * defaults.
 */
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows;

namespace WebServiceDesigner.Core
{
    [DebuggerDisplay("Name = {Name} ({ClassType})")]
    internal class RequestResponseDataType
    {
        /// <summary>
        /// Set at construction; only Request classes get the ERPRequest base class in the output.
        /// </summary>
        public RequestResponseDataTypeClasses ClassType { get; }
        public string Name { get; set; }
        public DataTypePropertyDescriptorCollection PropertyDescriptors { get; }

        public RequestResponseDataType(RequestResponseDataTypeClasses classType, string name)
        {
            ClassType = classType;

            Name = name;
            PropertyDescriptors = new DataTypePropertyDescriptorCollection();
        }

        public void GenerateSourceCodes(SourceCodeCollection sourceCodes)
        {
            SourceCode sourceCode = new SourceCode();
            SourceCodeReferenceCollection referencesCode = new SourceCodeReferenceCollection();

            referencesCode.Add("System");
            referencesCode.Add("System.Globalization");
            referencesCode.Add("System.Collections.Generic");

            // System.Runtime.Serialization is added only through the callback given to
            // RunIfWebServiceType with WebServiceTypes.Default.
            SourceCodeHelper.RunIfWebServiceType(WebServiceTypes.Default, () =>
            {
                referencesCode.Add("System.Runtime.Serialization");
            });
           

            sourceCode.AppendLine(referencesCode.Text);
            sourceCode.AppendLine();

            using (sourceCode.AppendLineWithIndent("namespace {0}", SourceCodeHelper.GetNamespace()).AppendBracketOpen())
            {
                sourceCode.Append(GetClassCode());
            }

            // For a class named Customer the key is Models\Customer.
            sourceCodes.Add("Models\\" + Name, sourceCode.Text);
        }

        public string GetClassCode()
        {
            SourceCode sourceCode = new SourceCode(1);

            sourceCode.AppendLineWithIndent("[DataContract(Namespace = \"http://www.wellano-software.com/ERPConnectServices\")]", Name);
            using (sourceCode.AppendLineWithIndent("public partial class {0}{1}", Name, ClassType == RequestResponseDataTypeClasses.Request ? " : ERPRequest" : string.Empty).AppendBracketOpen())
            {
                foreach (DataTypePropertyDescriptor descriptor in PropertyDescriptors)
                {
                    sourceCode.AppendLineWithIndent("[DataMember]");
                    // Doubled braces in the format become literal braces: a descriptor named Count
                    // with CSharpTypeName int gives public int Count { get; set; }.
                    sourceCode.AppendLineWithIndent("public {0} {1} {{ get; set; }}", descriptor.DataType.CSharpTypeName, descriptor.Name);
                }

                sourceCode.AppendLine();
                using (sourceCode.AppendLineWithIndent("public {0}()", Name).AppendBracketOpen())
                {
                    // Read once per call from the package's WebService settings and applied to
                    // every String property below.
                    bool useEmptyStringAsDefaultValueForInputParametersAndVariables = ObjectContext.Get<PackageInfo>().WebService.UseEmptyStringAsDefaultValueForInputParametersAndVariables;
                    foreach (DataTypePropertyDescriptor descriptor in PropertyDescriptors)
                    {
                            // Non-String properties always get a default assignment, while String
                            // properties get one only when the flag is true; the match against
                            // "String" is exact, case included.
                            if (descriptor.DataType.TypeName!="String" | useEmptyStringAsDefaultValueForInputParametersAndVariables)
                                sourceCode.AppendLineWithIndent("{0} = {1};", descriptor.Name, SourceCodeHelper.GetDefaultValue(descriptor.DataType, "$EMPTY"));

                    }
                }
            }

            return sourceCode.Text;
        }
    }
}
