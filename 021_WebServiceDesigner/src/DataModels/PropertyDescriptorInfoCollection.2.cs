/*
 * Holds a custom data type's property descriptors, looked up by Name. It deep-copies them on
 * Clone, writes them under a single root element and validates each one into a shared message
 * collection.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
	internal class PropertyDescriptorInfoCollection : InfoObjectCollection<PropertyDescriptorInfo>
	{
		public new PropertyDescriptorInfo this[string name]
		{
			get { return GetItemByStringSelector(name, i => i.Name); }
		}

		public PropertyDescriptorInfoCollection()
		{
		}

		public override object Clone()
		{
			var result = new PropertyDescriptorInfoCollection();

			foreach (var item in this)
			{
				result.Add(item.Clone() as PropertyDescriptorInfo);
			}

			// Assigned after the items are added, so the clone keeps the source's change state.
			result.HasChangesInternal = HasChangesInternal;

			return result;
		}

		//----------------------------------------------------------------

		public void ToXml(XmlTextWriter writer)
		{
			ToXml(writer, "PropertyDescriptors");
		}

		public void ToXml(XmlTextWriter writer, string rootName)
		{
			writer.WriteStartElement(rootName);
			foreach (var item in this)
			{
				item.ToXml(writer);
			}

			writer.WriteEndElement();
		}

		public void Validate(ValidationInfoCollection messages)
		{
			foreach (var propertyDescriptor in this)
			{
				propertyDescriptor.Validate(messages);
			}
		}
	}
}
