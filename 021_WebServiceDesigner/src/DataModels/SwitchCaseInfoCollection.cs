/*
 * Holds the switch cases of a switch activity. It finds cases by ID, deep-clones them, writes them
 * numbered 1..n in list order under a root element and validates each case.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    class SwitchCaseInfoCollection : InfoObjectCollection<SwitchCaseInfo>
    {
        public SwitchCaseInfo this[string id]
        {
            get
            {
                return GetItemByStringSelector(id, i => i.ID);
            }
        }


        public SwitchCaseInfoCollection()
        {
        }

        
        public override object Clone()
        {
            // Clones each case and copies the collection's change flag, so the copy is independent
            // of the original.
            var collection = new SwitchCaseInfoCollection();
            foreach (var item in this)
            {
                collection.Add(item.Clone() as SwitchCaseInfo);
            }
            collection.HasChangesInternal = HasChangesInternal;
            return collection;
        }

        public void ToXml(XmlTextWriter writer)
        {
            ToXml(writer, "SwitchCases");
        }

        public void ToXml(XmlTextWriter writer, string rootName)
        {
            writer.WriteStartElement(rootName);
            // Numbering starts at 1 and follows list order, so the third case is written with ID
            // "3" whatever its stored ID is.
            int id = 1;
            foreach (SwitchCaseInfo item in this)
            {
                item.ToXml(writer, id++);
            }
            writer.WriteEndElement();
        }


        public void Validate(ValidationInfoCollection messages)
        {
            foreach (var switchCase in this) { switchCase.Validate(messages); }
        }

        /// <summary>
        /// Returns the case with this ID if there is one. Otherwise it returns a new case with id
        /// and expression that is not added to this collection.
        /// </summary>
        public SwitchCaseInfo GetOrCreate(string id, string expression)
        {
            var info = this[id];
            if (info == null) return new SwitchCaseInfo() { ID = id, Expression = expression };
            else return info;
        }
    }
}
