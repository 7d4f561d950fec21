/*
 * A plain name/value pair with a matching list type. The list adds nothing beyond List<FormatType>
 * except a named type, and the debugger shows both values.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace BCSConnector.Core
{
    [DebuggerDisplay(@"Name = {Name}, Value = {Value}")]
    public class FormatType
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public FormatType()
        {
        }

        public FormatType(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

    public class FormatTypeList : List<FormatType>
    {
        public FormatTypeList()
        {
        }
    }
}
