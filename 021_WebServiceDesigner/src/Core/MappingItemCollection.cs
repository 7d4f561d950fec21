using System.Collections.Generic;
using System.Linq;

namespace WebServiceDesigner.Core
{
	internal class MappingItemCollection : List<MappingItem>
	{
		public MappingItemCollection()
		{
		}

		public MappingItemCollection(IEnumerable<MappingItem> items)
			: base(items)
		{
		}

		/// <summary>
		/// The item with the given name, or null.
		/// </summary>
		public MappingItem this[string name]
		{
			get { return this.FirstOrDefault(i => i.Name == name); }
		}

		/// <summary>
		/// The item whose placeholder is the given value, or null.
		/// </summary>
		public MappingItem GetByValue(string value)
		{
			return this.FirstOrDefault(i => i.Value == value);
		}

		public void AddIfNameNotExists(MappingItem item)
		{
			if (this[item.Name] == null)
			{
				Add(item);
			}
		}
	}
}
