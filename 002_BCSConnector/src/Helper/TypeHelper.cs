using System;
using System.ComponentModel;
using System.Globalization;
using BCSConnector.Core;
using BCSConnector.Resources;
using ERPConnect;

namespace BCSConnector.Helper
{
    /// <summary>
    /// Class <c>TypeHelper</c> contains handy methods to simplify type interoperability, conversion and validation. 
    /// </summary>
    internal class TypeHelper
    {
        #region ABAP Type

        /// <summary>
        /// <para>Method converts ABAP predefined type strings from <see cref="SAPConnection.BAPIParam_Get"/> functions to .Net types.</para>
        /// See <see href="http://help.sap.com/saphelp_nw70/helpdata/en/2e/a43b2a126b11d1896f0000e8322d00/content.htm">ABAP-Vocabulary</see> ABAP-Vocabulary - Elementary data types.
        /// </summary>
        /// <param name="type"><c>` ´</c> delimited ABAP-Type string in form [ABAP-TYPE]</param>
        /// <returns>ABAP type string as .net type string</returns>
        public static string GetDotNetTypeName(string type)
        {
            switch (type)
            {
                // ABAP/R3 Types which are not supported
                case "BYTE":    // Byte field (sequence of bytes)
                case "XSTRING": // Byte string of variable length
                case "ITAB":    // Internal table
                case "STRUCTURE":// Structure (named group of data elements)
                case "h":       // Internal table
                case "r":       // Object reference variable
                case "l":       // Data reference variable
                    {
                        throw new InvalidOperationException(string.Format(BCSConnector.Resources.StringTable.NotSupportedABAPTypesMessageFormat, type));
                    }                

                // Integer types
                case "System.Int32":
                case "INT":     // Whole numbers (only in internal tables)
                case "INT1":    // 1-byte integer 
                case "INT2":    // 2-byte integer
                case "I":       // Whole numbers (in dictionary structures)
                case "b":       // 1 byte integer
                case "s":       // 2 byte integer
                    {
                        return typeof(int).ToString();                        
                    }
  
                // Decimal types
                case "System.Decimal":
                case "BCD":     // BCD (Binary Coded Decimal) number
                case "P":       // BCD number  
                    {
                        return typeof(decimal).ToString();                                            
                    }

                // Floating point types
                case "System.Double":
                case "FLOAT":   // Floating point number
                case "F":       // Floating point number
                    {
                        return typeof(double).ToString();
                    }

                // Character types
                case "System.String":
                case "S":       // String
                case "C":       // Character
                case "N":       // Numeric Text
                case "D":       // Date
                case "T":       // Time
                case "X":       // Hexadecimal, octal, or binary characters (sequence of bits or bytes)
                case "g":       // Character string
                case "y":       // Hexadecimal string
                case "u":       // Structure
                case "v":       // Varying-length structure (i.e structure with varying-length character string at end)
                case "V":       // Varying-length character string
                default:
                    {                        
                        return typeof(string).ToString();
                    }                
            }
        }
        #endregion

        #region .NET Type

        /// <summary>
        /// Retrieves a .NET <see cref="System.Type"/> object from a .NET type name.
        /// </summary>
        /// <param name="typeName">The <see cref="string"/> which contains .NET type name.</param>
        /// <returns>A .NET type if the type name is successfully resolved otherwise throw a <see cref="OperationCanceledException"/>.</returns>
        public static System.Type GetDotNetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentNullException("typeName");
            }

            try
            {
                System.Type resolvedType = System.Type.GetType(typeName);

                if (resolvedType != null)
                {
                    return resolvedType;
                }            
            }
            catch
            {
            }

            throw new OperationCanceledException(string.Format("Type name '{0}' is not supported", typeName));
        }

        /// <summary>
        /// Retrieves an enumeration value from a <see cref="string"/> value. The type must be an enum type,
        /// </summary>
        /// <typeparam name="T">An enum type</typeparam>
        /// <param name="value">An <see cref="string"/> value which contains an enum identifier.</param>
        /// <returns>An enumeration constant</returns>
        public static T GetEnumValue<T>(string value)
        {
            return (T) Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// Retrieves a boolean of a <see cref="string"/> value. 
        /// </summary>
        /// <param name="value">An <see cref="string"/> value which contains a boolean identifier.</param>
        /// <returns>A boolean value</returns>
        public static bool GetBooleanValue(string value)
        {
            return bool.Parse(value);
        }

        /// <summary>
        /// Method indicates whether a <see cref="System.Type"/> matches a specified .NET type name or not.
        /// </summary>
        /// <param name="typeName">The <see cref="string"/> which contains .NET type name.</param>
        /// <param name="type">A <see cref="System.Type"/> to to compare with.</param>
        /// <returns>True if the type name is equal to the type otherwise False;</returns>
        public static bool IsEqual(string typeName, Type type)
        {
            return !string.IsNullOrEmpty(typeName) && type != null && type.ToString() == typeName;
        }

        /// <summary>
        /// Method indicates whether a <see cref="System.Type"/> object was convertable to target type or not
        /// </summary>
        /// <param name="sourceType">A <see cref="System.Type"/> to test the conversion.</param>
        /// <param name="targetType">A <see cref="System.Type"/> to convert to.</param>
        /// <returns><c>True</c> if the types are incompatible otherwise <c>False</c>.</returns>
        public static bool AreTypesIncompatible(System.Type sourceType, System.Type targetType)
        {
            if (sourceType == null || targetType.IsAssignableFrom(sourceType))
            {
                if (sourceType == null && targetType.IsValueType)
                {
                    if (targetType.IsGenericType)
                    {
                        return !targetType.GetGenericTypeDefinition().Equals(typeof(System.Nullable<>));
                    }

                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Method indicates whether a source type declaration name is type assignable or not to a target type name
        /// </summary>
        /// <param name="targetTypeName">A <see cref="string"/> contains a .NET declaration name of a target type.</param>
        /// <param name="sourceTypeName">A <see cref="string"/> contains a .NET declaration name of a source type.</param>
        /// <returns><c>True</c> if the type is convertable otherwise <c>False</c>.</returns>
        public static bool AreAssignable(string targetTypeName, string sourceTypeName)
        {
            try
            {
                System.Type targetType = TypeHelper.GetDotNetType(targetTypeName);
                                
                return !TypeHelper.AreTypesIncompatible(GetDotNetType(sourceTypeName), targetType);
            }
            catch
            {                
            }

            return false;
        }

        /// <summary>
        /// Method indicates whether the type declaration is convertable to the targetType declaration name.
        /// </summary>
        /// <param name="targetTypeName">A <see cref="string"/> contains a .NET declaration name of a target type.</param>
        /// <param name="sourceTypeName">A <see cref="System.Type"/> contains a .NET declaration name of a source type.</param>
        /// <returns><c>True</c> if the type is convertable otherwise <c>False</c>.</returns>
        public static bool AreConvertable(string targetTypeName, string sourceTypeName)
        {
            try
            {
                System.Type targetType = TypeHelper.GetDotNetType(targetTypeName);                
                TypeConverter converter = TypeDescriptor.GetConverter(TypeHelper.GetDotNetType(sourceTypeName));

                return converter.CanConvertTo(targetType);
            }
            catch
            {                
            }

            return false;
        }

        #endregion

        #region ABAP RFC

        /// <summary>
        /// Method checks for a valid ABAP type for export method
        /// </summary>
        /// <param name="parameter">A <see cref="RFCParameter"/> to validate</param>
        /// <returns>True if the type is valid otherwise False</returns>
       public static bool IsExportTypeValid(RFCParameter parameter)
        {
            if (parameter.IsStructure() || parameter.IsTable())
            {
                return false;
            }

            switch(parameter.Type)
            {
                case RFCTYPE.CHAR:
                case RFCTYPE.DATE:
                case RFCTYPE.TIME:
                case RFCTYPE.NUM:
                case RFCTYPE.INT1:
                case RFCTYPE.INT2:
                case RFCTYPE.INT:
                case RFCTYPE.FLOAT:
                case RFCTYPE.BCD:
                case RFCTYPE.STRING:
                    {
                        return true;
                    }
            }

            return false;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Method returns the length of numeric part of the decimal number with no decimal places.
        /// </summary>
        /// <param name="d"><see cref="decimal"/> value to evaluate.</param>
        /// <returns>Length of numeric part with no decimal places.</returns>
        public static int GetNumberLength(decimal d)
        {
            string valueString = Convert.ToString(d, CultureInfo.InvariantCulture).Replace("-", string.Empty);

            int index = valueString.IndexOf(".");

            if (index != -1)
            {
                return (index == 0 ? 1 : index);
            }                

            return valueString.Length;
        }

        /// <summary>
        /// Method returns the number of decimals places after the decimal point. If the number has no decimal places, a <c>0</c> is returned.
        /// </summary>
        /// <param name="d"><see cref="decimal"/> value to evaluate</param>
        /// <returns>The number of decimals places after the decimal point.If the number has no decimal places, <c>0</c> is returned.</returns>
        public static int GetNumberDecimalPlaces(decimal d)
        {
            string valueString = Convert.ToString(d, CultureInfo.InvariantCulture);

            int index = valueString.IndexOf(".");

            if (index == -1)
            {
                return 0;
            }

            return (valueString.Length - (index + 1));
        }

        #endregion

        #region Validation

        /// <summary>
        /// Method verifies whether a value can be converted and validated into a valid ABAP type of <see cref="SAPConnection.BAPIParam_Get"/>. 
        /// </summary>
        /// <param name="value"><see cref="string"/> value to validate</param>
        /// <param name="abapType"><see cref="ABAPType"/> of the source</param>
        /// <param name="name"><see cref="string"/> name of the type field</param>
        /// <param name="description"><see cref="string"/> type description for the type field</param>
        /// <param name="isUnicode">Indicates whether unicode is on or not</param>
        /// <param name="message"><see cref="string"/> contains an optional error message if the value cannot be converted.</param>
        /// <param name="valueConverted">Contains a converted value.</param>
        /// <returns>True if the value is compatible to ABAP Type otherwise false.</returns>
        public static bool ValidateValueForABAPTypeCompatibility(string value, ABAPType abapType, string name, string description, bool isUnicode, out string message, out object valueConverted)
        {
            message = null;
            valueConverted = value;

            if (!string.IsNullOrEmpty(value) && abapType != null)
            {
                Func<int> CalculateLength = () => ((abapType.Length > 0) & isUnicode) ? (abapType.Length / 2) : (abapType.Length);

                switch (abapType.Type)
                {
                    case RFCTYPE.CHAR:
                        {
                            int length = CalculateLength();

                            if (value.Length > length)
                            {
                                message = string.Format("Value is too long for {0} '{1}'. Maximum characters allowed: {2}.", description, name, length);

                                return false;
                            }
                        }

                        break;

                    case RFCTYPE.INT:
                    case RFCTYPE.INT1:
                    case RFCTYPE.INT2:
                        {
                            int intValue;

                            if (!int.TryParse(value, out intValue))
                            {
                                message = string.Format("Value cannot be converted into underlying ABAP type '{0}' for {1} '{2}'. The value must be an integer value.", abapType.ToString(), description, name);
                                return false;
                            }

                            valueConverted = intValue.ToString();
                        }
                        break;

                    case RFCTYPE.FLOAT:
                        {
                            double doubleValue;

                            if (!double.TryParse(value, out doubleValue))
                            {
                                message = string.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.FLOAT' for {0} '{1}'. The value must be a double value.", description, name);
                                return false;
                            }

                            valueConverted = doubleValue.ToString();
                        }
                        break;

                    case RFCTYPE.NUM:
                        {
                            var chars = value.ToCharArray();

                            for (int charIndex = 0; charIndex < chars.Length; charIndex++)
                            {
                                if (!char.IsDigit(chars[charIndex]))
                                {
                                    message = string.Format("Value can only contain digit characters for {0} '{1}'.", description, name);
                                    return false;
                                }
                            }
                        }
                        break;

                    case RFCTYPE.BCD:
                        {
                            decimal decimalValue;

                            if (!decimal.TryParse(value, out decimalValue))
                            {
                                message = string.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.BCD' for {0} '{1}'. The value must be a decimal value.", description, name);
                                return false;
                            }

                            valueConverted = decimalValue.ToString();
                        }
                        break;

                    case RFCTYPE.DATE:
                        {
                            if (!DateTimeHelper.TryParseDateAndConvertTo(value, out valueConverted))
                            {
                                message = string.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.DATE' for {0} '{1}'. The value must be a formatted date value (YYYYMMDD).", description, name);
                                return false;
                            }
                        }
                        break;

                    case RFCTYPE.TIME:
                        {
                            if (!DateTimeHelper.TryParseTimeAndConvertTo(value, out valueConverted))
                            {
                                message = string.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.TIME' for {0} '{1}'. The value must be a formatted time value (HHMMSS).", description, name);
                                return false;
                            }
                        }
                        break;
                }
            }

            return true;
        }

        #endregion
    }
}
