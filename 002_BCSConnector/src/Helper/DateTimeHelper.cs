using System;
using System.Globalization;

namespace BCSConnector.Helper
{
    /// <summary>
    /// Class <c>DateTimeHelper</c> contains handy methods to simplify Date and Time parsing. 
    /// </summary>
    internal class DateTimeHelper
    {
        #region Class Methods

        /// <summary>
        /// Method tries to convert a formatted date <see cref="string"/> into a specified date <see cref="string"/> format <c>yyyyMMdd</c>.
        /// </summary>
        /// <param name="value"><see cref="string"/> value to convert</param>
        /// <param name="output"><see cref="object"/> contains the converted date value</param>
        /// <returns>True if the converison was successfull otherwise False</returns>
        public static bool TryParseDateAndConvertTo(string value, out object output)
        {
            return TryParseDateAndConvertTo(value, "yyyyMMdd", out output);
        }

        /// <summary>
        /// Method tries to convert a formatted date <see cref="string"/> into a specified date <see cref="string"/> format.
        /// </summary>
        /// <param name="value"><see cref="string"/> value to convert</param>
        /// <param name="outputFormat"><see cref="string"/> conversion format</param>
        /// <param name="output"><see cref="object"/> contains the converted date value</param>
        /// <returns>True if the converison was successfull otherwise False</returns>
        public static bool TryParseDateAndConvertTo(string value, string outputFormat, out object output)
        {
            output = string.Empty;                                              // initialize the output value

            if (!string.IsNullOrEmpty(value) && value != "00000000")            // if the value is empty or null, do nothing.
            {
                DateTime convertedValue;
                                
                if (!DateTime.TryParse(value, out convertedValue)) // try to convert into date time with default culture
                {
                    if (!DateTime.TryParseExact(value, "d", CultureInfo.CurrentUICulture, DateTimeStyles.None, out convertedValue)) // try to convert into date time with current UI culture
                    {
                        if (!DateTime.TryParseExact(value, "D", CultureInfo.CurrentUICulture, DateTimeStyles.None, out convertedValue)) // try to convert into date time with current UI culture
                        {
                            if (!DateTime.TryParseExact(value, "Y", CultureInfo.CurrentUICulture, DateTimeStyles.None, out convertedValue)) // try to convert into date time with current UI culture
                            {
                                if (!DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out convertedValue)) // try to convert into date time with invariant culture
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                output = convertedValue.ToString(outputFormat);
            }

            return true;
        }

        /// <summary>
        /// Method tries to convert a formatted time <see cref="string"/> into a specified date <see cref="string"/> format <c>HHmmss</c>.
        /// </summary>
        /// <param name="value"><see cref="string"/> value to convert</param>
        /// <param name="output"><see cref="object"/> contains the converted time value</param>
        /// <returns>True if the converison was successfull otherwise False</returns>
        public static bool TryParseTimeAndConvertTo(string value, out object output)
        {
            return TryParseTimeAndConvertTo(value, "HHmmss", out output);
        }

        /// <summary>
        /// Method tries to convert a formatted ABAP time <see cref="string"/> into a specified date <see cref="string"/> format.
        /// </summary>
        /// <param name="value"><see cref="string"/> value to convert</param>
        /// <param name="outputFormat"><see cref="string"/> conversion format</param>
        /// <param name="output"><see cref="object"/> contains the converted date value</param>
        /// <returns>True if the converison was successfull otherwise False</returns>
        public static bool TryParseTimeAndConvertTo(string value, string outputFormat, out object output)
        {
            output = string.Empty;                                              // initializes the output value

            if (!string.IsNullOrEmpty(value) && value != "000000")              // if the value is empty or null , do nothing.
            {
                DateTime convertedValue;

                if (!DateTime.TryParse(value, out convertedValue)) // try to convert into date time with default culture
                {
                    if (!DateTime.TryParseExact(value, "t", CultureInfo.CurrentUICulture, DateTimeStyles.None, out convertedValue)) // try to convert into date time with current UI culture
                    {
                        if (!DateTime.TryParseExact(value, "T", CultureInfo.CurrentUICulture, DateTimeStyles.None, out convertedValue)) // try to convert into date time with current UI culture
                        {
                            if (!DateTime.TryParseExact(value, "HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out convertedValue)) // try to convert into date time with invariant culture
                            {
                                // parse value to time was not successfull
                                return false;
                            }                            
                        }                        
                    }                    
                }

                output = convertedValue.ToString(outputFormat);
            }

            return true;
        }

        #endregion
    }
}
