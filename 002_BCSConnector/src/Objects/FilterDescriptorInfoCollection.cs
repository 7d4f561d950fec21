/*
 * Holds the filters of a method, finds one by name, copies them deeply by cloning each filter and
 * writes them as one filterDescriptors element.
 */
using System.Linq;
using System.Xml;

namespace BCSConnector.Objects
{
    internal class FilterDescriptorInfoCollection : InfoObjectCollection<FilterDescriptorInfo>
    {
        /// <summary>
        /// The filter with the name, or null.
        /// </summary>
        public FilterDescriptorInfo this[string name]
        {
            // Case-sensitive match; a null or empty name gives null, and the first match wins when
            // names repeat.
            get { return string.IsNullOrEmpty(name) ? null : this.FirstOrDefault(f => f.Name == name); }
        }

        public override object Clone()
        {
            var clone = new FilterDescriptorInfoCollection();
            foreach (FilterDescriptorInfo fdi in this)
            {
                clone.Add(fdi.Clone() as FilterDescriptorInfo);
            }
            // Restores the source's flag, which the adds above set.
            clone.HasChangesInternal = HasChangesInternal;
            return clone;
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("filterDescriptors");
            foreach (FilterDescriptorInfo fdi in this)
            {
                fdi.ToXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
