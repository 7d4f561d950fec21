using System.Collections.Generic;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Serializer for relationship class <see cref="ECSModelHasXtractQLs"/>.
    /// </summary>
    public class ECSModelHasXtractQLsSerializer : DomainRelationshipXmlSerializer
    {
        /// <summary>
        /// Lazily built map from the XML tag name of each concrete descendant relationship class to
        /// its class info. It stays null until the first tag that does not match this class's own
        /// tag, and Reset sets it back to null.
        /// </summary>
        private Dictionary<string, DomainClassInfo> derivedClasses;
        /// <summary>
        /// Lazily built map from the moniker tag name of each descendant class to its class info.
        /// Unlike derivedClasses, abstract descendants are included here.
        /// </summary>
        private Dictionary<string, DomainClassInfo> derivedClassMonikers;
        
        /// <summary>
        /// Constructs a new <see cref="ECSModelHasXtractQLs"/> serializer.
        /// </summary>
        public ECSModelHasXtractQLsSerializer()
        {
        }
        
        /// <summary>
        /// Clears the internal caches used by the serializer.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Setting the caches to null makes the next lookup rebuild them from the current
            // domain data and serializer directory. Without this, a stale table could map a tag to
            // a class that is no longer registered.
            derivedClasses = null;
            derivedClassMonikers = null;
        }
        
        /// <summary>
        /// Gets the XML tag name used to serialize the instance.
        /// </summary>
        public override string XmlTagName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // This tag must match the element name in saved files. InternalTryCreateInstance
                // compares it with a culture-sensitive comparison, so a renamed tag stops older
                // files from loading as this relationship.
                return "eCSModelHasXtractQLs";
            }
        }

        /// <summary>
        /// Gets the XML tag name used to serialize the instance's moniker.
        /// </summary>
        public override string MonikerTagName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Moniker elements are recognised by this name in TryCreateMonikerInstance, and
                // WriteMoniker writes it, so both sides must agree.
                return "eCSModelHasXtractQLsMoniker";
            }
        }
        
        /// <summary>
        /// Gets the name of the attribute for serializing monikers.
        /// </summary>
        public override string MonikerAttributeName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // The same attribute name is read when a moniker is parsed and written when one is
                // saved. It is also the element id attribute that Write emits and CreateInstance
                // reads.
                return "Id";
            }
        }
        
        /// <summary>
        /// Reads the child elements of the element being serialized.
        /// ReadElements calls the reader's Read() method to move the
        /// cursor forward, usually to the next element. It stops reading
        /// when it reaches the end tag of the current element.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The element whose elements are to be read.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        public override void Read(SerializationContext serializationContext, ModelElement element, System.Xml.XmlReader reader)
        {
            if (serializationContext == null) throw new System.ArgumentNullException("serializationContext");
            if (element == null) throw new System.ArgumentNullException("element");
            if (reader == null) throw new System.ArgumentNullException("reader");


            // Attributes come first because the reader is still positioned on the start tag. Once
            // SkipToFirstChild moves it, the attributes can no longer be read.
            this.ReadPropertiesFromAttributes(serializationContext, element, reader);
            if (!serializationContext.Result.Failed)
            {
                // A self-closing element has no child for the target role player, so the link
                // would be left without a query. It is reported as dangling rather than read.
                if (!reader.IsEmptyElement)
                {
                    SerializationUtilities.SkipToFirstChild(reader);

                    // Extensions are read before the role player, so any extension data must
                    // appear as the first children, ahead of the query element.
                    ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);

                    // The query element must come before any other child element.
                    // ReadTargetRolePlayer reports and skips unknown elements until it finds one
                    // that it can create.
                    this.ReadTargetRolePlayer(serializationContext, element, reader);
                    // Each remaining element is handed to ReadElements. If the reader is still on
                    // an element afterwards, that element was not consumed, so it is reported and
                    // skipped. This keeps the loop from repeating on the same node forever.
                    while (!serializationContext.Result.Failed && !reader.EOF &&
                            reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        this.ReadElements(serializationContext, element, reader);
                        if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
                            SerializationUtilities.Skip(reader);
                        }
                    }
                }
                else 
                {
                    // if element is empty, the roleplayer can not be set
                    ECSSerializationBehaviorSerializationMessages.DanglingRelationship(serializationContext, reader, "ECSModelHasXtractQLs" );
                }
            }
            // This always runs, even after a failure or an empty element, so the reader is left
            // past this element's end tag for the caller.
            SerializationUtilities.Skip(reader);
        }
        
        /// <summary>
        /// Reads the target role player of the relationship
        /// from the child elements of the XML element being read.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The element relationship being read.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        protected virtual void ReadTargetRolePlayer(SerializationContext serializationContext, ModelElement element, System.Xml.XmlReader reader)
        {
            if (serializationContext == null) throw new System.ArgumentNullException("serializationContext");
            if (element == null) throw new System.ArgumentNullException("element");
            if (reader == null) throw new System.ArgumentNullException("reader");
            
            ModelElement child = null;
            // The serializer for the base query class is used first, so its TryCreateInstance can
            // also create descendant query types by their own tag names.
            DomainClassXmlSerializer childSerializer = serializationContext.Directory.GetSerializer(XtractQL.DomainClassId) ;
            while (!serializationContext.Result.Failed &&
                    !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element) 
            {
                // A null return means the current element is not a query or a descendant of one.
                // The element is then reported and skipped before the next one is tried.
                child = childSerializer.TryCreateInstance(serializationContext, reader, element.Partition);
                if (child != null)
                {
                    // The link was created with placeholder role assignments. This sets the real
                    // query as the target role player before that query's own content is read.
                    DomainRoleInfo.SetRolePlayer(element as ElementLink, ECSModelHasXtractQLs.XtractQLDomainRoleId, child);

                    // serialize into the real instance
                    DomainClassXmlSerializer childsChildSerializer = serializationContext.Directory.GetSerializer(((DomainObjectInfo)child.GetDomainClass()).Id);
                    childsChildSerializer.Read(serializationContext, child, reader);
                    // Only the first query element is taken. Anything after it is left for the
                    // loop in Read.
                    break; 
                }
                ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
                SerializationUtilities.Skip(reader);
            }
            // This also applies when the loop ended on end-of-file or on a non-element node, so a
            // link without a query is always reported.
            if (child == null) 
            { 
			    ECSSerializationBehaviorSerializationMessages.DanglingRelationship(serializationContext, reader, "ECSModelHasXtractQLs" );
            }
        }
        
        /// <summary>
        /// Reads the properties of the specified stored model element
        /// from the attributes of the XML element being read.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The element whose properties are to be read.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, System.Xml.XmlReader reader)
        {
            base.ReadPropertiesFromAttributes(serializationContext, element, reader);
        }
        
        /// <summary>
        /// Reads the child elements of the element being serialized.
        /// ReadElements calls the reader's Read() method to move the
        /// cursor forward, usually to the next element. It stops reading
        /// when it reaches the end tag of the current element.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The element whose elements are to be read.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        protected override void ReadElements(SerializationContext serializationContext, ModelElement element, System.Xml.XmlReader reader)
        {
            base.ReadElements(serializationContext, element, reader);
        }
        
        /// <summary>
        /// Deserializes the given element from the XmlReader.
        /// The XmlReader is assumed to be positioned at a valid
        /// start element tag.If a model element is created
        /// by this call then this element is returned.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        /// <param name="partition">The partition that will contain the element if it is created.</param>
        /// <returns>An created instance if the returned element is representing serialized element, otherwise null.</returns>
        public override ModelElement TryCreateInstance(SerializationContext serializationContext, System.Xml.XmlReader reader, Partition partition)
        {
            if (serializationContext == null) throw new System.ArgumentNullException("serializationContext");
            if (reader == null) throw new System.ArgumentNullException("reader");
            if (partition == null) throw new System.ArgumentNullException("partition");
            
            return this.InternalTryCreateInstance(serializationContext, reader, partition, false);
        }

        /// <summary>
        /// Deserializes the given element from the XmlReader.
        /// The XmlReader is assumed to be positioned at a valid
        /// start element tag.If a model element is created
        /// by this call then this element is returned.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        /// <param name="partition">The partition that will contain the element if it is created.</param>
        /// <returns>An created instance if the returned element is representing serialized element, otherwise null.</returns>
        public override ElementLink TryCreateDerivedInstance(SerializationContext serializationContext, System.Xml.XmlReader reader, Partition partition)
        {
            if (serializationContext == null) throw new System.ArgumentNullException("serializationContext");
            if (reader == null) throw new System.ArgumentNullException("reader");
            if (partition == null) throw new System.ArgumentNullException("partition");
            
            return this.InternalTryCreateInstance(serializationContext, reader, partition, true) as ElementLink;
        }

        /// <summary>
        /// Deserializes the given element from the XmlReader.
        /// The XmlReader is assumed to be positioned at a valid
        /// start element tag.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        /// <param name="partition">The partition that will contain the element if it is created.</param>
        /// <param name="derivedTypesOnly">True if can create only a derived type, false if the actual type is allowed.</param>
        /// <returns>An created instance if the returned element is representing serialized element, otherwise null.</returns>
        private ModelElement InternalTryCreateInstance(SerializationContext serializationContext, System.Xml.XmlReader reader, Partition partition, bool derivedTypesOnly)
        {
            ModelElement retVal = null;
            if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                // Our own tag is only accepted when derivedTypesOnly is false.
                // TryCreateDerivedInstance passes true, so it only creates descendants.
                if (!derivedTypesOnly && string.Compare(elementName, XmlTagName, System.StringComparison.CurrentCulture) == 0)
                {
                    retVal = this.CreateInstance(serializationContext, reader, partition);
                }
                else
                {
                    // The table is built on first use from the partition's domain data directory.
                    // Later calls reuse it until Reset.
                    if (derivedClasses == null) this.ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
                    DomainClassInfo derivedClassInfo = null;
                    // Unknown tags are not errors at this level. The method returns null, and the
                    // caller decides whether to report the element and skip it.
                    if (derivedClasses.TryGetValue(elementName, out derivedClassInfo) && derivedClassInfo != null)
                    {
                        // A descendant serializer is expected to derive from this serializer. If
                        // it does not, the cast gives null and the next call would throw.
                        ECSModelHasXtractQLsSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClassInfo.Id) as ECSModelHasXtractQLsSerializer;
                        retVal = derivedSerializer.CreateInstance(serializationContext, reader, partition);
                    }
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Constructs a model element from a XmlReader.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        /// <param name="partition">The partition to create an instance of the model element within.</param>
        /// <returns>An instance of a ModelElement.</returns>
        protected override ModelElement CreateInstance(SerializationContext serializationContext, System.Xml.XmlReader reader, Partition partition)
        {
            string id = reader.GetAttribute("Id");
            System.Guid instanceId;
            try
            {
                // A missing or empty Id does not stop the load. A new GUID is generated and a
                // MissingId message is logged, so the element still gets a unique identity. The
                // new id will differ on every load until the model is saved again.
                if (string.IsNullOrEmpty(id))
                {
                    instanceId = System.Guid.NewGuid();
                    ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, instanceId);
                }
                else
                {
                    // The Guid constructor accepts the usual text forms, such as 32 digits with or
                    // without hyphens, braces or parentheses. Any other text throws
                    // FormatException, which is caught below.
                    instanceId = new System.Guid(id);
                }
                // Both role players start as placeholders. The source is filled in by the
                // containing model's reader, and the target is set in ReadTargetRolePlayer.
                return new ECSModelHasXtractQLs(
                    partition,
                    new RoleAssignment[] {
                        RoleAssignment.CreatePlaceholderRoleAssignment(ECSModelHasXtractQLs.ECSModelDomainRoleId), 
                        RoleAssignment.CreatePlaceholderRoleAssignment(ECSModelHasXtractQLs.XtractQLDomainRoleId)
                    },
                    new PropertyAssignment[] {
                        new PropertyAssignment(ElementFactory.IdPropertyAssignment, instanceId)
                    }
                    );
            }
            catch (System.ArgumentNullException) { ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(System.Guid), id); }
            catch (System.FormatException) { ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(System.Guid), id); }
            catch (System.OverflowException) { ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(System.Guid), id); }
            // This is reached only when the Id attribute is malformed. The message has already
            // been logged, so the caller sees null as "not created".
            return null;
        }
        
        /// <summary>
        /// Create derived classes lookup table.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="domainDataDirectory">The domain data directory.</param>
        private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
        {
            // Lookups here must use the same culture-sensitive comparison as the tag test in
            // InternalTryCreateInstance.
            derivedClasses = new Dictionary<string, DomainClassInfo>(System.StringComparer.CurrentCulture);
            DomainClassInfo classInfo = domainDataDirectory.GetDomainClass(ECSModelHasXtractQLs.DomainClassId);
            System.Collections.ObjectModel.ReadOnlyCollection<DomainClassInfo> derivedClassInfos = classInfo.AllDescendants;
            if (derivedClassInfos != null)
            {
                System.Type implementationClass;
                DomainClassXmlSerializer derivedSerializer;
                string derivedTagName;
                foreach (DomainClassInfo derivedClassInfo in derivedClassInfos)
                {
                    implementationClass = derivedClassInfo.ImplementationClass;
                    // Abstract classes cannot be instantiated from XML, so they are left out of
                    // the creation table.
                    if (!implementationClass.IsAbstract)
                    {
                        derivedSerializer = serializationContext.Directory.GetSerializer(derivedClassInfo.Id);
                        if (derivedSerializer != null)
                        {
                            derivedTagName = derivedSerializer.XmlTagName;
                            // A descendant that has no tag name cannot appear as an element, so it
                            // is not registered.
                            if (!string.IsNullOrEmpty(derivedTagName))
                            {
                                // Add throws if two descendants share a tag name, so each tag must
                                // be unique among the descendants.
                                derivedClasses.Add(derivedTagName, derivedClassInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes a Moniker from a XML element. The XmlReader is
        /// assumed to be positioned at a valid start element tag.
        /// If a an end element tag is found or an error occurs, it returns
        /// null.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        /// <param name="sourceRolePlayer">The role player to be used when creating the Moniker. This is generally guaranteed to be the element that is serialized outside this relationship.</param>
        /// <param name="relDomainClassId">The DomainClassId of the relationship to be used when creating the Moniker.</param>
        /// <param name="partition">The partition that will own the Moniker.</param>
        /// <returns>An instance of a Moniker.</returns>
        public override Moniker TryCreateMonikerInstance(SerializationContext serializationContext, System.Xml.XmlReader reader, ModelElement sourceRolePlayer, System.Guid relDomainClassId, Partition partition)
        {
            if (serializationContext == null) throw new System.ArgumentNullException("serializationContext");
            if (reader == null) throw new System.ArgumentNullException("reader");
            if (sourceRolePlayer == null) throw new System.ArgumentNullException("sourceRolePlayer");
            if (partition == null) throw new System.ArgumentNullException("partition");
            
            Moniker retVal = null;
            if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                // This uses the moniker tag, not XmlTagName. A moniker element refers to an
                // existing link, whereas the full tag creates a new one.
                if (string.Compare(elementName, MonikerTagName, System.StringComparison.CurrentCulture) == 0)
                {
                    retVal = this.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
                }
                else
                {
                    if (derivedClassMonikers == null) this.ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
                    DomainClassInfo derivedClassInfo = null;
                    if (derivedClassMonikers.TryGetValue(elementName, out derivedClassInfo) && derivedClassInfo != null)
                    {
                        ECSModelHasXtractQLsSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClassInfo.Id) as ECSModelHasXtractQLsSerializer;
                        retVal = derivedSerializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
                    }
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Constructs a Moniker from a XML element.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="reader">The XmlReader used for reading.</param>
        /// <param name="sourceRolePlayer">The role player to be used when creating the Moniker.
        ///							This is generally guaranteed to be the element that is serialized
        ///							outside this relationship.</param>
        /// <param name="relDomainClassId">The DomainClassId of the relationship to be used when 
        ///						 creating the Moniker.</param>		
        /// <param name="partition">The partition that will own the Moniker.</param>
        /// <returns>An instance of a Moniker.</returns>
        protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, System.Xml.XmlReader reader, ModelElement sourceRolePlayer, System.Guid relDomainClassId, Partition partition)
        {
            string qualifiedName = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, MonikerAttributeName);
            // An empty attribute cannot identify a link. The missing moniker is reported, and null
            // is returned so that no unresolved reference is created.
            if (string.IsNullOrEmpty(qualifiedName))
            {
                ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, MonikerAttributeName);
                return null;
            }
            
            //
            // Try to parse a System.Guid from qualifiedName, and create a qualified
            // string from its ToString().  This should get rid of leading and 
            // trailing braces and whitespace, giving us the moniker we want to
            // generate.
            //
            try
            {
                System.Guid relId = new System.Guid(qualifiedName);
                // The id is normalised to the "D" form, so braces and whitespace are removed. For
                // example, "{0A1B...}" becomes "0a1b..." in lowercase, which matches the string
                // that CalculateQualifiedName produces when the file is saved.
                qualifiedName = relId.ToString("D", System.Globalization.CultureInfo.CurrentCulture);
                
                // The key is scoped to this relationship class and to the store. The moniker
                // resolver can then only match it against links that have the same qualified name.
                Moniker retVal = new Moniker(new MonikerKey(qualifiedName, relDomainClassId, ECSModelHasXtractQLs.DomainClassId, partition.Store), partition.Store);
                // The file location, line and column are stored so that unresolved-moniker
                // messages can point to the referencing element.
                retVal.Location = serializationContext.Location;
                System.Xml.IXmlLineInfo lineInfo = reader as System.Xml.IXmlLineInfo;
                if (lineInfo != null)
                {
                    retVal.Line = lineInfo.LineNumber;
                    retVal.Column = lineInfo.LinePosition;
                }
                return retVal;
            }
            catch (System.FormatException) { ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(System.Guid), qualifiedName); }
            catch (System.OverflowException) { ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(System.Guid), qualifiedName); }
            return null;
        }

        /// <summary>
        /// Create derived classes lookup table.
        /// </summary>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="domainDataDirectory">The domain data directory.</param>
        private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
        {
            // Abstract descendants are kept here because a moniker only refers to an existing
            // element and never creates one.
            derivedClassMonikers = new Dictionary<string, DomainClassInfo>(System.StringComparer.CurrentCulture);
            DomainClassInfo classInfo = domainDataDirectory.GetDomainClass(ECSModelHasXtractQLs.DomainClassId);
            System.Collections.ObjectModel.ReadOnlyCollection<DomainClassInfo> derivedClassInfos = classInfo.AllDescendants;
            if (derivedClassInfos != null)
            {
                DomainClassXmlSerializer derivedSerializer;
                string derivedMonikerTagName;
                foreach (DomainClassInfo derivedClassInfo in derivedClassInfos)
                {
                    derivedSerializer = serializationContext.Directory.GetSerializer(derivedClassInfo.Id);
                    if (derivedSerializer != null)
                    {
                        derivedMonikerTagName = derivedSerializer.MonikerTagName;
                        if (!string.IsNullOrEmpty(derivedMonikerTagName))
                        {
                            derivedClassMonikers.Add(derivedMonikerTagName, derivedClassInfo);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Serializes the given element to the XmlWriter as a Moniker.
        /// </summary>
        /// <remarks>
        /// For performance, this method does not check for cycles when walking the containment
        /// hierarchy. If a containment cycle exists, the serialized XML fragment could be incomplete.
        /// </remarks>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The model element to be serialized.</param>
        /// <param name="writer">The XmlWriter to serialize to.</param>
        /// <param name="sourceRolePlayer">The role player to be used when creating the Moniker.
        ///							This is generally guaranteed to be the element that is serialized
        ///							outside this relationship.</param>
        /// <param name="relSerializer">The serializer for the relationship.
        ///							This is needed for determining the XmlTagName to use.</param>
        public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, System.Xml.XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer)
        {
            if (serializationContext == null) throw new System.ArgumentNullException("serializationContext");
            if (element == null) throw new System.ArgumentNullException("element");
            if (writer == null) throw new System.ArgumentNullException("writer");
            if (sourceRolePlayer == null) throw new System.ArgumentNullException("sourceRolePlayer");
            if (relSerializer == null) throw new System.ArgumentNullException("relSerializer");
            
            // The moniker text is the link's own id in "D" form, so it only resolves if Write has
            // saved that same id for the link.
            string calculatedMonikerString = this.CalculateQualifiedName(serializationContext.Directory, element);
            writer.WriteStartElement(MonikerTagName);
            ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, MonikerAttributeName, calculatedMonikerString);
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Serializes a given element to the XmlWriter.
        /// </summary>
        /// <remarks>
        /// For performance, this method does not check for cycles when walking the containment
        /// hierarchy. If a containment cycle exists, the serialized XML fragment could be incomplete.
        /// </remarks>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The model element to be serialized.</param>
        /// <param name="writer">The XmlWriter to serialize to.</param>
        /// <param name="rootElementSettings">Settings for the root element to serialize.</param>
        public override void Write(SerializationContext serializationContext, ModelElement element, System.Xml.XmlWriter writer, RootElementSettings rootElementSettings)
        {
            if (serializationContext == null) throw new System.ArgumentNullException("serializationContext");
            if (element == null) throw new System.ArgumentNullException("element");
            if (writer == null) throw new System.ArgumentNullException("writer");
            

            // The namespace and domain model namespace declarations are only written when this
            // link is the root of the document. When nested, the element inherits them from its
            // parent.
            if (rootElementSettings != null && !string.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
            {
                writer.WriteStartElement(XmlTagName, rootElementSettings.SchemaTargetNamespace);
                SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
            }
            else
            {
                writer.WriteStartElement(XmlTagName);
            }
            // Version.ToString(4) throws if the version has fewer than four components.
            if (rootElementSettings != null && rootElementSettings.Version != null) writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
            // The id is always written. This keeps SerializesId true and gives monikers something
            // to resolve against on load.
            writer.WriteAttributeString("Id", element.Id.ToString("D", System.Globalization.CultureInfo.CurrentCulture)); 
            this.WritePropertiesAsAttributes(serializationContext, element, writer);

            // Serialize extensions
            if (rootElementSettings != null && !serializationContext.Result.Failed)
            {
                // Extensions are written only at root level, but Read reads them at any level.
                ECSSerializationHelper.Instance.WriteExtensions(serializationContext, element, writer);
            }

            DomainClassXmlSerializer childSerializer;
            ModelElement child;
            // The cast is not checked. An element that is not of this relationship type would
            // throw at the next line.
            ECSModelHasXtractQLs relElement = element as ECSModelHasXtractQLs;

            // The query is written inline as the first child, which matches the order Read
            // expects: extensions, then the role player, then other elements.
            child = relElement.XtractQL;
            childSerializer = serializationContext.Directory.GetSerializer(child.GetDomainClass().Id);
            childSerializer.Write(serializationContext, child, writer);


            if (!serializationContext.Result.Failed)
            {
                this.WriteElements(serializationContext, element, writer);
            }
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Writes the properties of the given element as XML attributes of the XmlWriter.
        /// </summary>
        /// <remarks>
        /// For performance, this method does not check for cycles when walking the containment
        /// hierarchy. If a containment cycle exists, the serialized XML fragment could be incomplete.
        /// </remarks>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The model element to be serialized.</param>
        /// <param name="writer">The XmlWriter to serialize to.</param>
        protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, System.Xml.XmlWriter writer)
        {
            base.WritePropertiesAsAttributes(serializationContext, element, writer);
        }
        
        /// <summary>
        /// Writes the child elements of the given element as XML elements of the XmlWriter.
        /// </summary>
        /// <remarks>
        /// For performance, this method does not check for cycles when walking the containment
        /// hierarchy. If a containment cycle exists, the serialized XML fragment could be incomplete.
        /// </remarks>
        /// <param name="serializationContext">The serialization context.</param>
        /// <param name="element">The model element to be serialized.</param>
        /// <param name="writer">The XmlWriter to serialize to.</param>
        protected override void WriteElements(SerializationContext serializationContext, ModelElement element, System.Xml.XmlWriter writer)
        {
            base.WriteElements(serializationContext, element, writer);
        }
        
        /// <summary>
        /// Gets the qualified name for the given element.
        /// </summary>
        /// <param name="directory">The metadirectory used for serialization.</param>
        /// <param name="element">The element to get the qualified name for.</param>
        /// <returns>The qualified name.</returns>
        public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
        {
    	    if (directory == null) throw new System.ArgumentNullException("directory");
            if (element == null) throw new System.ArgumentNullException("element");
            
            ECSModelHasXtractQLs relElement = element as ECSModelHasXtractQLs;
            // The qualified name is the id alone, with no qualifier. GetMonikerQualifier returns
            // an empty string to match, so the name has to be unique across the store.
            return relElement.Id.ToString("D", System.Globalization.CultureInfo.CurrentCulture); 
        }

        /// <summary>
        /// Gets the qualifier for the moniker of the model element.
        /// A qualifier can be the moniker of another model element which must be resolved
        /// prior to using the current model element's moniker.
        /// </summary>
        /// <param name="directory">The metadirectory used for serialization.</param>
        /// <param name="element">The element to get the qualifier for.</param>
        /// <returns>An empty string.</returns>
        public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
        {
    	    if (directory == null) throw new System.ArgumentNullException("directory");
            if (element == null) throw new System.ArgumentNullException("element");
            
            return string.Empty;
        }

        /// <summary>
        /// True if this relationship serializes the id that identifies it. 
        /// </summary>
        public override bool SerializesId
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// True if this relationship is serialized in the longer non-prefixed form.
        /// </summary>
        public override bool UsesFullForm
        {
            get
            {
                return true;
            }
        }
    }
}
