/*
 * Holds licenses keyed by product name and converts them to and from the XML string kept in the
 * farm property bag. Lookups are linear scans on the exact product name. AddOrReplace keeps one
 * entry per product and decides when a stored license may be overwritten. ToXml produces the
 * Licenses wrapper that the XML constructor reads back.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ERPConnectServices.Licensing
{
    internal sealed class LicenseList : List<License>
    {
        #region Properties
        /// <summary>
        /// Returns the first license with that product name, or null when none matches or the name
        /// is empty.
        /// </summary>
        public License this[string productName]
        {
            get
            {
                int index = this.IndexOf(productName);
                if (index != -1)
                {
                    return this[index];
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LicenseList class.
        /// </summary>
        public LicenseList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LicenseList class that contains elements copied from the XML specified.
        /// </summary>
        /// <param name="xml">XML with license data.</param>
        public LicenseList(string xml)
        {
            // Null or empty XML gives an empty list. Each child of the root element is read from
            // its inner text as one encoded license. If any child fails to parse, the empty catch
            // ends loading and keeps only the licenses added before it.
            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, the document does not fetch external resources such as DTDs
                // while loading.
                document.XmlResolver = null;
                try
                {
                    document.LoadXml(xml);
                    foreach (XmlNode node in document.DocumentElement.ChildNodes)
                    {
                        this.Add(new License(node.InnerText));
                    }
                }
                catch { }
            }
        }
        #endregion Constructors

        #region Member
        public int IndexOf(License license)
        {
            return this.IndexOf(license.ProductName);
        }

        /// <summary>
        /// Uses an exact, case-sensitive comparison on ProductName; an empty name returns -1
        /// without scanning.
        /// </summary>
        public int IndexOf(string productName)
        {
            if (!string.IsNullOrEmpty(productName))
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].ProductName == productName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public bool Contains(License license)
        {
            return this.IndexOf(license) > -1;
        }

        /// <summary>
        /// Adds the license when no license of that product exists; otherwise replaces the stored
        /// one unless a trial would overwrite an unexpired non-trial license. Example: the stored
        /// license is non-trial and expires next year, and the new one is a trial. The stored
        /// license is neither trial nor expired and the new one is a trial, so the method returns
        /// false and nothing changes. Had the stored license expired, the trial would replace it. A
        /// null license returns false.
        /// </summary>
        public bool AddOrReplace(License license)
        {
            if (license != null)
            {
                int index = this.IndexOf(license);
                if (index == -1)
                {
                    this.Add(license);
                    return true;
                }
                else
                {
                    // Never replace THE LICENSE if it is not a trail license or the value to replace is a trail license
                    if (this[index].IsTrail || this[index].IsExpired || !license.IsTrail)
                    {
                        this[index] = license;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion Member

        #region Implementation
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            foreach (License license in this)
            {
                result.AppendLine(license.ToString());
            }
            return result.ToString();
        }
        #endregion Implementation

        #region Serialization
        /// <summary>
        /// Wraps each license's encoded XML in a Licenses element. An empty list gives
        /// "&lt;Licenses&gt;&lt;/Licenses&gt;", which the XML constructor reads back as an empty
        /// list.
        /// </summary>
        public string ToXml()
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<Licenses>");
            foreach (License license in this)
            {
                xml.Append(license.ToEncryptedXml());
            }
            xml.Append("</Licenses>");
            return xml.ToString();
        }
        #endregion Serialization
    }
}
