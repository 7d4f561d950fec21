/*
 * One structure field as parsed by FieldCollection: its field name, display name, .NET type name,
 * format type, length, and whether it is selected for the mapping.
 */
using System;
using System.Diagnostics;

namespace BCSConnector.Objects
{
    [DebuggerDisplay("Name = {Name}, FieldName = {FieldName}, TypeName = {TypeName}, FormatType = {FormatType}, Length = {Length}, IsSelected = {IsSelected}")]
    internal class Field
    {
        public String Name { get; set; }

        public String FieldName { get; set; }

        public String TypeName { get; set; }

        public String FormatType { get; set; }

        public Int32 Length { get; set; }

        public Boolean IsSelected { get; set; }

        public Field()
        {
        }
    }
}
