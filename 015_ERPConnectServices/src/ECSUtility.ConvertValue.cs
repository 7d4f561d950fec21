/*
 * Converts a value, usually the text of an SAP field, into a Boolean, DateTime, Decimal, Double,
 * float, Int32, Int64 or String. Each non-string branch returns the type's default for null and
 * passes through a value already of the target type. Any other value is parsed from its string
 * form with the invariant culture. A branch that cannot parse falls through to the one
 * InvalidCastException at the end, and an unlisted target type throws ArgumentOutOfRangeException
 * instead.
 */
using System;
using System.Globalization;

namespace ERPConnectServices
{
    // The value conversion of ECSUtility: built into ERPConnectServices.Server.Common and into the
    // ECS Core runtime, whose generated table activities call it too.
    public static partial class ECSUtility
    {
        #region Constants

        /// <summary>
        /// Allows whitespace and a sign at either end plus a decimal point, but no thousands
        /// separator or exponent, so "12.50-" parses as -12.5 and "1E3" fails.
        /// </summary>
        private const NumberStyles PackedNumberStyles = NumberStyles.AllowLeadingWhite
                                                        | NumberStyles.AllowTrailingWhite
                                                        | NumberStyles.AllowLeadingSign
                                                        | NumberStyles.AllowTrailingSign
                                                        | NumberStyles.AllowDecimalPoint;

        /// <summary>
        /// Float takes an exponent but no trailing sign, which is why the float branch strips the
        /// minus and applies it itself.
        /// </summary>
        private const NumberStyles FloatingPointStyles = NumberStyles.Float;

        /// <summary>
        /// A sign may lead or trail ("42-" gives -42), but a decimal point is refused, so "4.0"
        /// fails.
        /// </summary>
        private const NumberStyles SignedIntegerStyles = NumberStyles.AllowLeadingWhite
                                                         | NumberStyles.AllowTrailingWhite
                                                         | NumberStyles.AllowLeadingSign
                                                         | NumberStyles.AllowTrailingSign;

        #endregion // Constants

        #region Utility methods

        /// <summary>
        /// Converts a value to an SAP target value.
        /// </summary>
        /// <param name="value">The value to be evaluated.</param>
        /// <param name="conversionType">The conversion type.</param>
        /// <returns>An instance of the target value, implemented in the type <paramref name="conversionType"/>.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///     <para><paramref name="conversionType"/> is <see langword="null"/>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <para>Conversion type is not supported.</para>
        /// </exception>
        /// <exception cref="System.InvalidCastException">
        ///     <para>Unable to convert type.</para>
        /// </exception>
        public static object ConvertValue(object value, Type conversionType)
        {
            conversionType.ThrowIfNull("conversionType");

            // Every branch parses this text and the final exception message quotes it; null
            // becomes an empty string.
            string str = (value ?? String.Empty).ToString();

            #region Convert as Boolean

            if (conversionType == typeof(Boolean))
            {
                if (value == null)
                    return false;

                if (value is Boolean)
                    return value;

                // These flags compare case-sensitively apart from X and x, so "y" misses both
                // lists and falls to Boolean.TryParse. TryParse accepts only "true" or "false", so
                // "y" ends in InvalidCastException.
                if (str == "X" ||
                    str == "x" ||
                    str == "1" ||
                    str == "Y")
                    return true;

                if (str == " " ||
                    str == "_" ||
                    str == "0" ||
                    str == "N")
                    return false;

                Boolean boolvalue;
                if (Boolean.TryParse(str, out boolvalue))
                    return boolvalue;
            }

            #endregion // Convert as Boolean

            #region Convert as DateTime

            else if (conversionType == typeof(DateTime))
            {
                if (value == null)
                    return DateTime.MinValue;

                if (value is DateTime)
                    return value;

                // eliminate leading || trailing white characters first
                str = str.Trim();

                // The text is read as yyyyMMdd, after the initial-date and 9999 checks return the
                // minimum and the latest representable date.
                if (str.StartsWith("0000", StringComparison.OrdinalIgnoreCase))
                    return DateTime.MinValue;

                if (str.StartsWith("9999", StringComparison.OrdinalIgnoreCase))
                    return new DateTime(9999, 12, 31);

                try
                {
                    // Substring needs at least eight characters; a shorter text, a non-digit or an
                    // impossible month or day throws here. The empty catch turns that into the
                    // InvalidCastException below.
                    Int32 year = Convert.ToInt32(str.Substring(0, 4), CultureInfo.InvariantCulture);
                    Int32 month = Convert.ToInt32(str.Substring(4, 2), CultureInfo.InvariantCulture);
                    Int32 day = Convert.ToInt32(str.Substring(6, 2), CultureInfo.InvariantCulture);

                    // Maps years below 100 into a century: "0049" gives 2049 and "0075" gives
                    // 1975. After the first step the year is at least 2000, so the second never
                    // also applies.
                    if (year < 50) year += 2000;
                    if (year >= 50 && year < 100) year += 1900;

                    return new DateTime(year, month, day);
                }
                catch { }
            }

            #endregion // Convert as DateTime

            #region Convert as Decimal

            else if (conversionType == typeof(Decimal))
            {
                if (value == null)
                    return Decimal.Zero;

                if (value is Decimal)
                    return value;

                // A slash anywhere marks a negative amount; the slash and any asterisks are
                // removed, and a comma becomes the decimal point. So "12,50/" becomes "12.50" and
                // returns -12.50.
                bool signed = str.Contains("/");
                str = str.Replace(',', '.');
                str = str.Replace("/", String.Empty);
                str = str.Replace("*", String.Empty);

                Decimal decval;
                if (Decimal.TryParse(str, PackedNumberStyles, CultureInfo.InvariantCulture, out decval))
                    return decval * (signed ? -1 : 1);
            }

            #endregion // Convert as Decimal

            #region Convert as Double

            else if (conversionType == typeof(Double))
            {
                if (value == null)
                    return default(Double);

                if (value is Double)
                    return value;

                // Only the comma is normalized here, so a slash or asterisk makes the parse fail.
                str = str.Replace(',', '.');
                Double floatval;
                if (Double.TryParse(str, PackedNumberStyles, CultureInfo.InvariantCulture, out floatval))
                    return floatval;
            }

            #endregion // Convert as Double

            #region Convert as Float

            else if (conversionType == typeof(float))
            {
                if (value == null)
                    return default(float);

                if (value is float)
                    return value;

                // Every minus is removed and the sign reapplied afterwards, so a trailing sign
                // works: "3,5-" becomes "3.5" and returns -3.5.
                bool signed = str.Contains("-");
                str = str.Replace(',', '.');
                str = str.Replace("-", String.Empty);

                float fval;
                if (float.TryParse(str, FloatingPointStyles, CultureInfo.InvariantCulture, out fval))
                    return fval * (signed ? -1 : 1);
            }

            #endregion // Convert as Float

            #region Convert as integer

            else if (conversionType == typeof(Int32))
            {
                if (value == null)
                    return default(Int32);

                if (value is Int32)
                    return value;

                Int32 intval;
                if (Int32.TryParse(str, SignedIntegerStyles, CultureInfo.InvariantCulture, out intval))
                    return intval;
            }

            #endregion // Convert as integer

            #region Convert as Int64

            else if (conversionType == typeof(Int64))
            {
                if (value == null)
                    return default(Int64);

                if (value is Int64)
                    return value;

                Int64 int64val;
                if (Int64.TryParse(str, SignedIntegerStyles, CultureInfo.InvariantCulture, out int64val))
                    return int64val;
            }

            #endregion // Convert as Int64

            #region Convert as string

            else if (conversionType == typeof(String))
            {
                // A string target never throws: any other value gives its ToString text, and null
                // gives an empty string.
                if (value is string)
                    return value;

                return str;
            }

            #endregion // Convert as string

            else
                throw new ArgumentOutOfRangeException("conversionType", "Conversion type {0} is not supported.".ReplaceWith(conversionType.Name));

            // Reached only when a branch's parse failed. Every branch has already returned for
            // null, so value is non-null here.
            throw new InvalidCastException("Unable to convert value '{0}' of type {1} to a value of type {2}.".ReplaceWith(str, value.GetType().Name, conversionType.Name));
        }

        #endregion // Utility methods
    }
}
