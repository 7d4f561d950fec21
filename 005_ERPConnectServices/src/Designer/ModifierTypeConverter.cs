/*
 * Supplies Public and Internal as the only allowed values for a property. Marking the standard
 * values exclusive makes the property grid offer them as a fixed list rather than as free text.
 */
using System.ComponentModel;

namespace ERPConnectServices.Designer
{
    internal class ModifierTypeConverter : TypeConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(
                new string[]
                {
                    "Public",
                    "Internal"
                }
             );
        }
    }
}
