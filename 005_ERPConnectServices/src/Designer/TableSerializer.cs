using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// TableSerializer for Table.
	/// </summary>
	public class TableSerializer : DomainClassXmlSerializer
	{
		#region Constructor
	
		/// <summary>
		/// Public Constructor.
		/// </summary>
		public TableSerializer() : base()
		{
		}
	
		#endregion
		
		#region Private fields
		
		private Dictionary<String,DomainClassInfo> derivedClasses = null;
		
		private Dictionary<String, DomainClassInfo> derivedClassMonikers = null;
		
		#endregion
		
		#region Overrides
		
		/// <summary>
		/// This method is called between repetitions of serialization of a root element tree. 
		/// All fields should be reinitialized to null, so that monikers are obtained again from the directory that is passed into Write method. 
        /// </summary>
		public override void Reset()
		{
			base.Reset();
			this.derivedClasses = null;
			this.derivedClassMonikers = null;
		}
		
		/// <summary>
		/// Name of the XML tag for Table
		/// </summary>
		public override string XmlTagName
		{
			[DebuggerStepThrough]
			get { return "table"; }
		}
		
		/// <summary>
		/// Name of the XML tag for TableMoniker
		/// </summary>
		public override string MonikerTagName
		{
			[DebuggerStepThrough]
			get { return "tableMoniker"; }
		}
		
		/// <summary>
		/// Name of the attribute containing the actual moniker string in TableMoniker
		/// </summary>
		public override string MonikerAttributeName
		{
			[DebuggerStepThrough]
			get { return "name"; }
		}
		
		/// <summary>
		/// Reads a ModelElement tree from the XML.
		/// </summary>
		/// <param name="serializationContext">SerializationContext for this serialization. SerializationContext.Errors may be populated with errors.</param>
		/// <param name="element">The root ModelElement to load the XML into.</param>
		/// <param name="reader">The XmlReader to read the XML from.</param>
		public override void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			if (serializationContext == null)
			{
				throw new System.ArgumentNullException("serializationContext");
			}
			if (element == null)
			{
				throw new System.ArgumentNullException("element");
			}
			if (reader == null)
			{
				throw new System.ArgumentNullException("reader");
			}

			this.ReadPropertiesFromAttributes(serializationContext, element, reader);

			#region Read child elements
			// An empty element such as <table ... /> has no children and no end tag, so child
			// reading is skipped and only the final Skip runs.
			if (!serializationContext.Result.Failed && !reader.IsEmptyElement)
			{
				// Read child elements
				SerializationUtilities.SkipToFirstChild(reader);

				// Read child extension elements
				ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);
				
				// Each loop pass hands the reader to ReadElements; if it stops on an element it
				// did not consume, that element is reported and skipped so the loop always
				// advances and cannot spin on the same node.
				while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					this.ReadElements(serializationContext, element, reader);

					if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
						SerializationUtilities.Skip(reader);
					}
				}
			}
			#endregion Read child elements

			// Leaves the reader positioned after this element's end tag (or after the empty
			// element), which the caller relies on to continue with siblings.
			SerializationUtilities.Skip(reader); // Skip past the end of the current element
		}
		#region Read properties

		/// <summary>
		/// Reads a Table's properties from XML as attributes.
		/// </summary>
		/// <remarks>All attributes are optional and can be read in any order; a property is only assigned when its attribute is present.</remarks>
		/// <param name="serializationContext">SerializationContext for this serialization. SerializationContext.Errors may be populated with errors.</param>
		/// <param name="element">The ModelElement to load the XML into.</param>
		/// <param name="reader">The XmlReader to read the XML from.</param>
		protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);
										
			Table modelElement = element as Table;
			#region name attribute

			// Each attribute is read only while no earlier failure has been recorded, so the first
			// failure stops the remaining attributes from being applied.
			if (!serializationContext.Result.Failed)
			{
				String valueStr = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "name");
				// A missing attribute leaves the property at whatever value the element already
				// has; only present attributes are assigned.
				if (valueStr != null)
				{
					String valueTyped;
					if (SerializationUtilities.TryGetValue<String>(serializationContext, valueStr, out valueTyped))
					{
						modelElement.Name = valueTyped;
					}
					else
					{
						// A value that cannot be converted is reported and ignored rather than
						// failing the read, so the property keeps its previous value.
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "name", typeof(String), valueStr);
					}
				}
			}
			#endregion

			#region internalXML attribute

			if (!serializationContext.Result.Failed)
			{
				String valueStr = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "internalXML");
				if (valueStr != null)
				{
					String valueTyped;
					if (SerializationUtilities.TryGetValue<String>(serializationContext, valueStr, out valueTyped))
					{
						modelElement.InternalXML = valueTyped;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "internalXML", typeof(String), valueStr);
					}
				}
			}
			#endregion

			#region noCodeGeneration attribute

			if (!serializationContext.Result.Failed)
			{
				String valueStr = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "noCodeGeneration");
				if (valueStr != null)
				{
					Boolean valueTyped;
					// A flag that does not parse as a Boolean is reported below and the property
					// is left unchanged.
					if (SerializationUtilities.TryGetValue<Boolean>(serializationContext, valueStr, out valueTyped))
					{
						modelElement.NoCodeGeneration = valueTyped;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "noCodeGeneration", typeof(Boolean), valueStr);
					}
				}
			}
			#endregion

			#region useMultibyteExtraction attribute

			if (!serializationContext.Result.Failed)
			{
				String valueStr = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "useMultibyteExtraction");
				if (valueStr != null)
				{
					Boolean valueTyped;
					if (SerializationUtilities.TryGetValue<Boolean>(serializationContext, valueStr, out valueTyped))
					{
						modelElement.UseMultibyteExtraction = valueTyped;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "useMultibyteExtraction", typeof(Boolean), valueStr);
					}
				}
			}
			#endregion

		}
		#endregion
		 
		#region Read elements

		/// <summary>
		/// Responsible for reading any XML child elements that the current element may have.
		/// </summary>
		protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			// Handle base element processing if present here.  We don't have any embedded children currently. 
			base.ReadElements(serializationContext, element, reader);
		}
		#endregion

            #region Create instance objects  

            /// <summary>
            /// This method is called to create model element objects while reading the Xml.
            /// The typeName passed in defines what kind of model element to create.
            /// </summary>
            /// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
            /// <param name="reader">Xml reader from which the object data is read.</param>
            /// <param name="partition">Destination partition on which the object is created.</param>
            /// <returns>Instance of the current class that was created.</returns>
			public override ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
			{
				if (serializationContext == null)
				{
					throw new System.ArgumentNullException("serializationContext");
				}
				if (reader == null)
				{
					throw new System.ArgumentNullException("reader");
				}
				if (partition == null)
				{
					throw new System.ArgumentNullException("partition");
				}

				ModelElement element = null;
				if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					String typeName = reader.LocalName;
					// Tag names are compared with the current culture, matching the
					// culture-sensitive comparer used for the derived-class lookup table, so both
					// paths treat the same tags as equal.
					if (String.Compare(typeName, this.XmlTagName, StringComparison.CurrentCulture) == 0)
					{
						element = CreateInstance(serializationContext, reader, partition);
					}
					else
				    {
						#region Deserializer doesn't know this type

                        // The lookup table is built lazily on the first unknown tag and cached
                        // until Reset clears it, so one pass over all descendants serves every
                        // later element in the same serialization.
                        if(this.derivedClasses == null)
                        {
                            this.ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
                        }
                        DomainClassInfo domainClassInfo = null;
                        // An unknown tag that is not the tag of a concrete descendant leaves
                        // element null; the caller decides how to treat the unmatched element.
                        if(this.derivedClasses.TryGetValue(typeName, out domainClassInfo) && domainClassInfo != null)
                        {
                            // The serializer registered for the derived class is cast to
                            // TableSerializer; the call below assumes that cast succeeds for every
                            // class found in the table.
                            TableSerializer serializer = serializationContext.Directory.GetSerializer(domainClassInfo.Id) as TableSerializer;
							element = serializer.CreateInstance(serializationContext, reader, partition);
                        }
						#endregion Deserializer doesn't know this type
					}
				}
				return element;
			}

			/// <summary>
			/// Creates an instance of the current class as the given object class type.
			/// XmlReader is just serving to recover information (like Id) that is designated as "creation" information in the Serializer object.
			/// The object is created and returned to the caller.
			/// </summary>
			/// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
			/// <param name="reader">Xml reader from which the object data is read.</param>
			/// <param name="partition">Destination partition on which the object is created.</param>
			/// <returns>Instance of the current class that was created.</returns>
            protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
			{
				// A missing or empty Id is not an error that stops loading: a fresh Guid is
				// generated and a MissingId message is logged, so each load of such a file gives
				// the element a different identity.
				String idString = reader.GetAttribute("Id");
				try
				{
					Guid id;
					if (string.IsNullOrEmpty(idString))
					{
						id = Guid.NewGuid();
						ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, id);
					}
					else
					{
						// A malformed Id string throws FormatException or OverflowException here;
						// the catch blocks below turn that into an InvalidPropertyValue message
						// and the method returns null instead of a Table.
						id = new Guid(idString);
					}

					return new Table(partition,
							new PropertyAssignment(ElementFactory.IdPropertyAssignment, id)
						);
				}
				catch (ArgumentNullException)
				{
					ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), idString);
				}
				catch (FormatException)
				{
					ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), idString);
				}
				catch (OverflowException)
				{
					ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), idString);
				}
				// Reached only when the Id could not be parsed; callers receive null and the error
				// is carried in serializationContext.
				return null;
			}
		#endregion

            #region Tagname/DomainClassId dictionary creation 

            /// <summary>
            /// A derived class could have arbitrary tag name specified in Domain Specific Language definition.
            /// In order to be able to deserialize a model with all types of objects in it, we need to
			/// read all the tag names of derived classes. This method does that.
			/// </summary>
			private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
			{
				this.derivedClasses = new Dictionary<String, DomainClassInfo>(StringComparer.CurrentCulture);

				DomainClassInfo myDomainInfo = domainDataDirectory.GetDomainClass(Table.DomainClassId);

				ReadOnlyCollection<DomainClassInfo> derivedClasses = myDomainInfo.AllDescendants;
				if (null != derivedClasses)
				{

					foreach (DomainClassInfo derivedClass in derivedClasses)
					{
						Type type = derivedClass.ImplementationClass;
						// Abstract descendants are skipped because no instance of them can be
						// created from XML.
						if (!type.IsAbstract)
						{
							DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id);
							if (null != derivedSerializer)
							{
								String tagName = derivedSerializer.XmlTagName;
								// Classes with no tag name are left out so the table never holds
								// an empty key; two descendants sharing a tag would make Add
								// throw.
								if (!string.IsNullOrEmpty(tagName))
								{
									this.derivedClasses.Add(tagName, derivedClass);
								}
							}
						}
					}
				}
			}
		#endregion

            #region Monikers for references/embedments  

            /// <summary>
            /// Creates a moniker instance for the current element or one of its derived classes.
            /// </summary>
            /// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
            /// <param name="reader">Xml reader from which the object data is read.</param>
            /// <param name="sourceRolePlayer">Source role player of the relationship.</param>
            /// <param name="relDomainClassId">Class identification of the relationship.</param>
            /// <param name="partition">Destination partition on which the moniker is created.</param>
            /// <returns>Instance of a derived moniker for the current moniker that was created.</returns>
			public override Moniker TryCreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
			{

				if (serializationContext == null)
				{
					throw new System.ArgumentNullException("serializationContext");
				}
				if (reader == null)
				{
					throw new System.ArgumentNullException("reader");
				}
				if (sourceRolePlayer == null)
				{
					throw new System.ArgumentNullException("sourceRolePlayer");
				}
				if ( partition == null )
				{
					throw new System.ArgumentNullException("partition");
				}

			
				Moniker moniker = null;
				if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					String typeName = reader.LocalName;
					if (String.Compare(typeName, this.MonikerTagName, StringComparison.CurrentCulture) == 0)
					{
						moniker = CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
					}
					else
					{
						// Built on first need and kept until Reset, in the same way as the
						// derived-class table.
						if(this.derivedClassMonikers == null)
						{
							this.ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
						}
						DomainClassInfo derivedMonikerClass = null;
						// An unrecognised moniker tag yields a null moniker rather than an error.
						if(this.derivedClassMonikers.TryGetValue(typeName, out derivedMonikerClass) && derivedMonikerClass != null)
						{
							TableSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedMonikerClass.Id) as TableSerializer;
							moniker = derivedSerializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
						}
					}
				}
				return moniker;

			}
	
			/// <summary>
			/// Creates an instance of the TableMoniker.
			/// </summary>
			/// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
			/// <param name="reader">Xml reader from which the object data is read.</param>
			/// <param name="sourceRolePlayer">Source role player of the relationship.</param>
			/// <param name="relDomainClassId">Class identification of the relationship.</param>
			/// <param name="partition">Destination partition on which the moniker is created.</param>
			/// <returns>Instance of <see cref="TableMoniker"/>.</returns>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
			{
				String monikerTagValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, this.MonikerAttributeName);
				// An absent or empty moniker name cannot be resolved, so a MissingMoniker message
				// is logged and no moniker is returned.
				if(string.IsNullOrEmpty(monikerTagValue))
				{
					ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, this.MonikerAttributeName);
					return null;
				}
				DomainRelationshipXmlSerializer relSerializer = serializationContext.Directory.GetSerializer(relDomainClassId) as DomainRelationshipXmlSerializer;
				// The relationship serializer turns the raw name into a moniker scoped to Table,
				// so resolution later looks up tables by name within the store.
				Moniker moniker = relSerializer.MonikerizeReference(serializationContext, sourceRolePlayer, Table.DomainClassId, monikerTagValue, partition.Store);

                // Location, line and column are recorded so that a reference which fails to
                // resolve later can be reported at its place in the file.
                moniker.Location = serializationContext.Location;
				IXmlLineInfo lineInfo = reader as IXmlLineInfo;
				// Line information is available only when the reader implements IXmlLineInfo;
				// otherwise Line and Column keep their defaults.
				if(lineInfo != null)
				{
					moniker.Line = lineInfo.LineNumber;
					moniker.Column = lineInfo.LinePosition;
				}
				return moniker;
			}

			private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
			{
				this.derivedClassMonikers = new Dictionary<String, DomainClassInfo>(StringComparer.CurrentCulture);

				DomainClassInfo myDomainInfo = domainDataDirectory.GetDomainClass(Table.DomainClassId);

				// Unlike the element table, abstract descendants are not skipped here, since a
				// reference may name any class in the hierarchy.
				ReadOnlyCollection<DomainClassInfo> derivedClasses = myDomainInfo.AllDescendants;
				if (null != derivedClasses)
				{

					foreach (DomainClassInfo derivedClass in derivedClasses)
					{
						DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id);
						if (null != derivedSerializer)
						{
							String tagName = derivedSerializer.MonikerTagName;
							if (!string.IsNullOrEmpty(tagName))
							{
								// Add throws if two descendants declare the same moniker tag name.
								this.derivedClassMonikers.Add(tagName, derivedClass);
							}
						}
					}
				}
			}
        #endregion

		#region Write - entry point

            /// <summary>Writes a model element instance to the Xml as a moniker element.</summary>
            /// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
            /// <param name="element">Element whose moniker is serialized.</param>
            /// <param name="writer">XmlWriter object.</param>
            /// <param name="sourceRolePlayer">Parent RolePlayer model element of the target model element.</param>
            /// <param name="relSerializer">Relationship serializer.</param>
			public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer)
			{
				if (serializationContext == null)
				{
					throw new System.ArgumentNullException("serializationContext");
				}
				if (element == null)
				{
					throw new System.ArgumentNullException("element");
				}
				if (writer == null)
				{
					throw new System.ArgumentNullException("writer");
				}
				if (sourceRolePlayer == null)
				{
					throw new System.ArgumentNullException("sourceRolePlayer");
				}
				if (relSerializer == null)
				{
					throw new System.ArgumentNullException("relSerializer");
				}
				
				//** write out moniker
				string monikerValue;
				monikerValue = relSerializer.SerializeReference( serializationContext, sourceRolePlayer, element as Table );

				writer.WriteStartElement(this.MonikerTagName);
				ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, this.MonikerAttributeName, monikerValue);
				writer.WriteEndElement();

			}

			/// <summary>
			/// Serializes an model element as an Xml element.
			/// </summary>
			/// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
			/// <param name="element">Element to be serialized.</param>
			/// <param name="writer">XmlWriter object.</param>
			/// <param name="rootElementSettings">Settings of the root element, or null if the element is not the root.</param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.VisualStudio.Modeling.SerializationUtilities.GetString(System.Guid)")]
			public override void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings)
			{
				if (serializationContext == null)
				{
					throw new System.ArgumentNullException("serializationContext");
				}
				if (element == null)
				{
					throw new System.ArgumentNullException("element");
				}
				if (writer == null)
				{
					throw new System.ArgumentNullException("writer");
				}
				// A schema namespace is written only for the root element; nested tables are
				// written without one and inherit the enclosing namespace.
				if (rootElementSettings != null && !String.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
				{
					writer.WriteStartElement(XmlTagName, rootElementSettings.SchemaTargetNamespace);
					SerializationUtilities.WriteDomainModelNamespaces( serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
				}
				else
				{
					writer.WriteStartElement(XmlTagName);
				}

				if (rootElementSettings != null && rootElementSettings.Version != null)
				{
					writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
				}
				// Id is written in the hyphenated "D" Guid format, which the Guid constructor in
				// CreateInstance reads back.
				writer.WriteAttributeString("Id", element.Id.ToString("D", System.Globalization.CultureInfo.CurrentCulture));
				this.WritePropertiesAsAttributes(serializationContext, element, writer);

				// Extensions are written only for the root element and only if writing properties
				// did not fail.
				if (rootElementSettings != null && !serializationContext.Result.Failed)
				{
					ECSSerializationHelper.Instance.WriteExtensions(serializationContext, element, writer);
				}

				if (!serializationContext.Result.Failed)
				{
					this.WriteElements(serializationContext, element, writer);
				}
				
				writer.WriteEndElement();
			}

		#endregion

		#region Write - properties as attributes
			
		/// <summary>
		/// Handles writing a Table element's properties as XML attributes.
		/// </summary>
		/// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
		/// <param name="element">Element to be serialized.</param>
		/// <param name="writer">XmlWriter object.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.VisualStudio.Modeling.SerializationUtilities.GetString(System.Guid)")]
		protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WritePropertiesAsAttributes(serializationContext, element, writer);
			Table modelElement = element as Table;
			#region name attribute			
			if (!serializationContext.Result.Failed)
			{
				String valueStr = modelElement.Name;
				// Name is always written, including when it is empty, because unlike the other
				// properties it has no skip condition.
				if(!serializationContext.Result.Failed)
				{
					ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "name", valueStr);
				} // else ignore invalid property value
			}
			#endregion

			#region internalXML attribute			
			if (!serializationContext.Result.Failed)
			{
				String valueStr = modelElement.InternalXML;
				// InternalXML is written only when it is non-empty; on reading, the absent
				// attribute leaves InternalXML unchanged.
				if(!serializationContext.Result.Failed && !string.IsNullOrEmpty(valueStr) )
				{
					ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "internalXML", valueStr);
				} // else ignore invalid property value
			}
			#endregion

			#region noCodeGeneration attribute			
			if (!serializationContext.Result.Failed)
			{
				Boolean valueTyped = modelElement.NoCodeGeneration;
				String valueStr = SerializationUtilities.GetString(serializationContext,valueTyped);
				if(!serializationContext.Result.Failed)
				{
					// The value is compared with the empty string rather than "false", so
					// noCodeGeneration is written whenever its string form is non-empty, in
					// practice for both true and false.
					if (serializationContext.WriteOptionalPropertiesWithDefaultValue || 
						string.CompareOrdinal(valueStr, string.Empty) != 0)
					{
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "noCodeGeneration", valueStr);
					}
				} // else ignore invalid property value
			}
			#endregion

			#region useMultibyteExtraction attribute			
			if (!serializationContext.Result.Failed)
			{
				Boolean valueTyped = modelElement.UseMultibyteExtraction;
				String valueStr = SerializationUtilities.GetString(serializationContext,valueTyped);
				if(!serializationContext.Result.Failed)
				{
					// useMultibyteExtraction is omitted when it is "false" unless the context asks
					// for default values to be written, keeping files small for the common case.
					if (serializationContext.WriteOptionalPropertiesWithDefaultValue || 
						string.CompareOrdinal(valueStr, "false") != 0)
					{
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "useMultibyteExtraction", valueStr);
					}
				} // else ignore invalid property value
			}
			#endregion

		}
		#endregion

		#region Write - properties as elements
		/// <summary>
		/// Handles writing a Table element's properties as XML elements.
		/// </summary>
		/// <param name="serializationContext">SerializationContext providing serialization failure information.</param>
		/// <param name="element">Element to be serialized.</param>
		/// <param name="writer">XmlWriter object.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.VisualStudio.Modeling.SerializationUtilities.GetString(System.TimeSpan)")]
		protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WriteElements(serializationContext, element, writer);
		}
		#endregion
		#region CalculateQualifiedName
		/// <summary>
		/// Calculates the qualified name of the current element.
		/// The qualified name is calculated using the name provided on the current element and name of the parents.
		/// It is expected that all parent elements that are involved in the calculation will implement a public Name property.
		/// </summary>
		/// <param name="directory">XmlSerializerDirectory from serialized data.</param>
		/// <param name="element">Element to be serialized.</param>
		/// <returns>String containing the qualified name of the current element.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null)
			{
				throw new System.ArgumentNullException("directory");
			}
			if (element == null)
			{
				throw new System.ArgumentNullException("element");
			}

			Table modelElement = element as Table;

			// The path is built from the table name and the qualified name of the owning ECSModel;
			// for example, a parent of "Sales" that is not fully qualified and a table named
			// "Orders" give "/Sales/Orders".
			string localName = modelElement.Name;
			string parentQualifiedName = null;
			ModelElement parent = modelElement.ECSModel;
			if ( null != parent )
			{
				DomainClassXmlSerializer parentSerializer = directory.GetSerializer(parent.GetDomainClass().Id);
				parentQualifiedName = parentSerializer.CalculateQualifiedName(directory, parent);
			}

			//** Assume that the qualfiers passed to this serializer are already
			//** all validated and encoded.

			if (string.IsNullOrEmpty(parentQualifiedName))
			{
				return String.Format(System.Globalization.CultureInfo.CurrentCulture,
					"/{0}",
					localName);
			}
			else
			{
				// A parent name already in fully qualified form is joined without a leading slash
				// so the result does not start with a doubled prefix.
				if( SimpleMonikerResolver.IsFullyQualified(parentQualifiedName))
				{
                    return String.Format(System.Globalization.CultureInfo.CurrentCulture,
						"{0}/{1}",
						new object[] {
                        parentQualifiedName,
						localName});
				}
				else
				{
                    return String.Format(System.Globalization.CultureInfo.CurrentCulture,
						"/{0}/{1}",
						new object[] {
						parentQualifiedName,
						localName});
				}
			}
		}
		#endregion

		#region GetMonikerQualifier

		/// <summary>
        /// Get the moniker qualifier for the specified element
		/// </summary>
		/// <param name="directory">XmlSerializerDirectory for getting the moniker.</param>
		/// <param name="element">Element to be serialized.</param>
		/// <returns>String containing the moniker qualifier of the specified element.</returns>
		public override String GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null)
			{
				throw new System.ArgumentNullException("directory");
			}
			if (element == null)
			{
				throw new System.ArgumentNullException("element");
			}
			Table modelElement = element as Table;

			// The qualifier comes entirely from the owning ECSModel; a table with no parent has an
			// empty qualifier.
			ModelElement parent = modelElement.ECSModel;
			if ( null != parent )
			{
				DomainClassXmlSerializer parentSerializer = directory.GetSerializer(parent.GetDomainClass().Id);
				return parentSerializer.GetMonikerQualifier( directory, parent);
			}
			else
			{
				return string.Empty;
			}
		}
		#endregion
		#endregion
	}
}
