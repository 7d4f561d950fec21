/*
 * Reformats field values between SAP's fixed text layouts and the presentation forms configured
 * per field. The format code selects the rule: DTFd, DTFD and DTFY for dates, DTFt and DTFT for
 * times, NRLZ for zero-padded numbers and DCFN for decimals. Values headed for SAP go through the
 * core ConvertValueToSAPFormat(value, …) overload, and the table-column overloads then check its
 * result against the column's ABAP type. Values coming back go through ConvertValueToBCSFormat,
 * which reverses the same codes.
 */
using Microsoft.SharePoint;
using System;
using System.Linq;

namespace BCSConnector.Helper
{
    internal class FormatHelper
    {
        /// <summary>
        /// Converts to a format supported by SAP.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static object ConvertValueToSAPFormat(Objects.Context context, string name, object value)
        {
            // Non-string values, and names that match none of the entity's fields, pass through
            // unchanged.
            if (value is string && value != null)
            {
                Objects.Field field = context.Entity.Fields.FirstOrDefault(f => f.FieldName == name);
                if (field != null)
                    return ConvertValueToSAPFormat(value, field.FieldName, field.TypeName, field.FormatType, field.Length);
            }

            return value;
        }

        /// <summary>
        /// Converts to a format supported by SAP.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="isUnicode">if set to <c>true</c> [is unicode].</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static object ConvertValueToSAPFormat(EntityObjectNameInfo info, string columnName, ERPConnect.RFCTableColumnCollection columns, bool isUnicode, object value)
        {
            var abapTypeColumn = columns[columnName];
            // The column's type, length and decimals build the ABAPType that the converted text is
            // checked against.
            var abapType = new Core.ABAPType(abapTypeColumn.Type, abapTypeColumn.Length, abapTypeColumn.Decimals);
            string message = null;
            var valueConverted = ConvertValueToSAPFormat(value, columnName, info.TypeName, info.FormatType, info.Length);
            // Null results skip validation. Otherwise the validator may replace the value with a
            // normalized form, e.g. an INT column turns "007" into "7". A rejection raises
            // SPException carrying the validator's message.
            if (valueConverted != null && !TypeHelper.ValidateValueForABAPTypeCompatibility(valueConverted.ToString(), abapType, columnName, "field", isUnicode, out message, out valueConverted))
                throw new SPException(message);
            return valueConverted;
        }

        /// <summary>
        /// Converts to a format supported by SAP.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="isUnicode">if set to <c>true</c> [is unicode].</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static object ConvertValueToSAPFormat(EntityObjectNameInfo info, string columnName, ERPConnectServices.ERPTableColumnCollection columns, bool isUnicode, object value)
        {
            var abapTypeColumn = columns[columnName];
            // Works like the RFC overload, except the ABAPType is built by matching the ERPType
            // name to an RFCTYPE member of the same name.
            var abapType = Core.ABAPType.CreateFromERPType(abapTypeColumn.Type, abapTypeColumn.Length, abapTypeColumn.Decimals);
            string message = null;
            var valueConverted = ConvertValueToSAPFormat(value, columnName, info.TypeName, info.FormatType, info.Length);
            if (valueConverted != null && !TypeHelper.ValidateValueForABAPTypeCompatibility(valueConverted.ToString(), abapType, columnName, "field", isUnicode, out message, out valueConverted))
                throw new SPException(message);
            return valueConverted;
        }

        /// <summary>
        /// Converts to a format supported by SAP.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="formatType">Type of the format.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        public static object ConvertValueToSAPFormat(object value, string fieldName, string typeName, string formatType, int length)
        {
            object valueConverted = null;
            // Rules apply only when the declared type is System.String, a format code is set and
            // the value is a string; every other case returns the value as given.
            if (typeName == typeof(string).FullName && !string.IsNullOrEmpty(formatType) && value is String)
            {
                string stringValue = (string)value;
                switch (formatType)
                {
                    case "DTFd":
                    case "DTFD":
                    case "DTFY":
                        // A leniently parsed date is rewritten as eight digits in yyyyMMdd order.
                        // Empty input or "00000000" gives an empty string, and unparsable text
                        // falls through to be returned as given.
                        if (DateTimeHelper.TryParseDateAndConvertTo(stringValue, out valueConverted))
                            return valueConverted;
                        break;
                    case "DTFt":
                    case "DTFT":
                        // Times are rewritten as HHmmss, e.g. "13:05:09" becomes "130509"; empty
                        // input or "000000" gives an empty string.
                        if (DateTimeHelper.TryParseTimeAndConvertTo(stringValue, out valueConverted))
                            return valueConverted;
                        break;
                    case "NRLZ":
                        // The padding width comes from the stored field length, so a length of
                        // zero or less stops here with SPException.
                        if(length <= 0)
                            throw new SPException("The current entity is defined using an older version of BCS Connector. To use output formatting you need to recreate the entity or model.");

                        bool isValid = true;
                        foreach (var c in stringValue)
                        {
                            if (!Char.IsDigit(c))
                            {
                                isValid = false;
                                break;
                            }
                        }

                        // Only all-digit strings are padded: "42" with length 6 becomes "000042".
                        // An empty string counts as valid and becomes "000000", while any
                        // non-digit leaves the value as given.
                        if (isValid)
                            return stringValue.PadLeft(length, '0');
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Converts to a BCS supported format.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="info">The info.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        public static object ConvertValueToBCSFormat(object value, EntityObjectNameInfo info, ref string typeName)
        {
            // Decimal text containing '*' is returned as zero before any format rule runs.
            if (info.TypeName == typeof(decimal).FullName && value != null && value.ToString().Contains("*"))
                return decimal.Zero;

            // parse all other values normally
            if (info.TypeName == typeof(string).FullName && !String.IsNullOrEmpty(info.FormatType) && value is String)
            {
                string stringValue = (string)value;
                switch (info.FormatType)
                {
                    case "DTFd":
                    case "DTFD":
                    case "DTFY":
                        {
                            if (stringValue == null || stringValue == "00000000")
                                return String.Empty;
                            else
                            {
                                // The code's suffix after the three-letter prefix is a standard
                                // .NET pattern ("d", "D", "Y", "t" or "T"); e.g. DTFT turns
                                // "130509" into the current culture's long time.
                                string format = info.FormatType.Substring(3);
                                DateTime dateTime;
                                // Only exact yyyyMMdd input is reformatted; any other text falls
                                // through and is returned as it came.
                                if (DateTime.TryParseExact(stringValue, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateTime))
                                    return dateTime.ToString(format);
                            }
                        }
                        break;
                    case "DTFt":
                    case "DTFT":
                        {
                            if (stringValue == null || stringValue == "000000")
                                return String.Empty;
                            else
                            {
                                string format = info.FormatType.Substring(3);
                                DateTime dateTime;
                                if (DateTime.TryParseExact(stringValue, "HHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateTime))
                                    return dateTime.ToString(format);
                            }
                        }
                        break;
                    case "NRLZ":                        
                        {
                            long valueLong;
                            // Parsing as long drops leading zeros, so "000042" becomes "42";
                            // non-numeric text, or text that overflows a long, stays as is.
                            if(long.TryParse(stringValue, out valueLong))
                                return valueLong.ToString();
                        }
                        break;
                }
            }
            else if (info.TypeName == typeof(decimal).FullName && !String.IsNullOrEmpty(info.FormatType))
            {
                // DCFN renders a decimal with group separators using the current culture, e.g.
                // 1234.5 becomes "1,234.50" under an English culture. typeName switches to
                // System.String because the returned value is now text.
                if (value is String || value is decimal)
                {
                    switch (info.FormatType)
                    {
                        case "DCFN":
                            if (value is decimal)
                            {
                                typeName = typeof(string).FullName;
                                return ((decimal)value).ToString("N");
                            }
                            else
                            {
                                decimal d;
                                // String input is parsed with the invariant culture, so '.' is the
                                // decimal mark; unparsable text falls through unchanged and
                                // typeName keeps its passed value.
                                if(decimal.TryParse((string)value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
                                {
                                    typeName = typeof(string).FullName;
                                    return d.ToString("N");
                                }
                            }
                            break;
                    }
                }
            }

            return value;
        }
    }
}
