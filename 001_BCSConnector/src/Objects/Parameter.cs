/*
 * Wraps a BCS parameter with its name, direction, ordinal, root type descriptor details, optional
 * DefaultValue and MappingType properties and filter information, and converts call values to
 * requested types. CreateFrom reads everything once; GetValueOrDefault later substitutes
 * DefaultValue for a null value and converts the result with a TypeConverter, falling back to
 * string parsing for a few numeric targets.
 */
using BCSConnector.Helper;
using BCSConnector.Resources;
using Microsoft.BusinessData.MetadataModel;
using System;
using System.ComponentModel;
using System.Globalization;

namespace BCSConnector.Objects
{
    internal class Parameter
    {
        public String Name { get; set; }

        public String LobName { get; set; }

        public DirectionType Direction { get; set; }

        public Byte OrdinalNumber { get; set; }

        public string TypeDescriptorName { get; set; }

        public String TypeName { get; set; }

        public Boolean HasFilter { get; set; }

        public FilterTypes FilterType { get; set; }

        public string DefaultValue { get; set; }

        public MappingTypes MappingType { get; set; }

        /// <summary>
        /// Protected so that callers outside derived types create instances only through
        /// CreateFrom.
        /// </summary>
        protected Parameter()
        {
        }

        /// <summary>
        /// Create an object of type <see cref="Parameter"/> from the BCS parameter <paramref name="parameter"/>.
        /// </summary>
        public static Parameter CreateFrom(IParameter parameter)
        {
            //
            // Check arguments.
            //
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            Parameter result = new Parameter();

            // Get standard properties.
            result.Name = parameter.Name;
            result.Direction = parameter.Direction;
            result.OrdinalNumber = parameter.OrdinalNumber;

            // Get custom properties.
            Object propertyValue;
            INamedPropertyDictionary properties = parameter.GetProperties();

            if (properties.TryGetValue("DefaultValue", out propertyValue) && (propertyValue is String))
            {
                result.DefaultValue = propertyValue as String;
            }

            if (properties.TryGetValue("MappingType", out propertyValue) && (propertyValue is String))
            {
                result.MappingType = TypeHelper.GetEnumValue<MappingTypes>((String)propertyValue);
            }

            //
            // Get type descriptor.
            //
            ITypeDescriptor typeDescriptor = parameter.GetRootTypeDescriptor();

            result.TypeDescriptorName = typeDescriptor.Name;
            result.LobName = typeDescriptor.LobName;
            result.TypeName = typeDescriptor.TypeName;

            //
            // Get filter descriptor.
            //
            try
            {
                IFilterDescriptor filterDescriptor = typeDescriptor.GetFilterDescriptor();

                if (filterDescriptor != null)
                {
                    String filterOperator = null;
                    // Operator is optional; when it is absent or not a string, null is passed on
                    // to FilterHelper.
                    if (filterDescriptor.GetProperties().TryGetValue("Operator", out propertyValue) && (propertyValue is String))
                    {
                        filterOperator = propertyValue as String;
                    }

                    result.FilterType = FilterHelper.ConvertToFilterTypes(filterDescriptor.Type, filterOperator);
                    result.HasFilter = true;
                }
            }
            catch
            {
                // No filter available.
            }

            return result;
        }

        /// <summary>
        /// Gets the value or the default value for a specific target type.
        /// </summary>
        public T GetValueOrDefault<T>(object value)
        {
            // typeof(T).ToString() yields the full type name, e.g. "System.Int32", which
            // TypeHelper.GetDotNetType resolves back to a type; the cast then unboxes or casts the
            // converted object.
            return (T)GetValueOrDefault(value, typeof(T).ToString());
        }

        /// <summary>
        /// Gets the value if it is not null or the default value converted to a type specified by name.
        /// </summary>
        public object GetValueOrDefault(object value, string targetTypeName)
        {
            Type targetType = TypeHelper.GetDotNetType(targetTypeName);

            // For a null value the converter comes from the parameter's TypeName via Type.GetType
            // rather than from the value itself.
            Type valueType = value == null ? Type.GetType(TypeName) : value.GetType();
            TypeConverter converter = TypeDescriptor.GetConverter(valueType);

            object baseValue = value ?? DefaultValue;

            // Direct conversion not possible
            if (!converter.CanConvertTo(targetType))
            {
                // Source and target are equal
                if (targetType == valueType)
                {
                    return baseValue;
                }

                if (targetType == typeof(string))
                {
                    return baseValue.ToString();
                }

                if ((targetType == typeof(Int32)) && (valueType == typeof(string)))
                {
                    // Convert.ToInt32 parses with the current culture and throws FormatException
                    // or OverflowException for text that is not a whole number within Int32 range.
                    return Convert.ToInt32(baseValue.ToString());
                }

                // String sources parse with the invariant culture, so "1.5" gives 1.5 under any
                // server culture.
                if ((targetType == typeof(Double)) && (valueType == typeof(string)))
                {
                    return Convert.ToDouble(baseValue.ToString(), CultureInfo.InvariantCulture);
                }

                if ((targetType == typeof(Single)) && (valueType == typeof(string)))
                {
                    return Convert.ToSingle(baseValue.ToString(), CultureInfo.InvariantCulture);
                }

                if ((targetType == typeof(Decimal)) && (valueType == typeof(string)))
                {
                    return Convert.ToDecimal(baseValue.ToString(), CultureInfo.InvariantCulture);
                }

                // Any other pair of types with no converter fails with ArgumentException naming
                // the source type and the requested type name.
                throw new ArgumentException(string.Format(StringTable.CannotConvertValueTypes, valueType.ToString(), targetTypeName));
            }

            // Direct path, e.g. an Int32 value with target "System.String" is converted by the
            // Int32 converter's ConvertTo.
            return converter.ConvertTo(baseValue, targetType);
        }
    }
}
