/*
 * String constants for the type keywords of OpenAPI 2.0 schemas and for format strings that refine
 * them, such as int64 refining integer.
 */
namespace WebServiceDesigner.DataModels.OpenAPI
{
    #region Using ...

    using System;

    #endregion

    internal static class OpenAPI2Types
    {
        public const string Array = "array";
        public const string Boolean = "boolean";
        public const string Integer = "integer";
        public const string Number = "number";
        public const string Object = "object";
        public const string String = "string";
    }

    public static class OpenAPI2Formats
    {
        /// <summary>
        /// In OpenAPI 2.0, date-time is a format of the string type, not a type of its own.
        /// </summary>
        public const string DateTime = "date-time";
        public const string Double = "double";
        public const string Int32 = "int32";
        public const string Int64 = "int64";
        public const string Single = "single";
        public const string Decimal = "decimal";
    }

}
