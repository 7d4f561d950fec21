/*
 * Converts text to and from XML-escaped form and reads typed attribute values from XmlNode
 * objects. Every typed reader goes through the four-argument GetXmlAttributeValue and treats an
 * absent optional attribute or an empty one as the default. They throw InvalidOperationException
 * naming the attribute and the element when a mandatory attribute is missing or a value does not
 * parse.
 */
using System;
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.Helpers
{
    internal static class XmlHelper
    {
        public static string EncodeText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // Environment.NewLine sequences are removed before escaping, so line breaks are lost
            // and DecodeText cannot restore them; SecurityElement.Escape then turns <, >, ", ' and
            // & into entities.
            return System.Security.SecurityElement.Escape(text.Replace(Environment.NewLine, string.Empty));
        }

        /// <summary>
        /// Reverses the five entities that EncodeText produces; null and empty input come back
        /// unchanged, and other entities such as numeric character references stay as written.
        /// </summary>
        public static string DecodeText(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // "&amp;" is replaced last so text such as "&amp;lt;" decodes to "&lt;" instead of
            // "<".
            return text.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");
        }

        public static string GetXmlAttributeValue(this XmlNode node, string name)
        {
            // The one-name overload makes the attribute mandatory; for the DataType attribute
            // only, the value also passes through MigrationHelper.MigrateFloatToSingle before it
            // is returned.
            string value = XmlHelper.GetXmlAttributeValue(node, name, true, null);
            if (name == "DataType")
            {
                value = MigrationHelper.MigrateFloatToSingle(value);
            }
            return value;
        }

        public static string GetXmlAttributeValue(this XmlNode node, string name, string defaultValue)
        {
            return XmlHelper.GetXmlAttributeValue(node, name, false, defaultValue);
        }

        /// <summary>
        /// A present attribute is returned even when its value is empty; otherwise mandatory
        /// decides between throwing and returning defaultValue.
        /// </summary>
        public static string GetXmlAttributeValue(this XmlNode node, string name, bool mandatory, string defaultValue)
        {
            var attribute = node.Attributes[name];
            if (attribute != null)
            {
                return attribute.Value;
            }
            if (mandatory)
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' missing for element '{1}'.", name, node.Name));
            }
            return defaultValue;
        }

        public static uint GetXmlAttributeValueAsUInt(this XmlNode node, string name, uint defaultValue)
        {
            return XmlHelper.GetXmlAttributeValueAsUInt(node, name, false, defaultValue);
        }

        public static uint GetXmlAttributeValueAsUInt(this XmlNode node, string name, bool mandatory, uint defaultValue)
        {
            // Passing string.Empty as the fallback lets one emptiness check cover both an absent
            // optional attribute and a present empty one, and both give defaultValue.
            // uint.TryParse rejects negative numbers, so "-1" throws.
            string value = XmlHelper.GetXmlAttributeValue(node, name, mandatory, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            uint result;
            if (!uint.TryParse(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }
            return result;
        }

        public static int GetXmlAttributeValueAsInteger(this XmlNode node, string name, int defaultValue)
        {
            return XmlHelper.GetXmlAttributeValueAsInteger(node, name, false, defaultValue);
        }

        public static int GetXmlAttributeValueAsInteger(this XmlNode node, string name, bool mandatory, int defaultValue)
        {
            string value = XmlHelper.GetXmlAttributeValue(node, name, mandatory, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            int result;
            if (!int.TryParse(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }
            return result;
        }

        public static bool GetXmlAttributeValueAsBoolean(this XmlNode node, string name, bool defaultValue)
        {
            return XmlHelper.GetXmlAttributeValueAsBoolean(node, name, false, defaultValue);
        }

        public static bool GetXmlAttributeValueAsBoolean(this XmlNode node, string name, bool mandatory, bool defaultValue)
        {
            string value = XmlHelper.GetXmlAttributeValue(node, name, mandatory, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            bool result;
            // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
            // whitespace, so "1" or "yes" throws.
            if (!bool.TryParse(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }
            return result;
        }

        /// <summary>
        /// Tries the names in order and returns the first usable result; each is read as mandatory,
        /// so a missing or invalid attribute throws and is skipped. A present but empty attribute
        /// stops the search with defaultValue. With names "A","B", A missing and B="true", the
        /// result is true.
        /// </summary>
        public static bool GetXmlAttributeValueAsBoolean(this XmlNode node, bool defaultValue, params string[] names)
        {
            foreach (var name in names)
            {
                try
                {
                    return XmlHelper.GetXmlAttributeValueAsBoolean(node, name, true, defaultValue);
                }
                catch
                {
                }
            }
            return defaultValue;
        }

        public static TEnumType GetXmlAttributeValueAsEnum<TEnumType>(this XmlNode node, string name, TEnumType defaultValue) where TEnumType : struct
        {
            return XmlHelper.GetXmlAttributeValueAsEnum(node, name, false, defaultValue);
        }

        public static TEnumType GetXmlAttributeValueAsEnum<TEnumType>(this XmlNode node, string name, bool mandatory, TEnumType defaultValue) where TEnumType : struct
        {
            string value = XmlHelper.GetXmlAttributeValue(node, name, mandatory, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            TEnumType result;
            // Enum.TryParse here is case-sensitive and also accepts numeric text, so "7" parses
            // even when no member has that value.
            if (!Enum.TryParse<TEnumType>(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }
            return result;
        }
    }
}
