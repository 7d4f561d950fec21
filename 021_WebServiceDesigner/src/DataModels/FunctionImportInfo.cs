using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines the import values of an ERP function.
	/// </summary>
	[DebuggerDisplay("Name = {Name}, DataType = {DataType}")]
    internal class FunctionImportInfo : InfoObject
    {
		private string _name;
		private string _dataType;
		private string _abapType;
		private int _abapLength;
		private int _abapDecimals;
		private FieldInfoCollection _fields;

		/// <summary>
		/// Gets or sets the name of this function import parameter.
		/// </summary>
		/// <value>
		/// The name of this function import parameter.
		/// </value>
		public string Name
		{
			get { return _name; }
			set { this.SetProperty(value, ref _name, "Name"); }
		}

		/// <summary>
		/// Gets the name of this instance as a valid identifier.
		/// </summary>
		/// <value>
		/// The name of this instance as a valid identifier.
		/// </value>
		public string NameAsIdentifier
		{
			get
			{
				// Dots become underscores, for example "X.Y" becomes "X_Y". A null or blank name
				// is returned unchanged.
				if (!this.Name.IsNullOrWhiteSpace())
				{
					return this.Name.ConvertNameToValidIdentifier('.', '_');
				}

				return this.Name;
			}
		}

		/// <summary>
		/// Gets or sets the data type of this function import parameter.
		/// </summary>
		/// <value>
		/// The data type of this function import parameter.
		/// </value>
		public string DataType
		{
			get { return _dataType; }
			set { this.SetProperty(value, ref _dataType, "DataType"); }
		}

		/// <summary>
		/// Gets or sets the ABAP type of this function import parameter.
		/// </summary>
		/// <value>
		/// The ABAP type of this function import parameter.
		/// </value>
		public string ABAPType
		{
			get { return _abapType; }
			set { this.SetProperty(value, ref _abapType, "ABAPType"); }
		}

		/// <summary>
		/// Gets or sets the length of the this function import parameter.
		/// </summary>
		/// <value>
		/// The length of the this function import parameter.
		/// </value>
		public int ABAPLength
		{
			get { return _abapLength; }
			set { this.SetProperty(value, ref _abapLength, "ABAPLength"); }
		}

		/// <summary>
		/// Gets or sets the decimals of the this function import parameter.
		/// </summary>
		/// <value>
		/// The decimals of the this function import parameter.
		/// </value>
		public int ABAPDecimals
		{
			get { return _abapDecimals; }
			set { this.SetProperty(value, ref _abapDecimals, "ABAPDecimals"); }
		}

		/// <summary>
		/// Gets or sets the sub fields of this function import parameter.
		/// </summary>
		/// <value>
		/// The sub fields of this function import parameter.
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
		/// Creates a new instance of the <see cref="FunctionImportInfo" /> type.
		/// </summary>
		public FunctionImportInfo()
		{
			// The collection is created before SetUnchanged, because SetUnchanged calls
			// Fields.SetUnchanged and would fail on null.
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
			// Fields is a deep copy. The change flag is set last among the initializers, so it
			// overrides the flags set by the setters.
			return new FunctionImportInfo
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
				// STRUCTURE and TABLE must have sub fields, and scalar ABAP types must have none.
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
		/// Writes the function import parameter as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		public void ToXml(XmlTextWriter writer)
		{
            writer.WriteStartElement("Import");
            
            writer.WriteAttributeString("Name", this.Name);
            writer.WriteAttributeString("DataType", this.DataType);
            writer.WriteAttributeString("ABAPType", this.ABAPType);
            writer.WriteAttributeString("ABAPLength", this.ABAPLength.ToString());
            writer.WriteAttributeString("ABAPDecimals", this.ABAPDecimals.ToString());

			// Only structured types write their fields. For other types the fields are not saved.
			if (this.ABAPType == "STRUCTURE" || this.ABAPType == "TABLE")
			{
				this.Fields.ToXml(writer);
			}

            writer.WriteEndElement();
		}

		/// <summary>
		/// Creates a new instance of the <see cref="FunctionImportInfo"/> type, which is based on the information of the given XML node.
		/// </summary>
		/// <param name="node">The XML node which contains the information to create a new instance.</param>
		/// <returns>A new <see cref="FunctionImportInfo"/> instance which was created based on information of the given XML node.</returns>
		public static FunctionImportInfo CreateFromXml(XmlNode node)
		{
			var import = new FunctionImportInfo();

			import.Name = node.GetXmlAttributeValue("Name");
			import.DataType = node.GetXmlAttributeValue("DataType");
			import.ABAPType = node.GetXmlAttributeValue("ABAPType");
			import.ABAPLength = node.GetXmlAttributeValueAsInteger("ABAPLength", 0);
			import.ABAPDecimals = node.GetXmlAttributeValueAsInteger("ABAPDecimals", 0);

			// All Fields/Field children are read whatever the ABAP type, and Validate reports any
			// mismatch.
			foreach (XmlNode fieldNode in node.SelectNodes("Fields/Field"))
			{
				import.Fields.Add(FieldInfo.CreateFromXml(fieldNode));
			}

			import.SetUnchanged();

			return import;
		}
    }
}
