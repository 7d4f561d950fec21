using System;
using System.Globalization;

namespace ERPConnectServices
{
    public static class ERPExtensions
    {
        /// <summary>
        /// Uses ordinal equality, so case matters; a null entry in values throws, and a null s
        /// matches nothing.
        /// </summary>
        public static bool InList(this string s, params string[] values)
        {
            if (values.Length > 0)
            {
                foreach (var v in values)
                    if (v.Equals(s))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a date string to the numeric SAP date format.
        /// </summary>
        /// <param name="s">The date string to convert. The format of the date string 
        /// must be yyyyMMdd.</param>
        /// <returns>The date as integer.</returns>
        public static int ToSAPDate(this string s)
        {
            // Null or empty input throws rather than returning -1.
            if (String.IsNullOrEmpty(s))
                throw new ArgumentNullException("s");

            try
            {
                DateTime d;
                // Only an exact eight-digit valid calendar date parses; "20240230" fails and gives
                // -1. "20240105" yields 20240105.
                if (DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    return Convert.ToInt32(d.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            }
            catch
            {
                // by design, no exception
            }

            // -1 marks input that is not a valid yyyyMMdd date.
            return -1;
        }
    }
}
