using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ERPConnectServices
{
    /// <summary>
    /// Die Liste von der Konfigurationsinformation für die hier vorhandenen Webdienste.
    /// </summary>
    internal sealed class WebServiceOptionList : List<WebServiceOption>
    {
        /// <summary>
        /// Create a configuration object list instance.
        /// </summary>
        public WebServiceOptionList()
        {
        }

        /// <summary>
        /// Create an object list from a XML configuration string.
        /// </summary>
        /// <param name="xml">The XML configuration string.</param>
        public WebServiceOptionList(string xml)
        {
            // Null or empty XML gives an empty list.
            if (string.IsNullOrEmpty(xml))
                return;

            var optionsDocument = new XmlDocument();
            try
            {
                optionsDocument.LoadXml(xml);
                // Every child of the root is read as one option, whatever its element name.
                // Entries with the same name are all kept, in document order.
                foreach (XmlNode item in optionsDocument.DocumentElement.ChildNodes)
                    Add(new WebServiceOption(item.InnerText));
            }
            catch
            {
                // Bei Fehler wird die Funktion beendet, die Liste enthält dann nur die bis dahin gelesenen Einträge.
            }
        }

        /// <summary>
        /// Den Webdienst anhand des gegeben Namens holen.
        /// </summary>
        /// <param name="serviceName">Der Name des Webdienstes.</param>
        public WebServiceOption this[string serviceName]
        {
            get
            {
                var index = IndexOf(serviceName);
                // When names repeat, the first match wins.
                return index == -1 ? null : this[index];
            }
        }

        /// <summary>
        /// The option must not be null. It is matched by ServiceName only.
        /// </summary>
        public int IndexOf(WebServiceOption option)
        {
            return IndexOf(option.ServiceName);
        }

        public int IndexOf(string serviceName)
        {
            // Names are compared with ==, so case and spelling must match exactly. A null or empty
            // name never matches.
            if (!string.IsNullOrEmpty(serviceName))
                for (var index = 0; index < Count; index++)
                    if (this[index].ServiceName == serviceName)
                        return index;
            return -1;
        }

        public bool Contains(WebServiceOption option)
        {
            return IndexOf(option) > -1;
        }

        /// <summary>
        /// An entry with the same name is replaced in place and keeps its position. Returns false
        /// only for null.
        /// </summary>
        public bool AddOrReplace(WebServiceOption option)
        {
            if (option != null)
            {
                var index = IndexOf(option);
                if (index == -1)
                    Add(option);
                else
                    this[index] = option;
                return true;
            }
            return false;
        }

        public void Delete(WebServiceOption option)
        {
            if (option == null)
                return;
            var index = IndexOf(option);
            if (index >= 0)
                Remove(this[index]);
        }

        /// <summary>
        /// Writes one line per entry in the joined, unencoded form. This is not the stored format.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (var item in this)
                builder.AppendLine(item.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// This is the form the string constructor reads back.
        /// </summary>
        public string ToXml()
        {
            var builder = new StringBuilder();
            builder.Append("<WebServiceOptions>");
            foreach (var item in this)
                builder.Append(item.ToXml());
            builder.Append("</WebServiceOptions>");
            return builder.ToString();
        }
    }
}
