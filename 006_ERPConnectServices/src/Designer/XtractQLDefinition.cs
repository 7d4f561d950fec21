/*
 * Holds one XtractQL query definition and turns it into generated source text or XML. ToCSharp and
 * ToVisualBasic scan Statement for parameters, then emit a method that calls the client with the
 * decoded statement. For most projects that method returns a DataTable; for Silverlight it is an
 * Async method plus a Completed event. ToXml writes the five fields as attributes of one xtractQL
 * element, and Create reads such an element back into a new instance.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using Microsoft.VisualStudio.Modeling;
using System.Resources;
using Microsoft.VisualStudio.Modeling.Validation;
using ERPConnect;
using System.Text;
using System.Data;

namespace ERPConnectServices.Designer
{
	public class XtractQLDefinition
	{
		public string					Name;
		public string					MethodName;
		public string					AccessModifier;
		public string					Statement;
		public string					ParameterValues;

		public XtractQLDefinition()
		{}

		/// <summary>
		/// Stores the values as given without checks, so null fields reach ToXml and the generators
		/// unchanged.
		/// </summary>
		public XtractQLDefinition(string name, string methodName, string accessModifier, string statement, string parameterValues)
		{
			Name					= name;
			MethodName				= methodName;
			AccessModifier			= accessModifier;
			Statement				= statement;
			ParameterValues			= parameterValues;
		}

		/// <summary>
		/// The list holds MethodName alone, which may be null or empty; the generators fall back to
		/// Name in that case.
		/// </summary>
		public List<string> GetUsedObjectNames()
		{
			return new List<string>{ MethodName };
		}

		/// <summary>
		/// Each parameter found in Statement becomes a string method parameter plus a line adding
		/// an ERPXtractQLParameter. For example, parameters A and B give the signature "string A,
		/// string B" and two Add lines. The generated code substitutes string.Empty for a null
		/// argument.
		/// </summary>
		public string ToCSharp(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
		{
			List<string> methodParameters			= new List<string>();
			StringBuilder parameterBuilder			= new StringBuilder();

			foreach(XtractQLParameter parameter in XtractQLHelper.GetParameters(Statement))
			{
				string fixedParameterName			= DesignHelper.ConvertNameToValidIdentifier(parameter.Name);
				methodParameters.Add(string.Format("string {0}", fixedParameterName));
				parameterBuilder.AppendFormat("			parameters.Add(new ERPXtractQLParameter(\"{0}\", {0} ?? string.Empty));\r\n", fixedParameterName);
			}

			// The emitted modifier depends on both AccessModifier and
			// createObjectsOutsideOfContextClass.
			string accessModifier					= DesignHelper.GetAccessModifierForClassesCSharp(AccessModifier, createObjectsOutsideOfContextClass);

			// For example, MethodName "" with Name "Orders" yields Orders, or OrdersAsync and
			// OrdersCompleted for Silverlight.
			string methodName						= (string.IsNullOrEmpty(MethodName) ? Name : MethodName);

			StringBuilder builder					= new StringBuilder();

			if(projectType != ProjectType.Silverlight)
			{
				// SharePoint projects call ExecuteXQLAndReturnDataTable; other non-Silverlight
				// projects call ExecuteXQL.
				string extractMethodName			= projectType == ProjectType.SharePoint ? "ExecuteXQLAndReturnDataTable" : "ExecuteXQL";
				builder.AppendFormat("		{0} DataTable {1}({2})\r\n", accessModifier, methodName, string.Join(", ", methodParameters.ToArray())).Append("		{\r\n")
					   .Append("			EnsureClient();\r\n\r\n");

				// The statement is XML-decoded and passed through ConvertDoubleQuotesInStatement
				// before it goes into a verbatim @"..." literal, where a bare double quote would
				// end the string.
				if(methodParameters == null || methodParameters.Count == 0)
					builder.AppendFormat("			return Client.{0}(@\"{1}\");\r\n", extractMethodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				else
				{
					builder.Append("			ERPXtractQLParameterCollection parameters = new ERPXtractQLParameterCollection();\r\n")
						   .Append(parameterBuilder.ToString())
						   .AppendFormat("\r\n			return Client.{0}(@\"{1}\", parameters);\r\n", extractMethodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				}

				builder.Append("		}\r\n");
			}
			else
			{

				// Emits a public-facing Completed event and a void Async method, so callers get
				// results through the event rather than a return value.
				builder.AppendFormat("		{0} event EventHandler<ExecuteXQLCompletedEventArgs> {1}Completed;\r\n\r\n", accessModifier, methodName)
					   .AppendFormat("		{0} void {1}Async({2})\r\n", accessModifier, methodName, string.Join(", ", methodParameters.ToArray())).Append("		{\r\n")
					   .Append("			EnsureClient();\r\n\r\n");

				if(methodParameters == null || methodParameters.Count == 0)
					builder.AppendFormat("			Client.ExecuteXQLAsync(@\"{0}\", null, \r\n", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				else
				{
					builder.Append("			ERPXtractQLParameterCollection parameters = new ERPXtractQLParameterCollection();\r\n")
						   .Append(parameterBuilder.ToString())
						   .AppendFormat("\r\n			Client.ExecuteXQLAsync(@\"{0}\", parameters,\r\n", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				}
				
				// This lambda is the last argument of the ExecuteXQLAsync call left open by either
				// branch above, so both branches must end just after the parameters argument and
				// its comma.
				builder.Append("				(s, e) => {\r\n")
					   .AppendFormat("					if({0}Completed != null)\r\n", methodName)
					   .AppendFormat("						{0}Completed(this, e);\r\n", methodName)
					   .Append("				});\r\n")
					   .Append("		}\r\n");
			}
			return builder.ToString();
		}

		public string ToVisualBasic(ProjectType projectType, bool reuseClasses, Definitions definitions, Dictionary<string, string> generatedObjectMap, bool createObjectsOutsideOfContextClass, ref StringBuilder outsideOfContextClassCode)
		{
			List<string> methodParameters			= new List<string>();
			StringBuilder parameterBuilder			= new StringBuilder();

			foreach(XtractQLParameter parameter in XtractQLHelper.GetParameters(Statement))
			{
				string fixedParameterName			= DesignHelper.ConvertNameToValidIdentifier(parameter.Name);
				methodParameters.Add(string.Format("ByVal {0} As String", fixedParameterName));
				// Unlike the C# output, the argument is passed as is, with no substitution for
				// Nothing.
				parameterBuilder.AppendFormat("			parameters.Add(New ERPXtractQLParameter(\"{0}\", {0}))\r\n", fixedParameterName);
			}

			string accessModifier					= DesignHelper.GetAccessModifierForClassesVisualBasic(AccessModifier, createObjectsOutsideOfContextClass);

			string methodName						= (string.IsNullOrEmpty(MethodName) ? Name : MethodName);

			StringBuilder builder					= new StringBuilder();

			if(projectType != ProjectType.Silverlight)
			{
				string extractMethodName			= projectType == ProjectType.SharePoint ? "ExecuteXQLAndReturnDataTable" : "ExecuteXQL";
				// The statement goes into an ordinary VB string literal, since VB has no verbatim
				// prefix.
				builder.AppendFormat("		{0} Function {1}({2}) As DataTable\r\n\r\n", accessModifier, methodName, string.Join(", ", methodParameters.ToArray())).Append("			EnsureClient()\r\n\r\n");

				if(methodParameters == null || methodParameters.Count == 0)
					builder.AppendFormat("			return Client.{0}(\"{1}\")\r\n\r\n", extractMethodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				else
				{
					builder.Append("			Dim parameters As ERPXtractQLParameterCollection = New ERPXtractQLParameterCollection()\r\n")
						   .Append(parameterBuilder.ToString())
						   .AppendFormat("\r\n			Return Client.{0}(\"{1}\", parameters)\r\n\r\n", extractMethodName, XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				}

				builder.Append("		End Function\r\n");
			}
			else
			{

				builder.AppendFormat("		{0} Event {1}Completed As EventHandler(Of ExecuteXQLCompletedEventArgs)\r\n\r\n", accessModifier, methodName)
					   .AppendFormat("		{0} Sub {1}Async({2})\r\n\r\n", accessModifier, methodName, string.Join(", ", methodParameters.ToArray())).Append("			EnsureClient()\r\n\r\n");

				if(methodParameters == null || methodParameters.Count == 0)
					builder.AppendFormat("			Client.ExecuteXQLAsync(\"{0}\", Nothing, ", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				else
				{
					builder.Append("			Dim parameters As ERPXtractQLParameterCollection = New ERPXtractQLParameterCollection()\r\n")
						   .Append(parameterBuilder.ToString())
						   .AppendFormat("\r\n			Client.ExecuteXQLAsync(\"{0}\", parameters, ", XtractQLHelper.ConvertDoubleQuotesInStatement(DesignHelper.DecodeXml(Statement)));
				}

				// Completes the open ExecuteXQLAsync call with a single-line Sub lambda. No null
				// check is needed because RaiseEvent does nothing when no handler is attached.
				builder.AppendFormat("Sub(s, e) RaiseEvent {0}Completed(Me, e))\r\n\r\n", methodName)
					   .Append("		End Sub\r\n");
			}
			return builder.ToString();
		}

		/// <summary>
		/// The statement and parameterValues attributes pass through DesignHelper.EncodeXml before
		/// they are written. The generators apply DecodeXml to Statement when they emit code.
		/// </summary>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("xtractQL");
			writer.WriteAttributeString("name", Name);
			writer.WriteAttributeString("methodName", MethodName);
			writer.WriteAttributeString("accessModifier", AccessModifier);
			writer.WriteAttributeString("statement", DesignHelper.EncodeXml(Statement));
			writer.WriteAttributeString("parameterValues", DesignHelper.EncodeXml(ParameterValues));
			writer.WriteEndElement();
		}

		/// <summary>
		/// WriteStartDocument is never called, so the returned text is the bare indented element
		/// without an XML declaration.
		/// </summary>
		public string ToXml()
		{
			StringWriter writer					= new StringWriter();
			XmlTextWriter xtractQLWriter		= new XmlTextWriter(writer);
			xtractQLWriter.Formatting			= Formatting.Indented;
			ToXml(xtractQLWriter);
			return writer.ToString();
		}

		/// <summary>
		/// Reads attributes from the root element whatever its name. A missing accessModifier
		/// defaults to "public", and a missing statement or parameterValues defaults to empty. Name
		/// and methodName take whatever GetXmlAttributeValue returns without a default. Malformed
		/// text makes LoadXml throw an XmlException.
		/// </summary>
		public static XtractQLDefinition Create(string xml)
		{
			XmlDocument document		= new XmlDocument();
			document.LoadXml(xml);
			XmlNode xtractQLNode		= document.DocumentElement;

			XtractQLDefinition xtractQL	= new XtractQLDefinition(DesignHelper.GetXmlAttributeValue(xtractQLNode, "name"),
																 DesignHelper.GetXmlAttributeValue(xtractQLNode, "methodName"),
																 DesignHelper.GetXmlAttributeValue(xtractQLNode, "accessModifier", "public"),
																 DesignHelper.GetXmlAttributeValue(xtractQLNode, "statement", string.Empty),
																 DesignHelper.GetXmlAttributeValue(xtractQLNode, "parameterValues", string.Empty));
			return xtractQL;
		}
	}
}
