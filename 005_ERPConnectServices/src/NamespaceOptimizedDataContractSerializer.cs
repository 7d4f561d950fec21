using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a DataContractSerializer that enables optimization by providing more control over serialization.
    /// </summary>
    public sealed class NamespaceOptimizedDataContractSerializer : XmlObjectSerializer
    {
        /// <summary>
        /// Every call except WriteStartObject is passed straight to this instance, so reading and
        /// writing follow plain DataContractSerializer rules.
        /// </summary>
        private DataContractSerializer _serializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class to serialize or deserialize objects of a specified type or derived from a specified type.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize, or any type derived from this type.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type)
        {
            // Each constructor only builds the wrapped serializer with the same arguments. The
            // class adds no settings of its own.
            this._serializer = new DataContractSerializer(type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class to serialize or deserialize objects of a specified type that contains the specified collection of known types.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize, or some type derived from this type. </param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;" /> that contains the types that may be present in the object graph.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type, IEnumerable<System.Type> knownTypes)
        {
            // A null knownTypes list is accepted here just as DataContractSerializer accepts it.
            this._serializer = new DataContractSerializer(type, knownTypes);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class for objects of a specified type and a specified root element name and namespace.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize. </param>
        /// <param name="rootName">An <see cref="System.String" /> that specifies the name of the root element.</param>
        /// <param name="rootNamespace">An <see cref="System.String" /> that specifies the namespace of the root element.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type, string rootName, string rootNamespace)
        {
            // The root name and namespace replace the ones taken from the type's data contract.
            this._serializer = new DataContractSerializer(type, rootName, rootNamespace);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class for objects of a specified type and a specified root element name and namespace that contains the specified collection of known types.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize.</param>
        /// <param name="rootName">An <see cref="System.Xml.XmlDictionaryString" /> that specifies the name of the root element.</param>
        /// <param name="rootNamespace">An <see cref="System.Xml.XmlDictionaryString" /> that specifies the namespace of the root element.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace)
        {
            // Dictionary strings let a binary dictionary writer refer to the root name by id.
            this._serializer = new DataContractSerializer(type, rootName, rootNamespace);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class for objects of a specified type and a specified root element name and namespace that contains the specified collection of known types.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize.</param>
        /// <param name="rootName">An <see cref="System.String" /> that specifies the name of the root element.</param>
        /// <param name="rootNamespace">An <see cref="System.String" /> that specifies the namespace of the root element.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;" /> that contains the types that may be present in the object graph.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type, string rootName, string rootNamespace, IEnumerable<System.Type> knownTypes)
        {
            // Root override combined with known types for polymorphic members.
            this._serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class for objects of a specified type and a specified root element name and namespace that contains the specified collection of known types.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize.</param>
        /// <param name="rootName">An <see cref="System.Xml.XmlDictionaryString" /> that specifies the name of the root element.</param>
        /// <param name="rootNamespace">An <see cref="System.Xml.XmlDictionaryString" /> that specifies the namespace of the root element.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;" /> that contains the types that may be present in the object graph.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<System.Type> knownTypes)
        {
            // Same as the string overload, with dictionary strings for the root.
            this._serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class for objects of a specified type and the specified collection of known types to serialize or deserialize. Additional settings provide more control over serialization.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;" /> that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">An Int32 that specifies the maximum number of items that may appear in the object graph.</param>
        /// <param name="ignoreExtensionDataObject">A Boolean that specifies whether to ignore extension data.</param>
        /// <param name="preserveObjectReferences">A Boolean that specifies whether object references remain intact after the object is serialized/deserialized.</param>
        /// <param name="dataContractSurrogate">An <see cref="System.Runtime.Serialization.IDataContractSurrogate" /> that is used to provide custom serialization.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type, IEnumerable<System.Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
        {
            // This is the overload the helper uses, with a null surrogate.
            this._serializer = new DataContractSerializer(type, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class for objects of a specified type and the specified root name, root namespace and collection of known types, and it allows using other additional serialization settings.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize.</param>
        /// <param name="rootName">An <see cref="System.String" /> that specifies the name of the root element.</param>
        /// <param name="rootNamespace">An <see cref="System.String" /> that specifies the namespace of the root element.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;" /> that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">An Int32 that specifies the maximum number of items that may appear in the object graph.</param>
        /// <param name="ignoreExtensionDataObject">A Boolean that specifies whether to ignore extension data.</param>
        /// <param name="preserveObjectReferences">A Boolean that specifies whether object references remain intact after the object is serialized/deserialized.</param>
        /// <param name="dataContractSurrogate">An <see cref="System.Runtime.Serialization.IDataContractSurrogate" /> that is used to provide custom serialization.</param>
        public NamespaceOptimizedDataContractSerializer(System.Type type, string rootName, string rootNamespace, IEnumerable<System.Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
        {
            // Full settings plus a string root override.
            this._serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceOptimizedDataContractSerializer" /> class for objects of a specified type and the specified root name, root namespace and collection of known types, and it allows using other additional serialization settings.
        /// </summary>
        /// <param name="type">The <see cref="System.Type" /> of the object to serialize or deserialize.</param>
        /// <param name="rootName">An <see cref="System.Xml.XmlDictionaryString" /> that specifies the name of the root element.</param>
        /// <param name="rootNamespace">An <see cref="System.Xml.XmlDictionaryString" /> that specifies the namespace of the root element.</param>
        /// <param name="knownTypes">An <see cref="System.Collections.Generic.IEnumerable&lt;Type&gt;" /> that contains the types that may be present in the object graph.</param>
        /// <param name="maxItemsInObjectGraph">An Int32 that specifies the maximum number of items that may appear in the object graph.</param>
        /// <param name="ignoreExtensionDataObject">A Boolean that specifies whether to ignore extension data.</param>
        /// <param name="preserveObjectReferences">A Boolean that specifies whether object references remain intact after the object is serialized/deserialized.</param>
        /// <param name="dataContractSurrogate">An <see cref="System.Runtime.Serialization.IDataContractSurrogate" /> that is used to provide custom serialization.</param>
        public NamespaceOptimizedDataContractSerializer(
            System.Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<System.Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
        {
            // Full settings plus a dictionary-string root override.
            this._serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }

        /// <summary>
        /// Determines whether the <see cref="NamespaceOptimizedDataContractSerializer" /> can deserialize an object that is represented by the specified XML element.
        /// </summary>
        /// <param name="reader">An <see cref="System.Xml.XmlDictionaryReader" /> used to read and process the XML that represents the object.</param>
        /// <returns>true if the element can be deserialized; otherwise, false.</returns>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The operation failed because the element node of the object being serialized could not be written to. For example, this error occurs when using the <see cref="System.Runtime.Serialization.DataContractSerializer" /> to write a non-element node.</exception>
        public override bool IsStartObject(XmlDictionaryReader reader)
        {
            // Reading is not changed, so elements with or without the extra prefix declarations
            // are recognised the same way.
            return this._serializer.IsStartObject(reader);
        }

        /// <summary>
        /// Deserializes an XML document or stream using the <see cref="NamespaceOptimizedDataContractSerializer" />, and allows you to verify whether the object being deserialized matches the specified name and namespace.
        /// </summary>
        /// <param name="reader">An <see cref="System.Xml.XmlDictionaryReader" /> used to read the XML document.</param>
        /// <param name="verifyObjectName">true to verify whether the root name and namespace specified in the data contract are the same as those in the supplied XML, otherwise, false. If this parameter is false, only the first element in the XML is used.</param>
        /// <returns>The deserialized object.</returns>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The next object in the reader or stream cannot be read or is null.</exception>
        public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName)
        {
            // Returns the graph exactly as DataContractSerializer reads it. The prefix
            // declarations are plain namespace attributes and do not affect it.
            return this._serializer.ReadObject(reader, verifyObjectName);
        }

        /// <summary>
        /// Writes the root element of the serialized data of an object using the <see cref="NamespaceOptimizedDataContractSerializer" />.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlDictionaryWriter" /> used to write the XML document.</param>
        /// <param name="graph">The object that is the root of the serialized object graph.</param>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The operation failed because the element node of the object being serialized could not be written to. For example, this error occurs when using the <see cref="System.Runtime.Serialization.DataContractSerializer" /> to write a non-element node.</exception>
        public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
        {
            // The start element has to be written first. Attributes can only be added while it is
            // still open, before any content.
            this._serializer.WriteStartObject(writer, graph);
            // Declares prefix x for the arrays namespace once on the root, so nested elements in
            // that namespace can use the in-scope prefix instead of declaring the namespace again
            // each time.
            writer.WriteAttributeString("xmlns", "x", null, "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
            // Declares prefix y for the XML Schema namespace on the root, for the same reason.
            writer.WriteAttributeString("xmlns", "y", null, "http://www.w3.org/2001/XMLSchema");
        }

        /// <summary>
        /// Writes the object content using the <see cref="NamespaceOptimizedDataContractSerializer" />.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlDictionaryWriter" /> used to write the XML document.</param>
        /// <param name="graph">The object that is the root of the serialized object graph.</param>
        /// <exception cref="System.Runtime.Serialization.SerializationException">An error has occurred during serialization, such as an exception while serializing the object's data.</exception>
        public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
        {
            // Content is written by the wrapped serializer and picks up the prefixes already
            // declared on the root.
            this._serializer.WriteObjectContent(writer, graph);
        }

        /// <summary>
        /// Closes the element opened with “WriteStartObject” when writing is complete using the <see cref="NamespaceOptimizedDataContractSerializer" />.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlDictionaryWriter" /> used to write the XML document.</param>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The operation failed because the element being serialized could not be written to. For example, this error occurs when using the <see cref="System.Runtime.Serialization.DataContractSerializer" /> to write a non-element node.</exception>
        public override void WriteEndObject(XmlDictionaryWriter writer)
        {
            // Closes the root that WriteStartObject opened. The two must always be paired.
            this._serializer.WriteEndObject(writer);
        }
    }
}
