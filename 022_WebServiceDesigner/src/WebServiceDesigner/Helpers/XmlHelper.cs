using System;
using System.Security;
using System.Xml;

namespace WebServiceDesigner.Helpers
{
    internal class XmlHelper
    {
        #region Public Methods

        /// <summary>
        /// Replaces the XML reserved characters before writing into an XML document.
        /// </summary>
        public static string EncodeText(string text)
        {
            // Line breaks are removed before escaping, so encoding then decoding does not return
            // text that contained them.
            if (string.IsNullOrEmpty(text)) { return text; }

            return SecurityElement.Escape(text.Replace(Environment.NewLine, string.Empty));
        }

        /// <summary>
        /// Reverts the changes from the EncodeText procedure.
        /// </summary>
        public static string DecodeText(string text)
        {
            if (string.IsNullOrEmpty(text)) { return text; }

            // "&amp;" is replaced last so that "&amp;lt;" becomes "&lt;" and not "<".
            return text
                .Replace("&apos;", "'")
                .Replace("&quot;", "\"")
                .Replace("&gt;", ">")
                .Replace("&lt;", "<")
                .Replace("&amp;", "&");
        }

        /// <summary>
        /// Returns the attribute value and throws an exception if no name match found.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name)
        {
            string value = GetXmlAttributeValue(node, name, true, null);

            // Values read through this overload under the name "DataType" are migrated from
            // "Float" to "Single".
            if (name == "DataType")
            {
                value = MigrationHelper.MigrateFloatToSingle(value);
            }
            
            return value;
        }

        /// <summary>
        /// Returns the attribute value or the default value if no name match found.
        /// </summary>
        public static string GetXmlAttributeValue(XmlNode node, string name, string defaultValue)
        {
            return GetXmlAttributeValue(node, name, false, defaultValue);
        }

        public static string GetXmlAttributeValue(XmlNode node, string name, bool mandatory, string defaultValue)
        {
            // Attribute lookup is case-sensitive; a node without an attribute collection, such as
            // a text node, throws here.
            XmlAttribute attribute = node.Attributes[name];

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

        /// <summary>
        /// Returns the attribute value as unsigned integer or the default value if no name match found.
        /// </summary>
        public static uint GetXmlAttributeValueAsUInt(XmlNode node, string name, uint defaultValue)
        {
            return GetXmlAttributeValueAsUInt(node, name, false, defaultValue);
        }

        public static uint GetXmlAttributeValueAsUInt(XmlNode node, string name, bool mandatory, uint defaultValue)
        {
            string value = GetXmlAttributeValue(node, name, mandatory, string.Empty);
            // Missing and empty attributes both return the default, even when mandatory, because
            // the inner lookup defaults to an empty string.
            if (string.IsNullOrEmpty(value)) { return defaultValue; }

            uint result;

            // Negative numbers and values over UInt32.MaxValue are rejected with an exception
            // rather than the default.
            if (!uint.TryParse(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return result;
        }

        /// <summary>
        /// Returns the attribute value as integer or the default value if no name match found.
        /// </summary>
        public static int GetXmlAttributeValueAsInteger(XmlNode node, string name, int defaultValue)
        {
            return GetXmlAttributeValueAsInteger(node, name, false, defaultValue);
        }

        public static int GetXmlAttributeValueAsInteger(XmlNode node, string name, bool mandatory, int defaultValue)
        {
            string value = GetXmlAttributeValue(node, name, mandatory, string.Empty);
            if (string.IsNullOrEmpty(value)) { return defaultValue; }

            int result;

            if (!int.TryParse(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return result;
        }

        /// <summary>
        /// Returns the attribute value as boolean or the default value if no name match found.
        /// </summary>
        public static bool GetXmlAttributeValueAsBoolean(XmlNode node, string name, bool defaultValue)
        {
            return GetXmlAttributeValueAsBoolean(node, name, false, defaultValue);
        }

        public static bool GetXmlAttributeValueAsBoolean(XmlNode node, string name, bool mandatory, bool defaultValue)
        {
            string value = GetXmlAttributeValue(node, name, mandatory, string.Empty);
            if (string.IsNullOrEmpty(value)) { return defaultValue; }

            bool result;

            if (!bool.TryParse(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return result;
        }

        /// <summary>
        /// Returns the first attribute value as boolean or the default value if no name match found.
        /// </summary>
        public static bool GetXmlAttributeValueAsBoolean(XmlNode node, bool defaultValue, params string[] names)
        {
            // Returns the first name that is present and parses; missing or unparsable names are
            // skipped, and the default is used when none qualify.
            foreach (string name in names)
            {
                try
                {
                    return GetXmlAttributeValueAsBoolean(node, name, true, defaultValue);
                }
                catch
                {
                    continue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the attribute as an enumeration type or the default value if no name match found.
        /// </summary>
        public static TEnumType GetXmlAttributeValueAsEnum<TEnumType>(XmlNode node, string name, TEnumType defaultValue) where TEnumType : struct
        {
            return GetXmlAttributeValueAsEnum(node, name, false, defaultValue);
        }

        public static TEnumType GetXmlAttributeValueAsEnum<TEnumType>(XmlNode node, string name, bool mandatory, TEnumType defaultValue) where TEnumType : struct
        {
            string value = GetXmlAttributeValue(node, name, mandatory, string.Empty);
            if (string.IsNullOrEmpty(value)) { return defaultValue; }

            TEnumType result;

            // Enum.TryParse is case-sensitive and also accepts numeric strings, including numbers
            // with no defined member.
            if (!Enum.TryParse<TEnumType>(value, out result))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return result;
        }

        #endregion
    }
}
