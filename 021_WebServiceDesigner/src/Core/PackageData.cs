/*
 * Carries a package's descriptive fields as strings and converts them to and from a single Package
 * XML element whose attributes bear the property names. ToXml writes all eleven attributes in a
 * fixed order. CreateFromXml reads them back by name from the document's root element, whatever
 * that element is called.
 */
using System.IO;
using System.Xml;

namespace WebServiceDesigner.Core
{
    internal class PackageData
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Version { get; set; }
        public string ServiceApplication { get; set; }
        public string Description { get; set; }
        public string UnicodeSystem { get; set; }
        public string WebServiceType { get; set; }
        public string WebServiceData { get; set; }
        public string FeatureID { get; set; }
        public string SolutionID { get; set; }
        public string SolutionFileName { get; set; }

        public string ToXml()
        {
            // The XML writer sits inside the StringWriter and is disposed first, so its buffered
            // output is flushed before the string is read.
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.Indented })
                {
                    // WriteStartDocument is never called, so the output holds no XML declaration,
                    // only the indented Package element.
                    xmlTextWriter.WriteStartElement("Package");
                    xmlTextWriter.WriteAttributeString("Name", Name);
                    xmlTextWriter.WriteAttributeString("Title", Title);
                    xmlTextWriter.WriteAttributeString("Version", Version);
                    xmlTextWriter.WriteAttributeString("ServiceApplication", ServiceApplication);
                    xmlTextWriter.WriteAttributeString("Description", Description);
                    xmlTextWriter.WriteAttributeString("UnicodeSystem", UnicodeSystem);
                    xmlTextWriter.WriteAttributeString("WebServiceType", WebServiceType);
                    xmlTextWriter.WriteAttributeString("WebServiceData", WebServiceData);
                    xmlTextWriter.WriteAttributeString("FeatureID", FeatureID);
                    xmlTextWriter.WriteAttributeString("SolutionID", SolutionID);
                    xmlTextWriter.WriteAttributeString("SolutionFileName", SolutionFileName);
                    xmlTextWriter.WriteEndElement();
                }

                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// LoadXml throws XmlException when the text is not well-formed XML; the name of the root
        /// element is not checked.
        /// </summary>
        public static PackageData CreateFromXml(string xml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the input are not
            // fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xml);
            XmlElement element = xmlDocument.DocumentElement;

            // Each attribute goes through XmlHelper.GetXmlAttributeValue; only WebServiceType
            // passes string.Empty as an extra argument.
            return new PackageData()
            {
                Name = Helpers.XmlHelper.GetXmlAttributeValue(element, "Name"),
                Title = Helpers.XmlHelper.GetXmlAttributeValue(element, "Title"),
                Version = Helpers.XmlHelper.GetXmlAttributeValue(element, "Version"),
                ServiceApplication = Helpers.XmlHelper.GetXmlAttributeValue(element, "ServiceApplication"),
                Description = Helpers.XmlHelper.GetXmlAttributeValue(element, "Description"),
                UnicodeSystem = Helpers.XmlHelper.GetXmlAttributeValue(element, "UnicodeSystem"),
                WebServiceType = Helpers.XmlHelper.GetXmlAttributeValue(element, "WebServiceType", string.Empty),
                WebServiceData = Helpers.XmlHelper.GetXmlAttributeValue(element, "WebServiceData"),
                FeatureID = Helpers.XmlHelper.GetXmlAttributeValue(element, "FeatureID"),
                SolutionID = Helpers.XmlHelper.GetXmlAttributeValue(element, "SolutionID"),
                SolutionFileName = Helpers.XmlHelper.GetXmlAttributeValue(element, "SolutionFileName")
            };
        }
    }
}
