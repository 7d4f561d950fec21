/*
 * A plain holder for one field's name, ABAP type name and length, with a debugger summary of all
 * three.
 */
using System;
using System.Diagnostics;

namespace BCSConnector.Core
{
    [DebuggerDisplay(@"Name = {Name}, ABAPTypeName = {ABAPTypeName}, Length = {Length}")]
    internal class FunctionParameterFieldInfo
    {
        public String Name { get; set; }

        public String ABAPTypeName { get; set; }

        public Int32 Length { get; set; }
    }
}
