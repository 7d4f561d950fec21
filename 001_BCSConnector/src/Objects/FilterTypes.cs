using BCSConnector.Core;
using BCSConnector.Resources;

namespace BCSConnector.Objects
{
    /// <summary>
    /// The condition a filter applies. Each LocalizableDescription names a StringTable key, which
    /// must exist in that resource. Numbers are set explicitly, so reordering members does not
    /// change their values.
    /// </summary>
    internal enum FilterTypes
    {
        /// <summary>
        /// Applies a limit to the results (row selection)
        /// </summary>
        [LocalizableDescription("FilterTypeLimit", typeof(StringTable))]
        Limit = 0,
        /// <summary>
        /// Applies a wildcard
        /// </summary>
        [LocalizableDescription("FilterTypeWildcard", typeof(StringTable))]
        Wildcard = 1,
        /// <summary>
        /// Applies an EQUAL (=) condition
        /// </summary>
        [LocalizableDescription("FilterTypeComparisonEqual", typeof(StringTable))]
        ComparisonEqual = 2,
        /// <summary>
        /// Applies a LESS THAN (&lt;) condition
        /// </summary>
        [LocalizableDescription("FilterTypeComparisonLessThan", typeof(StringTable))]
        ComparisonLessThan = 3,
        /// <summary>
        /// Applies a LESS THAN OR EQUAL (&lt;=) condition
        /// </summary>
        [LocalizableDescription("FilterTypeComparisonLessThanOrEqual", typeof(StringTable))]
        ComparisonLessThanOrEqual = 4,
        /// <summary>
        /// Applies a GREATER THAN (&gt;) condition
        /// </summary>
        [LocalizableDescription("FilterTypeComparisonGreaterThan", typeof(StringTable))]
        ComparisonGreaterThan = 5,
        /// <summary>
        /// Applies a GREATER THAN OR EQUAL (&gt;=) condition
        /// </summary>
        [LocalizableDescription("FilterTypeComparisonGreaterThanOrEqual", typeof(StringTable))]
        ComparisonGreaterThanOrEqual = 6
    }
}
