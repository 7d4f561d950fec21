/*
 * Keeps WebServiceOption entries keyed by service name and stores them as XML. ToXml writes a root
 * element with one child per option holding its encoded text, and the string constructor reads
 * every child of the root back through the WebServiceOption text constructor. Lookups compare
 * service names with ordinal, case-sensitive equality and return the first match, so AddOrReplace
 * keeps names unique in a list built through it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using System.Xml;

namespace ERPConnectServices
{
    internal sealed class WebServiceOptionList : List<WebServiceOption>
    {
        #region Constructors

        public WebServiceOptionList()
        {
        }

        public WebServiceOptionList(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument document = new XmlDocument();

                // Parsing errors are swallowed: malformed XML gives an empty list, and a bad child
                // stops reading but keeps the options read before it.
                try
                {
                    document.LoadXml(xml);
                    foreach (XmlNode node in document.DocumentElement.ChildNodes)
                    {
                        this.Add(new WebServiceOption(node.InnerText));
                    }
                }
                catch { }
            }
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Returns null rather than throwing when no option has the given name.
        /// </summary>
        public WebServiceOption this[string serviceName]
        {
            get
            {
                int index = IndexOf(serviceName);

                if (index != -1)
                {
                    return base[index];
                }

                return null;
            }
        }

        #endregion

        #region Public Methods

        public int IndexOf(WebServiceOption option)
        {
            return IndexOf(option.ServiceName);
        }

        public int IndexOf(string serviceName)
        {
            // A null or empty name never matches and gives -1.
            if (!string.IsNullOrEmpty(serviceName))
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (base[i].ServiceName == serviceName) { return i; }
                }
            }

            return -1;
        }

        public bool Contains(WebServiceOption option)
        {
            return (IndexOf(option) > -1);
        }

        /// <summary>
        /// Returns false only for a null option; a replacement keeps the old entry's position in
        /// the list.
        /// </summary>
        public bool AddOrReplace(WebServiceOption option)
        {
            if (option != null)
            {
                int index = IndexOf(option);

                if (index == -1)
                {
                    Add(option);
                    return true;
                }
                else
                {
                    base[index] = option;
                    return true;
                }
            }

            return false;
        }

        public void Delete(WebServiceOption option)
        {
            if (option != null)
            {
                int index = IndexOf(option);

                if (index >= 0)
                {
                    // The option at the found index is removed, which may be a different instance
                    // from the argument as long as the service name matches.
                    Remove(base[index]);
                }
            }
        }

        /// <summary>
        /// Writes one line per option in "name|proxy" form, with a newline after each.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (WebServiceOption item in this)
            {
                builder.AppendLine(item.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Converts this instance into an XML-based web service option list description.
        /// </summary>
        public string ToXml()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("<WebServiceOptions>");

            foreach (WebServiceOption item in this)
            {
                builder.Append(item.ToXml());
            }

            builder.Append("</WebServiceOptions>");

            return builder.ToString();
        }

        #endregion
    }
}
