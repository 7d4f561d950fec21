/*
 * Supplies a description attribute whose text is treated as a resource key. On first read, that
 * key is swapped for the string found through the static ResourceManager and Culture properties of
 * a given resources type. The lookup runs only once; later reads return the stored value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace BCSConnector.Core
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Type expected to expose static ResourceManager and Culture properties, read by
        /// reflection whether public or non-public.
        /// </summary>
        private readonly Type _resourcesType;
        private bool _isLocalized;

        /// <summary>
        /// Gets the description stored in this attribute.
        /// </summary>
        public override string Description
        {
            get
            {
                if (!_isLocalized)
                {
                    // Reads the static properties by reflection with a null target; a missing
                    // property makes InvokeMember throw, and a value of another type becomes null
                    // through 'as'.
                    var resourceManager = _resourcesType.InvokeMember("ResourceManager", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, null, new object[0]) as ResourceManager;
                    var culture = _resourcesType.InvokeMember("Culture", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, null, new object[0]) as CultureInfo;
                    // The flag is set before the lookup result is checked, so a missing manager or
                    // key is never retried and the raw key stays as the description.
                    _isLocalized = true;
                    if (resourceManager != null)
                    {
                        var localizedDescription = resourceManager.GetString(DescriptionValue, culture);
                        // An empty or absent resource leaves the key itself as the description,
                        // e.g. key "FieldName" with no entry reads back as "FieldName".
                        if (!string.IsNullOrEmpty(localizedDescription))
                        {
                            DescriptionValue = localizedDescription;
                        }
                    }
                }
                return DescriptionValue;
            }
        }

        /// <summary>
        /// Initializes a new instance of the LocalizableDescriptionAttribute class.
        /// </summary>
        /// <param name="description">The description stored in this attribute.</param>
        /// <param name="resourcesType">The resources type.</param>
        public LocalizableDescriptionAttribute(string description, Type resourcesType)
            : base(description)
        {
            _resourcesType = resourcesType;
        }
    }
}
