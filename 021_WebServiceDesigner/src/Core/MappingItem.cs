using System.Diagnostics;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// An object an expression or mapping can refer to: a parameter, variable, function
	/// parameter, field, property or loop item. Value is its placeholder, e.g. "${Parameter:Id}".
	/// </summary>
	[DebuggerDisplay("Name = {Name}, Type = {Type}, DataType = {DataType}, Value = {Value}")]
	internal class MappingItem
	{
		public string Name { get; set; }
		public string Type { get; set; }
		public string TypeDisplayName { get; set; }
		public string DataType { get; set; }
		public string Value { get; set; }

		/// <summary>
		/// The name as it appears in generated code, e.g. "MATNR.Length" gives "MATNRLength".
		/// </summary>
		public string NameAsIdentifier
		{
			get { return ConvertHelper.ConvertNameToValidIdentifier(Name); }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
