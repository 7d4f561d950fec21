using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines the mapping instance for a RFC and its field values in ECS.
	/// </summary>
	[DebuggerDisplay("Direction = {Direction}, Name = {Name}, DataType = {DataType}, Value = {Value}, Setters = {Setters.Count}, Rows = {Rows.Count}, CreatedByDefaultActionView = {CreatedByDefaultActionView}")]
	internal class MappingInfo : InfoObject
	{
		private MappingDirections _direction;
		private string _name;
		private string _dataType;
		private string _value;
		private MappingSetterInfoCollection _setters;
		private MappingRowInfoCollection _rows;

		/// <summary>
		/// Gets or sets a <see cref="bool"/> value, whether this instance was created by the default action view.
		/// </summary>
		/// <value>
		/// A <see cref="bool"/> value, whether this instance was created by the default action view; otherwise <c>false</c>.
		/// </value>
		public bool CreatedByDefaultActionView { get; set; }

		/// <summary>
		/// Gets or sets the mapping direction (input, output, etc.).
		/// </summary>
		/// <value>
		/// A <see cref="MappingDirections"/> value which defines the direction of this mapping item.
		/// </value>
		public MappingDirections Direction
		{
			get { return _direction; }
			set { this.SetProperty(value, ref _direction, "Direction"); }
		}

		/// <summary>
		/// Gets or sets the name of the RFC import parameter that should be mapped. 
		/// If specified in Include sub elements then this is the name of a specific
		/// import attribute. This may be a sub-attribute as well using <c>NAME-SUBNAME</c>.
		/// </summary>
		/// <value>
		/// A <see cref="string"/> value which contains the name of the mapped parameter.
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
			// Name parts separated by dots become one identifier with underscores, for example
			// "A.B" becomes "A_B". A null or blank name is returned unchanged.
			get
			{
				if (!this.Name.IsNullOrWhiteSpace())
				{
					return this.Name.ConvertNameToValidIdentifier('.', '_');
				}

				return this.Name;
			}
		}

		/// <summary>
		/// Gets or sets the data type of the given field within <see cref="MappingInfo.Name"/>.
		/// </summary>
		/// <value>
		/// A <see cref="string"/> value which contains the data type of the given field within <see cref="MappingInfo.Name"/>.
		/// </value>
		public string DataType
		{
			get { return _dataType; }
			set { this.SetProperty(value, ref _dataType, "DataType"); }
		}

		/// <summary>
		/// Gets or sets the value of the mapping (e.g. a ETHOS syntax expression or any value).
		/// </summary>
		/// <value>
		/// A <see cref="string"/> value which contains the ETHOS syntax expression or any value.
		/// </value>
		public string Value
		{
			get { return _value; }
			set { this.SetProperty(value, ref _value, "Value"); }
		}

		/// <summary>
		/// Gets or sets the setters of the mapping (e.g. a ETHOS syntax expression).
		/// </summary>
		/// <value>
		/// A <see cref="MappingSetterInfoCollection"/> which contains the setters of this mapping.
		/// </value>
		public MappingSetterInfoCollection Setters
		{
			get { return _setters; }
			set { this.SetProperty(value, ref _setters, "Setters", true); }
		}

		/// <summary>
		/// Gets or sets the rows of the mapping (e.g. a ETHOS syntax expression).
		/// </summary>
		/// <value>
		/// A <see cref="MappingRowInfoCollection"/> which contains the rows of this mapping.
		/// </value>
		public MappingRowInfoCollection Rows
		{
			get { return _rows; }
			set { this.SetProperty(value, ref _rows, "Rows", true); }
		}

		/// <summary>
		/// Gets a <see cref="bool"/> value, whether this instance has a fix value defined for the output.
		/// </summary>
		/// <value>
		/// A <see cref="bool"/> value, whether this instance has a fix value defined for the output.
		/// </value>
		public bool HasFixValueDefined
		{
			// An output mapping counts as having a fixed value only when Value is blank and it has
			// rows or setters.
			get { return this.Direction == MappingDirections.Output && this.Value.IsNullOrWhiteSpace() && (this.Rows.Count > 0 || this.Setters.Count > 0); }
		}

		/// <summary>
		/// Gets a <see cref="bool"/> value, whether this instance has changes.
		/// </summary>
		/// <value>
		/// A <see cref="bool"/> value, whether this instance has changes.
		/// </value>
		public override bool HasChanges
		{
			get
			{
				// Child collections track their own changes, so they are checked alongside this
				// object's flag.
				return base.HasChanges ||
					   this.Setters != null && this.Setters.HasChanges ||
					   this.Rows != null && this.Rows.HasChanges;
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="MappingInfo"/> type.
		/// </summary>
		public MappingInfo()
		{
			Direction = MappingDirections.Input;
			Setters = new MappingSetterInfoCollection();
			Rows = new MappingRowInfoCollection();
			// The defaults are set before SetUnchanged, so a new mapping starts out unchanged.
			SetUnchanged();
		}

		/// <summary>
		/// Creates a new instance of the <see cref="MappingInfo"/> type.
		/// </summary>
		public MappingInfo(MappingDirections direction)
			: this()
		{
			// This setter runs after SetUnchanged in the chained constructor, so a mapping built
			// this way reports a change.
			Direction = direction;
		}

		/// <summary>
		/// Clears the <see cref="InfoObject.HasChanges"/> flag for this instance.
		/// </summary>
		public override void SetUnchanged()
		{
			// The setters and the rows are reset here together with this object's flag.
			this.Setters.SetUnchanged();
			this.Rows.SetUnchanged();
			HasChangesInternal = false;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A new cloned instance of this instance.
		/// </returns>
		public override object Clone()
		{
			// CreatedByDefaultActionView is not copied, so clones always get false.
			return new MappingInfo
			{
				Direction = this.Direction,
				Name = this.Name,
				DataType = this.DataType,
				Value = this.Value,
				Setters = this.Setters.Clone() as MappingSetterInfoCollection,
				Rows = this.Rows.Clone() as MappingRowInfoCollection,
				HasChangesInternal = this.HasChangesInternal
			};
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">A <see cref="ValidationInfoCollection"/> instance which collects all validation messages.</param>
		public void Validate(ValidationInfoCollection messages)
		{
			if (this.Setters != null && this.Setters.Count > 0)
			{
				this.Setters.Validate(messages);
			}

			if (this.DataType == "Table" && this.Rows != null && this.Rows.Count > 0)
			{
				this.Rows.Validate(messages);
			}
		}

		/// <summary>
		/// Writes the mapping as XML to the given <see cref="XmlTextWriter"/>.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter"/> which is used to write the XML output.</param>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Mapping");

			writer.WriteAttributeString("Direction", Direction.ToString());
			// Name and DataType may be null; they are then written as empty attributes.
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("DataType", DataType);
			writer.WriteAttributeString("Value", Value);

			if (this.Setters != null && this.Setters.Count > 0)
			{
				this.Setters.ToXml(writer);
			}

			// Rows are written and read only when DataType is "Table". Rows on any other type are
			// dropped on save.
			if (this.DataType == "Table" && this.Rows != null && this.Rows.Count > 0)
			{
				this.Rows.ToXml(writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Creates a new <see cref="MappingInfo"/> instance, which is based on the information from the given <paramref name="node"/> instance.
		/// </summary>
		/// <param name="node">A <see cref="XmlNode"/> instance with the XML information.</param>
        /// <returns>a new <see cref="MappingInfo"/> instance, which is created based on the information from the given <paramref name="node"/> instance.</returns>
		public static MappingInfo CreateFromXml(XmlNode node)
		{
			var mapping = new MappingInfo();

			// A missing Direction attribute falls back to Input.
			mapping.Direction = node.GetXmlAttributeValueAsEnum<MappingDirections>("Direction", MappingDirections.Input);
			mapping.Name = node.GetXmlAttributeValue("Name");
			mapping.DataType = node.GetXmlAttributeValue("DataType");
			mapping.Value = node.GetXmlAttributeValue("Value");

			foreach (XmlNode setterNode in node.SelectNodes("Setters/Setter"))
			{
				mapping.Setters.Add(MappingSetterInfo.CreateFromXml(setterNode));
			}

			if (mapping.DataType == "Table")
			{
				foreach (XmlNode rowsNode in node.SelectNodes("Rows/Row"))
				{
					mapping.Rows.Add(MappingRowInfo.CreateFromXml(rowsNode));
				}
			}

			mapping.SetUnchanged();

			return mapping;
		}
	}
}
