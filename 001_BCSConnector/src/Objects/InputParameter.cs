using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;
using System;

namespace BCSConnector.Objects
{
    /// <summary>
    /// Name, type and value of one input parameter as read from the method's InputParameters
    /// property.
    /// </summary>
    internal class InputParameter
    {
        public String Name { get; set; }

        public String TypeName { get; set; }

        public String Value { get; set; }

        public String MappingName { get; set; }

        public ABAPType ABAPType { get; set; }

        /// <summary>
        /// Convert the parameter value into a C# type depending on the ABAP type of the parameter definition.
        /// </summary>
        public Object ConvertValueUsingABAPType(Boolean isUnicode)
        {
            String error;
            Object convertedValue;

            // Fails with a ModelException carrying the validator's message instead of returning an
            // unconverted value.
            if (!TypeHelper.ValidateValueForABAPTypeCompatibility(Value, ABAPType, Name, "input parameter", isUnicode, out error, out convertedValue))
            {
                throw new ModelException(error);
            }

            return convertedValue;
        }
    }
}
