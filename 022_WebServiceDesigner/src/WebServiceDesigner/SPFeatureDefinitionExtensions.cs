/*
 * Reads a feature definition property value by name. It falls back to a default, empty unless one
 * is given, when the definition is null, the name is null or empty, or the property is absent.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace WebServiceDesigner
{
    internal static class SPFeatureDefinitionExtensions
    {
        public static string GetPropertyValue(this SPFeatureDefinition fd, string name)
        {
            return GetPropertyValue(fd, name, string.Empty);
        }

        public static string GetPropertyValue(this SPFeatureDefinition fd, string name, string defaultValue)
        {
            if (fd != null && !name.IsNullOrEmpty())
            {
                SPFeatureProperty featurePropertyItem = fd.Properties[name];

                if (featurePropertyItem != null)
                {
                    // The value is returned as stored, even if empty.
                    return featurePropertyItem.Value;
                }
            }

            return defaultValue;
        }
    }
}
