/*
 * Reads and writes, as XML, the domain relationship that links a model element to a Table, on top
 * of the Visual Studio Modeling serialization base classes. Reading runs through Read: it reads
 * attributes on the relationship's own tag and steps into its children. It then reads extension
 * data and takes the first child that yields a Table as the target role player. Any later children
 * go to ReadElements, and whatever is left is reported and skipped. TryCreateInstance and
 * TryCreateMonikerInstance pick a creator by tag name, using this class's own tag or lazily built
 * tables of descendant tags that Reset clears. On writing, only the moniker form is produced: an
 * element carrying the link's Id in the same Guid format that reading normalizes to.
 */
namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.Serialization.Formatters;
    using System.Xml;
    using Microsoft.VisualStudio.Modeling;

    /// <summary>
    /// Serializer for domain relationship ECSModelHasTables.
    /// </summary>
    public class ECSModelHasTablesSerializer : DomainRelationshipXmlSerializer
    {
        /// <summary>
        /// Maps each XML tag of a non-abstract descendant relationship class to that class's info.
        /// It stays null until InternalTryCreateInstance first needs it or after Reset, and lookups
        /// are case-sensitive under the current culture.
        /// </summary>
        private Dictionary<string, DomainClassInfo> derivedClasses;
        /// <summary>
        /// Maps each moniker tag of a descendant relationship class, abstract ones included, to
        /// that class's info. It is built on first use by TryCreateMonikerInstance and cleared by
        /// Reset.
        /// </summary>
        private Dictionary<string, DomainClassInfo> derivedClassMonikers;

        #region Constructor, domain-specific reset
        /// <summary>
        /// Constructor.
        /// </summary>
        public ECSModelHasTablesSerializer()
        {
        }

        /// <summary>
        /// Reset method for the SerializationDirectory object.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Clearing both tables makes the next lookup rebuild them from the serializer
            // directory then in use, instead of keeping entries gathered from an earlier one.
            derivedClasses = null;
            derivedClassMonikers = null;
        }
        #endregion // Constructor, domain-specific reset

        #region Serialization

        #region XmlName

        /// <summary>
        /// XML tag name associated with the ECSModelHasTables.
        /// </summary>
        public override string XmlTagName
        {
            // InternalTryCreateInstance compares this tag with the reader's element name to decide
            // whether to create this relationship class directly or to consult the descendant
            // table.
            [DebuggerStepThrough]
            get { return "eCSModelHasTables"; }
        }
        /// <summary>
        /// XML tag name associated with the associated moniker.
        /// </summary>
        public override string MonikerTagName
        {
            // TryCreateMonikerInstance matches this tag against the reader, and WriteMoniker emits
            // it as the moniker element's name.
            [DebuggerStepThrough]
            get { return "eCSModelHasTablesMoniker"; }
        }
        /// <summary>
        /// XML attribute name associated with the associated moniker.
        /// </summary>
        public override string MonikerAttributeName
        {
            // Names the attribute that holds the link's Guid in moniker elements.
            // CreateMonikerInstance reads it and WriteMoniker writes it; CreateInstance reads the
            // full element's "Id" attribute by its literal name instead.
            [DebuggerStepThrough]
            get { return "Id"; }
        }

        #endregion // XmlName

        #region Read members

        /// <summary>
        /// Deserializes a DomainRelationshipInstance instance (and its children) from XML.
        /// </summary>
        public override void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader)
        {
            if (serializationContext == null) throw new ArgumentNullException("serializationContext");
            if (element == null) throw new ArgumentNullException("element");
            if (reader == null) throw new ArgumentNullException("reader");

            // Attributes are read first, while the reader still sits on the relationship's own
            // start tag; once the reader moves into the children they are out of reach.
            ReadPropertiesFromAttributes(serializationContext, element, reader);

            // After any error has been recorded in the context, no further content is read,
            // although the final Skip below still runs.
            if (!serializationContext.Result.Failed)
            {
                // An empty element has no child that could supply the Table, so the link is
                // reported as dangling instead of being read further.
                if (!reader.IsEmptyElement)
                {
                    SerializationUtilities.SkipToFirstChild(reader);

                    // Extension data is read before the role player, so that afterwards the reader
                    // is expected to be on the Table element.
                    ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);

                    // The target role player has to come first among the remaining children;
                    // anything before it that is not a Table is reported there and skipped.
                    ReadTargetRolePlayer(serializationContext, element, reader);
        
    
                    // Each pass gives ReadElements a chance to consume children, then reports and
                    // skips any element still under the reader, so every pass moves forward. The
                    // loop stops on failure, at EOF, or when the reader leaves element nodes, such
                    // as at the relationship's end tag.
                    while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
                    {

                        ReadElements(serializationContext, element, reader);

                        if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
                        {
                            ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
                            SerializationUtilities.Skip(reader);
                        }
                    }
                }
                else
                {
                    ECSSerializationBehaviorSerializationMessages.DanglingRelationship(serializationContext, reader, "ECSModelHasTables");
                }
            }

            // This runs on every path, including failure and the empty-element case, to move the
            // reader on from this relationship element before control returns to the caller.
            SerializationUtilities.Skip(reader);
        }

        /// <summary>
        /// Deserializes the target role player (and its children) from XML.
        /// </summary>
        protected virtual void ReadTargetRolePlayer(SerializationContext serializationContext, ModelElement element, XmlReader reader)
        {
            if (serializationContext == null) throw new ArgumentNullException("serializationContext");
            if (element == null) throw new ArgumentNullException("element");
            if (reader == null) throw new ArgumentNullException("reader");

            ModelElement instance = null;
            // Serializer of the Table class, used only to try creating an instance from each
            // candidate child element.
            DomainClassXmlSerializer childSerializer = serializationContext.Directory.GetSerializer(Table.DomainClassId);
            // Sibling elements are tried in turn. Those that yield no Table are reported as
            // unexpected and skipped until one matches, the children run out, or an error is
            // recorded.
            while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
            {
                instance = childSerializer.TryCreateInstance(serializationContext, reader, element.Partition);
                if (instance != null)
                {
                    // Binds the created element to the Table role of this link. The other role
                    // remains as the placeholder that CreateInstance assigned.
                    DomainRoleInfo.SetRolePlayer(element as ElementLink, ECSModelHasTables.TableDomainRoleId, instance);
                    // The serializer is looked up by the created instance's actual class, so an
                    // instance of a class derived from Table is read by its own serializer and not
                    // by the Table one.
                    DomainClassXmlSerializer instanceSerializer = serializationContext.Directory.GetSerializer(instance.GetDomainClass().Id);
                    instanceSerializer.Read(serializationContext, instance, reader);

                    // Only the first matching child becomes the role player; later children are
                    // left for the loop in Read.
                    break;
                }

                ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
                SerializationUtilities.Skip(reader);
            }

            // Null here covers three cases: no child produced a Table, there were no element
            // children, or an earlier failure kept the loop from running.
            if (instance == null)
            {
                ECSSerializationBehaviorSerializationMessages.DanglingRelationship(serializationContext, reader, "ECSModelHasTables");
            }
        }

        /// <summary>
        /// Deserializes the ECSModelHasTables relationship's properties.
        /// </summary>
        protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader)
        {
            // Calls the base implementation unchanged, so attribute handling is exactly what the
            // base class does; ReadElements below works the same way for child elements.
            base.ReadPropertiesFromAttributes(serializationContext, element, reader);
        }
        /// <summary>
        /// Deserializes all child elements of the ECSModelHasTables relationship.
        /// </summary>
        protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader)
        {
            base.ReadElements(serializationContext, element, reader);
        }
        /// <summary>
        /// Factory method for the object.
        /// </summary>
        /// <param name="serializationContext">serializationContext.</param>
        /// <param name="reader">XmlReader, on which the Read method has just been called.</param>
        /// <param name="partition">partition.</param>
        /// <returns>The instance object that was created.</returns>
        public override ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
        {
            if (serializationContext == null) throw new ArgumentNullException("serializationContext");
            if (reader == null) throw new ArgumentNullException("reader");
            if (partition == null) throw new ArgumentNullException("partition");

            // Passing false lets this class's own tag create an instance as well as any descendant
            // tag.
            return InternalTryCreateInstance(serializationContext, reader, partition, false);
        }
        /// <summary>
        /// Check whether the instance can be created from the current reader element node
        /// </summary>
        /// <param name="serializationContext">serializationContext.</param>
        /// <param name="reader">XmlReader, on which the Read method has just been called.</param>
        /// <param name="partition">partition.</param>
        /// <returns>True only when the reader element node can be deserialized to a derived instance.</returns>
        public override ElementLink TryCreateDerivedInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
        {
            if (serializationContext == null) throw new ArgumentNullException("serializationContext");
            if (reader == null) throw new ArgumentNullException("reader");
            if (partition == null) throw new ArgumentNullException("partition");

            // Passing true ignores a match on this class's own tag and tries only the descendant
            // table, so a plain instance of this relationship gives null.
            return InternalTryCreateInstance(serializationContext, reader, partition, true) as ElementLink;
        }
        /// <summary>
        /// Factory method for the object.
        /// </summary>
        private ModelElement InternalTryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition, bool derivedTypesOnly)
        {
            ModelElement instance = null;
            // Returns null without moving the reader when an error has been recorded, at EOF, or
            // when the reader is not on an element.
            if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
            {
                string elementLocalName = reader.LocalName;
                // For example, on an element named eCSModelHasTables with derivedTypesOnly false,
                // the instance is created right here. With derivedTypesOnly true, the same name
                // goes to the descendant table instead.
                if (!derivedTypesOnly && String.Compare(elementLocalName, XmlTagName, StringComparison.CurrentCulture) == 0)
                {
                    instance = CreateInstance(serializationContext, reader, partition);
                }
                else
                {
                    // The table is built once and reused until Reset clears it.
                    if (derivedClasses == null)
                        ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);

                    DomainClassInfo derivedDomainClass = null;
                    // A name missing from the table gives null, which callers such as
                    // ReadTargetRolePlayer treat as "not this kind of element".
                    if (derivedClasses.TryGetValue(elementLocalName, out derivedDomainClass) && derivedDomainClass != null)
                    {
                        // The descendant class's own serializer creates the instance, so the link
                        // has that class's type and not this base type.
                        ECSModelHasTablesSerializer relSerializer = serializationContext.Directory.GetSerializer(derivedDomainClass.Id) as ECSModelHasTablesSerializer;
                        instance = relSerializer.CreateInstance(serializationContext, reader, partition);
                    }
                }
            }
            return instance;
        }
        /// <summary>
        /// Factory method for the object.
        /// </summary>
        /// <param name="serializationContext">Context.</param>
        /// <param name="reader">Reader.</param>
        /// <param name="partition">Partition.</param>
        /// <returns>New instance.</returns>
        protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
        {
            // If the Id attribute is missing or empty, a fresh Guid is generated and a MissingId
            // message recorded, so the element still loads with a new identity.
            string xmlId = reader.GetAttribute("Id");
            Guid id;
            try
            {
                if (String.IsNullOrEmpty(xmlId))
                {
                    id = Guid.NewGuid();
                    ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, id);
                }
                else
                {
                    // Malformed text makes the Guid constructor throw. The catch blocks below then
                    // record an InvalidPropertyValue message and the method returns null.
                    id = new Guid(xmlId);
                }

                // Both roles get placeholder assignments, so the link is created without role
                // players; ReadTargetRolePlayer later fills the Table role. The Id property
                // assignment gives the link the Guid that was read or generated.
                return new ECSModelHasTables(partition, new RoleAssignment[] { RoleAssignment.CreatePlaceholderRoleAssignment(ECSModelHasTables.ECSModelDomainRoleId), RoleAssignment.CreatePlaceholderRoleAssignment(ECSModelHasTables.TableDomainRoleId) }, new PropertyAssignment[] { new PropertyAssignment(ElementFactory.IdPropertyAssignment, id) });

            }
            catch (ArgumentNullException)
            {
                ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), xmlId);
            }
            catch (FormatException)
            {
                ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), xmlId);
            }
            catch (OverflowException)
            {
                ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), xmlId);
            }
            // Reached only through one of the catch blocks; callers receive no instance for this
            // element.
            return null;
        }
        private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
        {
            derivedClasses = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
            // Only descendants of this relationship class are considered; the class's own tag is
            // handled by the direct comparison in InternalTryCreateInstance.
            DomainClassInfo baseClassInfo = domainDataDirectory.GetDomainClass(ECSModelHasTables.DomainClassId);
            IList<DomainClassInfo> allDescendants = baseClassInfo.AllDescendants;
            if (allDescendants != null)
            {
                foreach (DomainClassInfo allDerivedClassInfo in allDescendants)
                {
                    Type implClass = allDerivedClassInfo.ImplementationClass;
                    // Abstract classes are left out because no instance of them can be created;
                    // the moniker table below keeps them.
                    if (!implClass.IsAbstract)
                    {
                        DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(allDerivedClassInfo.Id);
                        if (derivedSerializer != null)
                        {
                            string tag = derivedSerializer.XmlTagName;
                            // Classes whose serializer has no tag are left out. Two descendants
                            // sharing a tag would make Dictionary.Add throw an ArgumentException.
                            if (!String.IsNullOrEmpty(tag))
                            {
                                derivedClasses.Add(tag, allDerivedClassInfo);
                            }
        
                        }
                    }
                }
            }
        }
        #endregion // Read Members

        #region Moniker Read/Write members

        /// <summary>
        /// Create an instance of the object from a Moniker XML element.
        /// </summary>
        public override Moniker TryCreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
        {
            if (serializationContext == null) throw new ArgumentNullException("serializationContext");
            if (reader == null) throw new ArgumentNullException("reader");
            if (sourceRolePlayer == null) throw new ArgumentNullException("sourceRolePlayer");
            if (partition == null) throw new ArgumentNullException("partition");

            Moniker moniker = null;
            // Returns null without moving the reader on failure, at EOF, or off an element, the
            // same as InternalTryCreateInstance.
            if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
            {
                string elementLocalName = reader.LocalName;
                // This class's own moniker tag is handled directly; any other name is looked up
                // among the descendants' moniker tags.
                if (String.Compare(elementLocalName, MonikerTagName, StringComparison.CurrentCulture) == 0)
                {
                    moniker = CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
                }
                else
                {
                    // The moniker table is built on first use and kept until Reset.
                    if (derivedClassMonikers == null)
                        ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);

                    DomainClassInfo derivedDomainClass = null;
                    if (derivedClassMonikers.TryGetValue(elementLocalName, out derivedDomainClass) && derivedDomainClass != null)
                    {
                        // The descendant's serializer builds the moniker, so the key it produces
                        // uses that serializer's creation logic.
                        ECSModelHasTablesSerializer relSerializer = serializationContext.Directory.GetSerializer(derivedDomainClass.Id) as ECSModelHasTablesSerializer;
                        moniker = relSerializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
                    }
                }
            }
            return moniker;
        }
        /// <summary>
        /// Factory method for the object. This member overrides the method in DomainRelationshipXmlSerializer to store the Moniker's source and target.
        /// </summary>
        protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
        {
            // The attribute is read through the shared helper and passed the source role player,
            // instead of being read from the reader directly.
            string monikerAttr = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, MonikerAttributeName);
            if (String.IsNullOrEmpty(monikerAttr))
            {
                ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, MonikerAttributeName);
                return null;
            }
            try
            {
                // Parsing and reformatting normalizes the text. For example,
                // "{0A0B0C0D-0000-0000-0000-000000000001}" becomes
                // "0a0b0c0d-0000-0000-0000-000000000001", the same "D" form that
                // CalculateQualifiedName writes, so equal Guids give equal keys.
                Guid monikerValue = new Guid( monikerAttr );
                monikerAttr = monikerValue.ToString("D", CultureInfo.CurrentCulture);
                // The key combines the normalized Id, the relationship class id passed in by the
                // caller, and this relationship's class id, and is tied to the partition's store.
                Moniker returnValue = new Moniker(new MonikerKey(monikerAttr , relDomainClassId , ECSModelHasTables.DomainClassId, partition.Store), partition.Store);

                // Location, line and column are recorded so that messages about this moniker can
                // point back to where it appeared. Line and column are set only when the reader
                // implements IXmlLineInfo.
                returnValue.Location = serializationContext.Location;
                IXmlLineInfo lineInfoReader = reader as IXmlLineInfo;
                if (lineInfoReader != null)
                {
                    returnValue.Line = lineInfoReader.LineNumber;
                    returnValue.Column = lineInfoReader.LinePosition;
                }
                return returnValue;
            }
            catch (FormatException)
            {
                // A non-Guid Id is reported with the original attribute text, and no moniker is
                // returned.
                ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(Guid), monikerAttr);
                return null;
            }
            catch (OverflowException)
            {
                ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(Guid), monikerAttr);
                return null;
            }
        }
        private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
        {
            // Kept separate from derivedClasses because the keys are moniker tags and not element
            // tags, and abstract classes are included.
            derivedClassMonikers = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
            DomainClassInfo baseClassInfo = domainDataDirectory.GetDomainClass(ECSModelHasTables.DomainClassId);
            IList<DomainClassInfo> allDescendants = baseClassInfo.AllDescendants;
            if (allDescendants != null)
            {
                foreach (DomainClassInfo allDerivedClassInfo in allDescendants)
                {
                    // Monikers of abstract classes are included as well
                    DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(allDerivedClassInfo.Id);
                    if (derivedSerializer != null)
                    {
                        string tag = derivedSerializer.MonikerTagName;
                        if (!String.IsNullOrEmpty(tag))
                        {
                            // A moniker tag repeated by two descendants would make Add throw an
                            // ArgumentException.
                            derivedClassMonikers.Add(tag, allDerivedClassInfo);
                        }
                    }
                }
            }
        }
        #endregion // Moniker Read/Write members

        #region Write members

        /// <summary>
        /// Serializes a Moniker and its children to an XML element. This member overrides the method in DomainRelationshipXmlSerializer to store the Moniker's source and target.
        /// </summary>
        public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer)
        {
            if (serializationContext == null) throw new ArgumentNullException("serializationContext");
            if (element == null) throw new ArgumentNullException("element");
            if (writer == null) throw new ArgumentNullException("writer");
            if (sourceRolePlayer == null) throw new ArgumentNullException("sourceRolePlayer");
            if (relSerializer == null) throw new ArgumentNullException("relSerializer");

            // The value is the link's Id in "D" form, which is exactly what CreateMonikerInstance
            // produces after normalizing, so writing and then reading yields the same key.
            string value = CalculateQualifiedName(serializationContext.Directory, element);
            // Produces an element named by MonikerTagName with a single Id attribute and no
            // content.
            writer.WriteStartElement( MonikerTagName );
            ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, MonikerAttributeName, value);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Serializes a DomainRelationshipInstance instance and its children to an XML element.
        /// </summary>
        public override void Write( SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings )
        {
            // This method shouldn't be called as the object is serialized in the context of another object
            throw new NotSupportedException();
        }
        /// <summary>
        /// Serializes the ECSModelHasTables's properties to attributes.
        /// </summary>
        protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
        {
            base.WritePropertiesAsAttributes(serializationContext, element, writer);
        }
        /// <summary>
        /// Serializes all child elements of a ECSModelHasTables.
        /// </summary>
        protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
        {
            base.WriteElements(serializationContext, element, writer);
        }
        #endregion // Write Members

        #region CalculateQualifiedName

        /// <summary>
        /// This method is virtual so derived serializers can provide their own branching
        /// logic to use object id or other qualifiers to disambiguate 
        /// </summary>
        public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
        {
            if (directory == null) throw new ArgumentNullException("directory");
            if (element == null) throw new ArgumentNullException("element");

            // The element is expected to be this relationship type; its Guid alone identifies it.
            ECSModelHasTables relInstance = element as ECSModelHasTables;
            return relInstance.Id.ToString("D", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
        {
            if (directory == null) throw new ArgumentNullException("directory");
            if (element == null) throw new ArgumentNullException("element");

            // No qualifier is added, so the Id from CalculateQualifiedName is the whole identity
            // of a moniker.
            return String.Empty;
        }
        #endregion // CalculateQualifiedName

        // Type indicator properties
        /// <summary>
        /// ECSModelHasTables has an Id serialization property
        /// </summary>
        public override bool SerializesId { get { return true; } }

        /// <summary>
        /// ECSModelHasTables serialization does not use the full form.
        /// </summary>
        public override bool UsesFullForm { get { return false; } }

        #endregion // Serialization
    }
}
