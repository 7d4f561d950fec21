/*
 * Named return parameter whose Type is "Table" or "Import", starting as "Table".
 */
using System;

namespace BCSConnector.Objects
{
    internal class ReturnParameter
    {
        public String Name { get; set; }

        public String Type { get; set; }

        public ReturnParameter()
        {
            Type = "Table";
        }
    }
}
