/*
 * Turns objects into indented XML text with XmlSerializer and reads such text back into a
 * requested type.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace ERPConnectServices
{
    static class XmlSerializerHelper
    {
        public static string Serialize(Object objectToSerialize)
        {
            // Uses the runtime type, so a derived object is written with its own members; a null
            // argument throws here.
            XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType());

            StringBuilder xmlString = new StringBuilder();
            XmlWriter xw = new XmlTextWriter(new StringWriter(xmlString)) { Formatting = Formatting.Indented };

            serializer.Serialize(xw, objectToSerialize);
            return xmlString.ToString();                     
        }

        public static T Deserialize<T>(string xml)
        {                   
            XmlSerializer serializer = new XmlSerializer(typeof(T));            
            // Any DOCTYPE in the input makes reading fail, and no external resources are resolved.
            XmlReader xr = new XmlTextReader(new StringReader(xml)) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };           
            return (T)serializer.Deserialize(xr);            
        }
    }
}
