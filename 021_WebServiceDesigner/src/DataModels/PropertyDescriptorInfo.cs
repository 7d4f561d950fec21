/*
 * Describes one property of a custom data type (name, optional original name, data type and
 * default value), with change tracking, cloning, validation and XML round-tripping of a
 * PropertyDescriptor element. Validate reads the owning CustomDataTypeInfo from the ambient
 * ObjectContext, so it must run inside a scope where that type has been set.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	[DebuggerDisplay("Name = {Name}, DataType = {DataType}")]
	internal class PropertyDescriptorInfo : InfoObject
	{
		//--------------------------------------------------------------------

		private string _name;
		private string _originalName;
		private string _dataType;
		private string _defaultValue;

		//--------------------------------------------------------------------

		public string Name
		{
			get { return _name; }
			set { SetProperty(value, ref _name, "Name"); }
		}

		public string OriginalName
		{
			get { return _originalName; }
			set { SetProperty(value, ref _originalName, "OriginalName"); }
		}

		public string DataType
		{
			get { return _dataType; }
			set { SetProperty(value, ref _dataType, "DataType"); }
		}

		public string DefaultValue
		{
			get { return _defaultValue; }
			set { SetProperty(value, ref _defaultValue, "DefaultValue"); }
		}

		public bool HasDefaultValue
		{
			get { return !_defaultValue.IsNullOrWhiteSpace(); }
		}

		//--------------------------------------------------------------------

		public PropertyDescriptorInfo()
		{
			// Resets the change flag so a new, empty descriptor does not report changes.
			SetUnchanged();
		}

		//--------------------------------------------------------------------
		// IChangeTracking
		//--------------------------------------------------------------------

		public override void SetUnchanged()
		{
			HasChangesInternal = false;
		}

		//--------------------------------------------------------------------
		// ICloneable
		//--------------------------------------------------------------------

		public override object Clone()
		{
			return new PropertyDescriptorInfo
			{
				Name = Name,
				OriginalName = OriginalName,
				DataType = DataType,
				DefaultValue = DefaultValue,
				HasChangesInternal = HasChangesInternal
			};
		}

		//--------------------------------------------------------------------

		public void Validate(ValidationInfoCollection messages)
		{
			var owner = ObjectContext.Get<CustomDataTypeInfo>();

			// Only the first name problem is reported. The data type and default value checks
			// still run even when the name is blank.
			if (Name.IsNullOrWhiteSpace())
			{
				messages.AddError("Property name must be defined for custom data type '{0}'.", owner.Name);
			}
			else if (!Name.IsValidIdentifier())
			{
				messages.AddError("Property name '{0}' is not a valid identifier name for custom data type '{1}'.", Name, owner.Name);
			}
			else if (Name.IsReservedName())
			{
				messages.AddError("Property name '{0}' is a reserved name in C# or/and Visual Basic for custom data type '{1}'.", Name, owner.Name);
			}

			if (DataType.IsNullOrWhiteSpace())
			{
				messages.AddError("Data type of property '{0}' must be defined for custom data type '{1}'.", Name, owner.Name);
			}

			// A default value is validated only when it is non-blank, by checking that it converts
			// to DataType.
			if (HasDefaultValue && !DefaultValue.CanConvertTo(DataType))
			{
				messages.AddError("Default value of property '{0}' is not valid for custom data type '{1}'.", Name, owner.Name);
			}
		}

		//--------------------------------------------------------------------

		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("PropertyDescriptor");
			writer.WriteAttributeString("Name", Name);
			// OriginalName is written only when non-blank. When it is absent, CreateFromXml reads
			// it back as null because of the explicit null default.
			if (!OriginalName.IsNullOrWhiteSpace()) writer.WriteAttributeString("OriginalName", OriginalName);
			writer.WriteAttributeString("DataType", DataType);
			writer.WriteAttributeString("DefaultValue", DefaultValue);
			writer.WriteEndElement();
		}

		public static PropertyDescriptorInfo CreateFromXml(XmlNode node)
		{
			var info = new PropertyDescriptorInfo
			{
				Name = node.GetXmlAttributeValue("Name"),
				OriginalName = node.GetXmlAttributeValue("OriginalName", null),
				DataType = node.GetXmlAttributeValue("DataType"),
				DefaultValue = node.GetXmlAttributeValue("DefaultValue")
			};

			// The initializer setters mark changes, so a freshly loaded descriptor is reset to
			// unchanged.
			info.SetUnchanged();
			return info;
		}
	}
}
