using System;
using System.Xml;

namespace BCSConnector.Helper
{
    /// <summary>
    /// Class <c>XmlHelper</c> contains handy methods to simplify reading and writing of XML files. 
    /// </summary>
    internal class XmlHelper
    {
        #region XML Attribute

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="string"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist, an <see cref="InvalidOperationException"/> exception is thrown.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <returns>The value of the attribute as <see cref="string"/></returns>
        public static string GetXmlAttributeValue(XmlNode node, string name)
        {
            return GetXmlAttributeValue(node, name, true, string.Empty);
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="string"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist, the default value is returned.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="defaultValue">A <see cref="string"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="string"/></returns>
        public static string GetXmlAttributeValue(XmlNode node, string name, string defaultValue)
        {
            return GetXmlAttributeValue(node, name, false, defaultValue);
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="string"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist and mandatory is <cref name="False"/>, the default value is returned
        /// otherwise an <see cref="InvalidOperationException"/> exception is thrown.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="mandatory">A <see cref="bool"/> indicates whether the attribute must exist or not</param>
        /// <param name="defaultValue">A <see cref="string"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="string"/></returns>
        public static string GetXmlAttributeValue(XmlNode node, string name, bool mandatory, string defaultValue)
        {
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
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="uint"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist, the default value is returned.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="defaultValue">A <see cref="uint"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="uint"/></returns>
        public static uint GetXmlAttributeValueAsUInt(XmlNode node, string name, uint defaultValue)
        {
            return GetXmlAttributeValueAsUInt(node, name, false, defaultValue);
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="uint"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist and mandatory is <cref name="False"/>, the default value is returned
        /// otherwise an <see cref="InvalidOperationException"/> exception is thrown.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="mandatory">A <see cref="bool"/> indicates whether the attribute must exist or not</param>
        /// <param name="defaultValue">A <see cref="uint"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="uint"/></returns>
        public static uint GetXmlAttributeValueAsUInt(XmlNode node, string name, bool mandatory, uint defaultValue)
        {
            string s = GetXmlAttributeValue(node, name, mandatory, string.Empty);

            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            uint i;

            if (!uint.TryParse(s, out i))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return i;
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="int"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist, the default value is returned.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="defaultValue">A <see cref="int"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="int"/></returns>
        public static int GetXmlAttributeValueAsInteger(XmlNode node, string name, int defaultValue)
        {
            return GetXmlAttributeValueAsInteger(node, name, false, defaultValue);
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="int"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist and mandatory is <cref name="False"/>, the default value is returned
        /// otherwise an <see cref="InvalidOperationException"/> exception is thrown.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="mandatory">A <see cref="bool"/> indicates whether the attribute must exist or not</param>
        /// <param name="defaultValue">A <see cref="int"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="int"/></returns>
        public static int GetXmlAttributeValueAsInteger(XmlNode node, string name, bool mandatory, int defaultValue)
        {
            string s = GetXmlAttributeValue(node, name, mandatory, string.Empty);

            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            int i;

            if (!int.TryParse(s, out i))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return i;
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="bool"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist, the default value is returned.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="defaultValue">A <see cref="bool"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="bool"/></returns>
        public static bool GetXmlAttributeValueAsBoolean(XmlNode node, string name, bool defaultValue)
        {
            return GetXmlAttributeValueAsBoolean(node, name, false, defaultValue);
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="bool"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist and mandatory is <cref name="False"/>, the default value is returned
        /// otherwise an <see cref="InvalidOperationException"/> exception is thrown.
        /// </summary>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="mandatory">A <see cref="bool"/> indicates whether the attribute must exist or not</param>
        /// <param name="defaultValue">A <see cref="bool"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="bool"/></returns>
        public static bool GetXmlAttributeValueAsBoolean(XmlNode node, string name, bool mandatory, bool defaultValue)
        {
            string s = GetXmlAttributeValue(node, name, mandatory, string.Empty);

            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            bool b;

            if (!bool.TryParse(s, out b))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return b;
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="Enum"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist, the default value is returned.
        /// </summary>
        /// <typeparam name="TEnumType">An <see cref="Enum"/> type</typeparam>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="defaultValue">An <see cref="Enum"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="Enum"/></returns>
        public static TEnumType GetXmlAttributeValueAsEnum<TEnumType>(XmlNode node, string name, TEnumType defaultValue)
            where TEnumType : struct
        {
            return GetXmlAttributeValueAsEnum(node, name, false, defaultValue);
        }

        /// <summary>
        /// Retrieves the value of an <see cref="XmlAttribute"/> as <see cref="Enum"/> from an <cref name="XmlNode"/> by its name. If the attribute does not exist and mandatory is <cref name="False"/>, the default value is returned
        /// otherwise an <see cref="InvalidOperationException"/> exception is thrown.
        /// </summary>
        /// <typeparam name="TEnumType">An <see cref="Enum"/> type</typeparam>
        /// <param name="node">A <see cref="XmlNode"/> to retrieve the attribute from</param>
        /// <param name="name">The name of the attribute</param>
        /// <param name="mandatory">A <see cref="bool"/> indicates whether the attribute must exist or not</param>
        /// <param name="defaultValue">An <see cref="Enum"/> value which will be returned if the attribute does not exist</param>
        /// <returns>The value of the attribute as <see cref="Enum"/></returns>
        public static TEnumType GetXmlAttributeValueAsEnum<TEnumType>(XmlNode node, string name, bool mandatory, TEnumType defaultValue)
            where TEnumType : struct
        {
            string s = GetXmlAttributeValue(node, name, mandatory, string.Empty);

            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            TEnumType value;

            if (!Enum.TryParse(s, out value))
            {
                throw new InvalidOperationException(string.Format("Attribute '{0}' is not valid for element '{1}'.", name, node.Name));
            }

            return value;
        }
        #endregion
    }
}
