using System.Collections.ObjectModel;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// The rows of a fix value table, each shown as a structure over the same fields.
	/// </summary>
	internal class MappingFixValueStructureCollection : ObservableCollection<MappingFixValueStructure>
	{
		public FieldInfoCollection Fields { get; private set; }

		public MappingFixValueStructureCollection(FieldInfoCollection fields)
		{
			Fields = fields.GetOrThrowIfNull("fields");
		}

		public void Add(MappingRowInfo row)
		{
			Add(new MappingFixValueStructure(Fields, row));
		}

		/// <summary>
		/// Puts newItem in the place of oldItem, or appends it when oldItem is not there.
		/// </summary>
		public void Replace(MappingFixValueStructure oldItem, MappingFixValueStructure newItem)
		{
			int index = IndexOf(oldItem);
			if (index < 0)
				Add(newItem);
			else
				this[index] = newItem;
		}
	}
}
