using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace ERPConnectServices {
    /// <summary>
    /// Wraps a DataContractSerializer and differs from it only in WriteStartObject, where it
    /// declares the array and XML Schema namespaces once on the root element. Without this, every
    /// nested collection or xsd-typed value repeats its own xmlns declaration, which inflates the
    /// XML. Every constructor forwards its arguments unchanged, so the options have the same
    /// meaning as on DataContractSerializer.
    /// </summary>
    public sealed class NamespaceOptimizedDataContractSerializer : XmlObjectSerializer {
        /// <summary>
        /// Internal DataContractSerializer member.
        /// </summary>
        private DataContractSerializer _serializer;

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class to serialize or deserialize an instance of type specified.
        /// </summary>
        /// <param name="type">The type instances to serialize or deserialize.</param>
        public NamespaceOptimizedDataContractSerializer(Type type) {
            // All constructors only set _serializer; after construction the wrapper holds no state
            // of its own.
            _serializer = new DataContractSerializer(type);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class to serialize or deserialize an instance of type specified with a collection of known types.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, IEnumerable<Type> knownTypes) {
            _serializer = new DataContractSerializer(type, knownTypes);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class to serialize or deserialize an instance of type specified using the root element name and namespace specified.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="rootName">The XML local name of the root element containing serialized data.</param>
        /// <param name="rootNamespace">The namespace of the root element containing serialized data.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace) {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class to serialize or deserialize an instance of the type specified using the root element name and namespace specified using XmlDictionaryString.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="rootName">The XML local name of the root element containing serialized data.</param>
        /// <param name="rootNamespace">The namespace of the root element containing serialized data.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace) {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class to serialize or deserialize an instance of the type specified using the root element name specified and a list of known types.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="rootName">The XML local name of the root element containing serialized data.</param>
        /// <param name="rootNamespace">The namespace of the root element containing serialized data.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes) {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class to serialize or deserialize an instance of the type specified using the root element name specified using XmlDictionaryString and a list of known types.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="rootName">The XML local name of the root element containing serialized data.</param>
        /// <param name="rootNamespace">The namespace of the root element containing serialized data.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<Type> knownTypes) {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class with specified values to serialize or deserialize an instance of the type specified.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">The maximum number of items to be serialized.</param>
        /// <param name="ignoreExtensionDataObject">false to use any data that has been loaded into the extension data member when serializing; otherwise, true.</param>
        /// <param name="preserveObjectReferences">true to preserve object reference data, otherwise, false.</param>
        /// <param name="dataContractSurrogate">The IDataContractSurrogate to use to handle surrogate types.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate) {
            // This is the overload DataContractSerializerHelper uses, passing a null surrogate.
            _serializer = new DataContractSerializer(type, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class with specified values to serialize or deserialize an instance of the type specified.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="rootName">The XML local name of the root element containing serialized data.</param>
        /// <param name="rootNamespace">The namespace of the root element containing serialized data.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">The maximum number of items to be serialized.</param>
        /// <param name="ignoreExtensionDataObject">false to use any data that has been loaded into the extension data member when serializing; otherwise, true.</param>
        /// <param name="preserveObjectReferences">true to preserve object reference data, otherwise, false.</param>
        /// <param name="dataContractSurrogate">The IDataContractSurrogate to use to handle surrogate types.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate) {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }

        /// <summary>
        /// Initializes a new instance of the NamespaceOptimizedDataContractSerializer class with specified values to serialize or deserialize an instance of the type specified.
        /// </summary>
        /// <param name="type">The type of instance to serialize or deserialize.</param>
        /// <param name="rootName">The XML local name of the root element containing serialized data.</param>
        /// <param name="rootNamespace">The namespace of the root element containing serialized data.</param>
        /// <param name="knownTypes">An System.Collections.Generic.IEnumerable`1 of System.Type that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">The maximum number of items to be serialized.</param>
        /// <param name="ignoreExtensionDataObject">false to use any data that has been loaded into the extension data member when serializing; otherwise, true.</param>
        /// <param name="preserveObjectReferences">true to preserve object reference data, otherwise, false.</param>
        /// <param name="dataContractSurrogate">The IDataContractSurrogate to use to handle surrogate types.</param>
        public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate) {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }

        /// <summary>
        /// Returns whether call to ReadObject is called on the serializer.
        /// </summary>
        /// <param name="reader">The reader to check its position.</param>
        /// <returns>true, if called before ReadObject method call.</returns>
        public override bool IsStartObject(XmlDictionaryReader reader) {
            // Reading is delegated unchanged, because the extra prefixes on the root need no
            // special treatment when parsing.
            return _serializer.IsStartObject(reader);
        }

        /// <summary>
        /// Deserializes the XML document contained by the specified reader into an object.
        /// </summary>
        /// <param name="reader">The XmlReader to read.</param>
        /// <param name="verifyObjectName">true to check if the name and namespace of the current element match the data contract being deserialized; otherwise, false.</param>
        /// <returns>Type of serialized object.</returns>
        public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName) {
            // verifyObjectName is passed through, so a mismatched root name fails the same way it
            // would with a plain DataContractSerializer.
            return _serializer.ReadObject(reader, verifyObjectName);
        }

        /// <summary>
        /// Finishes writing a root element and starts an object and writes out type information as attributes if needed.
        /// </summary>
        /// <param name="writer">The XmlDictionaryWriter being used to write.</param>
        /// <param name="graph">The object that is being serialized.</param>
        public override void WriteStartObject(XmlDictionaryWriter writer, object graph) {
            // The inner serializer must open the root element first; attributes written after this
            // call land on that element, and writing them earlier would fail because no element is
            // open yet.
            _serializer.WriteStartObject(writer, graph);

            // Declaring the prefix x for the serialization arrays namespace on the root lets every
            // nested element in that namespace reuse it instead of declaring it again.
            writer.WriteAttributeString("xmlns", "x", null, "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
            // The XML Schema namespace is declared once as y for the same reason, for type
            // references written in the content.
            writer.WriteAttributeString("xmlns", "y", null, "http://www.w3.org/2001/XMLSchema");
        }

        /// <summary>
        /// Writes only the content of an object.
        /// </summary>
        /// <param name="writer">The XmlDictionaryWriter being used to write.</param>
        /// <param name="graph">The object that is being serialized.</param>
        public override void WriteObjectContent(XmlDictionaryWriter writer, object graph) {
            // The content is written by the inner serializer, which picks up the prefixes already
            // in scope on the root element.
            _serializer.WriteObjectContent(writer, graph);
        }

        /// <summary>
        /// Writes only the closing tag of an element. It ends the root element.
        /// </summary>
        /// <param name="writer">The XmlDictionaryWriter being used to write.</param>
        public override void WriteEndObject(XmlDictionaryWriter writer) {
            _serializer.WriteEndObject(writer);
        }
    }
}
