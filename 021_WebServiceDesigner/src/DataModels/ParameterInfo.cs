/*
 * Describes one operation parameter (name, data type, optional default value and direction), with
 * change tracking, cloning, validation and XML round-tripping of a Parameter element. Validate
 * runs inside an ObjectContext scope that already holds the owning WebServiceOperationInfo, whose
 * name appears in every message.
 */
using System;
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	[DebuggerDisplay("Name = {Name}, DataType = {DataType}")]
	internal class ParameterInfo : InfoObject
	{
		//--------------------------------------------------------------------

		private string _name;
		private string _dataType;
		private string _defaultValue;

		private ParameterDirections _direction;

		//--------------------------------------------------------------------

		public string Name
		{
			get { return _name; }
			set { SetProperty(value, ref _name, "Name"); }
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

		public ParameterDirections Direction
		{
			get { return _direction; }
			set { SetProperty(value, ref _direction, "Direction"); }
		}

		/// <summary>
		/// Enum.TryParse is case-sensitive and also accepts numeric strings. "Output" sets
		/// Direction, "output" throws ArgumentOutOfRangeException, and "42" is accepted even if no
		/// member has that value.
		/// </summary>
		public string DirectionAsString
		{
			get { return _direction.ToString(); }
			set
			{
				ParameterDirections direction;
				if (Enum.TryParse(value, out direction))
				{
					Direction = direction;
				}
				else
				{
					throw new ArgumentOutOfRangeException("value");
				}
			}
		}

		public bool HasDefaultValue
		{
			get { return !_defaultValue.IsNullOrWhiteSpace(); }
		}

		//--------------------------------------------------------------------

		public ParameterInfo()
		{
			// Input is the default direction. SetUnchanged afterwards keeps the assignment from
			// counting as a change.
			Direction = ParameterDirections.Input;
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
			return new ParameterInfo
			{
				Name = Name,
				DataType = DataType,
				DefaultValue = DefaultValue,
				Direction = Direction,
				HasChangesInternal = HasChangesInternal
			};
		}

		//--------------------------------------------------------------------

		public void Validate(ValidationInfoCollection messages)
		{
			// The owner comes from the ambient context, so callers must have put a
			// WebServiceOperationInfo into the current ObjectContext scope before validating.
			var owner = ObjectContext.Get<WebServiceOperationInfo>();

			// Name problems are reported one at a time through the else-if chain, while the data
			// type and default value checks run independently.
			if (Name.IsNullOrWhiteSpace())
			{
				messages.AddError("Parameter name must be defined for operation '{0}'.", owner.Name);
			}
			else if (!Name.IsValidIdentifier())
			{
				messages.AddError("Parameter name '{0}' is not a valid identifier name for operation '{1}'.", Name, owner.Name);
			}
			else if (Name.IsReservedName())
			{
				messages.AddError("Parameter name '{0}' is a reserved name in C# or/and Visual Basic for operation '{1}'.", Name, owner.Name);
			}

			if (DataType.IsNullOrWhiteSpace())
			{
				messages.AddError("Data type of parameter '{0}' must be defined for operation '{1}'.", Name, owner.Name);
			}

			// A default value is only checked when it is non-blank, and it must convert to the
			// declared DataType.
			if (HasDefaultValue && !DefaultValue.CanConvertTo(DataType))
			{
				messages.AddError("Default value of variable '{0}' is not valid for operation '{1}'.", Name, owner.Name);
			}
		}

		//--------------------------------------------------------------------

		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("DataType", DataType);
			writer.WriteAttributeString("DefaultValue", DefaultValue);
			writer.WriteAttributeString("Direction", Direction.ToString());
			writer.WriteEndElement();
		}

		public static ParameterInfo CreateFromXml(XmlNode node)
		{
			var info = new ParameterInfo
			{
				Name = node.GetXmlAttributeValue("Name"),
				DataType = node.GetXmlAttributeValue("DataType"),
				DefaultValue = node.GetXmlAttributeValue("DefaultValue"),
				Direction = node.GetXmlAttributeValueAsEnum("Direction", ParameterDirections.Input)
			};

			info.SetUnchanged();
			return info;
		}
	}
}
