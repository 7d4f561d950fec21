/*
 * Holds one XtractQL query definition (name, method name, access modifier, statement and parameter
 * values). It turns the definition into C# or Visual Basic source for a method of the client
 * class, and converts it to and from an XML element. ToCSharp and ToVisualBasic both ask
 * XtractQLHelper.GetParameters for the statement's parameters and turn each one into a string
 * method parameter. They emit either a synchronous method that returns a DataTable or, for
 * Silverlight projects, a completion event plus an Async method. ToXml writes an xtractQL element
 * with the statement and parameter values run through EncodeXml, and Create reads such an element
 * back, filling in defaults for some missing attributes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Helper class to put with some additional functions to a DomainClass during codegeneration.
	/// </summary>
	public class XtractQLDefinition
	{
		public string Name;
		public string MethodName;
		public string AccessModifier;
		/// <summary>
		/// Holds the text as read from the XML attribute. Create does not call DecodeXml on it, and
		/// the code emitters call DecodeXml just before they embed it.
		/// </summary>
		public string Statement;
		public string ParameterValues;

		public XtractQLDefinition()
		{
		}
		public XtractQLDefinition(string name, string methodName, string accessModifier, string statement, string parameterValues)
		{
			Name = name; MethodName = methodName; AccessModifier = accessModifier; Statement = statement; ParameterValues = parameterValues;
		}

		/// <summary>
		/// Returns a list of all data object names that this function uses.
		/// </summary>
		public List<string> GetUsedObjectNames()
		{
			// Returns a one-element list holding MethodName, even when MethodName is null or
			// empty.
			return new List<string>() { this.MethodName };
		}

		/// <summary>
		/// Builds the method source as text, using tab indentation and CRLF line endings.
		/// </summary>
		public string ToCSharp(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
		{
			List<string> parameters = new List<string>();

			StringBuilder inParameterCode = new StringBuilder();

			List<XtractQLParameter> l = XtractQLHelper.GetParameters(this.Statement);

			foreach (var p in l)
			{
				// The converted identifier serves both as the generated method's parameter name
				// and as the name string given to ERPXtractQLParameter. In the emitted C#, a null
				// argument is replaced by string.Empty through the ?? operator.
				string parameterName = DesignHelper.ConvertNameToValidIdentifier(p.Name);

				parameters.Add(string.Format("string {0}", parameterName));

				inParameterCode.AppendFormat("\t\t\tparameters.Add(new ERPXtractQLParameter(\"{0}\", {0} ?? string.Empty));\r\n", parameterName);
			}

			string accessModifier = DesignHelper.GetAccessModifierForClassesCSharp(this.AccessModifier, createObjectsOutsideOfContextClass);

			// An empty or null MethodName falls back to Name. Example: Name "Orders" with an empty
			// MethodName produces a method Orders, or on Silverlight an OrdersCompleted event and
			// an OrdersAsync method.
			string functionName = string.IsNullOrEmpty(MethodName) ? Name : MethodName;

			StringBuilder code = new StringBuilder();

			if (projectType != ProjectType.Silverlight)
            {
                // SharePoint projects call ExecuteXQLAndReturnDataTable. Every other
                // non-Silverlight project calls ExecuteXQL.
                string methodName = projectType == ProjectType.SharePoint ? "ExecuteXQLAndReturnDataTable" : "ExecuteXQL";

                code.AppendFormat("\t\t{0} DataTable {1}({2})\r\n", accessModifier, functionName, string.Join(", ", parameters.ToArray()))
						.Append("\t\t{\r\n")
						.Append("\t\t\tEnsureClient();\r\n\r\n");

					if (parameters == null || parameters.Count == 0)
					{
						// With no parameters, only the statement is passed. It is decoded, passed
						// through ConvertDoubleQuotesInStatement, and placed inside a C# verbatim
						// string literal.
						code.AppendFormat("\t\t\treturn Client.{0}(@\"{1}\");\r\n", methodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
					}
					else
					{
						code.Append("\t\t\tERPXtractQLParameterCollection parameters = new ERPXtractQLParameterCollection();\r\n")
							.Append(inParameterCode.ToString())
							.AppendFormat("\r\n\t\t\treturn Client.{0}(@\"{1}\", parameters);\r\n", methodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
					}

					code.Append("\t\t}\r\n");
			}
			else
			{
				// On Silverlight the query runs asynchronously: the emitted code declares a
				// Completed event and an Async method that returns void.
				code.AppendFormat("\t\t{0} event EventHandler<ExecuteXQLCompletedEventArgs> {1}Completed;\r\n\r\n", accessModifier, functionName)
						.AppendFormat("\t\t{0} void {1}Async({2})\r\n", accessModifier, functionName, string.Join(", ", parameters.ToArray()))

						.Append("\t\t{\r\n")
						.Append("\t\t\tEnsureClient();\r\n\r\n");
					if (parameters == null || parameters.Count == 0)
					{
						code.AppendFormat("\t\t\tClient.ExecuteXQLAsync(@\"{0}\", null, \r\n", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
					}
					else
					{
						code.Append("\t\t\tERPXtractQLParameterCollection parameters = new ERPXtractQLParameterCollection();\r\n")
							.Append(inParameterCode.ToString())
							.AppendFormat("\r\n\t\t\tClient.ExecuteXQLAsync(@\"{0}\", parameters,\r\n", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
					}
					// The emitted callback raises the Completed event with the client's event
					// arguments, but only when the event has subscribers.
					code.Append("\t\t\t\t(s, e) => {\r\n")
							.AppendFormat("\t\t\t\t\tif({0}Completed != null)\r\n", functionName)
							.AppendFormat("\t\t\t\t\t\t{0}Completed(this, e);\r\n", functionName)
						.Append("\t\t\t\t});\r\n")
						.Append("\t\t}\r\n");
			}

			return code.ToString();
		}

		/// <summary>
		/// Mirrors ToCSharp but emits Visual Basic. Parameters are declared ByVal As String and
		/// passed without the null-to-empty substitution. The statement goes into a regular string
		/// literal, and the Silverlight callback is a Sub lambda that raises the Completed event.
		/// </summary>
		public string ToVisualBasic(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
		{
			List<string> parameters = new List<string>();

			StringBuilder inParameterCode = new StringBuilder();

			List<XtractQLParameter> l = XtractQLHelper.GetParameters(this.Statement);

			foreach (var p in l)
			{
				string parameterName = DesignHelper.ConvertNameToValidIdentifier(p.Name);

				parameters.Add(string.Format("ByVal {0} As String", parameterName));

				inParameterCode.AppendFormat("\t\t\tparameters.Add(New ERPXtractQLParameter(\"{0}\", {0}))\r\n", parameterName);
			}

			string accessModifier = DesignHelper.GetAccessModifierForClassesVisualBasic(this.AccessModifier, createObjectsOutsideOfContextClass);

			string functionName = string.IsNullOrEmpty(MethodName) ? Name : MethodName;

			StringBuilder code = new StringBuilder();

			if (projectType != ProjectType.Silverlight)
			{
				// Uses the same choice of client method as the C# emitter:
				// ExecuteXQLAndReturnDataTable for SharePoint, ExecuteXQL otherwise.
				string methodName = projectType == ProjectType.SharePoint ? "ExecuteXQLAndReturnDataTable" : "ExecuteXQL";

				code.AppendFormat("\t\t{0} Function {1}({2}) As DataTable\r\n\r\n", accessModifier, functionName, string.Join(", ", parameters.ToArray()))
						.Append("\t\t\tEnsureClient()\r\n\r\n");

					if (parameters == null || parameters.Count == 0)
					{
						code.AppendFormat("\t\t\treturn Client.{0}(\"{1}\")\r\n\r\n", methodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
					}
					else
					{
						code.Append("\t\t\tDim parameters As ERPXtractQLParameterCollection = New ERPXtractQLParameterCollection()\r\n")
							.Append(inParameterCode.ToString())
							.AppendFormat("\r\n\t\t\tReturn Client.{0}(\"{1}\", parameters)\r\n\r\n", methodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
					}

					code.Append("\t\tEnd Function\r\n");
			}
			else
			{
				code.AppendFormat("\t\t{0} Event {1}Completed As EventHandler(Of ExecuteXQLCompletedEventArgs)\r\n\r\n", accessModifier, functionName)
						.AppendFormat("\t\t{0} Sub {1}Async({2})\r\n\r\n", accessModifier, functionName, string.Join(", ", parameters.ToArray()))
						.Append("\t\t\tEnsureClient()\r\n\r\n");
					if (parameters == null || parameters.Count == 0)
					{
						code.AppendFormat("\t\t\tClient.ExecuteXQLAsync(\"{0}\", Nothing, ", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
					}
					else
					{
						code.Append("\t\t\tDim parameters As ERPXtractQLParameterCollection = New ERPXtractQLParameterCollection()\r\n")
							.Append(inParameterCode.ToString())
							.AppendFormat("\r\n\t\t\tClient.ExecuteXQLAsync(\"{0}\", parameters, ", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(this.Statement)));
					}
					// This text finishes the ExecuteXQLAsync call that the lines above leave open,
					// by passing a Sub lambda as its last argument.
					code.AppendFormat("Sub(s, e) RaiseEvent {0}Completed(Me, e))\r\n\r\n", functionName)
						.Append("\t\tEnd Sub\r\n");
			}

			return code.ToString();
		}

		public void ToXml(XmlTextWriter writer)
		{
			// The element and attribute names written here are the ones Create reads back.
			writer.WriteStartElement("xtractQL");

			writer.WriteAttributeString("name", this.Name);
			writer.WriteAttributeString("methodName", this.MethodName);
			writer.WriteAttributeString("accessModifier", this.AccessModifier);
			// Statement and ParameterValues go through EncodeXml before the writer stores them as
			// attribute values.
			writer.WriteAttributeString("statement", DesignHelper.EncodeXml(this.Statement));
			writer.WriteAttributeString("parameterValues", DesignHelper.EncodeXml(this.ParameterValues));

			writer.WriteEndElement();
		}

		public string ToXml()
		{
			// Writes the element with indentation into an in-memory StringWriter and returns the
			// collected text.
			System.IO.StringWriter sw = new System.IO.StringWriter();
			System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(sw);
			w.Formatting = Formatting.Indented;

			this.ToXml(w);

			return sw.ToString();
		}

		/// <summary>
		/// Reads attributes from the document's root element without checking the element's name. A
		/// missing accessModifier becomes "public", and a missing statement or parameterValues
		/// becomes an empty string.
		/// </summary>
		public static XtractQLDefinition Create(string xml)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml(xml);

			System.Xml.XmlNode root = doc.DocumentElement;

			var definition = new XtractQLDefinition(

					DesignHelper.GetXmlAttributeValue(root, "name"),
					DesignHelper.GetXmlAttributeValue(root, "methodName"),
					DesignHelper.GetXmlAttributeValue(root, "accessModifier", "public"),
					DesignHelper.GetXmlAttributeValue(root, "statement", string.Empty),
														  DesignHelper.GetXmlAttributeValue(root, "parameterValues", string.Empty)

				);

			return definition;
		}

	}

	/// <summary>
	/// A parameter as returned by XtractQLHelper.GetParameters. The code emitters in this file read
	/// only its Name.
	/// </summary>
	public class XtractQLParameter
	{
		public string Name { get; set; }
		public string Value { get; set; }

		public XtractQLParameter(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}
}
