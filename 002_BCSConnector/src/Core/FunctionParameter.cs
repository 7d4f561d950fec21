/*
 * Describes one parameter by name, type and structure name. The constructor starts an empty Fields
 * list, so callers can add field descriptions without a null check.
 */
using System.Collections.Generic;

namespace BCSConnector.Core
{
    internal class FunctionParameter
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string StructureName { get; set; }

        public List<FunctionParameterFieldInfo> Fields { get; set; }

        public FunctionParameter()
        {
            Fields = new List<FunctionParameterFieldInfo>();
        }
    }
}
