/*
 * Makes the property grid offer exactly "Public" and "Internal" as the property's values. Because
 * the standard values are exclusive, the grid treats this list as complete.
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
            return new TypeConverter.StandardValuesCollection(new string[] { "Public", "Internal" });
        }
    }
}
