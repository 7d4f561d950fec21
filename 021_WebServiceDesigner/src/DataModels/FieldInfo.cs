using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines a field of an import parameter of an ERP function.
	/// </summary>
	[DebuggerDisplay("Name = {Name}, DataType = {DataType}")]
    internal class FieldInfo : InfoObject
	{
		private string _name;
		private string _dataType;
		private string _abapType;
		private int _abapLength;
		private int _abapDecimals;
		private FieldInfoCollection _fields;

		/// <summary>
		/// Gets or sets the name of this field.
		/// </summary>
		/// <value>
		/// The name of this field.
		/// </value>
		public string Name
		{
			get { return _name; }
			set { this.SetProperty(value, ref _name, "Name"); }
		}

		/// <summary>
		/// Gets or sets the data type of this field.
		/// </summary>
		/// <value>
		/// The data type of this field.
		/// </value>
		public string DataType
		{
			get { return _dataType; }
			set { this.SetProperty(value, ref _dataType, "DataType"); }
		}

		/// <summary>
		/// Gets or sets the ABAP type of this field.
		/// </summary>
		/// <value>
		/// The ABAP type of this field.
		/// </value>
		public string ABAPType
		{
			get { return _abapType; }
			set { this.SetProperty(value, ref _abapType, "ABAPType"); }
		}

		/// <summary>
		/// Gets or sets the length of the this field.
		/// </summary>
		/// <value>
		/// The length of the this field.
		/// </value>
		public int ABAPLength
		{
			get { return _abapLength; }
			set { this.SetProperty(value, ref _abapLength, "ABAPLength"); }
		}

		/// <summary>
		/// Gets or sets the decimals of the this field.
		/// </summary>
		/// <value>
		/// The decimals of the this field.
		/// </value>
		public int ABAPDecimals
		{
			get { return _abapDecimals; }
			set { this.SetProperty(value, ref _abapDecimals, "ABAPDecimals"); }
		}

		/// <summary>
		/// Gets or sets the sub fields of this field.
		/// </summary>
		/// <value>
		/// The sub fields of this field.
		/// </value>
		public FieldInfoCollection Fields
		{
			get { return _fields; }
			set { this.SetProperty(value, ref _fields, "Fields", true); }
		}

		/// <summary>
		/// Gets a <see cref="bool" /> value, whether this instance has changes.
		/// </summary>
		/// <value>
		/// A <see cref="bool" /> value, whether this instance has changes.
		/// </value>
		public override bool HasChanges
		{
			get
			{
				return base.HasChanges ||
					   this.Fields != null && this.Fields.HasChanges;
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="FieldInfo"/> type.
		/// </summary>
		public FieldInfo()
		{
			this.Fields = new FieldInfoCollection();
			this.SetUnchanged();
		}

		/// <summary>
		/// Clears the <see cref="InfoObject.HasChanges"/> flag for this instance.
		/// </summary>
		public override void SetUnchanged()
		{
			this.Fields.SetUnchanged();
			this.HasChangesInternal = false;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A new cloned instance of this instance.
		/// </returns>
		public override object Clone()
		{
			return new FieldInfo
			{
				Name = this.Name,
				DataType = this.DataType,
				ABAPType = this.ABAPType,
				ABAPLength = this.ABAPLength,
				ABAPDecimals = this.ABAPDecimals,
				Fields = this.Fields.Clone() as FieldInfoCollection,
				HasChangesInternal = this.HasChangesInternal
			};
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">A <see cref="ValidationInfoCollection"/> instance which collects all validation messages.</param>
		public void Validate(ValidationInfoCollection messages)
		{
			var operation = ObjectContext.Get<WebServiceOperationInfo>();

			if (this.Name.IsNullOrWhiteSpace())
			{
				messages.AddError("Import parameter name must be defined for operation '{0}'.", operation.Name);
			}

			if (this.DataType.IsNullOrWhiteSpace())
			{
				messages.AddError("Data type of import parameter '{0}' must be defined for operation '{1}'.", this.Name, operation.Name);
			}

			if (this.ABAPType.IsNullOrWhiteSpace())
			{
				messages.AddError("ABAP type of import parameter '{0}' must be defined for operation '{1}'.", this.Name, operation.Name);
			}
			else
			{
				// STRUCTURE and TABLE require sub fields, and every other ABAP type forbids them.
				// ToXml follows the same rule.
				if (this.ABAPType == "STRUCTURE" || this.ABAPType == "TABLE")
				{
					if (this.Fields.Count == 0)
					{
						messages.AddError("No sub fields defined for import parameter '{0}' ({1}) must be defined for operation '{2}'.", this.Name, this.ABAPType, operation.Name);
					}
				}
				else
				{
					if (this.Fields.Count > 0)
					{
						messages.AddError("For data type fields are not allowed to define for import parameter '{0}' ({1}) must be defined for operation '{2}'.", this.Name, this.ABAPType, operation.Name);
					}
				}
			}
		}

		/// <summary>
		/// Writes the field as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		public void ToXml(XmlTextWriter writer)
		{
            writer.WriteStartElement("Field");
            
            writer.WriteAttributeString("Name", this.Name);
            writer.WriteAttributeString("DataType", this.DataType);
            writer.WriteAttributeString("ABAPType", this.ABAPType);
            writer.WriteAttributeString("ABAPLength", this.ABAPLength.ToString());
            writer.WriteAttributeString("ABAPDecimals", this.ABAPDecimals.ToString());

			// Sub fields of any other ABAP type are not saved, though the loader reads any
			// Fields/Field nodes it finds.
			if (this.ABAPType == "STRUCTURE" || this.ABAPType == "TABLE")
			{
				this.Fields.ToXml(writer);
			}

            writer.WriteEndElement();
		}

		/// <summary>
		/// Creates a new instance of the <see cref="FieldInfo"/> type, which is based on the information of the given XML node.
		/// </summary>
		/// <param name="node">The XML node which contains the information to create a new instance.</param>
		/// <returns>A new <see cref="FieldInfo"/> instance which was created based on information of the given XML node.</returns>
		public static FieldInfo CreateFromXml(XmlNode node)
		{
			var field = new FieldInfo();

			field.Name = node.GetXmlAttributeValue("Name");
			field.DataType = node.GetXmlAttributeValue("DataType");
			field.ABAPType = node.GetXmlAttributeValue("ABAPType");
			// A missing length or decimals attribute becomes 0.
			field.ABAPLength = node.GetXmlAttributeValueAsInteger("ABAPLength", 0);
			field.ABAPDecimals = node.GetXmlAttributeValueAsInteger("ABAPDecimals", 0);

			foreach (XmlNode fieldNode in node.SelectNodes("Fields/Field"))
			{
				// Nested fields are read recursively, to any depth.
				field.Fields.Add(FieldInfo.CreateFromXml(fieldNode));
			}

			// Loading uses the setters and would leave the object marked as changed, so it is
			// reset once at the end.
			field.SetUnchanged();

			return field;
		}
	}
}
