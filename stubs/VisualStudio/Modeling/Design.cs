// Stand-in for the Visual Studio DSL modeling SDK: display name, description and category attributes that
// read their text from the domain model's resources, and the toolbox item type.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;

namespace Microsoft.VisualStudio.Modeling.Design
{
    internal static class ResourceText
    {
        public static string Get(string key, Type resourceOwner, string resourceName)
        {
            try
            {
                return new ResourceManager(resourceName, resourceOwner.Assembly).GetString(key) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisplayNameResourceAttribute : DisplayNameAttribute
    {
        private readonly string key; private readonly Type owner; private readonly string resourceName;
        public DisplayNameResourceAttribute(string key, Type resourceOwner, string resourceName) { this.key = key; owner = resourceOwner; this.resourceName = resourceName; }
        public override string DisplayName { get { return ResourceText.Get(key, owner, resourceName); } }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DescriptionResourceAttribute : DescriptionAttribute
    {
        private readonly string key; private readonly Type owner; private readonly string resourceName;
        public DescriptionResourceAttribute(string key, Type resourceOwner, string resourceName) { this.key = key; owner = resourceOwner; this.resourceName = resourceName; }
        public override string Description { get { return ResourceText.Get(key, owner, resourceName); } }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class CategoryResourceAttribute : CategoryAttribute
    {
        private readonly Type owner; private readonly string resourceName;
        public CategoryResourceAttribute(string key, Type resourceOwner, string resourceName) : base(key) { owner = resourceOwner; this.resourceName = resourceName; }
        protected override string GetLocalizedString(string value) { return ResourceText.Get(value, owner, resourceName); }
    }

    /// <summary>A toolbox entry that drops a prototype of model elements.</summary>
    public class ModelingToolboxItem : ToolboxItem
    {
        /// <summary>
        /// In this stub tabNameId, f1Keyword and tooltip are accepted and then dropped, while the
        /// SDK class keeps the F1 keyword and the tooltip for the toolbox entry.
        /// </summary>
        public ModelingToolboxItem(string id, int position, string displayName, System.Drawing.Bitmap bitmap, string tabNameId, string tabName, string f1Keyword, string tooltip, ElementGroupPrototype prototype)
        {
            Id = id; Position = position; DisplayName = displayName; Bitmap = bitmap; TabName = tabName; Prototype = prototype;
        }
        public string Id { get; }
        public int Position { get; }
        public string TabName { get; }
        public ElementGroupPrototype Prototype { get; }
    }
}
