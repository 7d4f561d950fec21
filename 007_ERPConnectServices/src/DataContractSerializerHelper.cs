using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace ERPConnectServices {
    /// <summary>
    /// DataContractSerializer helper class.
    /// </summary>
    public static class DataContractSerializerHelper {
        /// <summary>
        /// Serializes the specified object using the DataContractSerializer.
        /// The passed object has to be decorated with DataContract and DataMember attributes.
        /// </summary>
        /// <param name="objectToSerialize">Object to serialize.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">The maximum number of items to be serialized.</param>
        /// <param name="ignoreExtensionDataObject">false to use any data that has been loaded into the extension data member when serializing; otherwise, true.</param>
        /// <param name="preserveObjectReferences">true to preserve object reference data, otherwise, false.</param>
        /// <returns>XML representation of the object.</returns>
        public static string Serialize(object objectToSerialize, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false) {
            // A null object has no runtime type to build the serializer from, so it is rejected
            // before GetType is called.
            if(objectToSerialize == null)
                throw new ArgumentNullException("objectToSerialize");

            // The serializer is built for the runtime type, not the declared one, so derived
            // contracts serialize under their own root name without being listed as known types.
            var serializer = new System.Runtime.Serialization.DataContractSerializer(objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);
            // Output from this overload is always indented, because the two-argument WriteObject
            // passes true.
            return WriteObject(objectToSerialize, serializer);
        }

        /// <summary>
        /// Serializes the specified object using the NamespaceOptimizedDataContractSerializer.
        /// The passed object has to be decorated with DataContract and DataMember attributes.
        /// </summary>
        /// <param name="objectToSerialize">Object to serialize.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">The maximum number of items to be serialized.</param>
        /// <param name="ignoreExtensionDataObject">false to use any data that has been loaded into the extension data member when serializing; otherwise, true.</param>
        /// <param name="preserveObjectReferences">true to preserve object reference data, otherwise, false.</param>
        /// <param name="indentation">true, if xml output should be indented.</param>
        /// <returns>XML representation of the object.</returns>
        public static string SerializeNamespaceOptimized(object objectToSerialize, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false, bool indentation = true) {
            // The same null check as Serialize; GetType below would otherwise throw a
            // NullReferenceException instead of naming the argument.
            if(objectToSerialize == null)
                throw new ArgumentNullException("objectToSerialize");

            // No surrogate is passed, so only the known types and the limits given here shape the
            // output.
            var serializer = new NamespaceOptimizedDataContractSerializer(objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);
            // Passing false for indentation gives single-line XML, which together with the hoisted
            // prefixes keeps the text compact.
            return WriteObject(objectToSerialize, serializer, indentation);
        }

        /// <summary>
        /// Deserializes the xml string into object of type T using the DataContractSerializer.
        /// T has to be decorated with DataContract and DataMember attributes.
        /// </summary>
        /// <typeparam name="T">Type of object.</typeparam>
        /// <param name="xml">XML representation of the object.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">The maximum number of items to be serialized.</param>
        /// <param name="ignoreExtensionDataObject">false to use any data that has been loaded into the extension data member when serializing; otherwise, true.</param>
        /// <param name="preserveObjectReferences">true to preserve object reference data, otherwise, false.</param>
        /// <returns>Object of type T.</returns>
        public static T Deserialize<T>(string xml, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false) {
            // An empty string is rejected as well as null, and both are reported as
            // ArgumentNullException, because an empty document has no root element to read.
            if(string.IsNullOrEmpty(xml))
                throw new ArgumentNullException("xml");

            // The serializer is bound to T, so the root element of the XML must match T's data
            // contract name and namespace or ReadObject throws.
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);
            return ReadObject<T>(xml, serializer);
        }

        /// <summary>
        /// Deserializes the xml string into object of type T using the NamespaceOptimizedDataContractSerializer.
        /// T has to be decorated with DataContract and DataMember attributes.
        /// </summary>
        /// <typeparam name="T">Type of object.</typeparam>
        /// <param name="xml">XML representation of the object.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">The maximum number of items to be serialized.</param>
        /// <param name="ignoreExtensionDataObject">false to use any data that has been loaded into the extension data member when serializing; otherwise, true.</param>
        /// <param name="preserveObjectReferences">true to preserve object reference data, otherwise, false.</param>
        /// <returns>Object of type T.</returns>
        public static T DeserializeNamespaceOptimized<T>(string xml, IEnumerable<Type> knownTypes = null, int maxItemsInObjectGraph = int.MaxValue, bool ignoreExtensionDataObject = false, bool preserveObjectReferences = false) {
            // Empty and null input are treated alike here, matching Deserialize.
            if(string.IsNullOrEmpty(xml))
                throw new ArgumentNullException("xml");

            // Reading needs no special handling, because namespace prefixes declared on the root
            // are resolved like any others; a plain DataContractSerializer can also read this
            // output.
            var serializer = new NamespaceOptimizedDataContractSerializer(typeof(T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);
            // ReadObject is shared with the plain path, since only writing differs between the two
            // serializers.
            return ReadObject<T>(xml, serializer);
        }

        /// <summary>
        /// Serializes the specified object using the specified XmlObjectSerializer.
        /// </summary>
        /// <param name="objectToSerialize">Object to serialize.</param>
        /// <param name="serializer">XmlObjectSerializer.</param>
        /// <returns>XML representation of the object.</returns>
        private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer) {
            // Indentation defaults to true so that Serialize keeps readable output without
            // exposing the flag.
            return WriteObject(objectToSerialize, serializer, true);
        }

        /// <summary>
        /// Serializes the specified object using the specified XmlObjectSerializer.
        /// </summary>
        /// <param name="objectToSerialize">Object to serialize.</param>
        /// <param name="serializer">XmlObjectSerializer.</param>
        /// <param name="indentation">true, if xml output should be indented.</param>
        /// <returns>XML representation of the object.</returns>
        private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer, bool indentation) {
            // Serialization goes into a StringBuilder, so the result is a UTF-16 string and the
            // writer never adds an encoding of its own.
            var sb = new StringBuilder();
            // The XmlTextWriter is not flushed or disposed here; the returned text relies on
            // WriteObject having written through to the StringWriter.
            serializer.WriteObject(new XmlTextWriter(new StringWriter(sb)) { Formatting = indentation ? Formatting.Indented : Formatting.None }, objectToSerialize);
            // With Formatting.None the whole document comes back as one line, which matters to
            // callers that compare or store the text.
            return sb.ToString();
        }

        /// <summary>
        /// Deserializes the xml string into object of type T using the specified XmlObjectSerializer.
        /// </summary>
        /// <typeparam name="T">Type of object.</typeparam>
        /// <param name="xml">XML representation of the object.</param>
        /// <param name="serializer">XmlObjectSerializer.</param>
        /// <returns>Object of type T.</returns>
        private static T ReadObject<T>(string xml, XmlObjectSerializer serializer) {
            // The cast throws InvalidCastException if the root contract deserializes to a type not
            // assignable to T.
            return (T)serializer.ReadObject(new XmlTextReader(new StringReader(xml)) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
        }
    }
}
