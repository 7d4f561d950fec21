/*
 * Describes a function parameter by name, type and structure name; the constructor creates the
 * field binding collection so that Fields starts non-null.
 */
using System;

using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Core
{
    internal class FunctionParameter
    {
        public string Name { get; set; }
        public string Type { get; set; }

        public string StructureName { get; set; }

        public PropertyDescriptorBindingInfoCollection Fields { get; set; }

        public FunctionParameter()
        {
            Fields = new PropertyDescriptorBindingInfoCollection();
        }
    }
}
