/*
 * Models one entity field with change tracking and carries it through three forms: the '#'-joined
 * text entry handled by Parse and ToString, an XML field element handled by CreateFromXml and
 * ToXml, and the type descriptor child that FieldInfoCollection builds from it. Every setter goes
 * through SetProperty, the display names count toward HasChanges, and each factory ends with
 * SetUnchanged so a freshly read field reports no changes.
 */
using System.Diagnostics;
using System.Xml;
using BCSConnector.Helper;

namespace BCSConnector.Objects
{
    /// <summary>
    /// A field of an entity: the SAP field (FieldName) and the property it becomes (Name).
    /// </summary>
    [DebuggerDisplay("Name = {Name}, FieldName = {FieldName}, TypeName = {TypeName}")]
    internal class FieldInfo : InfoObject
    {
        /// <summary>
        /// Stays null or empty until a property name is set, which lets Name derive its value from
        /// _fieldName.
        /// </summary>
        private string _name;
        private string _fieldName;
        private string _typeName;
        private string _formatType;
        private int _length;
        private bool _isSelected;
        private bool _isIdentifier;
        private bool _setAsTitle;
        private LocalizedDisplayNameInfoCollection _localizedDisplayNames;

        public FieldInfo()
        {
            // The collection must exist before SetUnchanged, which calls into it; SetUnchanged
            // then clears any change the assignment recorded.
            LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();
            SetUnchanged();
        }

        /// <summary>
        /// The property name; until one is set, the field name made a valid identifier.
        /// </summary>
        public string Name
        {
            // The derived name is not stored, so it follows later FieldName changes until Name is
            // set; an empty _name and an unset one behave alike.
            get { return string.IsNullOrEmpty(_name) ? ConvertHelper.ConvertNameToValidIdentifier(_fieldName) : _name; }
            set { SetProperty(value, ref _name); }
        }

        public string FieldName
        {
            get { return _fieldName; }
            set { SetProperty(value, ref _fieldName); }
        }

        public string TypeName
        {
            get { return _typeName; }
            set { SetProperty(value, ref _typeName); }
        }

        public string FormatType
        {
            get { return _formatType; }
            set { SetProperty(value, ref _formatType); }
        }

        public int Length
        {
            get { return _length; }
            set { SetProperty(value, ref _length); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(value, ref _isSelected); }
        }

        public bool IsIdentifier
        {
            get { return _isIdentifier; }
            set { SetProperty(value, ref _isIdentifier); }
        }

        public bool SetAsTitle
        {
            get { return _setAsTitle; }
            set { SetProperty(value, ref _setAsTitle); }
        }

        public LocalizedDisplayNameInfoCollection LocalizedDisplayNames
        {
            get { return _localizedDisplayNames; }
            set { SetProperty(value, ref _localizedDisplayNames, true); }
        }

        public override bool HasChanges
        {
            // A change inside the display names counts as a change of the field even when no
            // setter of the field ran.
            get { return base.HasChanges || (LocalizedDisplayNames != null && LocalizedDisplayNames.HasChanges); }
        }

        public override void SetUnchanged()
        {
            LocalizedDisplayNames.SetUnchanged();
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // Copies _name rather than Name so an unset name stays unset and keeps following
            // FieldName in the copy; the display names are cloned so the copies can be edited
            // apart, and HasChangesInternal comes last so it overrides whatever the setter calls
            // above recorded.
            return new FieldInfo
            {
                _name = _name,
                FieldName = FieldName,
                TypeName = TypeName,
                FormatType = FormatType,
                Length = Length,
                IsSelected = IsSelected,
                IsIdentifier = IsIdentifier,
                SetAsTitle = SetAsTitle,
                LocalizedDisplayNames = LocalizedDisplayNames.Clone() as LocalizedDisplayNameInfoCollection,
                HasChangesInternal = HasChangesInternal
            };
        }

        /// <summary>
        /// The entry of the entity's StructureFields property that the connector reads:
        /// FieldName#TypeName#Name#selected#Length#display names#title#FormatType, each part encoded.
        /// Identifiers are kept by the entity itself.
        /// </summary>
        public override string ToString()
        {
            // Null strings become empty parts and the flags are written as 1 or 0: a selected,
            // non-title field of length 18 gives 1, 18 and 0 in the fourth, fifth and seventh
            // parts.
            return string.Join("#",
                ConvertHelper.Encode(FieldName ?? string.Empty),
                ConvertHelper.Encode(TypeName ?? string.Empty),
                ConvertHelper.Encode(Name ?? string.Empty),
                IsSelected ? "1" : "0",
                Length.ToString(),
                ConvertHelper.Encode(LocalizedDisplayNames.ToString()),
                SetAsTitle ? "1" : "0",
                ConvertHelper.Encode(FormatType ?? string.Empty));
        }

        /// <summary>
        /// Reads an entry written by ToString; missing trailing parts keep their defaults.
        /// </summary>
        public static FieldInfo Parse(string text)
        {
            string[] parts = text.Split('#');
            // Only the first four parts are required, so an entry such as A#B#C#1 parses with
            // length 0, no display names, no title and no format.
            if (parts.Length < 4)
            {
                throw new ModelException("Field definition has incorrect format");
            }
            // The type name passes through TypeHelper.GetDotNetTypeName, and Name is set
            // explicitly, so a name that was derived when written is stored as set after reading;
            // an empty third part leaves it derived.
            var fi = new FieldInfo
            {
                FieldName = ConvertHelper.Decode(parts[0]),
                TypeName = TypeHelper.GetDotNetTypeName(ConvertHelper.Decode(parts[1])),
                Name = ConvertHelper.Decode(parts[2]),
                IsSelected = parts[3] == "1"
            };
            int length;
            // A length part that is not an integer is ignored and the length stays 0.
            if (parts.Length > 4 && int.TryParse(parts[4], out length))
            {
                fi.Length = length;
            }
            if (parts.Length > 5)
            {
                fi.LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection(ConvertHelper.Decode(parts[5]));
            }
            if (parts.Length > 6)
            {
                fi.SetAsTitle = parts[6] == "1";
            }
            // An empty format part leaves FormatType null rather than empty.
            if (parts.Length > 7 && parts[7].Length > 0)
            {
                fi.FormatType = ConvertHelper.Decode(parts[7]);
            }
            // Clears any change flags the setters above recorded, so a parsed field starts
            // unchanged.
            fi.SetUnchanged();
            return fi;
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("field");
            // Name writes the derived name when none was set, so reading it back through
            // CreateFromXml stores it as set; the booleans are written as True or False.
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("fieldName", FieldName);
            writer.WriteAttributeString("typeName", TypeName);
            writer.WriteAttributeString("formatType", FormatType);
            writer.WriteAttributeString("length", Length.ToString());
            writer.WriteAttributeString("isSelected", IsSelected.ToString());
            writer.WriteAttributeString("isIdentifier", IsIdentifier.ToString());
            writer.WriteAttributeString("setAsTitle", SetAsTitle.ToString());
            LocalizedDisplayNames.ToXml(writer);
            writer.WriteEndElement();
        }

        public static FieldInfo CreateFromXml(XmlNode node)
        {
            // Missing optional attributes fall back to a null format, length 0 and false for each
            // flag; IsIdentifier is read here, unlike in Parse.
            var fi = new FieldInfo
            {
                Name = XmlHelper.GetXmlAttributeValue(node, "name"),
                FieldName = XmlHelper.GetXmlAttributeValue(node, "fieldName"),
                TypeName = XmlHelper.GetXmlAttributeValue(node, "typeName"),
                FormatType = XmlHelper.GetXmlAttributeValue(node, "formatType", null),
                Length = XmlHelper.GetXmlAttributeValueAsInteger(node, "length", 0),
                IsSelected = XmlHelper.GetXmlAttributeValueAsBoolean(node, "isSelected", false),
                IsIdentifier = XmlHelper.GetXmlAttributeValueAsBoolean(node, "isIdentifier", false),
                SetAsTitle = XmlHelper.GetXmlAttributeValueAsBoolean(node, "setAsTitle", false)
            };
            // Each localizedDisplayNames/localizedDisplayName child becomes one display name in
            // the collection made by the constructor.
            foreach (XmlNode n in node.SelectNodes("localizedDisplayNames/localizedDisplayName"))
            {
                fi.LocalizedDisplayNames.Add(LocalizedDisplayNameInfo.CreateFromXml(n));
            }
            fi.SetUnchanged();
            return fi;
        }
    }
}
