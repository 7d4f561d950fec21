/*
 * A collection of return parameters with lookup by name, deep cloning and XML output. It also
 * converts to and from a compact string: entries separated by '#', each either a name alone or
 * "type~name", with the parts passed through ConvertHelper.Decode and Encode.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

using Microsoft.BusinessData.MetadataModel;
using Microsoft.SharePoint.BusinessData.Administration.Client;

using BCSConnector.Core;
using BCSConnector.Helper;

namespace BCSConnector.Objects
{
    internal class ReturnParameterInfoCollection : InfoObjectCollection<ReturnParameterInfo>
    {
        /// <summary>
        /// First exact match by name wins; an empty name or no match gives null.
        /// </summary>
        public ReturnParameterInfo this[string parameterName]
        {
            get
            {
                if (!string.IsNullOrEmpty(parameterName))
                {
                    foreach (ReturnParameterInfo param in this)
                    {
                        if (param.Name == parameterName)
                        {
                            return param;
                        }
                    }
                }
                return null;
            }
        }

        public ReturnParameterInfoCollection()
            : base()
        {
        }

        public ReturnParameterInfoCollection(string parameters)
            : base()
        {
            // Null or empty input gives an empty collection.
            if (string.IsNullOrEmpty(parameters))
            {
                return;
            }

            string[] ps = parameters.Split(new char[]{'#'});
            foreach (string p in ps)
            {                
                string[] pp = p.Split(new char[]{'~'});
                // A lone part is the name and keeps the default Table type.
                if (pp.Length == 1)
                {
                    base.Add(new ReturnParameterInfo() { Name = ConvertHelper.Decode(pp[0]) });
                }
                else if (pp.Length == 2)
                {
                    // Only Table and Import are recognized; any other type text still adds the
                    // parameter, as a Table.
                    switch (ConvertHelper.Decode(pp[0]))
                    {
                        case "Table":
                            base.Add(new ReturnParameterInfo() { Name = ConvertHelper.Decode(pp[1]), Type = "Table" });
                            break;
                        case "Import":
                            base.Add(new ReturnParameterInfo() { Name = ConvertHelper.Decode(pp[1]), Type = "Import" });
                            break;
                        default:
                            base.Add(new ReturnParameterInfo() { Name = ConvertHelper.Decode(pp[1]) });
                            break;
                    }

                }
                else
                {
                    // An entry with more than one '~' is rejected, e.g. "Import~A~B".
                    throw new ModelException("Return parameter definition has incorrect format");
                }
            }
        }

        public override object Clone()
        {
            ReturnParameterInfoCollection clone = new ReturnParameterInfoCollection();
            foreach (ReturnParameterInfo info in this)
            {
                clone.Add(info.Clone() as ReturnParameterInfo);
            }
            // The clone keeps the source's dirty flag.
            clone.HasChangesInternal = this.HasChangesInternal;
            return clone;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Count; i++)
            {
                // Table or blank types are written as the bare name, which parses back as Table;
                // e.g. Table "A" and Import "B" give "A#Import~B" before encoding. IsSelected is
                // not part of this format.
                if (string.IsNullOrWhiteSpace(this[i].Type) || this[i].Type == "Table")
                {
                    sb.Append(ConvertHelper.Encode(this[i].Name));
                }
                else 
                {
                    sb.Append(ConvertHelper.Encode(this[i].Type) + "~" + ConvertHelper.Encode(this[i].Name));
                }

                // The separator goes only between entries, so there is no trailing '#'.
                if (i < Count - 1)
                {
                    sb.Append("#");
                }
            }
            return sb.ToString();
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("returnParameters");
            foreach (ReturnParameterInfo info in this)
            {
                info.ToXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
