/*
 * Carries the description of one deployed package as eleven string properties and converts it to
 * and from a single indented Package XML element with one attribute per property. CreateFromXml
 * reads the root element's attributes through XmlHelper, which throws InvalidOperationException
 * for any missing attribute except WebServiceType, which defaults to empty.
 * SharePointHelper.GetPackages fills instances from feature and solution data.
 */
using System.IO;
using System.Xml;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Core
{
    internal class PackageData
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Filled by SharePointHelper from the feature's service-application property.
        /// </summary>
        public string ServiceApplication { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Kept as text; SharePointHelper supplies "True" when the feature has no such property.
        /// </summary>
        public string UnicodeSystem { get; set; }
        public string WebServiceType { get; set; }
        /// <summary>
        /// SharePointHelper does not decode this value, unlike the name, title, version, service
        /// application and description.
        /// </summary>
        public string WebServiceData { get; set; }
        /// <summary>
        /// FeatureID and SolutionID hold GUIDs formatted with Guid.ToString.
        /// </summary>
        public string FeatureID { get; set; }
        public string SolutionID { get; set; }
        public string SolutionFileName { get; set; }

        /// <summary>
        /// Converts this instance into an XML-based package data description.
        /// </summary>
        public string ToXml()
        {
            // The writer escapes reserved characters in attribute values, so CreateFromXml gets
            // back the same text for each property that was set.
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter) { Formatting = System.Xml.Formatting.Indented })
                {
                    xmlWriter.WriteStartElement("Package");
                    xmlWriter.WriteAttributeString("Name", Name);
                    xmlWriter.WriteAttributeString("Title", Title);
                    xmlWriter.WriteAttributeString("Version", Version);
                    xmlWriter.WriteAttributeString("ServiceApplication", ServiceApplication);
                    xmlWriter.WriteAttributeString("Description", Description);
                    xmlWriter.WriteAttributeString("UnicodeSystem", UnicodeSystem);
                    xmlWriter.WriteAttributeString("WebServiceType", WebServiceType);
                    xmlWriter.WriteAttributeString("WebServiceData", WebServiceData);
                    xmlWriter.WriteAttributeString("FeatureID", FeatureID);
                    xmlWriter.WriteAttributeString("SolutionID", SolutionID);
                    xmlWriter.WriteAttributeString("SolutionFileName", SolutionFileName);
                    xmlWriter.WriteEndElement();
                }

                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Creates and returns a package data instance from an XML-based package description.
        /// </summary>
        public static PackageData CreateFromXml(string xml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // LoadXml throws XmlException on malformed input, and it is not caught here.
            xmlDocument.LoadXml(xml);

            XmlElement xmlPackage = xmlDocument.DocumentElement;

            return new PackageData
            {
                Name = XmlHelper.GetXmlAttributeValue(xmlPackage, "Name"),
                Title = XmlHelper.GetXmlAttributeValue(xmlPackage, "Title"),
                Version = XmlHelper.GetXmlAttributeValue(xmlPackage, "Version"),
                ServiceApplication = XmlHelper.GetXmlAttributeValue(xmlPackage, "ServiceApplication"),
                Description = XmlHelper.GetXmlAttributeValue(xmlPackage, "Description"),
                UnicodeSystem = XmlHelper.GetXmlAttributeValue(xmlPackage, "UnicodeSystem"),
                WebServiceType = XmlHelper.GetXmlAttributeValue(xmlPackage, "WebServiceType", string.Empty),
                WebServiceData = XmlHelper.GetXmlAttributeValue(xmlPackage, "WebServiceData"),
                FeatureID = XmlHelper.GetXmlAttributeValue(xmlPackage, "FeatureID"),
                SolutionID = XmlHelper.GetXmlAttributeValue(xmlPackage, "SolutionID"),
                SolutionFileName = XmlHelper.GetXmlAttributeValue(xmlPackage, "SolutionFileName"),
            };
        }
    }
}
