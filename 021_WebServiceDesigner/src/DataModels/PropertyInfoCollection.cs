/*
 * Holds named string properties and offers typed lookups by name with caller-supplied defaults.
 * ToXml writes nothing at all for an empty collection, which matches a loader that selects
 * "Properties/Property" and finds no nodes.
 */
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	internal class PropertyInfoCollection : InfoObjectCollection<PropertyInfo>
	{
		public new PropertyInfo this[string name]
		{
			get { return GetItemByStringSelector(name, i => i.Name); }
		}

		public PropertyInfoCollection()
		{
		}

		public PropertyInfoCollection(bool updateable)
			: base(updateable)
		{
		}

		public override object Clone()
		{
			var result = new PropertyInfoCollection();

			foreach (var item in this)
			{
				result.Add(item.Clone() as PropertyInfo);
			}

			result.HasChangesInternal = HasChangesInternal;

			return result;
		}

		//----------------------------------------------------------------

		public void ToXml(XmlTextWriter writer)
		{
			ToXml(writer, "Properties");
		}

		public void ToXml(XmlTextWriter writer, string rootName)
		{
			// An empty collection produces no root element at all.
			if (this.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(rootName);
			foreach (var item in this)
			{
				item.ToXml(writer);
			}

			writer.WriteEndElement();
		}

		//----------------------------------------------------------------

		public void Add(string name, string value)
		{
			name.ThrowIfNullOrWhiteSpace("name");

			// A null value is stored as an empty string.
			Add(new PropertyInfo() { Name = name, Value = value ?? string.Empty });
		}

		public string Get(string name, string defaultValue = null)
		{
			name.ThrowIfNullOrWhiteSpace("name");

			var info = this[name];

			// An absent name returns defaultValue. A present name returns its stored Value even
			// when that value is empty.
			return (info == null) ? defaultValue : info.Value;
		}

		public bool GetBoolean(string name, bool defaultValue = false)
		{
			name.ThrowIfNullOrWhiteSpace("name");

			var info = this[name];

			// defaultValue is used both when the name is missing and as the fallback passed to
			// AsBoolean. GetInteger below follows the same pattern with AsInteger.
			return (info == null) ? defaultValue : info.Value.AsBoolean(defaultValue);
		}

		public int GetInteger(string name, int defaultValue = 0)
		{
			name.ThrowIfNullOrWhiteSpace("name");

			var info = this[name];

			return (info == null) ? defaultValue : info.Value.AsInteger(defaultValue);
		}

	}
}
