// Stand-in for the Visual Studio DSL modeling SDK: the XML serialization framework the generated
// serializers derive from (serializer directory, context, result and messages, XmlReader helpers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Microsoft.VisualStudio.Modeling
{
    /// <summary>Reads and writes one domain class; the generated subclasses override what they serialize.</summary>
    public abstract class DomainClassXmlSerializer
    {
        protected DomainClassXmlSerializer() { }

        public virtual string XmlTagName { get { return string.Empty; } }
        public virtual string MonikerTagName { get { return string.Empty; } }
        public virtual string MonikerAttributeName { get { return string.Empty; } }

        public virtual void Reset() { }

        public virtual void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader) { SerializationUtilities.Skip(reader); }
        protected virtual void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader) { }
        protected virtual void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader) { }

        public void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer) { Write(serializationContext, element, writer, null); }
        public virtual void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings) { }
        protected virtual void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer) { }
        protected virtual void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer) { }
        public virtual void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer) { }

        public virtual ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition) { return null; }
        protected virtual ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition) { return null; }
        public virtual Moniker TryCreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition) { return null; }
        protected virtual Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition) { return null; }

        public virtual string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element) { return element.Id.ToString("D", CultureInfo.CurrentCulture); }
        public virtual string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element) { return string.Empty; }
    }

    public abstract class DomainRelationshipXmlSerializer : DomainClassXmlSerializer
    {
        public virtual bool SerializesId { get { return false; } }
        public virtual bool UsesFullForm { get { return false; } }
        public virtual ElementLink TryCreateDerivedInstance(SerializationContext serializationContext, XmlReader reader, Partition partition) { return null; }

        /// <summary>A moniker for a referenced element, by the name written in the file.</summary>
        public virtual Moniker MonikerizeReference(SerializationContext serializationContext, ModelElement sourceRolePlayer, Guid domainClassId, string monikerString, Store store)
        {
            return new Moniker(new MonikerKey(monikerString, Guid.Empty, domainClassId, store), store);
        }

        /// <summary>The name a reference to an element is written under: its qualified name.</summary>
        public virtual string SerializeReference(SerializationContext serializationContext, ModelElement sourceRolePlayer, ModelElement targetRolePlayer)
        {
            return serializationContext.Directory.GetSerializer(targetRolePlayer.GetDomainClass().Id).CalculateQualifiedName(serializationContext.Directory, targetRolePlayer);
        }
    }

    public sealed class DomainXmlSerializerDirectoryEntry
    {
        public DomainXmlSerializerDirectoryEntry(Guid domainClassId, Type serializerType) { DomainClassId = domainClassId; SerializerType = serializerType; }
        public Guid DomainClassId { get; }
        public Type SerializerType { get; }
    }

    public sealed class DomainXmlSerializerNamespaceEntry
    {
        public DomainXmlSerializerNamespaceEntry(string xmlNamespace, Type domainModelType) { XmlNamespace = xmlNamespace; DomainModelType = domainModelType; }
        public string XmlNamespace { get; }
        public Type DomainModelType { get; }
    }

    /// <summary>What a domain model contributes to a directory: its serializers and its XML namespaces.</summary>
    public abstract class DomainXmlSerializationBehavior
    {
        public abstract ReadOnlyCollection<DomainXmlSerializerDirectoryEntry> AllSerializers { get; }
        public abstract ReadOnlyCollection<DomainXmlSerializerNamespaceEntry> AllNamespaces { get; }
    }

    public class DomainXmlSerializerDirectory
    {
        private readonly Dictionary<Guid, Type> serializerTypes = new Dictionary<Guid, Type>();
        private readonly Dictionary<Guid, DomainClassXmlSerializer> serializers = new Dictionary<Guid, DomainClassXmlSerializer>();
        private readonly List<DomainXmlSerializerNamespaceEntry> namespaces = new List<DomainXmlSerializerNamespaceEntry>();

        public void AddBehavior(DomainXmlSerializationBehavior behavior)
        {
            foreach (DomainXmlSerializerDirectoryEntry entry in behavior.AllSerializers) serializerTypes[entry.DomainClassId] = entry.SerializerType;
            namespaces.AddRange(behavior.AllNamespaces);
        }

        public IList<DomainXmlSerializerNamespaceEntry> Namespaces { get { return namespaces.AsReadOnly(); } }

        public DomainClassXmlSerializer GetSerializer(Guid domainClassId)
        {
            DomainClassXmlSerializer serializer;
            if (!serializers.TryGetValue(domainClassId, out serializer))
            {
                Type type;
                if (!serializerTypes.TryGetValue(domainClassId, out type)) return null;
                serializer = (DomainClassXmlSerializer)Activator.CreateInstance(type, true);
                serializers[domainClassId] = serializer;
            }
            return serializer;
        }

        public void Reset() { foreach (DomainClassXmlSerializer serializer in serializers.Values) serializer.Reset(); }
    }

    public class SerializationContext
    {
        public SerializationContext(DomainXmlSerializerDirectory directory) : this(directory, string.Empty, new SerializationResult()) { }

        public SerializationContext(DomainXmlSerializerDirectory directory, string location, SerializationResult serializationResult)
        {
            Directory = directory;
            Location = location;
            Result = serializationResult;
        }

        public DomainXmlSerializerDirectory Directory { get; }
        public string Location { get; }
        public SerializationResult Result { get; }
        public bool WriteOptionalPropertiesWithDefaultValue { get; set; }
        public Dictionary<object, object> ContextInfo { get; } = new Dictionary<object, object>();
    }

    public enum SerializationMessageKind { Info, Warning, Error }

    public sealed class SerializationMessage
    {
        public SerializationMessage(SerializationMessageKind kind, string message, string location, int line, int column, Exception exception)
        {
            Kind = kind; Message = message; Location = location; Line = line; Column = column; Exception = exception;
        }

        public SerializationMessageKind Kind { get; }
        public string Message { get; }
        public string Location { get; }
        public int Line { get; }
        public int Column { get; }
        public Exception Exception { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}({1},{2}): {3}: {4}", Location, Line, Column, Kind, Message);
        }
    }

    /// <summary>The messages of one load or save; an error message makes it failed.</summary>
    public sealed class SerializationResult : IEnumerable<SerializationMessage>
    {
        private readonly List<SerializationMessage> messages = new List<SerializationMessage>();

        public bool Failed { get; set; }
        public Encoding Encoding { get; set; }

        public void AddMessage(SerializationMessage message)
        {
            messages.Add(message);
            if (message.Kind == SerializationMessageKind.Error) Failed = true;
        }

        public IEnumerator<SerializationMessage> GetEnumerator() { return messages.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class RootElementSettings
    {
        public string SchemaTargetNamespace { get; set; }
        public Version Version { get; set; }
    }

    public static class SerializationUtilities
    {
        public static void AddMessage(SerializationContext serializationContext, SerializationMessageKind kind, string message, IXmlLineInfo lineInfo)
        {
            serializationContext.Result.AddMessage(new SerializationMessage(kind, message, serializationContext.Location,
                lineInfo == null ? 0 : lineInfo.LineNumber, lineInfo == null ? 0 : lineInfo.LinePosition, null));
        }

        public static void AddMessage(SerializationResult serializationResult, string location, SerializationMessageKind kind, string message, int line, int column)
        {
            serializationResult.AddMessage(new SerializationMessage(kind, message, location, line, column, null));
        }

        /// <summary>Moves past the current element (or end tag) to the next element or end tag.</summary>
        public static void Skip(XmlReader reader)
        {
            if (reader.EOF) return;
            reader.Skip();
            MoveToContent(reader);
        }

        /// <summary>Moves into the current element, to its first child element or to its end tag.</summary>
        public static void SkipToFirstChild(XmlReader reader)
        {
            if (reader.EOF) return;
            if (reader.IsEmptyElement) { Skip(reader); return; }
            reader.Read();
            MoveToContent(reader);
        }

        private static void MoveToContent(XmlReader reader)
        {
            while (!reader.EOF && reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement) reader.Read();
        }

        public static bool TryGetValue<T>(SerializationContext serializationContext, string value, out T typedValue)
        {
            try
            {
                typedValue = (T)ConvertFromString(typeof(T), value);
                return true;
            }
            catch (Exception exception) when (exception is FormatException || exception is NotSupportedException || exception is ArgumentException || exception is OverflowException)
            {
                typedValue = default(T);
                return false;
            }
        }

        public static string GetString<T>(SerializationContext serializationContext, T value)
        {
            object boxed = value;
            if (boxed is bool) return XmlConvert.ToString((bool)boxed);
            if (boxed is Guid) return ((Guid)boxed).ToString("D", CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);
        }

        private static object ConvertFromString(Type type, string value)
        {
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return XmlConvert.ToBoolean(value.ToLowerInvariant());
            if (type == typeof(Guid)) return new Guid(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }

        /// <summary>The value of the property marked as element name, else the class name and id.</summary>
        public static string GetElementName(ModelElement element)
        {
            if (element == null) return string.Empty;
            PropertyInfo nameProperty = element.GetType().GetProperties().FirstOrDefault(p => Attribute.IsDefined(p, typeof(ElementNameAttribute)));
            string name = nameProperty == null ? null : nameProperty.GetValue(element, null) as string;
            return string.IsNullOrEmpty(name) ? element.GetType().Name + " " + element.Id.ToString("D", CultureInfo.CurrentCulture) : name;
        }

        /// <summary>Declares the namespaces of the other domain models of the directory on the root element.</summary>
        public static void WriteDomainModelNamespaces(DomainXmlSerializerDirectory directory, XmlWriter writer, string rootNamespace)
        {
            int index = 0;
            foreach (DomainXmlSerializerNamespaceEntry entry in directory.Namespaces)
                if (entry.XmlNamespace != rootNamespace) writer.WriteAttributeString("xmlns", "dm" + index++, null, entry.XmlNamespace);
        }
    }

    public interface ISchemaResolver
    {
        IList<string> ResolveSchema(string targetNamespace);
    }

    public interface ISerializerLocator
    {
        IDomainModelSerializer GetSerializer(Guid domainModelId);
    }

    public interface IExtensionLocator
    {
        IEnumerable<Type> GetExtendingDomainModels(Type domainModelType);
    }

    public interface IDomainModelSerializer
    {
        string DomainModelNamespace { get; }
        bool IsSerializable { get; }
        Type DomainModelType { get; }
        ModelElement LoadModel(SerializationResult serializationResult, Partition partition, string fileName, ISerializerLocator serializerLocator);
        void SaveModel(SerializationResult serializationResult, ModelElement modelRoot, string fileName, Encoding encoding);
        string CalculateDiagramFileName(string modelFileName);
        ModelElement LoadModelAndDiagram(SerializationResult serializationResult, Partition modelPartition, string modelFileName, Partition diagramPartition, string diagramFileName, ISerializerLocator serializerLocator);
        void SaveModelAndDiagram(SerializationResult serializationResult, ModelElement modelRoot, string modelFileName, ModelElement diagram, string diagramFileName, Encoding encoding);
    }

    /// <summary>Finds the exported domain model serializers (MEF) by domain model id.</summary>
    public class StandardSerializerLocator : ISerializerLocator
    {
        private readonly ExportProvider exportProvider;
        public StandardSerializerLocator(ExportProvider exportProvider) { this.exportProvider = exportProvider; }

        public IDomainModelSerializer GetSerializer(Guid domainModelId)
        {
            return exportProvider.GetExportedValues<IDomainModelSerializer>().FirstOrDefault(s =>
            {
                var id = (DomainObjectIdAttribute)Attribute.GetCustomAttribute(s.DomainModelType, typeof(DomainObjectIdAttribute));
                return id != null && id.Id == domainModelId;
            });
        }
    }

    /// <summary>Finds the domain models that extend a domain model; this stand-in's hosts export none.</summary>
    public class StandardExtensionLocator : IExtensionLocator
    {
        public StandardExtensionLocator(ExportProvider exportProvider) { }
        /// <summary>
        /// The export provider passed to the constructor is ignored and the result is always empty,
        /// unlike the SDK's locator, which looks for extending domain models among the provider's
        /// exports.
        /// </summary>
        public IEnumerable<Type> GetExtendingDomainModels(Type domainModelType) { return new Type[0]; }
    }
}

namespace Microsoft.VisualStudio.Modeling
{
    /// <summary>Thrown by a load that failed; carries the messages of the load.</summary>
    public class SerializationException : Exception
    {
        public SerializationException(SerializationResult serializationResult)
            : base(string.Join(Environment.NewLine, serializationResult.Select(m => m.ToString())))
        {
            SerializationResult = serializationResult;
        }

        public SerializationResult SerializationResult { get; }
    }
}
