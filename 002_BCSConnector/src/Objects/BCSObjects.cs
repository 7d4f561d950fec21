using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Security.Cryptography;
using BCSConnector.Core;

//////////////////////////////////////////////////////////////////////

namespace BCSConnector.Objects
{
	#region Type Enumerations

	/// <summary>
	/// Defines the object type of the entity.
	/// </summary>
	internal enum ObjectTypes
	{
		Table,
		Function,
		/// <summary>
		/// Unknown is last, so inserting a kind before it changes its numeric value.
		/// </summary>
		Unknown
	}
	/// <summary>
    /// Defines the RFC method types for the entity.
    /// </summary>
	internal enum MethodTypes
	{
		Finder,
		SpecificFinder,
		Creator,
		Updater,
		Deleter,
		/// <summary>
		/// Unknown comes after the five operation kinds, so new kinds placed before it shift its
		/// value.
		/// </summary>
		Unknown
	}

	/// <summary>
    /// Defines the filtering designation for the parameter.
    /// </summary>
	internal enum FilterTypes
	{
		/// <summary>
		/// Each member's display text is looked up by the key in its attribute, so renaming a key
		/// needs a matching entry in the string table.
		/// </summary>
		[LocalizableDescription("FilterTypeLimit", typeof(Resources.StringTable))]
		Limit,
		[LocalizableDescription("FilterTypeWildcard", typeof(Resources.StringTable))]
		Wildcard,
		[LocalizableDescription("FilterTypeComparisonEqual", typeof(Resources.StringTable))]
		ComparisonEqual,
		[LocalizableDescription("FilterTypeComparisonLessThan", typeof(Resources.StringTable))]
		ComparisonLessThan,
		[LocalizableDescription("FilterTypeComparisonLessThanOrEqual", typeof(Resources.StringTable))]
		ComparisonLessThanOrEqual,
		[LocalizableDescription("FilterTypeComparisonGreaterThan", typeof(Resources.StringTable))]
		ComparisonGreaterThan,
		[LocalizableDescription("FilterTypeComparisonGreaterThanOrEqual", typeof(Resources.StringTable))]
		ComparisonGreaterThanOrEqual
	}

	/// <summary>
    /// Defines the parameter mapping types for the method mappings.
    /// </summary>
	internal enum MappingTypes
	{
		/// <summary>
		/// Field is zero, so a default MappingTypes value means Field.
		/// </summary>
		Field,
		InputParameter
	}
	#endregion
}
///////////////////////////////////////////////////////////////////////

// EOF "BCSObjects.cs"
