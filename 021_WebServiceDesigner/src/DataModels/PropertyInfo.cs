/*
 * A named string value with change tracking. It is serialized as a Property element with a Name
 * attribute and the value as element text.
 */
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	internal class PropertyInfo : InfoObject
	{
		//--------------------------------------------------------------------

		private string _name;
		private string _value;

		//--------------------------------------------------------------------

		public string Name
		{
			get { return _name; }
			set { SetProperty(value, ref _name, "Name"); }
		}

		public string Value
		{
			get { return _value; }
			set { SetProperty(value, ref _value, "Value"); }
		}

		public PropertyInfo()
		{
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
			return new PropertyInfo
			{
				Name = Name,
				Value = Value,
				HasChangesInternal = HasChangesInternal
			};
		}

		//--------------------------------------------------------------------

		public void ToXml(XmlTextWriter writer)
		{
			// Properties with a blank name are skipped silently, so they do not survive a save and
			// reload.
			if (Name.IsNullOrWhiteSpace())
			{
				return;
			}

			writer.WriteStartElement("Property");
			writer.WriteAttributeString("Name", Name);
			// The value is stored as element text, not as an attribute. CreateFromXml reads it
			// back through InnerText.
			writer.WriteValue(Value);
			writer.WriteEndElement();
		}

		public static PropertyInfo CreateFromXml(XmlNode node)
		{
			var info = new PropertyInfo() { Name = node.GetXmlAttributeValue("Name") };
			// InnerText is used as the value, with null replaced by an empty string.
			info.Value = node.InnerText ?? string.Empty;

			info.SetUnchanged();
			return info;
		}
	}
}
