/*
 * Holds licenses looked up by product name and converts them to and from XML of the form
 * <Licenses><License>…</License>…</Licenses>, where each element holds one license's encrypted
 * string. Lookups return the first entry with an exactly matching name, and AddOrReplace keeps one
 * entry per product when all additions go through it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ERPConnectServices.Licensing
{
    internal sealed class LicenseList: List<License>
    {
        /// <summary>
        /// Returns null instead of throwing when no license has that product name.
        /// </summary>
        public new License this[string productName]
        {
            get
            {
                int index = this.IndexOf(productName);
                return index == -1 ? null : base[index];
            }
        }

        // constructors
        public LicenseList()
        {
        }

        public LicenseList(string xml)
        {
            if(!String.IsNullOrEmpty(xml))
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the loader from fetching external DTDs or entities while
                // reading the stored farm property.
                doc.XmlResolver = null;
                // Any parse or decode error is swallowed: licenses added before the failing node
                // stay, the rest are dropped, e.g. a bad third node leaves two entries.
                try
                {
                    doc.LoadXml(xml);
                    // Each child element's InnerText goes to License(string); element names are
                    // not checked.
                    foreach(XmlNode node in doc.DocumentElement.ChildNodes)
                        this.Add(new License(node.InnerText));
                }
                catch
                {
                }
            }
        }

        // public methods
        public new int IndexOf(License license)
        {
            return this.IndexOf(license.ProductName);
        }

        /// <summary>
        /// Matching is exact and case-sensitive; a null or empty name always gives -1.
        /// </summary>
        public int IndexOf(string productName)
        {
            if(!String.IsNullOrEmpty(productName))
            {
                for(int i = 0; i < this.Count; i++)
                {
                    if(base[i].ProductName == productName)
                        return i;
                }
            }
            return -1;
        }

        public new bool Contains(License license)
        {
            return this.IndexOf(license) > -1;
        }

        public bool AddOrReplace(License license)
        {
            if(license != null)
            {
                int index = this.IndexOf(license);
                if(index == -1)
                {
                    base.Add(license);
                    return true;
                }
                // An existing trial or expired license is replaced by any license; a current full
                // license is replaced only by another non-trial one, so adding a trial over it
                // returns false and changes nothing.
                if(base[index].IsTrail || base[index].IsExpired || !license.IsTrail)
                {
                    base[index] = license;
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach(License license in this)
                sb.AppendLine(license.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Produces the format the XML constructor reads back, with an empty list giving
        /// "&lt;Licenses&gt;&lt;/Licenses&gt;".
        /// </summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<Licenses>");
            foreach(License license in this)
                sb.Append(license.ToEncryptedXml());
            sb.Append("</Licenses>");
            return sb.ToString();
        }
    }
}
