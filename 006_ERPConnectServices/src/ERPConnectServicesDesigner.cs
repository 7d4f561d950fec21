using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Design;
using Microsoft.VisualStudio.Modeling; 
using Microsoft.VisualStudio.Modeling.Design;
using Microsoft.VisualStudio.Modeling.Diagrams;
using System.IO;
using Microsoft.VisualStudio.Modeling.Validation;
using System.Windows.Forms;
using System.Timers;
using System.Windows.Forms.Design;
using System.Runtime.Serialization;
using System.Xml;
using Microsoft.VisualStudio.TextTemplating;
using Microsoft.VisualStudio.TextTemplating.VSHost;
using Microsoft.VisualStudio.Shell.Interop;
using ERPConnectServices;

namespace ERPConnectServices
{
	#region DataContractSerializer Helper

	/// <summary>
	/// Both serialize variants build the serializer from the runtime type of the object, not a
	/// declared type. The deserialize variants use T, so the XML root must match the data contract
	/// of T or of a type in knownTypes.
	/// </summary>
	public static class DataContractSerializerHelper
	{
		/// <summary>
		/// Serializes an object into XML - without the default namespace.
		/// </summary>
		/// <param name="objectToSerialize">The object to serialize.</param>
		/// <param name="knownTypes">A collection of objects that contains known types that may be present as objects in the object graph. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="maxItemsInObjectGraph">The maximum number of items to serialize. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="ignoreExtensionDataObject">True to ignore, or false to serialize unknown data contained in an IExtensibleDataObject. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="preserveObjectReferences">True to preserve object references, false otherwise. Delegate the responsibility to the DataContractSerializer.</param>
		/// <returns>XML representation of the object.</returns>
		public static string Serialize(object objectToSerialize,
			IEnumerable<Type> knownTypes = null,
			int maxItemsInObjectGraph = int.MaxValue,
			bool ignoreExtensionDataObject = false,
			bool preserveObjectReferences = false)
		{
			// A null graph is rejected before GetType is called on it, which would otherwise throw
			// NullReferenceException.
			if (objectToSerialize == null)
				throw new ArgumentNullException(nameof(objectToSerialize));

			// The surrogate is always null, so these helpers cannot apply a data contract
			// surrogate. The defaults leave the item count limited only by int.MaxValue.
			var dataContractSerializer = new DataContractSerializer(objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);

			return WriteObject(objectToSerialize, dataContractSerializer);
		}

		/// <summary>
		/// Serializes an object into XML - without the default namespace.
		/// </summary>
		/// <param name="objectToSerialize">The object to serialize.</param>
		/// <param name="knownTypes">A collection of objects that contains known types that may be present as objects in the object graph. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="maxItemsInObjectGraph">The maximum number of items to serialize. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="ignoreExtensionDataObject">True to ignore, or false to serialize unknown data contained in an IExtensibleDataObject. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="preserveObjectReferences">True to preserve object references, false otherwise. Delegate the responsibility to the DataContractSerializer.</param>
		/// <returns>XML representation of the object.</returns>
		public static string SerializeNamespaceOptimized(object objectToSerialize,
			IEnumerable<Type> knownTypes = null,
			int maxItemsInObjectGraph = int.MaxValue,
			bool ignoreExtensionDataObject = false,
			bool preserveObjectReferences = false,
			bool indentation = true)
		{
			if (objectToSerialize == null)
				throw new ArgumentNullException(nameof(objectToSerialize));

			// The same options as in Serialize are passed to the wrapping serializer, so the two
			// variants differ only in the namespace declarations and the indentation switch.
			var namespaceOptimizedDataContractSerializer = new NamespaceOptimizedDataContractSerializer(objectToSerialize.GetType(), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);

			return WriteObject(objectToSerialize, namespaceOptimizedDataContractSerializer, indentation);
		}

		/// <summary>
		/// DeSerializes an object from XML.
		/// </summary>
		/// <typeparam name="T">The type of the deserialized object.</typeparam>
		/// <param name="xml">The XML from which to deserialize the object.</param>
		/// <param name="knownTypes">A collection of objects that contains known types that may be present as objects in the object graph. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="maxItemsInObjectGraph">The maximum number of items to serialize. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="ignoreExtensionDataObject">True to ignore, or false to serialize unknown data contained in an IExtensibleDataObject. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="preserveObjectReferences">True to preserve object references, false otherwise. Delegate the responsibility to the DataContractSerializer.</param>
		/// <returns>Deserialized object of type T.</returns>
		public static T Deserialize<T>(
			string xml,
			IEnumerable<Type> knownTypes = null,
			int maxItemsInObjectGraph = int.MaxValue,
			bool ignoreExtensionDataObject = false,
			bool preserveObjectReferences = false)
		{
			// An empty string is rejected together with null, and both raise ArgumentNullException
			// rather than an XML parse error.
			if (string.IsNullOrEmpty(xml))
				throw new ArgumentNullException(nameof(xml));
			var dataContractSerializer = new DataContractSerializer(typeof (T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);

			// The result is cast to T. A root element that deserializes to an unrelated type
			// throws InvalidCastException here.
			return ReadObject<T>(xml, dataContractSerializer);
		}

		/// <summary>
		/// DeSerializes an object from XML.
		/// </summary>
		/// <typeparam name="T">The type of the deserialized object.</typeparam>
		/// <param name="xml">The XML from which to deserialize the object.</param>
		/// <param name="knownTypes">A collection of objects that contains known types that may be present as objects in the object graph. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="maxItemsInObjectGraph">The maximum number of items to serialize. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="ignoreExtensionDataObject">True to ignore, or false to serialize unknown data contained in an IExtensibleDataObject. Delegate the responsibility to the DataContractSerializer.</param>
		/// <param name="preserveObjectReferences">True to preserve object references, false otherwise. Delegate the responsibility to the DataContractSerializer.</param>
		/// <returns>Deserialized object of type T.</returns>
		public static T DeserializeNamespaceOptimized<T>(
			string xml,
			IEnumerable<Type> knownTypes = null,
			int maxItemsInObjectGraph = int.MaxValue,
			bool ignoreExtensionDataObject = false,
			bool preserveObjectReferences = false)
		{
			if (string.IsNullOrEmpty(xml))
				throw new ArgumentNullException(nameof(xml));
			// For reading, this wrapper behaves exactly like a plain DataContractSerializer built
			// with the same arguments.
			var dataContractSerializer = new NamespaceOptimizedDataContractSerializer(typeof (T), knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, null);

			return ReadObject<T>(xml, dataContractSerializer);
		}

		/// <summary>
		/// Both Serialize overloads that omit the flag end here, so plain serialization is always
		/// indented.
		/// </summary>
		private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer)
		{
			return WriteObject(objectToSerialize, serializer, true);
		}

		private static string WriteObject(object objectToSerialize, XmlObjectSerializer serializer, bool indentation)
		{
			var sb = new StringBuilder();
			// The writer writes into the shared StringBuilder, so sb holds the full document once
			// WriteObject returns. With indentation false, the output is a single line with no
			// whitespace between elements.
			serializer.WriteObject(new XmlTextWriter(new StringWriter(sb)) { Formatting = indentation ? Formatting.Indented : Formatting.None }, objectToSerialize);
			return sb.ToString();
		}

		private static T ReadObject<T>(string xml, XmlObjectSerializer serializer)
		{
			// XmlResolver is set to null so that the reader does not fetch external entities or
			// DTDs referenced in the input string.
			return (T)serializer.ReadObject(new XmlTextReader(new StringReader(xml)) { XmlResolver = null });
		}
	}

	#endregion

	#region NamespaceOptimized-DataContractSerializer

	/// <summary>
	/// Optimizes the namespace definitions in the serialized XML File to remove empty
	/// namespaces. Collapses the namespace declaration to the root document. This removes
	/// problems with passing XML-over-the-wire to services that don't handle namespaced XML
	/// as part of the object graph (like SharePoint Service for example).
	/// </summary>
	public sealed class NamespaceOptimizedDataContractSerializer : XmlObjectSerializer
	{
		/// <summary>
		/// Every operation is forwarded to this inner serializer. The only change this class makes
		/// to the output is the pair of root-level namespace declarations.
		/// </summary>
		private DataContractSerializer _serializer;

		public NamespaceOptimizedDataContractSerializer(Type type)
		{
			_serializer = new DataContractSerializer(type);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, IEnumerable<Type> knownTypes)
		{
			_serializer = new DataContractSerializer(type, knownTypes);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace)
		{
			_serializer = new DataContractSerializer(type, rootName, rootNamespace);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace)
		{
			_serializer = new DataContractSerializer(type, rootName, rootNamespace);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes)
		{
			_serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<Type> knownTypes)
		{
			_serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
		{
			_serializer = new DataContractSerializer(type, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
		{
			_serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
		}

		public NamespaceOptimizedDataContractSerializer(Type type, XmlDictionaryString rootName, XmlDictionaryString rootNamespace, IEnumerable<Type> knownTypes, int maxItemsInObjectGraph, bool ignoreExtensionDataObject, bool preserveObjectReferences, IDataContractSurrogate dataContractSurrogate)
		{
			_serializer = new DataContractSerializer(type, rootName, rootNamespace, knownTypes, maxItemsInObjectGraph, ignoreExtensionDataObject, preserveObjectReferences, dataContractSurrogate);
		}

		/// <summary>
		/// Reading is passed straight through. A document written by either helper variant can be
		/// read by either deserializer, because the extra root declarations do not change element
		/// names or namespaces.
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
		/// The order of the three write calls matters. Start writes the root element and its type
		/// information, and the added namespace declarations must follow it directly as attributes
		/// of that open element.
		/// </summary>
		public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
		{
			_serializer.WriteStartObject(writer, graph);
			
			// Declaring the array and schema namespaces on the root element, right after the
			// wrapped serializer opens it, lets the writer reuse the prefixes "x" and "y" for
			// nested array items and schema-typed values instead of repeating xmlns declarations
			// on each element. The attributes must be written before any content, so this has to
			// stay between WriteStartObject and WriteObjectContent.
			writer.WriteAttributeString("xmlns", "x", null, "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
			// The prefixes are only declarations; reading back does not depend on them, because
			// the reader resolves namespaces by URI, not by prefix.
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
	#endregion
}
