/*
 * Parses a serialized field list into Field objects and turns it into an EntityObjectNameMapping
 * keyed by field name. Records are separated by '|' and their segments by '#': segment 0 is the
 * field name, 1 a type name converted to a .NET type name, 2 the display name, 3 the selection
 * flag, 4 the length and 7 the format type.
 */
using BCSConnector.Helper;
using System;
using System.Collections.Generic;

namespace BCSConnector.Objects
{
    internal class FieldCollection : List<Field>
    {
        public FieldCollection(String fields)
        {
            if (String.IsNullOrEmpty(fields))
            {
                return;
            }

            // Split by pipe
            String[] array = fields.Split('|');

            foreach (String m in array)
            {
                String[] fieldSplit = m.Split('#');

                // Records with fewer than four segments are dropped silently; segments 5 and 6 are
                // never read.
                if (fieldSplit.Length >= 4)
                {
                    Field field = new Field();

                    // ABAP Fieldname
                    field.FieldName = ConvertHelper.Decode(fieldSplit[0]);
                    field.TypeName = TypeHelper.GetDotNetTypeName(ConvertHelper.Decode(fieldSplit[1]));
                    field.Name = ConvertHelper.Decode(fieldSplit[2]);
                    // Only the exact text "1" marks a field as selected.
                    field.IsSelected = fieldSplit[3] == "1";

                    if (fieldSplit.Length >= 5)
                    {
                        int length;
                        // A missing length leaves 0 and an unparsable one is set to 0, e.g. "10"
                        // gives 10 and "x" gives 0.
                        if (!Int32.TryParse(fieldSplit[4], out length))
                        {
                            length = 0;
                        }
                        field.Length = length;
                    }

                    if (fieldSplit.Length >= 8)
                    {
                        field.FormatType = ConvertHelper.Decode(fieldSplit[7]);
                    }

                    Add(field);
                }
            }
        }

        public EntityObjectNameMapping CreateMapping()
        {
            return CreateMapping(true);
        }

        /// <summary>
        /// With returnSelected true, unselected fields are left out; false maps every field.
        /// Dictionary.Add throws ArgumentException if two included fields share a FieldName.
        /// </summary>
        public EntityObjectNameMapping CreateMapping(bool returnSelected)
        {
            var mapping = new EntityObjectNameMapping();
            foreach (var field in this)
            {
                if (!returnSelected || field.IsSelected)
                {
                    mapping.Add(field.FieldName, new EntityObjectNameInfo(field.Name, field.TypeName, field.FormatType, field.Length));
                }
            }
            return mapping;
        }
    }
}
