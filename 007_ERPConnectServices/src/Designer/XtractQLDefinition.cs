/*
 * Holds one XtractQL query definition and turns it into generated client code or XML. ToCSharp and
 * ToVisualBasic read the parameters out of Statement through XtractQLHelper and build a typed
 * argument list and matching collection-filling code. They then emit either a synchronous method
 * returning a DataTable or, for Silverlight, an Async method paired with a Completed event. ToXml
 * writes the fields as attributes of an xtractQL element, and Create reads such an element back,
 * filling defaults for missing optional attributes. XtractQLParameter is the name/value pair the
 * parameter lookup yields.
 */
using ERPConnect;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

namespace ERPConnectServices.Designer
{
    public class XtractQLDefinition
    {
        public string Name;
        /// <summary>
        /// May be empty; code generation then falls back to Name.
        /// </summary>
        public string MethodName;
        /// <summary>
        /// Raw text that DesignHelper maps to a C# or Visual Basic modifier at generation time.
        /// </summary>
        public string AccessModifier;
        /// <summary>
        /// Passed through DesignHelper.DecodeXml before being embedded in generated code, and
        /// through EncodeXml when written to XML.
        /// </summary>
        public string Statement;
        public string ParameterValues;

        /// <summary>
        /// Leaves every field null.
        /// </summary>
        public XtractQLDefinition() { }
        public XtractQLDefinition(string name, string methodName, string accessModifier, string statement, string parameterValues)
        {
            Name = name;
            MethodName = methodName;
            AccessModifier = accessModifier;
            Statement = statement;
            ParameterValues = parameterValues;
        }

        /// <summary>
        /// Returns the method object names string used
        /// </summary>
        public List<string> GetUsedObjectNames()
        {
            // Returns MethodName as the only entry even when it is null or empty; the Name
            // fallback used by code generation is not applied here.
            return new List<string>() { MethodName };
        }

        public string ToCSharp(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
        {
            List<string> @params = new List<string>();
            StringBuilder addParamsCode = new StringBuilder();
            // Each parameter becomes one string argument and one Add call. For example, a
            // parameter whose converted name is Plant yields "string Plant" and parameters.Add(new
            // ERPXtractQLParameter("Plant", Plant ?? string.Empty)).
            foreach(XtractQLParameter param in XtractQLHelper.GetParameters(this.Statement))
            {
                string paramName = DesignHelper.ConvertNameToValidIdentifier(param.Name);

                @params.Add(string.Format("string {0}", paramName));
                // In the emitted code, a caller passing null sends an empty string. The Visual
                // Basic version passes the argument unchanged.
                addParamsCode.AppendFormat("\t\t\tparameters.Add(new ERPXtractQLParameter(\"{0}\", {0} ?? string.Empty));\r\n", paramName);                
            }

            // Within this method, createObjectsOutsideOfContextClass only affects the chosen
            // access modifier.
            string accessModifier = DesignHelper.GetAccessModifierForClassesCSharp(this.AccessModifier, createObjectsOutsideOfContextClass);
            // For example, MethodName "" with Name "GetOrders" produces a method named GetOrders.
            string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

            StringBuilder result = new StringBuilder();

            if (projectType != ProjectType.Silverlight)
            {
                // SharePoint projects call ExecuteXQLAndReturnDataTable and all other
                // non-Silverlight projects call ExecuteXQL. Both get a DataTable return type.
                string method = projectType == ProjectType.SharePoint ? "ExecuteXQLAndReturnDataTable" : "ExecuteXQL";

                result.AppendFormat("\t\t{0} DataTable {1}({2})\r\n", accessModifier, methodName, string.Join(", ", @params.ToArray()))
                      .Append("\t\t{\r\n")
                      .Append("\t\t\tEnsureClient();\r\n\r\n");

                if (@params == null || @params.Count == 0)
                {
                    // The statement is decoded, then its double quotes are converted by
                    // XtractQLHelper before it goes inside the @"..." verbatim literal, where an
                    // unconverted quote would end the string.
                    result.AppendFormat("\t\t\treturn Client.{0}(@\"{1}\");\r\n", method, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }
                else
                {
                    result.Append("\t\t\tERPXtractQLParameterCollection parameters = new ERPXtractQLParameterCollection();\r\n")
                          .Append(addParamsCode.ToString())
                          .AppendFormat("\r\n\t\t\treturn Client.{0}(@\"{1}\", parameters);\r\n", method, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }

                result.Append("\t\t}\r\n");
            }
            else
            {
                // For Silverlight, the name GetOrders produces an event GetOrdersCompleted and a
                // void GetOrdersAsync. With no parameters, the call passes null in place of a
                // collection.
                result.AppendFormat("\t\t{0} event EventHandler<ExecuteXQLCompletedEventArgs> {1}Completed;\r\n\r\n", accessModifier, methodName)
                      .AppendFormat("\t\t{0} void {1}Async({2})\r\n", accessModifier, methodName, string.Join(", ", @params.ToArray()))
                      .Append("\t\t{\r\n")
                      .Append("\t\t\tEnsureClient();\r\n\r\n");

                if (@params == null || @params.Count == 0)
                {
                    result.AppendFormat("\t\t\tClient.ExecuteXQLAsync(@\"{0}\", null, \r\n", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }
                else
                {
                    result.Append("\t\t\tERPXtractQLParameterCollection parameters = new ERPXtractQLParameterCollection();\r\n")
                          .Append(addParamsCode.ToString())
                          .AppendFormat("\r\n\t\t\tClient.ExecuteXQLAsync(@\"{0}\", parameters,\r\n", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }

                // This lambda closes the ExecuteXQLAsync call left open above and raises the
                // Completed event only when it has subscribers.
                result.Append("\t\t\t\t(s, e) => {\r\n")
                      .AppendFormat("\t\t\t\t\tif({0}Completed != null)\r\n", methodName)
                      .AppendFormat("\t\t\t\t\t\t{0}Completed(this, e);\r\n", methodName)
                      .Append("\t\t\t\t});\r\n")
                      .Append("\t\t}\r\n");
            }

            return result.ToString();
        }
        /// <summary>
        /// Mirrors ToCSharp with ByVal arguments, ordinary string literals, End Function and End
        /// Sub blocks, and no null substitution for arguments.
        /// </summary>
        public string ToVisualBasic(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
        {
            List<string> @params = new List<string>();
            StringBuilder addParamsCode = new StringBuilder();
            foreach (XtractQLParameter param in XtractQLHelper.GetParameters(this.Statement))
            {
                string paramName = DesignHelper.ConvertNameToValidIdentifier(param.Name);

                @params.Add(string.Format("ByVal {0} As String", paramName));
                addParamsCode.AppendFormat("\t\t\tparameters.Add(New ERPXtractQLParameter(\"{0}\", {0}))\r\n", paramName);
            }

            string accessModifier = DesignHelper.GetAccessModifierForClassesVisualBasic(this.AccessModifier, createObjectsOutsideOfContextClass);
            string methodName = string.IsNullOrEmpty(this.MethodName) ? this.Name : this.MethodName;

            StringBuilder result = new StringBuilder();

            if (projectType != ProjectType.Silverlight)
            {
                string method = projectType == ProjectType.SharePoint ? "ExecuteXQLAndReturnDataTable" : "ExecuteXQL";

                result.AppendFormat("\t\t{0} Function {1}({2}) As DataTable\r\n\r\n", accessModifier, methodName, string.Join(", ", @params.ToArray()))
                      .Append("\t\t\tEnsureClient()\r\n\r\n");

                if (@params == null || @params.Count == 0)
                {
                    result.AppendFormat("\t\t\treturn Client.{0}(\"{1}\")\r\n\r\n", method, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }
                else
                {
                    result.Append("\t\t\tDim parameters As ERPXtractQLParameterCollection = New ERPXtractQLParameterCollection()\r\n")
                          .Append(addParamsCode.ToString())
                          .AppendFormat("\r\n\t\t\tReturn Client.{0}(\"{1}\", parameters)\r\n\r\n", method, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }

                result.Append("\t\tEnd Function\r\n");
            }
            else
            {
                result.AppendFormat("\t\t{0} Event {1}Completed As EventHandler(Of ExecuteXQLCompletedEventArgs)\r\n\r\n", accessModifier, methodName)
                      .AppendFormat("\t\t{0} Sub {1}Async({2})\r\n\r\n", accessModifier, methodName, string.Join(", ", @params.ToArray()))
                      .Append("\t\t\tEnsureClient()\r\n\r\n");

                if (@params == null || @params.Count == 0)
                {
                    // The call is left open on this line so that the Sub lambda appended below
                    // completes its argument list.
                    result.AppendFormat("\t\t\tClient.ExecuteXQLAsync(\"{0}\", Nothing, ", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }
                else
                {
                    result.Append("\t\t\tDim parameters As ERPXtractQLParameterCollection = New ERPXtractQLParameterCollection()\r\n")
                          .Append(addParamsCode.ToString())
                          .AppendFormat("\r\n\t\t\tClient.ExecuteXQLAsync(\"{0}\", parameters, ", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
                }

                // Completion is forwarded with RaiseEvent, which does nothing when there are no
                // handlers.
                result.AppendFormat("Sub(s, e) RaiseEvent {0}Completed(Me, e))\r\n\r\n", methodName)
                      .Append("\t\tEnd Sub\r\n");
            }

            return result.ToString();
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("xtractQL");
            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("methodName", this.MethodName);
            writer.WriteAttributeString("accessModifier", this.AccessModifier);
            // Only statement and parameterValues go through EncodeXml. XmlTextWriter itself
            // escapes all attribute text.
            writer.WriteAttributeString("statement", DesignHelper.EncodeXml(this.Statement));
            writer.WriteAttributeString("parameterValues", DesignHelper.EncodeXml(this.ParameterValues));
            writer.WriteEndElement();
        }
        /// <summary>
        /// Produces an indented string holding just the xtractQL element, with no XML declaration.
        /// </summary>
        public string ToXml()
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.Formatting = Formatting.Indented;

            this.ToXml(xw);

            return sw.ToString();
        }
        public static XtractQLDefinition Create(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // Malformed input makes LoadXml throw XmlException. The root element is read whatever
            // its name.
            doc.LoadXml(xml);

            XmlNode node = doc.DocumentElement;

            // Missing accessModifier defaults to "public", and missing statement or
            // parameterValues default to empty. The statement is stored without decoding, and code
            // generation decodes it later.
            return new XtractQLDefinition(
                DesignHelper.GetXmlAttributeValue(node, "name"),
                DesignHelper.GetXmlAttributeValue(node, "methodName"),
                DesignHelper.GetXmlAttributeValue(node, "accessModifier", "public"),
                DesignHelper.GetXmlAttributeValue(node, "statement", string.Empty),
                DesignHelper.GetXmlAttributeValue(node, "parameterValues", string.Empty)
                );
        }
    }

    /// <summary>
    /// Name and value pair built by XtractQLHelper.GetParameters. Only Name is read by the code
    /// generators here.
    /// </summary>
    public class XtractQLParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public XtractQLParameter(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }
}
