/*
 * Represents one return parameter of a method: its name, its kind (Table by default) and whether
 * it is selected. Setters go through SetProperty for change tracking. It clones itself and writes
 * to and reads from a "returnParameter" XML element.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Microsoft.BusinessData.MetadataModel;
using Microsoft.SharePoint.BusinessData.Administration.Client;

using BCSConnector.Core;
using BCSConnector.Helper;

namespace BCSConnector.Objects
{
    internal class ReturnParameterInfo : InfoObject
    {
        private string _name = null;

        public string DisplayName
        {
            // Shows name and kind together, e.g. "ITEMS (Table)".
            get { return string.Format("{0} ({1})", Name, Type); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name); }
        }

        private string _type = null;

        public string Type
        {
            get { return _type; }
            set { SetProperty(value, ref _type); }
        }

        private bool _isSelected = false;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(value, ref _isSelected); }
        }

        public ReturnParameterInfo()
            : base()
        {
            // Every new instance starts as a Table parameter unless Type is set afterwards.
            Type = "Table";
        }

        public ReturnParameterInfo(string name)
            : this()
        {
            Name = name;
        }

        public override object Clone()
        {
            return new ReturnParameterInfo()
            {
                Name = this.Name,
                Type = this.Type,
                IsSelected = this.IsSelected,
                HasChangesInternal = this.HasChangesInternal,
            };
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("returnParameter");
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("type", Type);
            // Written as "True" or "False", which the reader parses back with false as default.
            writer.WriteAttributeString("isSelected", IsSelected.ToString());            
            writer.WriteEndElement();
        }
        
        public static ReturnParameterInfo CreateFromXml(XmlNode node)
        {
            // A missing isSelected attribute reads as false; the type attribute value replaces the
            // constructor's Table default.
            ReturnParameterInfo info = new ReturnParameterInfo()
            {
                Name = XmlHelper.GetXmlAttributeValue(node, "name"),
                Type = XmlHelper.GetXmlAttributeValue(node, "type"),
                IsSelected = XmlHelper.GetXmlAttributeValueAsBoolean(node, "isSelected", false),
            };
            // Reset after the setters so a freshly loaded parameter is not reported as changed.
            info.SetUnchanged();
            return info;
        }
    }
}
