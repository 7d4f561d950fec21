/*
 * Lets Json.NET fill an XmlObjectSerializer slot, so an object travels as JSON text inside a
 * single XML root element. Writing emits the root element, then either an xsi:nil attribute for
 * null or the JSON made with the ERP settings as element text, and then closes the element.
 * Reading reverses this: a nil or empty element yields null, and otherwise the element's text is
 * deserialized into the configured type. The Json.NET settings are built once per serializer
 * instance and reused by every read and write.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ERPConnectServices
{
	internal sealed class ERPJsonDataContractSerializer : XmlObjectSerializer
	{
		private Type _type;
		private string _rootName;
		private string _rootNamespace;
		private IEnumerable<Type> _knownTypes;
		private JsonSerializerSettings _settings;

		public ERPJsonDataContractSerializer(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes)
		{
			Initialize(type, rootName, rootNamespace, knownTypes);
		}

		public ERPJsonDataContractSerializer(Type type,
											 XmlDictionaryString rootName,
											 XmlDictionaryString rootNamespace,
											 IEnumerable<Type> knownTypes)
		{
			Initialize(type, rootName.ToString(), rootNamespace.ToString(), knownTypes);
		}

		private void Initialize(Type type, string rootName, string rootNamespace, IEnumerable<Type> knownTypes)
		{
			_type = type;
			_rootName = rootName;
			_rootNamespace = rootNamespace;
			_knownTypes = knownTypes;
			// Passing null selects Formatting.None, so the JSON is written without indentation.
			_settings = ERPJsonSerializerConfiguration.CreateSettings(null);
		}

		public override bool IsStartObject(XmlDictionaryReader reader)
		{
			reader.MoveToContent();
			// Only the element name is compared; the namespace is not checked.
			return (reader.NodeType == XmlNodeType.Element && reader.Name == _rootName);
		}

		public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName)
		{
			reader.MoveToContent();

			// Both facts must be read before ReadStartElement moves off the start tag. For an
			// empty element ReadStartElement consumes the whole element, so no ReadEndElement
			// follows in that case.
			var isEmptyElement = reader.IsEmptyElement;
			var isNullSerialized = (reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true");

			reader.ReadStartElement(_rootName, _rootNamespace);

			if (isNullSerialized)
			{
				if (!isEmptyElement)
				{
					reader.ReadEndElement();
				}
				return null;
			}

			if (isEmptyElement)
			{
				return null;
			}

			// The whole text content is taken as one JSON document. The reader must then sit on
			// the end tag for ReadEndElement.
			var content = reader.ReadContentAsString();

			var serializer = JsonSerializer.Create(_settings);

			using (var stringReader = new StringReader(content))
			{
				var result = serializer.Deserialize(new JsonTextReader(stringReader), _type);

				reader.ReadEndElement();

				return result;
			}
		}

		public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
		{
			writer.WriteStartElement(_rootName, _rootNamespace);
		}

		public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
		{
			if (graph == null)
			{
				// Null becomes an attribute on the root element that is already open, with no
				// content.
				writer.WriteAttributeString("nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
				return;
			}

			var serializer = JsonSerializer.Create(_settings);
			var sb = new StringBuilder();

			using (var stringWriter = new StringWriter(sb, CultureInfo.InvariantCulture))
			{
				using (var jsonWriter = new JsonTextWriter(stringWriter))
				{
					jsonWriter.Formatting = serializer.Formatting;

					serializer.Serialize(jsonWriter, graph);
				}

				// WriteString inserts the JSON as XML-escaped element text.
				writer.WriteString(sb.ToString());
			}
		}

		public override void WriteEndObject(XmlDictionaryWriter writer)
		{
			writer.WriteEndElement();
		}
	}

	internal sealed class ERPJsonDataContractSerializerSettings
	{
		public Newtonsoft.Json.Formatting Formatting { get; set; }

		public ERPJsonDataContractSerializerSettings()
		{
			this.Formatting = Newtonsoft.Json.Formatting.None;
		}
	}
}
