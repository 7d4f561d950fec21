/*
 * Holds one field's display name, .NET type name, format type and length, all set once by the
 * constructor; FieldCollection.CreateMapping stores these as dictionary values.
 */
using System;

namespace BCSConnector
{
    internal class EntityObjectNameInfo
    {
        public string Name { get; private set; }

        public string TypeName { get; private set; }

        public string FormatType { get; private set; }

        public Int32 Length { get; private set; }

        public EntityObjectNameInfo(String name, String typeName, String formatType, Int32 length)
        {
            Name = name;
            TypeName = typeName;
            FormatType = formatType;
            Length = length;
        }
    }
}
