using System.Linq;
using System.Collections.Generic;

namespace WebServiceDesigner.Helpers
{
    #region Usings
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using ERPConnect;
    using WebServiceDesigner.Core;
    using WebServiceDesigner.DataModels;
    #endregion

    /// <summary>
    /// Maps between ABAP type codes, RFCTYPE values, .NET type names and the DataType list, and
    /// checks string values against those types.
    /// </summary>
    static class DataTypeHelper
    {
        #region Methods public
        /// <summary>
        /// Gets the default value for the specified data type.
        /// </summary>
        /// <param name="typeName">The string of the data type for which the default value should be returned.</param>
        /// <returns>The default value for the specified data type or null if the specified data type is not a value type.</returns>
        public static object GetDefaultValueForDataType(string typeName)
        {
            // Only value types get a default instance, e.g. "Int32" gives 0; names resolving to
            // reference types or to nothing give null.
            var type = GetDotNetType(typeName);
            return type == null || !type.IsValueType ? null : Activator.CreateInstance(type);
        }

        /// <summary>
        /// Gets the corresponding .Net data type name from the specified ABAP type name.
        /// </summary>
        /// <param name="abapTypeName">Indicates the name of ABAP type.</param>
        /// <param name="throwException">Indicates whether to throw an InvalidOperationException exception if the specified type name is not supported.</param>
        /// <returns>Current ABAP type name in the .Net data type.</returns>
        public static string GetDataTypeFromABAPType(string abapTypeName, bool throwException = true)
        {
            // abapTypeName must not be null; the code is matched case-insensitively, so "c" and
            // "C" behave alike.
            switch (abapTypeName.ToUpper())
            {
                // CHAR, Default length: 1 byte (8 bits), character string.
                // Initial value in ABAP is blank (32 for EBCDIC, 20 for ASCII).
                case "C":
                    return "String";


                // CHAR, Default length: 1 byte (8 bits), numeric text.
                // Initial value in ABAP is blank (32 for EBCDIC, 20 for ASCII).
                case "N":
                    return "String";


                // DATS, Fixed length: 8 bytes (64 bits), date.
                // Initial value in ABAP is "00000000".
                case "D":
                    return "String";


                // TIMS, Fixed length: 6 bytes (48 bits), time.
                // Initial value in ABAP is "000000".
                case "T":
                    return "String";


                // HEX, Default length: 1 byte (8 bits), raw data.
                // Initial value in ABAP is DS'00'.
                case "X":
                    return "String";


                // INT4, Fixed length: 4 bytes (32 bits), integer. 
                // Initial value in ABAP is 0.
                case "I":
                    return "Int32";


                // INT1, Fixed length: 1 byte (8 bits), integer.
                // Initial value in ABAP is 0.
                case "B":
                    return "Byte";


                // INT2, Fixed length: 2 bytes (16 bits), integer.
                // Initial value in ABAP is 0.
                case "S":
                    // INT2 is widened to Int32, the same as GetDataTypeFromRFCTYPE does for
                    // TYPE_INT2.
                    return "Int32";


                // Byte counter 8 bytes, 2 per digit. 
                // Initial value in ABAP is 0.
                case "P":
                    return "Decimal";


                // FLTP, Fixed length: 8 bytes (64 bits), floating point.
                // Initial value in ABAP is 0.
                case "F":
                    // F maps to Double, the same as GetDataTypeFromRFCTYPE does for
                    // TYPE_FLOAT.
                    return "Double";


                // STRING, variable length (minimum 4 bytes), character string.
                case "G":
                    return "String";


                // XSTRING, variable length (minimum 1 byte), byte string.
                case "Y":
                    return "String";


                // CLIKE, defined, length can be specified, character string.
                case "U":
                    return "String";


                // XSEQUENCE, defined, length can be specified, byte string.
                case "V":
                    return "String";


                // With throwException false an unknown code returns null, and callers must handle
                // it.
                default:
                    if (throwException)
                        throw new InvalidOperationException("ABAP type '{0}' is not supported.".ReplaceWith(abapTypeName));
                    else
                        return null;
            }
        }

        /// <summary>
        /// Gets the corresponding RFCTYPE value from the ABAP type name.
        /// </summary>
        /// <param name="abapTypeName">Indicates the name of ABAP type.</param>
        /// <returns>Corresponding RFCTYPE value  for the ABAP type name.</returns>
        public static RFCTYPE GetRFCTYPEFromABAPType(string abapTypeName)
        {
            // Unlike GetDataTypeFromABAPType this overload always throws for an unknown code.
            switch (abapTypeName.ToUpper())
            {
                // TYPE_CHAR
                case "C":
                    return RFCTYPE.CHAR;


                // TYPE_NUM, Length: 1 byte (8 bits), numeric.
                // Initial value in ABAP is blank (32 for EBCDIC, 20 for ASCII).
                case "N":
                    return RFCTYPE.NUM;


                // TYPE_DATE
                case "D":
                    return RFCTYPE.DATE;


                // TYPE_TIME
                case "T":
                    return RFCTYPE.TIME;


                // TYPE_HEX, Default length: 1 byte (8 bits), raw data.
                // Initial value in ABAP is DS'00'.
                case "X":
                    return RFCTYPE.BYTE;

                // TYPE_INT4, Fixed length: 4 bytes (32 bits), integer. 
                // Initial value in ABAP is 0.
                case "I":
                    return RFCTYPE.INT;


                // TYPE_INT1, Fixed length: 1 byte (8 bits), integer.
                // Initial value in ABAP is 0.
                case "B":
                    return RFCTYPE.BYTE;


                // TYPE_INT2, Fixed length: 2 bytes (16 bits), integer.
                // Initial value in ABAP is 0.
                case "S":
                    return RFCTYPE.INT2;


                // Byte counter 8 bytes, 2 per digit. 
                // Initial value in ABAP is 0.
                case "P":
                    return RFCTYPE.BCD;


                // TYPE_FLOAT
                case "F":
                    return RFCTYPE.FLOAT;


                // STRING, variable length (minimum 4 bytes), character string.
                case "G":
                    return RFCTYPE.STRING;


                // XSTRING, variable length (minimum 1 byte), byte string.
                case "Y":
                    return RFCTYPE.XSTRING;


                // CLIKE, defined, length can be specified, character string.
                case "U":
                    // U and V map to TYPE_STRUCTURE here but to "String" in
                    // GetDataTypeFromABAPType.
                    return RFCTYPE.STRUCTURE;


                // XSEQUENCE, defined, length can be specified, byte string.
                case "V":
                    return RFCTYPE.STRUCTURE;


                default:
                    throw new InvalidOperationException("ABAP type '{0}' is not supported.".ReplaceWith(abapTypeName));
            }
        }

        /// <summary>
        /// Gets the corresponding .Net data type name from the specified RFCTYPE.
        /// </summary>
        /// <param name="rfcType">The RFCTYPE to convert.</param>
        /// <returns>.Net data type name corresponding to the specified RFCTYPE.</returns>
        public static string GetDataTypeFromRFCTYPE(RFCTYPE rfcType)
        {
            // All RFC types not listed, including CHAR, NUM, DATE, TIME, HEX and XSTRING, fall
            // through to "String".
            switch (rfcType)
            {
                // FLOAT, Fixed length: 8 bytes (64 bits), floating point.
                case RFCTYPE.FLOAT:
                    return "Double";


                // INT, INT2: Fixed length: 4/2 bytes (32/16 bits), integer. 
                case RFCTYPE.INT:
                case RFCTYPE.INT2:
                    return "Int32";


                // BYTE: Fixed length: 1 byte (8 bits), integer.
                case RFCTYPE.BYTE:
                    return "Byte";


                // BCD: Byte counter 8 bytes, 2 digits per byte. 
                case RFCTYPE.BCD:
                    return "Decimal";


                // TABLE
                case RFCTYPE.ITAB:
                    return "Table";


                // STRUCTURE
                case RFCTYPE.STRUCTURE:
                    return "Structure";

                default:
                    return "String";
            }
        }

        /// <summary>
        /// Determines whether the specified data type is one of the base data types.
        /// </summary>
        /// <param name="typeName">The name of data type to check for.</param>
        /// <returns>True if the data type is a base data type; otherwise false.</returns>
        public static bool IsBaseDataType(this string typeName)
        {
            // Matches TypeName exactly and case-sensitively, unlike the lower-cased checks further
            // down.
            foreach (var baseType in DataType.BuiltIn)
            {
                // Check whether the specified dataType is a built-in data type.
                if (baseType.TypeName == typeName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified data type is a nullable type.
        /// </summary>
        public static bool IsNullableType(this DataType dataType)
        {
            // Value-like names other than "String" count as nullable; collections and user-defined
            // types do not.
            return dataType.Name != "String"
                && !dataType.IsCollection
                && !dataType.IsUserDefined;
        }

        /// <summary>
        /// Determines whether the specified data type is a numberic type.
        /// </summary>
        public static bool IsNumericDataType(string typeName)
        {
            // Lower-cased before comparing, so "INT32" and "Int32" both count; a null name throws.
            typeName = typeName.ToLower();
            return typeName == "decimal" || typeName == "double" || typeName == "byte"
                || typeName == "int32" || typeName == "int64" || typeName == "single";
        }

        public static bool IsPrimitiveDataType(this string typeName)
        {
            typeName = typeName.ToLower();
            return typeName == "boolean" || typeName == "decimal" || typeName == "double" || typeName == "byte"
                || typeName == "int32" || typeName == "int64" || typeName == "single" || typeName == "string" || typeName == "datetime";
        }

        public static bool IsDateTimeType(string typeName)
        {
            return typeName.ToLower() == "datetime";
        }

        /// <summary>
        /// Determines whether the specified data type can be mapped to the specified data type.
        /// </summary>
        /// <param name="targetTypeName">The name of target data type.</param>
        /// <param name="sourceTypeName">The name of source data type.</param>
        /// <returns>True if tse names of specified data type can be mapped each other; otherwise false.</returns>
        public static bool CanMapTo(string targetTypeName, string sourceTypeName)
        {
            // Exact, case-sensitive equality is tried first; the Structure and Table rules then
            // apply in either direction.
            if (targetTypeName == sourceTypeName)
            {
                return true;
            }
            else if (targetTypeName == "Structure")
            {
                // GetDataType reads user-defined types from the current package and throws if no
                // package is available.
                var sourceType = DataTypeHelper.GetDataType(sourceTypeName);
                if (sourceType != null && sourceType.IsUserDefined && !sourceType.IsCollection)
                {
                    return true;
                }
            }
            else if (targetTypeName == "Table")
            {
                var sourceType = DataTypeHelper.GetDataType(sourceTypeName);
                if (sourceType != null && sourceType.IsCollection)
                {
                    return true;
                }
            }
            else if (sourceTypeName == "Structure")
            {
                var targetType = DataTypeHelper.GetDataType(targetTypeName);
                if (targetType != null && targetType.IsUserDefined && !targetType.IsCollection)
                {
                    return true;
                }
            }
            else if (sourceTypeName == "Table")
            {
                var targetType = DataTypeHelper.GetDataType(targetTypeName);
                if (targetType != null && targetType.IsCollection)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whther the given string value can be properly converted to a value of this data type.
        /// </summary>
        /// <param name="value">The string to be converted.</param>
        /// <param name="typeName">The given string value can be converted to a value of the type with this name.</param>
        /// <returns>True if it can be properly converted to a value of this data type; otherwise false.</returns>
        public static bool CanConvertTo(this string value, string typeName)
        {
            // Unknown type names fail the check instead of throwing.
            Type type = GetDotNetType(typeName);
            if (type == null)
                return false;

            if (type == typeof(DateTime))
            {
                DateTime date;
                // Dates must be in the compact yyyyMMdd form, e.g. "20240131"; other date layouts
                // are rejected.
                return DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out date);
            }
            else
            {
                var converter = TypeDescriptor.GetConverter(type);
                // IsValid uses the converter's own culture handling, which may differ from the
                // invariant parse in TryConvert<T>.
                return converter.CanConvertFrom(typeof(string)) && converter.IsValid(value);
            }
        }

        /// <summary>
        /// Converts the given string value to a value of specified data type if the conversion is valid.
        /// </summary>
        public static bool TryConvert<T>(string value, out T result)
        {
            var converter = TypeDescriptor.GetConverter(typeof(T));
            if (converter.CanConvertFrom(typeof(string)) && converter.IsValid(value))
            {
                // Parses with the invariant culture, so "1.5" is read with a dot decimal separator
                // whatever the user's locale.
                result = (T)converter.ConvertFromInvariantString(value);
                return true;
            }
            else
            {
                result = default(T);
                return false;
            }
        }

        /// <summary>
        /// Converts the given value to a value of specified data type if the conversion is valid.
        /// </summary>
        public static bool TryConvert(object value, string typeName, out object result)
        {
            // Null and DBNull never convert and give a null result with false.
            if (value != null && value != DBNull.Value)
            {
                Type type = GetDotNetType(typeName);
                if (type != null)
                {
                    var converter = TypeDescriptor.GetConverter(type);
                    if (converter.CanConvertFrom(value.GetType()) && converter.IsValid(value))
                    {
                        // ConvertFrom without a culture argument uses the current culture, unlike
                        // the invariant parse in TryConvert<T>.
                        result = converter.ConvertFrom(value);
                        return true;
                    }
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Gets the correspomding .Net type for the specified name of data type.
        /// </summary>
        public static Type GetDotNetType(string typeName)
        {
            // Assembly-qualified or full names such as "System.Int32" resolve here first; short
            // names fall through to the table below.
            var type = Type.GetType(typeName);
            if (type != null)
                return type;

            // Short names are compared case-insensitively; unlisted names, including user-defined
            // types, return null.
            typeName = typeName.ToLower();
            if (typeName == "boolean")
                return typeof(Boolean);
            if (typeName == "byte")
                return typeof(Byte);
            if (typeName == "datetime")
                return typeof(DateTime);
            if (typeName == "decimal")
                return typeof(Decimal);
            if (typeName == "double")
                return typeof(Double);
            if (typeName == "int32")
                return typeof(Int32);
            if (typeName == "int64")
                return typeof(Int64);
            if (typeName == "single")
                return typeof(Single);
            if (typeName == "string")
                return typeof(String);
            if (typeName == "list<boolean>")
                return typeof(List<bool>);
            if (typeName == "list<datetime>")
                return typeof(List<DateTime>);
            if (typeName == "list<decimal>")
                return typeof(List<decimal>);
            if (typeName == "list<double>")
                return typeof(List<double>);
            if (typeName == "list<int32>")
                return typeof(List<int>);
            if (typeName == "list<int64>")
                return typeof(List<long>);
            if (typeName == "list<single>")
                return typeof(List<float>);
            if (typeName == "list<string>")
                return typeof(List<string>);

            return null;
        }

        /// <summary>
        /// Gets the DataType instance corresponding to the specified data type name.
        /// </summary>
        /// <param name="typeName">The data type name of the DataType instance to retrieve.</param>
        /// <returns>The DataType instance corresponding to the specified data type name if found; otherwise null.</returns>
        public static DataType GetDataType(this string typeName)
        {
            // Made corrections for compatibily.
            if (typeName.Equals("Float", StringComparison.OrdinalIgnoreCase))
                typeName = "Single";

            // Comparison is exact on TypeName after the Float alias; a null typeName throws at
            // Equals above.
            foreach (var item in GetBuiltInAndUserDefinedDataTypes())
            {
                // Check whether the data type has the specified type name.
                if (item.TypeName == typeName)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets list of built-in types.
        /// </summary>
        public static List<DataType> GetBuiltInTypes()
        {
            // Built-in scalar and list types only; user types are left out, so no package is
            // needed.
            return GetBuiltInAndUserDefinedDataTypes(true, true, false, false);
        }

        public static List<DataType> GetBuiltInTypes(bool withBuiltInListTypes)
        {
            return GetBuiltInAndUserDefinedDataTypes(true, withBuiltInListTypes, false, false);
        }

        public static List<DataType> GetUserDefinedTypes()
        {
            // Needs a current package, otherwise GetBuiltInAndUserDefinedDataTypes throws.
            return GetBuiltInAndUserDefinedDataTypes(false, false, true, true);
        }

        public static List<DataType> GetUserDefinedTypes(bool withUserDefinedListTypes)
        {
            return GetBuiltInAndUserDefinedDataTypes(false, false, true, withUserDefinedListTypes);
        }
        /// <summary>
        /// Gets list of all built-in and user defined Types.
        /// </summary>
        public static List<DataType> GetBuiltInAndUserDefinedDataTypes()
        {
            return GetBuiltInAndUserDefinedDataTypes(true, true, true, true);
        }

        public static List<DataType> GetBuiltInAndUserDefinedDataTypes(bool withBuiltInDataTypes, bool withBuiltInListTypes, bool withUserDefinedDataTypes, bool withUserDefinedListTypes)
        {
            // Scalar types and list types are gathered apart so every scalar sorts ahead of every
            // list type in the result.
            var dataTypes = new List<DataType>();
            var listTypes = new List<DataType>();

            if (withBuiltInDataTypes)
            {
                // Gets built-in data types
                dataTypes.AddRange(DataType.BuiltIn);

                if (withBuiltInListTypes)
                {
                    // Only the collection entries are taken, so the scalar built-ins are not added
                    // twice.
                    listTypes.AddRange(DataType.BuiltInWithListTypes.Where(t => t.IsCollection));
                }
            }

            if (withUserDefinedDataTypes)
            {
                // Gets user defined types and associated list types.
                var package = ObjectContext.Get<PackageInfo>();
                // A package in the object context wins over the application's current package.
                if (package == null)
                    package = DesignerContext.CurrentPackage;

                if (package == null)
                    throw new InvalidOperationException("Couldn't retrieve package instance to access custom data types.");

                foreach (var customType in package.WebService.CustomDataTypes)
                {
                    dataTypes.Add(new DataType(customType.Name, SupportedDataType.UserDefined, customType.Name, customType.Name, "null", "Nothing"));

                    if (withUserDefinedListTypes)
                    {
                        // The name is used as-is in both the C# and VB list forms, e.g. "Order"
                        // becomes "List<Order>" and "List(Of Order)".
                        listTypes.Add(new DataType(customType.Name, SupportedDataType.ListUsedDefined, "List<{0}>".ReplaceWith(customType.Name), "List(Of {0})".ReplaceWith(customType.Name), "null", "Nothing"));
                    }
                }
            }

            // Union also drops duplicate entries, so a repeated custom type name may show only
            // once.
            return dataTypes.Sort(t => t.TypeName).Union(listTypes.Sort(t => t.TypeName)).ToList();
        }

        #endregion
    }
}
