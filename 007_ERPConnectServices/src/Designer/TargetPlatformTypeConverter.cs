/*
 * Makes the property grid offer exactly the two target platform names as the property's values,
 * and marks that list as exclusive.
 */
using System.ComponentModel;

namespace ERPConnectServices.Designer
{
    internal class TargetPlatformTypeConverter : TypeConverter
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
            return new TypeConverter.StandardValuesCollection(new string[] { "ERPConnect Services SharePoint", "ERPConnect Services Core" });
        }
    }
}
