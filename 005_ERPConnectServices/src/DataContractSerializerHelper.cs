using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace ERPConnectServices
{
    /// <summary>
    /// Provides wrappers around <see cref="System.Runtime.Serialization.DataContractSerializer"/> methods.
    /// </summary>
    public static class DataContractSerializerHelper
    {
        /// <summary>
        /// Serializes the specified object to xml.
        /// </summary>
        /// <param name="objectToSerialize">Object to serialize. May not be null.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;"/> that contains the types that may be present in the object graph. May be null.</param>
        /// <param name="maxItemsInObjectGraph">An <see cref="Int32"/> that specifies the maximum number of items that may appear in the object graph. Defauls to <see cref="Int32.MaxValue"/></param>
        /// <param name="ignoreExtensionDataObject">A <see cref="Boolean"/> that specifies whether to ignore extension data. Defaults to false.</param>
        /// <param name="preserveObjectReferences">A <see cref="Boolean"/> that specifies whether object references remain intact after the object is serialized/deserialized. Defaults to false.</param>
        /// <returns>A <see cref="System.String"/> that contains the XML representation of the specified object.</returns>
        public static string Serialize(object objectToSerialize, IEnumerable<System.Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false)
        {
            // The serializer is built from the runtime type, not the declared one, so derived
            // types serialize under their own contract.
            if (objectToSerialize == null) throw new System.ArgumentNullException("objectToSerialize");

            // The null surrogate means no custom type substitution takes place. Output is always
            // indented on this path.
            return WriteObject(objectToSerialize,
                new DataContractSerializer(
                    objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null));
        }

        /// <summary>
        /// Serializes the specified object to xml.
        /// </summary>
        /// <param name="objectToSerialize">Object to serialize. May not be null.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;"/> that contains the types that may be present in the object graph. May be null.</param>
        /// <param name="maxItemsInObjectGraph">An <see cref="Int32"/> that specifies the maximum number of items that may appear in the object graph. Defauls to <see cref="Int32.MaxValue"/></param>
        /// <param name="ignoreExtensionDataObject">A <see cref="Boolean"/> that specifies whether to ignore extension data. Defaults to false.</param>
        /// <param name="preserveObjectReferences">A <see cref="Boolean"/> that specifies whether object references remain intact after the object is serialized/deserialized. Defaults to false.</param>
        /// <param name="indentation">A <see cref="Boolean"/> that indicates whether the XML is formatted with indentation and line breaks or not.</param>
        /// <returns>A <see cref="System.String"/> that contains the XML representation of the specified object.</returns>
        public static string SerializeNamespaceOptimized(object objectToSerialize, IEnumerable<System.Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false, bool indentation = true)
        {
            // Same checks as Serialize, but the root element also declares the array and XML
            // Schema namespace prefixes.
            if (objectToSerialize == null) throw new System.ArgumentNullException("objectToSerialize");

            // Indentation is passed on here; Serialize always indents.
            return WriteObject(objectToSerialize,
                new NamespaceOptimizedDataContractSerializer(
                    objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null), indentation);
        }

        /// <summary>
        /// Deserializes the object of type T from the specified XML representation.
        /// </summary>
        /// <typeparam name="T">Type of object to deserialize.</typeparam>
        /// <param name="xml">XML representation of the object to deserialize. May not be null.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;"/> that contains the types that may be present in the object graph. May be null.</param>
        /// <param name="maxItemsInObjectGraph">An <see cref="Int32"/> that specifies the maximum number of items that may appear in the object graph. Defauls to <see cref="Int32.MaxValue"/></param>
        /// <param name="ignoreExtensionDataObject">A <see cref="Boolean"/> that specifies whether to ignore extension data. Defaults to false.</param>
        /// <param name="preserveObjectReferences">A <see cref="Boolean"/> that specifies whether object references remain intact after the object is serialized/deserialized. Defaults to false.</param>
        /// <returns>An object of specified type T.</returns>
        public static T Deserialize<T>(string xml, IEnumerable<System.Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false)
        {
            // An empty string is rejected with ArgumentNullException as well, not only null.
            if (string.IsNullOrEmpty(xml)) throw new System.ArgumentNullException("xml");

            // The result is cast to T, so the root element must map to T or a type assignable to
            // it.
            return ReadObject<T>(xml, new DataContractSerializer(typeof(T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null));
        }

        /// <summary>
        /// Deserializes the object of type T from the specified XML representation.
        /// </summary>
        /// <typeparam name="T">Type of object to deserialize.</typeparam>
        /// <param name="xml">XML representation of the object to deserialize. May not be null.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;"/> that contains the types that may be present in the object graph. May be null.</param>
        /// <param name="maxItemsInObjectGraph">An <see cref="Int32"/> that specifies the maximum number of items that may appear in the object graph. Defauls to <see cref="Int32.MaxValue"/></param>
        /// <param name="ignoreExtensionDataObject">A <see cref="Boolean"/> that specifies whether to ignore extension data. Defaults to false.</param>
        /// <param name="preserveObjectReferences">A <see cref="Boolean"/> that specifies whether object references remain intact after the object is serialized/deserialized. Defaults to false.</param>
        /// <returns>An object of specified type T.</returns>
        public static T DeserializeNamespaceOptimized<T>(string xml, IEnumerable<System.Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false)
        {
            // Either serializer can read the output of the other, because reading goes straight to
            // the wrapped DataContractSerializer and prefix declarations do not change element
            // names.
            if (string.IsNullOrEmpty(xml)) throw new System.ArgumentNullException("xml");

            return ReadObject<T>(xml, new NamespaceOptimizedDataContractSerializer(typeof(T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null));
        }

        /// <summary>
        /// Defaults to indented output for callers that give no formatting choice.
        /// </summary>
        private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer)
        {
            return WriteObject(objectToSerialize, serializer, true);
        }

        /// <summary>
        /// The StringWriter writes into sb, so sb holds the full XML once WriteObject returns.
        /// Neither writer is disposed or flushed explicitly before the text is read.
        /// </summary>
        private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer, bool indentation)
        {
            StringBuilder sb = new StringBuilder();
            // Formatting.None writes the document on one line with no whitespace between elements.
            serializer.WriteObject(
                new XmlTextWriter(new StringWriter(sb))
                {
                    Formatting = (indentation ? Formatting.Indented : Formatting.None)
                }, objectToSerialize);

            return sb.ToString();
        }

        private static T ReadObject<T>(string xml, XmlObjectSerializer serializer)
        {
            // DTDs are prohibited and no resolver is set, so a DOCTYPE makes reading fail and no
            // external entities are fetched.
            return (T)serializer.ReadObject(
                new XmlTextReader(new StringReader(xml))
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null
                });
        }
    }
}
