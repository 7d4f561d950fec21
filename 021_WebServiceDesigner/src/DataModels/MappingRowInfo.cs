/*
 * Represents one mapping row as a collection of setters. ToXml writes a Row element that contains
 * Setters only when there is at least one setter. CreateFromXml reads Setters/Setter children back
 * and resets the change state. Validate checks the setters only when there are any.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class MappingRowInfo : InfoObject
    {
        MappingSetterInfoCollection _setters;

        public MappingSetterInfoCollection Setters
        {
            get { return _setters; }
            set { SetProperty(value, ref _setters, nameof(Setters), true); }
        }

        public MappingRowInfo() : base()
        {
            // The setter collection is created before SetUnchanged, so CreateFromXml can add to it
            // right away.
            Setters = new MappingSetterInfoCollection();
            SetUnchanged();
        }

        public override void SetUnchanged()
        {
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // Setters are cloned, not shared, and the change flag is assigned last so the copy
            // keeps the source's value.
            return new MappingRowInfo() { Setters = Setters.Clone() as MappingSetterInfoCollection, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();

            // An empty or null setter list adds no messages.
            if (Setters != null && Setters.Count > 0)
            {
                Setters.Validate(messages);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Row");

            // A row without setters is written as an empty Row element, which CreateFromXml reads
            // back as a row with no setters.
            if (Setters != null && Setters.Count > 0)
            {
                Setters.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public static MappingRowInfo CreateFromXml(XmlNode node)
        {
            MappingRowInfo row = new MappingRowInfo();

            foreach (XmlNode setterNode in node.SelectNodes("Setters/Setter"))
            {
                row.Setters.Add(MappingSetterInfo.CreateFromXml(setterNode));
            }

            row.SetUnchanged();

            return row;
        }
    }
}
