/*
 * Holds a method's input parameters, parsed from a serialized string, with lookup by name.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using System;
using System.Collections.ObjectModel;

namespace BCSConnector.Objects
{
    internal class InputParameterCollection : Collection<InputParameter>
    {
        /// <summary>
        /// Linear search with case-sensitive ordinal equality; returns the first parameter with
        /// that name, or null when none matches.
        /// </summary>
        public InputParameter this[String name]
        {
            get
            {
                foreach (InputParameter parameter in this)
                {
                    if (parameter.Name == name)
                    {
                        return parameter;
                    }
                }
                return null;
            }
        }

        public InputParameterCollection()
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="InputParameterCollection"/> class instantiating it from a serialized string value.
        /// </summary>
        public InputParameterCollection(String parameters)
        {
            if (String.IsNullOrEmpty(parameters))
            {
                return;
            }

            // Records are separated by '|' and each needs at least five '#'-separated segments:
            // name, type name, ABAP type, value and mapping name. A shorter record makes the array
            // indexing throw IndexOutOfRangeException, and extra segments are ignored.
            String[] array = parameters.Split('|');

            foreach (String text in array)
            {
                String[] inputParameter = text.Split('#');
                // Decoded first so an empty ABAP type becomes a null ABAPType instead of being
                // passed to the ABAPType constructor.
                String abapType = ConvertHelper.Decode(inputParameter[2]);

                Add(new InputParameter
                {
                    Name = ConvertHelper.Decode(inputParameter[0]),
                    TypeName = ConvertHelper.Decode(inputParameter[1]),
                    ABAPType = (String.IsNullOrEmpty(abapType) ? null : new ABAPType(abapType)),
                    Value = ConvertHelper.Decode(inputParameter[3]),
                    MappingName = ConvertHelper.Decode(inputParameter[4])
                });
            }
        }
    }
}
