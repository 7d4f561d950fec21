namespace ERPConnectServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Serialize and deserialize obects using a <see cref="System.Runtime.Serialization.DataContractSerializer"/>.
    /// </summary>
    public static class DataContractSerializerHelper
    {
        /// <summary>
        /// Serializes a object into a XML string representation.
        /// </summary>
        /// <param name="objectToSerialize">Object that should be serialized.</param>
        /// <returns>String representation of the XML document.</returns>
        /// <remarks>
        /// This method includes default behavior. If you need to customize the serialization process
        /// you could copy and adapt this method.
        /// </remarks>
        public static string Serialize(object objectToSerialize, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue,bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false)
        {
            if (objectToSerialize == null)
            {
                throw new ArgumentNullException("objectToSerialize");
            }

            // The serializer is built from the runtime type, not the declared type, so the XML
            // root reflects the actual object.
            return WriteObject(objectToSerialize, new DataContractSerializer(objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null));
        }

        /// <summary>
        /// Serializes a object into a XML string representation by omitting the namespace declarations on the
        /// sub elements.
        /// </summary>
        /// <param name="objectToSerialize">Object that should be serialized.</param>
        /// <returns>String representation of the XML document.</returns>
        /// <remarks>
        /// This method includes default behavior. If you need to customize the serialization process
        /// you could copy and adapt this method.
        /// </remarks>
        public static string SerializeNamespaceOptimized(object objectToSerialize, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false, bool indentation = true)
        {
            if (objectToSerialize == null)
            {
                throw new ArgumentNullException("objectToSerialize");
            }

            // Same as Serialize, but uses the namespace-optimized serializer and allows unindented
            // output.
            return WriteObject(objectToSerialize, new NamespaceOptimizedDataContractSerializer(objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null), indentation);
        }

        /// <summary>
        /// Deserializes an XML string representation of a object into a object of type <c>T</c>.
        /// </summary>
        /// <typeparam name="T">Type of desirialization target.</typeparam>
        /// <param name="xml">String representation of XML document.</param>
        /// <returns>Object of type <c>T</c>.</returns>
        /// <remarks>
        /// This method includes default behavior. If you need to customize the deserialization process
        /// you could copy and adapt this method.
        /// </remarks>
        public static T Deserialize<T>(string xml, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false)
        {
            // An empty string is rejected the same way as null.
            if (String.IsNullOrEmpty(xml))
            {
                throw new ArgumentNullException("xml");
            }

			return ReadObject<T>(xml, new DataContractSerializer(typeof(T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null));
        }

        /// <summary>
        /// Deserializes an XML string representation of a object into a object of type <c>T</c> by omitting
        /// the namespace declarations on the sub elements.
        /// </summary>
        /// <typeparam name="T">Type of desirialization target.</typeparam>
        /// <param name="xml">String representation of XML document.</param>
        /// <returns>Object of type <c>T</c>.</returns>
        /// <remarks>
        /// This method includes default behavior. If you need to customize the deserialization process
        /// you could copy and adapt this method.
        /// </remarks>
        public static T DeserializeNamespaceOptimized<T>(string xml, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false)
        {
            if (String.IsNullOrEmpty(xml))
            {
                throw new ArgumentNullException("xml");
            }

            return ReadObject<T>(xml, new NamespaceOptimizedDataContractSerializer(typeof(T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null));
        }

        private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer)
        {
            return WriteObject(objectToSerialize, serializer, true);
        }

        private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer, bool indentation)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // With StringWriter, the XML declaration names UTF-16 regardless of the encoding the
            // string is later written in.
            serializer.WriteObject(new XmlTextWriter(new StringWriter(stringBuilder)) { Formatting = indentation ? Formatting.Indented : Formatting.None }, objectToSerialize);
            return stringBuilder.ToString();
        }

        private static T ReadObject<T>(string xml, XmlObjectSerializer serializer)
        {
            // DTDs are prohibited and external resolution is disabled, so no external entities are
            // fetched while reading.
            return (T)serializer.ReadObject(new XmlTextReader(new StringReader(xml)) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
        }
    }
}
