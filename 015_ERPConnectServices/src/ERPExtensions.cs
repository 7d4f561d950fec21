using System;
using System.Collections.Generic;
using System.Globalization;

namespace ERPConnectServices
{
    public static class ERPExtensions
    {
        /// <summary>
        /// Determines whether List contains any value in values
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="values">The values.</param>
        /// <example>
        ///     var strA = "A";
        ///     strA.InList("B", "A", "C");
        /// </example>
        /// <returns>
        /// true if found; otherwise, false.
        /// </returns>
        public static bool InList(this string s, params string[] values)
        {
            // An empty values array always returns false.
            if (values.Length > 0)
            {
                foreach (string value in values)
                {
                    // string.Equals is an ordinal, case-sensitive match, so "a".InList("A") is
                    // false.
                    if (value.Equals(s))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Convert string to SAP Date format
        /// </summary>
        /// <param name="s">The value.</param>
        /// <returns>
        /// Returns int for SAP Date
        /// </returns>
        public static int ToSAPDate(this string s)
        {
            // Null or empty input throws, while any other unparsable input returns -1.
            if (String.IsNullOrEmpty(s))
            {
                throw new ArgumentNullException("s");
            }

            try
            {
                DateTime datetime;
                // Requires exactly eight digits in year, month, day order. Separators, extra
                // characters or an impossible month such as 13 fail and give -1.
                if (DateTime.TryParseExact(s, "yyyyMMdd",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
                {
                    // With an exact parse the digits come back unchanged as an int, so a valid
                    // input string and the result hold the same eight digits.
                    return Convert.ToInt32(datetime.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                }
            }
            catch { }

            // invalid date
            return -1;
        }
    }
}
