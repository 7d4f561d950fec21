using System;
using System.Globalization;

namespace BCSConnector.Helper
{
    internal class DateTimeHelper
    {
        /// <summary>
        /// Tries the parse the given value and convert it to a new output with format.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="output">The output.</param>
        /// <returns></returns>
        public static bool TryParseDateAndConvertTo(string value, out object output)
        {
            return TryParseDateAndConvertTo(value, "yyyyMMdd", out output);
        }

        /// <summary>
        /// Tries the parse the given value and convert it to a new output with format.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="outputFormat">The output format.</param>
        /// <param name="output">The output.</param>
        /// <returns></returns>
        public static bool TryParseDateAndConvertTo(string value, string outputFormat, out object output)
        {
            output = String.Empty;
            if(!String.IsNullOrEmpty(value) && value != "00000000")
            {
                DateTime dateTime;
                if(!DateTime.TryParse(value, out dateTime) &&
                    !DateTime.TryParseExact(value, "d", CultureInfo.CurrentUICulture, DateTimeStyles.None, out dateTime) &&
                    !DateTime.TryParseExact(value, "D", CultureInfo.CurrentUICulture, DateTimeStyles.None, out dateTime) &&
                    !DateTime.TryParseExact(value, "Y", CultureInfo.CurrentUICulture, DateTimeStyles.None, out dateTime) &&
                    !DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                    return false;
                output = dateTime.ToString(outputFormat);
            }

            return true;
        }

        /// <summary>
        /// Tries the parse the time set for of this instance and convert it to a new output.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="output">The output.</param>
        /// <returns></returns>
        public static bool TryParseTimeAndConvertTo(string value, out object output)
        {
            return TryParseTimeAndConvertTo(value, "HHmmss", out output);
        }

        /// <summary>
        /// Tries the parse the time set for of this instance and convert it to a new output.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="outputFormat">The output format.</param>
        /// <param name="output">The output.</param>
        /// <returns></returns>
        public static bool TryParseTimeAndConvertTo(string value, string outputFormat, out object output)
        {
            output = String.Empty;
            if (!String.IsNullOrEmpty(value) && value != "000000")
            {
                DateTime dateTime;
                if(!DateTime.TryParse(value, out dateTime) &&
                    !DateTime.TryParseExact(value, "t", CultureInfo.CurrentUICulture, DateTimeStyles.None, out dateTime) &&
                    !DateTime.TryParseExact(value, "T", CultureInfo.CurrentUICulture, DateTimeStyles.None, out dateTime) &&
                    !DateTime.TryParseExact(value, "HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                    return false;
                output = dateTime.ToString(outputFormat);
            }

            return true;
        }
    }
}
