/*
 * Translates the designer's parameter type names into OpenAPI 2 "type" and "format" strings, and
 * checks whether a string is one of the six OpenAPI type names. Type and format are looked up
 * separately and combined by the caller: "Int64" gives type "integer" with format "int64",
 * "DateTime" gives "string" with "date-time", and "String" gives "string" with no format.
 */
using System;

namespace WebServiceDesigner.DataModels.OpenAPI
{
    internal static class OpenAPI2DataTypeHelper
    {
        /// <summary>
        /// These constant values equal some of the case labels below, but the switches compare
        /// against string literals, not these constants.
        /// </summary>
        public static class WsdTypesStub
        {
            public const string String = "String";
            public const string Int32 = "Int32";
            public const string Boolean = "Boolean";
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "int32" or null falls to default. An unknown
        /// name returns null, or throws InvalidOperationException when throwException is true.
        /// Several names share one result, e.g. Decimal, Double and Single all map to "number".
        /// </summary>
        public static string GetOpenAPI2DataTypeFromWsdParameterInfo(string wsdParameterType, bool throwException = false)
        {
            switch (wsdParameterType)
            {
                case "Boolean":
                    return "boolean";
                case "DateTime":
                    return "string";
                case "Decimal":
                    return "number";
                case "Double":
                    return "number";
                case "Int32":
                    return "integer";
                case "Int64":
                    return "integer";
                case "Single":
                    return "number";
                case "String":
                    return "string";
                default:
                    if (throwException) throw new InvalidOperationException("WSD type '" + wsdParameterType + "' is not supported.");
                    return null;
            }
        }

        /// <summary>
        /// Only the six lowercase names pass. "Boolean", "" and null all return false.
        /// </summary>
        internal static bool IsValidOpenAPIType(string sourceType)
        {
            if(sourceType == "boolean" ||
                sourceType == "integer" ||
                sourceType == "number" ||
                sourceType == "string" ||
                sourceType == "array" ||
                sourceType == "object")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only four names have a format. Boolean, String, Decimal, Single and any unknown name
        /// return null, whatever throwException is.
        /// </summary>
        public static string GetOpenAPI2FormatFromWsdParameterInfo(string wsdParameterType, bool throwException = false)
        {
            switch (wsdParameterType)
            {
                case "DateTime":
                    return "date-time";
                case "Double":
                    return "double";
                case "Int32":
                    return "int32";
                case "Int64":
                    return "int64";
                default:
                    return null;
            }
        }
    }
}
