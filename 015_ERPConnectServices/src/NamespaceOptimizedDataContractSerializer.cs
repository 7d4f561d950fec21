using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
    /// <summary>
    /// A custom <see cref="DataContractSerializer"/> which does not
    /// write unused namespaces. This will significantly reduce the
    /// size of the XML messages exchanged between WCF and client
    /// applications.
    /// </summary>
    public sealed class NamespaceOptimizedDataContractSerializer : XmlObjectSerializer
    {
        /// <summary>
        /// All reading and writing is delegated to this inner serializer; only the start element is
        /// changed.
        /// </summary>
        private DataContractSerializer _serializer;

        #region Constructors
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        public NamespaceOptimizedDataContractSerializer(Type type)
        {
            _serializer = new DataContractSerializer(type);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="knownTypes">knownTypes</param>
        public NamespaceOptimizedDataContractSerializer(Type type, IEnumerable<Type> knownTypes)
        {
            _serializer = new DataContractSerializer(type, knownTypes);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="rootName">rootName</param>
        /// <param name="rootNamespace">rootNamespace</param>
        public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace)
        {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="rootName">rootName</param>
        /// <param name="rootNamespace">rootNamespace</param>
        public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace)
        {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="rootName">rootName</param>
        /// <param name="rootNamespace">rootNamespace</param>
        /// <param name="knownTypes">knownTypes</param>
        public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes)
        {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="rootName">rootName</param>
        /// <param name="rootNamespace">rootNamespace</param>
        /// <param name="knownTypes">knownTypes</param>
        public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<Type> knownTypes)
        {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="knownTypes">knownTypes</param>
        /// <param name="maxItemsInObjectGraph">maxItemsInObjectGraph</param>
        /// <param name="ignoreExtensionDataObject">ignoreExtensionDataObject</param>
        /// <param name="preserveObjectReferences">preserveObjectReferences</param>
        /// <param name="dataContractSurrogate">dataContractSurrogate</param>
        public NamespaceOptimizedDataContractSerializer(Type type, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
        {
            _serializer = new DataContractSerializer(type, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="rootName">rootName</param>
        /// <param name="rootNamespace">rootNamespace</param>
        /// <param name="knownTypes">knownTypes</param>
        /// <param name="maxItemsInObjectGraph">maxItemsInObjectGraph</param>
        /// <param name="ignoreExtensionDataObject">ignoreExtensionDataObject</param>
        /// <param name="preserveObjectReferences">preserveObjectReferences</param>
        /// <param name="dataContractSurrogate">dataContractSurrogate</param>
        public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
        {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="rootName">rootName</param>
        /// <param name="rootNamespace">rootNamespace</param>
        /// <param name="knownTypes">knownTypes</param>
        /// <param name="maxItemsInObjectGraph">maxItemsInObjectGraph</param>
        /// <param name="ignoreExtensionDataObject">ignoreExtensionDataObject</param>
        /// <param name="preserveObjectReferences">preserveObjectReferences</param>
        /// <param name="dataContractSurrogate">dataContractSurrogate</param>
        public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
        {
            _serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
        }
        #endregion


        /// <summary>
        /// Reading is delegated unchanged, so output from this class can be read by a plain
        /// DataContractSerializer.
        /// </summary>
        public override bool IsStartObject(XmlDictionaryReader reader)
        {
            return _serializer.IsStartObject(reader);
        }

        public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName)
        {
            return _serializer.ReadObject(reader, verifyObjectName);
        }

        /// <summary>
        /// Declares the array and XML Schema namespaces once on the root under the prefixes x and
        /// y, so nested elements reuse them instead of redeclaring them.
        /// </summary>
        public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
        {
            _serializer.WriteStartObject(writer, graph);
            // Must follow WriteStartObject, because attributes can only be written while the start
            // tag is open.
            writer.WriteAttributeString("xmlns", "x", null, "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
            writer.WriteAttributeString("xmlns", "y", null, "http://www.w3.org/2001/XMLSchema");
        }

        public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
        {
            _serializer.WriteObjectContent(writer, graph);
        }

        public override void WriteEndObject(XmlDictionaryWriter writer)
        {
            _serializer.WriteEndObject(writer);
        }
    }
}
