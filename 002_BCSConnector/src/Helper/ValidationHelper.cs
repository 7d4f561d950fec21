/*
 * Checks a comparison filter's default value against the .NET type of its mapped entity field,
 * returning 0 if valid or a code for the first failed check.
 */
using System;
using BCSConnector.Objects;

namespace BCSConnector.Helper
{
	/// <summary>
	/// Class to encapsulate complex validation behavior.
	/// </summary>
	internal class ValidationHelper
	{
        /// <summary>
        /// Validates a comparison filter upon an entity.
        /// </summary>
        public static int ValidateComparisonFilter(FilterDescriptorInfo fdi, EntityInfo ei)
        {
            // Only field mappings can be checked; any other mapping type yields 2.
            if (fdi.MappingType == MappingTypes.Field)
            {
                Type fieldType = TypeHelper.GetDotNetType(ei.Fields[fdi.MappingName].TypeName);

                // Types match by full name; string fields accept any default value, and other
                // unlisted types yield 1.
                if (fieldType.FullName == typeof(Int32).FullName)
                {
                    int parsedValue;
                    // A fraction such as "1.5" fails Int32 parsing and returns 3.
                    if (!Int32.TryParse(fdi.DefaultValue, out parsedValue))
                    {
                        return 3;
                    }
                }
                else if (fieldType.FullName == typeof(Decimal).FullName)
                {
                    decimal parsedValue;
                    if (!Decimal.TryParse(fdi.DefaultValue, out parsedValue))
                    {
                        return 4;
                    }
                }
                else if (fieldType.FullName == typeof(Double).FullName)
                {
                    double parsedValue;
                    // TryParse returns false for a null or empty default, so an unset value fails
                    // each numeric check.
                    if (!Double.TryParse(fdi.DefaultValue, out parsedValue))
                    {
                        return 5;
                    }
                }
                else if (fieldType.FullName != typeof(String).FullName)
                {
                    return 1;
                }
            }
            else
            {
                return 2;
            }

            // Keine Fehler
            return 0;
        }
    }
}
