using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BCSConnector.Helper
{
    internal class TypeHelper
    {
        /// <summary>
        /// Translates an ABAP type to a .NET type name.
        /// SAP Supported Type at http://help.sap.com/erp05/helpdata/en/a2/7f0ed8248e11d397ca00a24221f11f/frameset.htm
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static string GetDotNetTypeName(string type)
        {
            switch (type)
            {
                case "BYTE":
                case "XSTRING":
                case "ITAB":
                case "STRUCTURE":
                case "h":
                case "r":
                case "l":
                    throw new InvalidOperationException(String.Format(Resources.StringTable.NotSupportedABAPTypesMessageFormat, type));

                case "System.Int32":
                case "INT":
                case "INT1":
                case "INT2":
                case "I":
                case "b":
                case "s":
                    return typeof(Int32).ToString();

                case "System.Decimal":
                case "BCD":
                case "P":
                    return typeof(Decimal).ToString();

                case "System.Double":
                case "FLOAT":
                case "F":
                    return typeof(Double).ToString();

                case "System.String":
                case "S":
                case "C":
                case "N":
                case "D":
                case "T":
                case "X":
                case "g":
                case "y":
                case "u":
                case "v":
                case "V":
                default:
                    return typeof(String).ToString();
            }
        }

        /// <summary>
        /// Gets the type from the given type.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">typeName</exception>
        /// <exception cref="System.OperationCanceledException"></exception>
        public static Type GetDotNetType(string typeName)
        {
            if (String.IsNullOrEmpty(typeName))
                throw new ArgumentNullException("typeName");

            try
            {
                Type type = Type.GetType(typeName);
                if (type != null)
                    return type;
            }
            catch
            {
            }

            throw new OperationCanceledException(String.Format("Type name '{0}' is not supported", typeName));
        }

        /// <summary>
        /// Gets the value of enum by name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static T GetEnumValue<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }


        /// <summary>
        /// Gets the boolean value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        /// <exception cref="System.FormatException"></exception>
        public static bool GetBooleanValue(string value)
        {
            return Boolean.Parse(value);
        }

        /// <summary>
        /// Determines whether the two types are equal by name.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        /// 	<c>true</c> if the specified type name is equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEqual(string typeName, Type type)
        {
            return !String.IsNullOrEmpty(typeName) && type != null && type.ToString() == typeName;
        }

        /// <summary>
        /// Determines whether the specified types are incompatible. The source type can be 'null';
        /// this is because a value type can be null if it is a Nullable&lt;Type&gt;().
        /// </summary>
        /// <param name="sourceType">The source type.</param>
        /// <param name="targetType">The target type.</param>
        /// <returns>
        /// 	<c>true</c> if the specified types are incompatible; otherwise, <c>false</c>.
        /// </returns>
        public static bool AreTypesIncompatible(Type sourceType, Type targetType)
        {
            if (sourceType == null || targetType.IsAssignableFrom(sourceType))
            {
                if (sourceType != null || !targetType.IsValueType)
                {
                    return false;
                }
                if (targetType.IsGenericType)
                {
                    return !targetType.GetGenericTypeDefinition().Equals(typeof(Nullable<>));
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether [target type is assignable to source type].
        /// </summary>
        /// <param name="targetTypeName">Name of the target type.</param>
        /// <param name="sourceTypeName">Name of the source type.</param>
        /// <returns>
        /// 	<c>true</c> if [target type is assignable to source type] [the specified target type name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool AreAssignable(string targetTypeName, string sourceTypeName)
        {
            try
            {
                Type targetType = GetDotNetType(targetTypeName);
                return !AreTypesIncompatible(GetDotNetType(sourceTypeName), targetType);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Determines whether the specified target TypeName is compatible with the specified source TypeName.
        /// </summary>
        /// <param name="targetTypeName">Name of the target type.</param>
        /// <param name="sourceTypeName">Name of the source type.</param>
        /// <returns>
        /// 	<c>true</c> if [is type compatible with] [the specified target type name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool AreConvertable(string targetTypeName, string sourceTypeName)
        {
            try
            {
                Type targetType = GetDotNetType(targetTypeName);
                return TypeDescriptor.GetConverter(GetDotNetType(sourceTypeName)).CanConvertTo(targetType);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Determines whether the export type is a valid type.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if is export type is valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsExportTypeValid(ERPConnect.RFCParameter parameter)
        {
            if (parameter.IsStructure() || parameter.IsTable())
                return false;

            switch (parameter.Type)
            {
                case ERPConnect.RFCTYPE.CHAR:       // Character String
                case ERPConnect.RFCTYPE.DATE:
                case ERPConnect.RFCTYPE.BCD:
                case ERPConnect.RFCTYPE.TIME:
                case ERPConnect.RFCTYPE.NUM:        // Character String (0-9) Only
                case ERPConnect.RFCTYPE.FLOAT:      // Floating Point Number
                case ERPConnect.RFCTYPE.INT:        // Integers       
                case ERPConnect.RFCTYPE.INT2:
                case ERPConnect.RFCTYPE.INT1:
                case ERPConnect.RFCTYPE.STRING:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the length of the decimal excluding '-' and '.' symbols.
        /// </summary>
        /// <param name="d">The value.</param>
        /// <returns></returns>
        public static int GetNumberLength(decimal d)
        {
            string text = Convert.ToString(d, CultureInfo.InvariantCulture).Replace("-", String.Empty);
            var index = text.IndexOf(".");
            if (index != -1)
                return index != 0 ? index : 1;
            return text.Length;
        }
        
        /// <summary>
        /// Gets the length of the decimal places.
        /// </summary>
        /// <param name="d">The value.</param>
        /// <returns></returns>
        public static int GetNumberDecimalPlaces(decimal d)
        {
            var text = Convert.ToString(d, CultureInfo.InvariantCulture);
            var index = text.IndexOf(".");
            return index == -1 ? 0 : text.Length - (index + 1);
        }

        /// <summary>
        /// Custom type validation for filter value conversion for the given value, name, abap type, and description.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="abapType">Type of the abap.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="isUnicode">if set to <c>true</c> [is unicode].</param>
        /// <param name="message">Validation message.</param>
        public static bool ValidateValueForABAPTypeCompatibility(string value, Core.ABAPType abapType, string name, string description, bool isUnicode, out string message, out object valueConverted)
        {
            message = null;
            valueConverted = value;
            if (!String.IsNullOrEmpty(value) && abapType != null)
            {
                Func<int> calculateLength = () => abapType.Length > 0 && isUnicode ? abapType.Length / 2 : abapType.Length;
                switch (abapType.Type)
                {
                    case ERPConnect.RFCTYPE.CHAR:
                        int maximumCharacters = calculateLength();
                        if (value.Length > maximumCharacters)
                        {
                            message = String.Format("Value is too long for {0} '{1}'. Maximum characters allowed: {2}.", description, name, maximumCharacters);
                            return false;
                        }
                        break;
                    case ERPConnect.RFCTYPE.INT:
                    case ERPConnect.RFCTYPE.INT2:
                    case ERPConnect.RFCTYPE.INT1:
                        int valueInt;
                        if (!Int32.TryParse(value, out valueInt))
                        {
                            message = String.Format("Value cannot be converted into underlying ABAP type '{0}' for {1} '{2}'. The value must be an integer value.", abapType.ToString(), description, name);
                            return false;
                        }
                        valueConverted = valueInt.ToString();
                        break;
                    case ERPConnect.RFCTYPE.FLOAT:
                        double valueDouble = 0d;
                        if (!Double.TryParse(value, out valueDouble))
                        {
                            message = String.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.FLOAT' for {0} '{1}'. The value must be a double value.", description, name);
                            return false;
                        }
                        valueConverted = valueDouble.ToString();
                        break;
                    case ERPConnect.RFCTYPE.NUM:
                        foreach (var c in value)
                        {
                            if(!Char.IsDigit(c))
                            {
                                message = String.Format("Value can only contain digit characters for {0} '{1}'.", description, name);
                                return false;
                            }
                        }
                        break;
                    case ERPConnect.RFCTYPE.BCD:
                        decimal valueDecimal;
                        if (!Decimal.TryParse(value, out valueDecimal))
                        {
                            message = String.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.BCD' for {0} '{1}'. The value must be a decimal value.", description, name);
                            return false;
                        }
                        valueConverted = valueDecimal.ToString();
                        break;
                    case ERPConnect.RFCTYPE.DATE:
                        if (!DateTimeHelper.TryParseDateAndConvertTo(value, out valueConverted))
                        {
                            message = String.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.DATE' for {0} '{1}'. The value must be a formatted date value (YYYYMMDD).", description, name);
                            return false;
                        }
                        break;
                    case ERPConnect.RFCTYPE.TIME:
                        if(!DateTimeHelper.TryParseTimeAndConvertTo(value, out valueConverted))
                        {
                            message = String.Format("Value cannot be converted into underlying ABAP type 'RFCTYPE.TIME' for {0} '{1}'. The value must be a formatted time value (HHMMSS).", description, name);
                            return false;
                        }
                        break;
                }
            }

            return true;
        }
    }
}
