using System;
using System.Xml;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;

namespace BCSConnector.Objects
{
	/// <summary>
	/// Describes input parameter info.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Name = {Name}, TypeName = {TypeName}, Value = {Value}, ABAPType = {ABAPType}")]
	internal class InputParameterInfo : InfoObject
	{
		#region members

		private string _name;

		private string _typeName;

		private string _value;

		private string _mappingName;

		private ABAPType _abapType;

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the input parameter name.
		/// </summary>
		/// <value>The input parameter name.</value>
		public string Name
		{
			get { return _name; }
			set
			{
				this.SetProperty(value, ref _name);
			}
		}

		/// <summary>
		/// Gets or sets the ABAP type name.
		/// </summary>
		/// <value>The type name.</value>
		public string TypeName
		{
			get { return _typeName; }
			set
			{
				this.SetProperty(value, ref _typeName);
			}
		}

		/// <summary>
		/// Gets or sets the ABAP value of the input parameter.
		/// </summary>
		/// <value>The input parameter value.</value>
		public string Value
		{
			get { return _value; }
			set
			{
				this.SetProperty(value, ref _value);
			}
		}

		/// <summary>
		/// Gets or sets the mapping name if value should be copied from external data source.
		/// </summary>
		/// <value>The mapping name.</value>
		public string MappingName
		{
			get { return _mappingName; }
			set
			{
				this.SetProperty(value, ref _mappingName);
			}
		}

		/// <summary>
		/// Gets or sets the ABAP type definition.
		/// </summary>
		/// <value>The ABAP type.</value>
		public ABAPType ABAPType
		{
			get { return _abapType; }
			set
			{
				this.SetProperty(value, ref _abapType);
			}
		}

		#endregion

		#region instance methods

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The ABAP type is rebuilt from its type, length and decimals, so the clone does not
			// share it with the source; the change flag is copied last so the initializers above
			// cannot leave the clone marked as changed.
			return new InputParameterInfo
			{
				Name = Name,
				TypeName = TypeName,
				Value = Value,
				MappingName = MappingName,
				ABAPType = ABAPType == null ? null : new ABAPType(ABAPType.Type, ABAPType.Length, ABAPType.Decimals),
				HasChangesInternal = HasChangesInternal
			};
		}

		/// <summary>
		/// Validates the value for A B A P type compatibility.
		/// </summary>
		/// <param name="isUnicode">if set to <c>true</c> [is unicode connection].</param>
		/// <param name="message">The message.</param>
		public bool ValidateValueForABAPTypeCompatibility(bool isUnicode, out string message)
		{
			object parsedValue;
			// The parsed value is discarded; only the pass/fail result and the message are passed
			// on to the caller.
			return TypeHelper.ValidateValueForABAPTypeCompatibility(Value, ABAPType, Name, "input parameter", isUnicode, out message, out parsedValue);
		}

		/// <summary>
		/// Add object properties to xml writer.
		/// </summary>
		/// <param name="writer">Xml writer.</param>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("inputParameter");
			writer.WriteAttributeString("name", Name);
			writer.WriteAttributeString("typeName", TypeName);
			writer.WriteAttributeString("value", Value);
			writer.WriteAttributeString("mappingName", MappingName);
			// A missing ABAP type is written as an empty attribute, which CreateFromXml reads back
			// as null.
			writer.WriteAttributeString("abapType", ABAPType == null ? string.Empty : ABAPType.ToString());
			writer.WriteEndElement();
		}

		#endregion

		#region static methods

		/// <summary>
		/// Creates a new InputParameterInfo object from xml node.
		/// </summary>
		/// <param name="node">Xml node.</param>
		/// <returns></returns>
		public static InputParameterInfo CreateFromXml(XmlNode node)
		{
			var info = new InputParameterInfo();
			info.Name = XmlHelper.GetXmlAttributeValue(node, "name");
			info.TypeName = XmlHelper.GetXmlAttributeValue(node, "typeName");
			info.Value = XmlHelper.GetXmlAttributeValue(node, "value");
			info.MappingName = XmlHelper.GetXmlAttributeValue(node, "mappingName");
			string abapType = XmlHelper.GetXmlAttributeValue(node, "abapType");
			// Blank or whitespace-only attributes leave ABAPType null instead of being parsed into
			// a type.
			if (!string.IsNullOrWhiteSpace(abapType))
			{
				info.ABAPType = new ABAPType(abapType);
			}

			// Every setter above flags a change, so the freshly loaded object is reset to
			// unchanged here.
			info.SetUnchanged();
			return info;
		}

		#endregion
	}
}
