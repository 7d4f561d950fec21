/*
 * Holds the per-property assignments of an assignment activity. It finds items by Name,
 * deep-clones them, writes them as a named XML element with one child per item and validates each
 * item in turn.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    class AssignmentTargetPropertyInfoCollection : InfoObjectCollection<AssignmentTargetPropertyInfo>
    {
        public AssignmentTargetPropertyInfo this[string name]
        {
            get
            {
                // Finds the item whose Name matches name through the base class lookup.
                return GetItemByStringSelector(name, i => i.Name);
            }
        }


        public AssignmentTargetPropertyInfoCollection()
        {
        }
        

        public override object Clone()
        {
            // Clones each item instead of sharing references, then copies the collection's change
            // flag, so editing the copy leaves the original untouched.
            var collection = new AssignmentTargetPropertyInfoCollection();
            foreach (var item in this)
            {
                collection.Add(item.Clone() as AssignmentTargetPropertyInfo);
            }
            collection.HasChangesInternal = HasChangesInternal;
            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "TargetProperties");
        }

        /// <summary>
        /// rootName lets callers choose the wrapper element; the one-argument overload uses
        /// "TargetProperties", which is the name UpdateFromXmlInternal reads.
        /// </summary>
        public void ToXml(XmlTextWriter writer, string rootName)
        {
            writer.WriteStartElement(rootName);
            foreach (AssignmentTargetPropertyInfo item in this)
            {
                item.ToXml(writer);
            }
            writer.WriteEndElement();
        }


        public void Validate(ValidationInfoCollection messages)
        {
            foreach (var target in this) { target.Validate(messages); }
        }

        /// <summary>
        /// Returns the existing item with this name. Otherwise it returns a new item holding name
        /// and expression that is not added to this collection.
        /// </summary>
        public AssignmentTargetPropertyInfo GetOrCreate(string name, string expression)
        {
            var info = this[name];
            if (info == null) 
                return new AssignmentTargetPropertyInfo() { Name = name, Expression = expression };
            else
                return info;
        }
    }
}
