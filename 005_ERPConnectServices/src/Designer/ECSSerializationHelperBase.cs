/*
 * Reads and writes ECS model files for a Visual Studio modeling store. A serializer directory
 * holding the ECS serialization behavior is created once per store and kept in the store's
 * PropertyBag. GetDirectory creates it on first use, and every load, save and moniker-resolver
 * call fetches it that way. Loading reads the root element into an ECSModel inside a transaction
 * that is committed only when the SerializationResult has not failed, then can validate the
 * partition. Saving serializes the whole model into memory first and writes the file only when
 * serialization succeeded. The attribute and extension hooks are virtual members that the class
 * serializers call for each element.
 */
namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Validation;

    /// <summary>
    /// Loads and saves .ecs files: the serializer directory of the ECS serialization behavior, the root
    /// element read and written through the ECSModel serializer, and the attribute/extension hooks the
    /// class serializers call.
    /// </summary>
    public abstract class ECSSerializationHelperBase
    {
        /// <summary>
        /// The PropertyBag key under which the serializer directory is cached, giving one directory
        /// per store.
        /// </summary>
        private const string DirectoryKey = "ERPConnectServices.Designer.ECSSerializationHelper.Directory";

        /// <summary>
        /// The dslVersion written into and expected from .ecs files.
        /// </summary>
        public static readonly Version ModelVersion = new Version(1, 0, 0, 0);

        /// <summary>
        /// Registers the serializer directory of this domain model with the store.
        /// </summary>
        public virtual void InitializeSerialization(Store store)
        {
            if (store == null) throw new ArgumentNullException("store");
            // Later calls keep the existing directory, so calling this more than once per store
            // changes nothing.
            if (!store.PropertyBag.ContainsKey(DirectoryKey))
            {
                DomainXmlSerializerDirectory directory = new DomainXmlSerializerDirectory();
                directory.AddBehavior(ECSSerializationBehavior.Instance);
                store.PropertyBag[DirectoryKey] = directory;
            }
        }

        private DomainXmlSerializerDirectory GetDirectory(Store store)
        {
            // Ensures the directory exists even if the caller never called
            // InitializeSerialization, and runs any override of it.
            this.InitializeSerialization(store);
            return (DomainXmlSerializerDirectory)store.PropertyBag[DirectoryKey];
        }

        /// <summary>
        /// The moniker resolvers of the store, by domain model id.
        /// </summary>
        public virtual IDictionary<Guid, IMonikerResolver> GetMonikerResolvers(Store store)
        {
            if (store == null) throw new ArgumentNullException("store");
            Dictionary<Guid, IMonikerResolver> resolvers = new Dictionary<Guid, IMonikerResolver>();
            // Only the ECS domain model gets a resolver, so the dictionary always has exactly one
            // entry.
            resolvers.Add(ECSDomainModel.DomainModelId, new ECSSerializationBehaviorMonikerResolver(store, this.GetDirectory(store)));
            return resolvers;
        }

        /// <summary>
        /// Loads a model into the store's default partition; a load with errors throws.
        /// </summary>
        public virtual ECSModel LoadModel(Store store, string fileName, ISchemaResolver schemaResolver, ValidationController validationController, ISerializerLocator serializerLocator)
        {
            if (store == null) throw new ArgumentNullException("store");
            SerializationResult serializationResult = new SerializationResult();
            ECSModel model = this.LoadModel(serializationResult, store.DefaultPartition, fileName, schemaResolver, validationController, serializerLocator);
            // A failed load is thrown as a SerializationException that carries the result; the
            // inner call returns null in that case.
            if (serializationResult.Failed)
            {
                throw new SerializationException(serializationResult);
            }
            return model;
        }

        /// <summary>
        /// Loads a model into a partition; the messages go to the serialization result.
        /// </summary>
        public virtual ECSModel LoadModel(SerializationResult serializationResult, Partition partition, string fileName, ISchemaResolver schemaResolver, ValidationController validationController, ISerializerLocator serializerLocator)
        {
            if (serializationResult == null) throw new ArgumentNullException("serializationResult");
            if (partition == null) throw new ArgumentNullException("partition");
            // An empty file name is rejected with the same exception as a null one.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");

            ECSModel model = null;
            DomainXmlSerializerDirectory directory = this.GetDirectory(partition.Store);
            DomainClassXmlSerializer modelSerializer = directory.GetSerializer(ECSModel.DomainClassId);
            SerializationContext serializationContext = new SerializationContext(directory, fileName, serializationResult);

            // The true argument marks the transaction as serializing. Disposing it without Commit
            // rolls back everything the reader created, so a failed load leaves the partition
            // unchanged.
            using (Transaction transaction = partition.Store.TransactionManager.BeginTransaction("Load model from " + fileName, true))
            {
                using (FileStream fileStream = File.OpenRead(fileName))
                using (XmlReader reader = XmlReader.Create(fileStream, new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true }))
                {
                    // Skips the XML declaration and moves to the root element, so CheckVersion
                    // reads dslVersion from the root.
                    reader.MoveToContent();
                    this.CheckVersion(serializationContext, reader);
                    // Null when the root element does not suit the ECSModel serializer or the
                    // created element is not an ECSModel.
                    model = modelSerializer.TryCreateInstance(serializationContext, reader, partition) as ECSModel;
                    if (model != null)
                    {
                        modelSerializer.Read(serializationContext, model, reader);
                    }
                    else if (!serializationResult.Failed)
                    {
                        // A file whose root is not an ECS model holds no model to load.
                        ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
                        serializationResult.Failed = true;
                    }
                    // Found by opening the file a second time, separately from the XmlReader.
                    serializationResult.Encoding = DetectEncoding(fileName);
                }

                if (!serializationResult.Failed)
                {
                    transaction.Commit();
                }
            }

            if (!serializationResult.Failed && validationController != null)
            {
                validationController.Validate(partition, ValidationCategories.Load);
            }

            // Returns null on failure even when a model element had been created.
            return serializationResult.Failed ? null : model;
        }

        private void CheckVersion(SerializationContext serializationContext, XmlReader reader)
        {
            string versionValue = reader.GetAttribute("dslVersion");
            Version actualVersion;
            if (!string.IsNullOrEmpty(versionValue) && Version.TryParse(versionValue, out actualVersion) && actualVersion != ModelVersion)
            {
                ECSSerializationBehaviorSerializationMessages.VersionMismatch(serializationContext, reader, ModelVersion, actualVersion);
            }
        }

        private static Encoding DetectEncoding(string fileName)
        {
            using (StreamReader streamReader = new StreamReader(fileName, true))
            {
                // Peek makes the reader read the first bytes, so CurrentEncoding reflects any byte
                // order mark; without one it stays at the reader's default UTF-8.
                streamReader.Peek();
                return streamReader.CurrentEncoding;
            }
        }

        /// <summary>
        /// Saves a model; nothing is written when the save has errors.
        /// </summary>
        public virtual void SaveModel(SerializationResult serializationResult, ECSModel modelRoot, string fileName, Encoding encoding, bool writeOptionalPropertiesWithDefaultValue)
        {
            if (serializationResult == null) throw new ArgumentNullException("serializationResult");
            if (modelRoot == null) throw new ArgumentNullException("modelRoot");
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");

            // Serializing into memory first means a failed save leaves the existing file
            // untouched.
            byte[] content = this.WriteModel(serializationResult, modelRoot, fileName, encoding, writeOptionalPropertiesWithDefaultValue);
            if (!serializationResult.Failed)
            {
                File.WriteAllBytes(fileName, content);
            }
        }

        /// <summary>
        /// The XML text of a model as it would be saved.
        /// </summary>
        public virtual string GetSerializedModelString(ECSModel modelRoot, Encoding encoding)
        {
            if (modelRoot == null) throw new ArgumentNullException("modelRoot");
            SerializationResult serializationResult = new SerializationResult();
            // No file is written here, so the file name is empty and optional default values are
            // left out.
            byte[] content = this.WriteModel(serializationResult, modelRoot, string.Empty, encoding, false);
            // Decoding uses the same encoding as writing, with UTF-8 for null. TrimStart removes
            // the byte order mark that the writer puts at the start of the stream. A failed
            // serialization gives an empty string.
            return serializationResult.Failed ? string.Empty : (encoding ?? Encoding.UTF8).GetString(content).TrimStart('\uFEFF');
        }

        private byte[] WriteModel(SerializationResult serializationResult, ECSModel modelRoot, string fileName, Encoding encoding, bool writeOptionalPropertiesWithDefaultValue)
        {
            DomainXmlSerializerDirectory directory = this.GetDirectory(modelRoot.Store);
            SerializationContext serializationContext = new SerializationContext(directory, fileName, serializationResult);
            serializationContext.WriteOptionalPropertiesWithDefaultValue = writeOptionalPropertiesWithDefaultValue;
            RootElementSettings rootElementSettings = new RootElementSettings();
            // Sets the root namespace and the dslVersion written from ModelVersion, which loading
            // checks again.
            rootElementSettings.SchemaTargetNamespace = ECSSerializationBehaviorBase.DomainModelXmlNamespace;
            rootElementSettings.Version = ModelVersion;

            using (MemoryStream stream = new MemoryStream())
            {
                // The writer must be disposed before ToArray so that all its buffered output has
                // reached the stream.
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = encoding ?? Encoding.UTF8 }))
                {
                    directory.GetSerializer(ECSModel.DomainClassId).Write(serializationContext, modelRoot, writer, rootElementSettings);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads an attribute of the current element.
        /// </summary>
        public virtual string ReadAttribute(SerializationContext serializationContext, ModelElement element, XmlReader reader, string attributeName)
        {
            // Returns null when the current element has no such attribute.
            return reader.GetAttribute(attributeName);
        }

        /// <summary>
        /// Writes an attribute of the current element.
        /// </summary>
        public virtual void WriteAttributeString(SerializationContext serializationContext, ModelElement element, XmlWriter writer, string attributeName, string attributeValue)
        {
            writer.WriteAttributeString(attributeName, attributeValue);
        }

        /// <summary>
        /// Skips the extension data of an element; no extension domain model is loaded with ECS models.
        /// </summary>
        public virtual void ReadExtensions(SerializationContext serializationContext, ModelElement element, XmlReader reader)
        {
            // Skips only when the reader is on an elementExtensions element; otherwise the reader
            // is left where it is.
            if (!reader.EOF && reader.NodeType == XmlNodeType.Element && reader.LocalName == "elementExtensions")
            {
                SerializationUtilities.Skip(reader);
            }
        }

        /// <summary>
        /// Writes the extension data of an element; ECS elements carry none.
        /// </summary>
        public virtual void WriteExtensions(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
        {
        }
    }
}
