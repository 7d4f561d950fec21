/*
 * Models one filter of a Finder method with change tracking, where the display names count toward
 * HasChanges. It is created from a FilterDescriptor in the DataContext by CreateFrom or from XML
 * by CreateFromXml, written back by ToXml, copied deeply by Clone, and checked by Validate, which
 * adds an error for a comparison filter that ValidationHelper rejects. Each factory ends with
 * SetUnchanged so new instances report no changes.
 */
using System.Linq;
using System.Xml;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;
using Microsoft.SharePoint.BusinessData.Administration.Client;

namespace BCSConnector.Objects
{
    /// <summary>
    /// A filter of a Finder method: its type, the parameter the client fills, the field or input
    /// parameter it maps to, and its default value.
    /// </summary>
    internal class FilterDescriptorInfo : InfoObject
    {
        private string _name;
        private FilterTypes _type;
        private string _mappingName;
        private MappingTypes _mappingType;
        private string _defaultValue;
        private string _parameterName;
        private LocalizedDisplayNameInfoCollection _localizedDisplayNames;

        public FilterDescriptorInfo()
        {
            // Must exist before SetUnchanged, which calls into the collection.
            LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();
            SetUnchanged();
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name); }
        }

        public FilterTypes Type
        {
            get { return _type; }
            set { SetProperty(value, ref _type); }
        }

        public string MappingName
        {
            get { return _mappingName; }
            set { SetProperty(value, ref _mappingName); }
        }

        public MappingTypes MappingType
        {
            get { return _mappingType; }
            set { SetProperty(value, ref _mappingType); }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { SetProperty(value, ref _defaultValue); }
        }

        public string ParameterName
        {
            get { return _parameterName; }
            set { SetProperty(value, ref _parameterName); }
        }

        public LocalizedDisplayNameInfoCollection LocalizedDisplayNames
        {
            get { return _localizedDisplayNames; }
            set { SetProperty(value, ref _localizedDisplayNames, true); }
        }

        public override bool HasChanges
        {
            // A change in the display names marks the filter as changed.
            get { return base.HasChanges || (LocalizedDisplayNames != null && LocalizedDisplayNames.HasChanges); }
        }

        public override void SetUnchanged()
        {
            LocalizedDisplayNames.SetUnchanged();
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // Copies through the setters, clones the display names so the copies can be edited
            // apart, and sets HasChangesInternal last so it overrides what the setters recorded.
            return new FilterDescriptorInfo
            {
                Name = Name,
                Type = Type,
                MappingName = MappingName,
                MappingType = MappingType,
                DefaultValue = DefaultValue,
                ParameterName = ParameterName,
                LocalizedDisplayNames = LocalizedDisplayNames.Clone() as LocalizedDisplayNameInfoCollection,
                HasChangesInternal = HasChangesInternal
            };
        }

        /// <summary>
        /// A comparison filter needs a field of a comparable type and a default value of that type.
        /// Expects the EntityInfo and MethodInfo in the context.
        /// </summary>
        public void Validate(DataContext context, ValidationInfoCollection messages)
        {
            EntityInfo ei = context.Get<EntityInfo>();
            MethodInfo mi = context.Get<MethodInfo>();

            // Selects the filter types whose enum name starts with Comparison; a nonzero result
            // from ValidateComparisonFilter adds one error naming the filter, the method and the
            // entity, and other filter types pass unchecked.
            if (Type.ToString().StartsWith("Comparison") && ValidationHelper.ValidateComparisonFilter(this, ei) != 0)
            {
                messages.AddError(StringTable.FilterDescriptorInfoComaprisonTypeIsNotValid, Name, mi.Name, ei.FullName);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("filterDescriptor");
            writer.WriteAttributeString("name", Name);
            // The enums are written by member name, the form CreateFromXml parses back.
            writer.WriteAttributeString("type", Type.ToString());
            writer.WriteAttributeString("mappingName", MappingName);
            writer.WriteAttributeString("mappingType", MappingType.ToString());
            writer.WriteAttributeString("defaultValue", DefaultValue);
            writer.WriteAttributeString("parameterName", ParameterName);
            LocalizedDisplayNames.ToXml(writer);
            writer.WriteEndElement();
        }

        public static FilterDescriptorInfo CreateFromXml(XmlNode node)
        {
            // Missing attributes fall back to a Limit filter mapped to a field, with a null
            // default value.
            var info = new FilterDescriptorInfo
            {
                Name = XmlHelper.GetXmlAttributeValue(node, "name"),
                Type = XmlHelper.GetXmlAttributeValueAsEnum(node, "type", FilterTypes.Limit),
                MappingName = XmlHelper.GetXmlAttributeValue(node, "mappingName"),
                MappingType = XmlHelper.GetXmlAttributeValueAsEnum(node, "mappingType", MappingTypes.Field),
                DefaultValue = XmlHelper.GetXmlAttributeValue(node, "defaultValue", null),
                ParameterName = XmlHelper.GetXmlAttributeValue(node, "parameterName")
            };
            // Each localizedDisplayNames/localizedDisplayName child adds one display name.
            foreach (XmlNode n in node.SelectNodes("localizedDisplayNames/localizedDisplayName"))
            {
                info.LocalizedDisplayNames.Add(LocalizedDisplayNameInfo.CreateFromXml(n));
            }
            // Clears the flags set while reading so the filter starts unchanged.
            info.SetUnchanged();
            return info;
        }

        /// <summary>
        /// Reads the context's FilterDescriptor; a comparison's kind comes from its Operator property.
        /// The mapping, parameter and default value are read from the method's parameters.
        /// </summary>
        public static FilterDescriptorInfo CreateFrom(DataContext context)
        {
            FilterDescriptor fd = context.Get<FilterDescriptor>();
            // The Operator property is optional; when it is missing, or its value is not a string,
            // null is passed as the operator.
            Property op = fd.Properties.FirstOrDefault(p => p.Name == "Operator");
            // The display names are built from the filter descriptor itself.
            var info = new FilterDescriptorInfo
            {
                Name = fd.Name,
                Type = FilterHelper.ConvertToFilterTypes(fd.Type, op == null ? null : op.Value as string),
                LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection(fd)
            };
            info.SetUnchanged();
            return info;
        }
    }
}
