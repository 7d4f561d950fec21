/*
 * Restricts a property to the two target platform names, SharePoint and Core. Because the values
 * are exclusive, the property grid shows them as a fixed choice list instead of accepting free
 * text.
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
            return new TypeConverter.StandardValuesCollection(
                new string[]
                {
                    "ERPConnect Services SharePoint",
                    "ERPConnect Services Core"
                }
             );
        }
    }
}
