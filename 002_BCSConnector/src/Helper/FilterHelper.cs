using System;
using Microsoft.BusinessData.MetadataModel;

namespace BCSConnector.Helper
{
    /// <summary>
    /// Class <c>FilterHelper</c> contains handy methods to simplify filter amd conversion methods. 
    /// </summary>
    internal class FilterHelper
    {
        #region Class Methods

        /// <summary>
        /// Method convert <see cref="BCSConnector.Objects.FilterTypes"/> into a <see cref="Microsoft.BusinessData.MetadataModel.FilterType"/> property.
        /// </summary>
        /// <param name="filterTypes"><see cref="BCSConnector.Objects.FilterTypes"/> type to convert</param>
        /// <returns>Converted <see cref="Microsoft.BusinessData.MetadataModel.FilterType"/></returns>
        public static FilterType ConvertToFilterType(BCSConnector.Objects.FilterTypes filterTypes)
        {
            switch (filterTypes)
            {
                case global::BCSConnector.Objects.FilterTypes.Limit:
                    return FilterType.Limit;

                case Objects.FilterTypes.Wildcard:
                    return Microsoft.BusinessData.MetadataModel.FilterType.Wildcard;

                case Objects.FilterTypes.ComparisonEqual:
                case Objects.FilterTypes.ComparisonLessThan:
                case Objects.FilterTypes.ComparisonLessThanOrEqual:
                case Objects.FilterTypes.ComparisonGreaterThan:
                case Objects.FilterTypes.ComparisonGreaterThanOrEqual:
                    return Microsoft.BusinessData.MetadataModel.FilterType.Comparison;

                default:
                    throw new ArgumentOutOfRangeException("filterTypes");
            }
        }

        /// <summary>
        /// Method convert <see cref="Microsoft.BusinessData.MetadataModel.FilterType"/> into a <see cref="BCSConnector.Objects.FilterTypes"/> property.
        /// </summary>
        /// <param name="filterType"><see cref="Microsoft.BusinessData.MetadataModel.FilterType"/> type to convert</param>
        /// <returns>Converted <see cref="BCSConnector.Objects.FilterTypes"/></returns>
        public static BCSConnector.Objects.FilterTypes ConvertToFilterTypes(Microsoft.BusinessData.MetadataModel.FilterType filterType)
        {
            return ConvertToFilterTypes(filterType, null);
        }

        /// <summary>
        /// Method convert <see cref="Microsoft.BusinessData.MetadataModel.FilterType"/> into a <see cref="BCSConnector.Objects.FilterTypes"/> property.
        /// </summary>
        /// <param name="filterType"><see cref="Microsoft.BusinessData.MetadataModel.FilterType"/> type to convert</param>
        /// <param name="comparisonOperator">Additional string helper parameter to distinguish the comparison operators</param>
        /// <returns>Converted <see cref="BCSConnector.Objects.FilterTypes"/></returns>
        public static BCSConnector.Objects.FilterTypes ConvertToFilterTypes(Microsoft.BusinessData.MetadataModel.FilterType filterType, string comparisonOperator)
        {
            switch (filterType)
            {
                case global::Microsoft.BusinessData.MetadataModel.FilterType.Limit:
                    return Objects.FilterTypes.Limit;

                case Microsoft.BusinessData.MetadataModel.FilterType.Wildcard:
                    return Objects.FilterTypes.Wildcard;

                case Microsoft.BusinessData.MetadataModel.FilterType.Comparison:
                    switch (comparisonOperator)
                    {
                        case "ComparisonEqual":
                            return Objects.FilterTypes.ComparisonEqual;

                        case "ComparisonGreaterThan": 
                            return Objects.FilterTypes.ComparisonGreaterThan;  // >

                        case "ComparisonGreaterThanOrEqual":
                            return Objects.FilterTypes.ComparisonGreaterThanOrEqual;  // >=

                        case "ComparisonLessThan":
                            return Objects.FilterTypes.ComparisonLessThan;    // <

                        case "ComparisonLessThanOrEqual":
                            return Objects.FilterTypes.ComparisonLessThanOrEqual;   // <=
                    }

                    throw new ArgumentOutOfRangeException("filterType", string.Format("Comparison operator '{0}' is unknown", comparisonOperator ?? string.Empty));

                default:
                    throw new ArgumentOutOfRangeException("filterType");
            }
        }

        #endregion
    }
}
