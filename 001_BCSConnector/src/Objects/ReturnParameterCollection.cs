/*
 * Holds a method's return parameters parsed from a serialized string, with lookup by name and a
 * Selected entry that Method.CreateFrom sets. Entries are separated by '#'; each is either a bare
 * name or a kind and a name separated by '~', where kind Import gives Type "Import" and kind Table
 * or any other kind gives "Table".
 */
using BCSConnector.Helper;
using Microsoft.SharePoint;
using System;
using System.Collections.ObjectModel;

namespace BCSConnector.Objects
{
    internal class ReturnParameterCollection : Collection<ReturnParameter>
    {
        public ReturnParameter Selected { get; set; }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the first match or null.
        /// </summary>
        public ReturnParameter this[String name]
        {
            get
            {
                foreach (ReturnParameter parameter in this)
                {
                    if (parameter.Name == name)
                    {
                        return parameter;
                    }
                }
                return null;
            }
        }

        public ReturnParameterCollection()
        { }

        /// <summary>
        /// Initialize a new instance of the <see cref="ReturnParameterCollection"/> class instantiating it from a serialized string value.
        /// </summary>
        public ReturnParameterCollection(String parameters)
        {
            if (String.IsNullOrEmpty(parameters))
            {
                return;
            }

            String[] array = parameters.Split('#');

            foreach (String text in array)
            {
                String[] returnParameter = text.Split('~');

                // A bare name keeps the constructor's default Type of "Table".
                if (returnParameter.Length == 1)
                {
                    Add(new ReturnParameter
                    {
                        Name = ConvertHelper.Decode(returnParameter[0])
                    });
                }
                else if (returnParameter.Length == 2)
                {
                    // The kind is decoded before matching, so the comparison is against the
                    // decoded text.
                    switch (ConvertHelper.Decode(returnParameter[0]))
                    {
                        case "Table":
                            Add(new ReturnParameter
                            {
                                Name = ConvertHelper.Decode(returnParameter[1]),
                                Type = "Table"
                            });
                            break;

                        case "Import":
                            Add(new ReturnParameter
                            {
                                Name = ConvertHelper.Decode(returnParameter[1]),
                                Type = "Import"
                            });
                            break;

                        // An unrecognized kind is not an error; the entry keeps the default Table
                        // type.
                        default:
                            Add(new ReturnParameter
                            {
                                Name = ConvertHelper.Decode(returnParameter[1])
                            });
                            break;
                    }
                }
                else
                {
                    // An entry containing more than one '~' throws SPException, failing the whole
                    // parse.
                    throw new SPException("Return parameter definition has incorrect format");
                }
            }
        }
    }
}
