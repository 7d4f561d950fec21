/*
 * Holds the input parameters of an object and converts them to and from a compact string and XML.
 * The string constructor splits the text on '|' into parameters and each parameter on '#' into
 * five encoded fields, while ToString writes the same five fields in the same order, so the two
 * must change together. Clone copies every parameter through its own Clone and then carries over
 * the change flag.
 */
using System;
using System.Text;
using System.Xml;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Properties;
using BCSConnector.Resources;

namespace BCSConnector.Objects
{
	/// <summary>
	/// Collection for input parameter info objects.
	/// </summary>
	internal class InputParameterInfoCollection : InfoObjectCollection<InputParameterInfo>
	{
		#region indexers

		/// <summary>
		/// Gets the <see cref="InputParameterInfo"/> with the specified name.
		/// </summary>
		public InputParameterInfo this[string parameterName]
		{
			get
			{
				// A null or empty name returns null without scanning; otherwise the first
				// parameter whose name matches exactly wins, so a later duplicate name is never
				// returned here.
				if (!string.IsNullOrEmpty(parameterName))
				{
					foreach (var parameter in this)
					{
						if (parameter.Name == parameterName)
						{
							return parameter;
						}
					}
				}

				return null;
			}
		}

		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InputParameterInfoCollection" /> class.
		/// </summary>
		public InputParameterInfoCollection()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputParameterInfoCollection"/> class.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <exception cref="ModelException">Input parameters format is not valid.</exception>
		public InputParameterInfoCollection(string parameters)
		{
			// Null or empty text leaves the collection empty.
			if (string.IsNullOrEmpty(parameters))
			{
				return;
			}

			try
			{
				foreach (string parameter in parameters.Split('|'))
				{
					// Field order must match ToString: 0 name, 1 type name, 2 ABAP type, 3 value,
					// 4 mapping name. A parameter with fewer than five fields throws
					// IndexOutOfRangeException, which is rethrown as ModelException below; extra
					// fields are ignored.
					string[] parameterSettings = parameter.Split('#');
					// An empty decoded ABAP type leaves ABAPType null instead of building an
					// ABAPType from it.
					string abapType = ConvertHelper.Decode(parameterSettings[2]);
					this.Add(new InputParameterInfo
					{
						Name = ConvertHelper.Decode(parameterSettings[0]),
						TypeName = ConvertHelper.Decode(parameterSettings[1]),
						ABAPType = string.IsNullOrEmpty(abapType) ? null : new ABAPType(abapType),
						Value = ConvertHelper.Decode(parameterSettings[3]),
						MappingName = ConvertHelper.Decode(parameterSettings[4])
					});
				}
			}
			catch (IndexOutOfRangeException ioorEx)
			{
				throw new ModelException("Input parameters format is not valid", ioorEx);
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
			var info = new InputParameterInfoCollection();
			foreach (InputParameterInfo parameterInfo in this)
			{
				info.Add(parameterInfo.Clone() as InputParameterInfo);
			}

			// Set after the adds so the copy's change flag equals the source's.
			info.HasChangesInternal = HasChangesInternal;
			return info;
		}

		public override string ToString()
		{
			var builder = new StringBuilder();
			for (int i = 0; i < this.Count; i++)
			{
				// Null or whitespace-only text fields are written as empty strings.
				string name = string.IsNullOrWhiteSpace(this[i].Name) ? string.Empty : this[i].Name;
				string typeName = string.IsNullOrWhiteSpace(this[i].TypeName) ? string.Empty : this[i].TypeName;
				string value = string.IsNullOrWhiteSpace(this[i].Value) ? string.Empty : this[i].Value;
				string mappingName = string.IsNullOrWhiteSpace(this[i].MappingName) ? string.Empty : this[i].MappingName;
				string abapType = this[i].ABAPType != null ? this[i].ABAPType.ToString() : string.Empty;
				builder.Append(string.Format("{0}#{1}#{2}#{3}#{4}", ConvertHelper.Encode(name), ConvertHelper.Encode(typeName), ConvertHelper.Encode(abapType), ConvertHelper.Encode(value), ConvertHelper.Encode(mappingName)));
				// The separator goes only between entries, so two parameters give "a#…|b#…" and an
				// empty collection gives an empty string, which the string constructor reads back
				// as no parameters.
				if (i < this.Count - 1)
				{
					builder.Append("|");
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Add object properties to xml writer.
		/// </summary>
		/// <param name="writer">Xml writer.</param>
		public void ToXml(XmlTextWriter writer)
		{
			// One inputParameters element wraps one inputParameter element per item, in collection
			// order.
			writer.WriteStartElement("inputParameters");
			foreach (InputParameterInfo inputParameterInfo in this)
			{
				inputParameterInfo.ToXml(writer);
			}

			writer.WriteEndElement();
		}

		#endregion
	}
}
