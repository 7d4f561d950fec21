/*
 * Translates between the metadata model's FilterType and the connector's FilterTypes. The five
 * comparison kinds collapse into a single Comparison on the way in. The way back therefore needs
 * the operator name to pick one again, and any unmapped value throws ArgumentOutOfRangeException.
 */
using BCSConnector.Objects;
using Microsoft.BusinessData.MetadataModel;
using System;

namespace BCSConnector.Helper
{
    internal class FilterHelper
    {
        /// <summary>
        /// Many-to-one mapping: ComparisonLessThan and ComparisonEqual both become Comparison, so
        /// the result no longer says which comparison was meant.
        /// </summary>
        public static FilterType ConvertToFilterType(FilterTypes filterTypes)
        {
            switch (filterTypes)
            {
                case FilterTypes.Limit:
                    return FilterType.Limit;
                case FilterTypes.Wildcard:
                    return FilterType.Wildcard;
                case FilterTypes.ComparisonEqual:
                case FilterTypes.ComparisonLessThan:
                case FilterTypes.ComparisonLessThanOrEqual:
                case FilterTypes.ComparisonGreaterThan:
                case FilterTypes.ComparisonGreaterThanOrEqual:
                    return FilterType.Comparison;
                default:
                    throw new ArgumentOutOfRangeException("filterTypes");
            }
        }

        /// <summary>
        /// Converts to filter types.
        /// </summary>
        /// <param name="filterType">Type of the filter.</param>
        /// <returns></returns>
        public static FilterTypes ConvertToFilterTypes(FilterType filterType)
        {
            // Passes a null operator, so it only succeeds for Limit and Wildcard; Comparison
            // throws because null matches no operator case.
            return ConvertToFilterTypes(filterType, null);
        }

        /// <summary>
        /// Converts to filter types.
        /// </summary>
        /// <param name="filterType">Type of the filter.</param>
        /// <param name="comparisonOperator">The comparison operator.</param>
        /// <returns></returns>
        public static FilterTypes ConvertToFilterTypes(FilterType filterType, string comparisonOperator)
        {
            switch (filterType)
            {
                case FilterType.Limit:
                    return FilterTypes.Limit;
                case FilterType.Wildcard:
                    return FilterTypes.Wildcard;
                case FilterType.Comparison:
                    // The operator strings equal the FilterTypes member names, so a FilterTypes
                    // value's ToString() restores it: ComparisonLessThan becomes Comparison, and
                    // "ComparisonLessThan" brings back ComparisonLessThan. Matching is
                    // case-sensitive.
                    switch (comparisonOperator)
                    {
                        case "ComparisonEqual":
                            return FilterTypes.ComparisonEqual;
                        case "ComparisonGreaterThan":
                            return FilterTypes.ComparisonGreaterThan;
                        case "ComparisonGreaterThanOrEqual":
                            return FilterTypes.ComparisonGreaterThanOrEqual;
                        case "ComparisonLessThan":
                            return FilterTypes.ComparisonLessThan;
                        case "ComparisonLessThanOrEqual":
                            return FilterTypes.ComparisonLessThanOrEqual;
                    }

                    // A null operator is shown as an empty name in the message.
                    throw new ArgumentOutOfRangeException("filterType", String.Format("Comparison operator '{0}' is unknown", comparisonOperator ?? String.Empty));
                default:
                    throw new ArgumentOutOfRangeException("filterType");
            }
        }
    }
}
