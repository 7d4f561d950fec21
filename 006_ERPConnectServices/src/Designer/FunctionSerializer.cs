using DslModeling = global::Microsoft.VisualStudio.Modeling;
using DslDiagrams = global::Microsoft.VisualStudio.Modeling.Diagrams;
namespace ERPConnectServices.Designer
{
	
	
	/// <summary>
	/// XML Serialization code for the DomainClass Function.
	/// </summary>
	public class FunctionSerializer : DslModeling::DomainClassXmlSerializer
	{
		#region Fields
		
		private global::System.Collections.Generic.Dictionary<string, global::Microsoft.VisualStudio.Modeling.DomainClassInfo> derivedClasses;
		private global::System.Collections.Generic.Dictionary<string, global::Microsoft.VisualStudio.Modeling.DomainClassInfo> derivedClassMonikers;
		#endregion
		
		#region Constructor, Reset
		
		/// <summary>
		/// FunctionSerializer Constructor.
		/// </summary>
		public FunctionSerializer()
		: base()
		{
		}
		
		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.Reset"/>.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			// Both lookup tables are cleared so the next load rebuilds them from the current
			// domain directory.
			this.derivedClasses = null;
			this.derivedClassMonikers = null;
		}
		#endregion
		
		#region XmlTagName, MonikerTagName, MonikerAttributeName
		
		/// <summary>
		/// The XmlTagName for Function DomainClass.
		/// </summary>
		public override string XmlTagName
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return @"function"; }
		}
		
		/// <summary>
		/// The XmlTagName for Function DomainClass when serialized as a Moniker.
		/// </summary>
		public override string MonikerTagName
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return @"functionMoniker"; }
		}
		
		/// <summary>
		/// The XmlTagName for Function DomainClass when serialized as a MonikerAttribute.
		/// </summary>
		public override string MonikerAttributeName
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return @"Id"; }
		}
		#endregion
			
		#region Read
				
		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.Read"/>.
		/// </summary>
		public override void Read(DslModeling::SerializationContext serializationContext, DslModeling::ModelElement element, global::System.Xml.XmlReader reader)
		{
			if (null == serializationContext) throw new global::System.ArgumentNullException("serializationContext");
			if (null == element) throw new global::System.ArgumentNullException("element");
			if (null == reader) throw new global::System.ArgumentNullException("reader");
				
			this.ReadPropertiesFromAttributes(serializationContext, element, reader);
			
			// Attribute errors stop the read of children, but the final Skip still runs so the
			// reader stays in step with the document.
			if (!serializationContext.Result.Failed)
			{
				// A self-closing element has no children to read. Stepping into one would move the
				// reader past the element.
				if (!reader.IsEmptyElement)
				{
					// Moves the reader from the start tag to the first child. Extensions are read
					// first, so they must come before the other child elements in the file.
					DslModeling::SerializationUtilities.SkipToFirstChild(reader);
					global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);
					// Loops while the reader sits on a child element. ReadElements consumes what
					// it knows, and anything left that is still an element is reported as
					// unexpected and skipped, so an unknown child never ends the loop early or
					// stalls it.
					while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == global::System.Xml.XmlNodeType.Element)
					{
						this.ReadElements(serializationContext, element, reader);
						if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == global::System.Xml.XmlNodeType.Element)
						{
							global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext,reader);
							DslModeling::SerializationUtilities.Skip(reader);
						}
					}
				}		
			}
			// Always runs, even after a failure or an empty element, so the reader leaves this
			// element and lands on the next sibling. Without it the caller would read this
			// function's children as siblings.
			DslModeling::SerializationUtilities.Skip(reader);
		}
		#endregion

		#region ReadPropertiesFromAttributes
		
		/// <summary>
		/// See <see cref="DslModeling::DomainClassXmlSerializer.ReadPropertiesFromAttributes"/>.
		/// </summary>
		protected override void ReadPropertiesFromAttributes(DslModeling::SerializationContext serializationContext, DslModeling::ModelElement element, global::System.Xml.XmlReader reader)
		{
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);

			// The as-cast yields null if the element is not a Function. The property setters below
			// would then throw.
			global::ERPConnectServices.Designer.Function domainModelElement = element as global::ERPConnectServices.Designer.Function;
			#region Name

			// Read in property Name.
			if (!serializationContext.Result.Failed)
			{
				
				string serializedValue = global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, @"name");

				// '(serializedValue != null)' means XmlReader was positioned on attribute and we need to validate/set it.
				if (serializedValue != null)
				{
					string deserializedValue;
					// Invalid values are logged and skipped rather than failing the load.
					if (DslModeling::SerializationUtilities.TryGetValue<string>(serializationContext, serializedValue, out deserializedValue))
					{
						domainModelElement.Name = deserializedValue;
					}
					else
					{
						global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, @"name", typeof(string), serializedValue);
					}
				}				
			}
			#endregion
			#region InternalXML

			// Read in property InternalXML.
			if (!serializationContext.Result.Failed)
			{
				
				string serializedValue = global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, @"internalXML");

				// '(serializedValue != null)' means XmlReader was positioned on attribute and we need to validate/set it.
				if (serializedValue != null)
				{
					string deserializedValue;
					if (DslModeling::SerializationUtilities.TryGetValue<string>(serializationContext, serializedValue, out deserializedValue))
					{
						domainModelElement.InternalXML = deserializedValue;
					}
					else
					{
						global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, @"internalXML", typeof(string), serializedValue);
					}
				}				
			}
			#endregion
			#region NoCodeGeneration

			// Read in property NoCodeGeneration.
			if (!serializationContext.Result.Failed)
			{
				
				string serializedValue = global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, @"noCodeGeneration");

				// '(serializedValue != null)' means XmlReader was positioned on attribute and we need to validate/set it.
				if (serializedValue != null)
				{
					bool deserializedValue;
					// A value that is not a valid bool is logged as ignored, and the property
					// keeps its default. The read continues.
					if (DslModeling::SerializationUtilities.TryGetValue<bool>(serializationContext, serializedValue, out deserializedValue))
					{
						domainModelElement.NoCodeGeneration = deserializedValue;
					}
					else
					{
						global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, @"noCodeGeneration", typeof(bool), serializedValue);
					}
				}				
			}
			#endregion
		}
		#endregion
		
		#region ReadElements
				
		/// <summary>
		/// See <see cref="DslModeling::DomainClassXmlSerializer.ReadElements"/>.
		/// </summary>
		protected override void ReadElements(DslModeling::SerializationContext serializationContext, DslModeling::ModelElement element, global::System.Xml.XmlReader reader)
		{
			base.ReadElements(serializationContext, element, reader);
		}
		#endregion

		#region TryCreateInstance

		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.TryCreateInstance"/>.
		/// </summary>
		/// <param name="serializationContext">The <see cref="DslModeling::SerializationContext"/> to use to report errors etc.</param>
		/// <param name="reader">XmlReader pointing at the XML representation of the element to create.
		/// When returning the XmlReader should be positioned at the ending element of whatever this
		/// DomainXmlSerializer handles.</param>
		/// <param name="partition">The <see cref="DslModeling::Partition"/> in which to create the
		/// <see cref="DslModeling::ModelElement"/>.</param>
		/// <returns>The created <see cref="DslModeling::ModelElement"/> or null.</returns>
		public override DslModeling::ModelElement TryCreateInstance(DslModeling::SerializationContext serializationContext, global::System.Xml.XmlReader reader, DslModeling::Partition partition)
		{
			if (null == serializationContext) throw new global::System.ArgumentNullException("serializationContext");
			if (null == reader) throw new global::System.ArgumentNullException("reader");
			if (null == partition) throw new global::System.ArgumentNullException("partition");

			
			DslModeling::ModelElement element = null;
			
			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == global::System.Xml.XmlNodeType.Element)
			{
				string localName = reader.LocalName;
			
			
				// An exact tag match creates a Function. Any other tag is looked up among the
				// subclasses. A tag that matches neither gives null, and no message is logged.
				if (string.Compare(localName, this.XmlTagName, global::System.StringComparison.CurrentCulture) == 0)
				{
					element = this.CreateInstance(serializationContext, reader, partition);
				}
				else
				{
					// Derived Serialization is supported.
					// So need to check to see if we should
					// delegate creation to another serializer.
					
					// The lookup table is constructed the first time
					// it's needed. This prevents a sort of recursion
					// when the directory is being constructed.
					if (null == this.derivedClasses)
						this.ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
						
					global::Microsoft.VisualStudio.Modeling.DomainClassInfo derivedClass = null;
					// The TryGetValue result stops a KeyNotFoundException on unknown tags. A null
					// entry is treated as no match.
					if (this.derivedClasses.TryGetValue(localName, out derivedClass)  && derivedClass != null)
					{
						// Assumes every serializer in the table derives from FunctionSerializer.
						// If the cast yields null, the next line throws NullReferenceException.
						FunctionSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as FunctionSerializer;
						element = derivedSerializer.CreateInstance(serializationContext, reader, partition);
					}
				}
			}

			return element;
		}
		
		/// <summary>
		/// Create an instance of the DomainClass Function
		/// identified by the current reader position.
		/// </summary>
		/// <param name="serializationContext">The <see cref="DslModeling::SerializationContext"/> to use to report errors etc.</param>
		/// <param name="reader">XmlReader pointing at the XML representation of the element to create.
		/// When returning the XmlReader should be positioned at the ending element of whatever this
		/// DomainXmlSerializer handles.</param>
		/// <param name="partition">The <see cref="DslModeling::Partition"/> in which to create the
		/// <see cref="DslModeling::ModelElement"/>.</param>
		///	<returns>The created <see cref="DslModeling::ModelElement"/> or null.</returns>
		protected override DslModeling::ModelElement CreateInstance(DslModeling::SerializationContext serializationContext, global::System.Xml.XmlReader reader, DslModeling::Partition partition)
		{
			global::System.Guid idValue;
			
			string instanceId = reader.GetAttribute(@"Id");
			try
			{
				// A missing or empty Id does not fail the load. A new Guid is made and a message
				// is logged, so the element still loads, but any moniker that pointed at the old
				// id will no longer resolve to it.
				if (string.IsNullOrEmpty(instanceId))
				{
					idValue = global::System.Guid.NewGuid(); // make up a fake id to return.
					global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, idValue);
				}
				else
				{
					// Throws FormatException or OverflowException on a malformed Guid string. The
					// handlers below log these and return null, so no element is created.
					idValue = new System.Guid(instanceId);
				}
				return new global::ERPConnectServices.Designer.Function(partition, new DslModeling::PropertyAssignment(DslModeling::ElementFactory.IdPropertyAssignment, idValue));
			}
			catch (global::System.ArgumentNullException)
			{
				global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, @"Id", typeof(global::System.Guid), instanceId);
			}
			catch (global::System.FormatException)
			{
				global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, @"Id", typeof(global::System.Guid), instanceId);
			}
			catch (global::System.OverflowException)
			{
				global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, @"Id", typeof(global::System.Guid), instanceId);
			}
			return null;
		}

		/// <summary>
		/// Scan hidden 'is' relationship and construct a lookup table.
		/// </summary>
		private void ConstructDerivedClassesLookupTable(DslModeling::SerializationContext serializationContext, DslModeling::DomainDataDirectory domainDataDirectory)
		{
			// Tags are compared with the current culture, the same as the direct match in
			// TryCreateInstance.
			this.derivedClasses = new System.Collections.Generic.Dictionary<string, global::Microsoft.VisualStudio.Modeling.DomainClassInfo>(System.StringComparer.CurrentCulture);

			DslModeling::DomainClassInfo parentInfo = domainDataDirectory.GetDomainClass(Function.DomainClassId);
			System.Collections.ObjectModel.ReadOnlyCollection<DslModeling::DomainClassInfo> subDomains = parentInfo.AllDescendants;
			
			if (null != subDomains)
			{
				foreach (DslModeling::DomainClassInfo classInfo in subDomains)
				{
					System.Type type = classInfo.ImplementationClass;
					// Abstract subclasses are left out because no instance can be created from
					// their tag. The moniker table below keeps them, since a reference may name an
					// abstract type.
					if(type.IsAbstract)
					{
						continue;
					}
					DslModeling::DomainClassXmlSerializer serializer = serializationContext.Directory.GetSerializer(classInfo.Id);
					if (null != serializer)
					{
						string classXmlTag = serializer.XmlTagName;
						if (!string.IsNullOrEmpty(classXmlTag))
						{
							// Add throws ArgumentException on a duplicate tag, so two concrete
							// subclasses that share an XmlTagName fail the first lookup.
							this.derivedClasses.Add(classXmlTag, classInfo);
						}
					}
				}
			}
		}
		#endregion

		#region TryCreateMonikerInstance

		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.TryCreateMonikerInstance"/>.
		/// </summary>
		/// <param name="serializationContext">The <see cref="DslModeling::SerializationContext"/> to use to report errors etc.</param>
		/// <param name="reader">XmlReader pointing at the XML representation of the moniker to create.</param>
		/// <param name="sourceRolePlayer">The sourceRolePlayer.</param>
		/// <param name="relDomainClassId">The relDomainClassId.</param>
		/// <param name="partition">The <see cref="DslModeling::Partition"/> in which to create the moniker.</param>
		/// <returns>The created <see cref="DslModeling::Moniker"/> or null.</returns>
		public override DslModeling::Moniker TryCreateMonikerInstance(DslModeling::SerializationContext serializationContext, global::System.Xml.XmlReader reader, DslModeling::ModelElement sourceRolePlayer, global::System.Guid relDomainClassId, DslModeling::Partition partition)
		{
			if (null == serializationContext) throw new global::System.ArgumentNullException("serializationContext");
			if (null == reader) throw new global::System.ArgumentNullException("reader");
			if (null == sourceRolePlayer) throw new global::System.ArgumentNullException("sourceRolePlayer");
			if (null == partition) throw new global::System.ArgumentNullException("partition");

			DslModeling::Moniker moniker = null;
			
			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == global::System.Xml.XmlNodeType.Element)
			{
				string localName = reader.LocalName;
			
				if (string.Compare(localName, this.MonikerTagName, global::System.StringComparison.CurrentCulture) == 0)
				{
					moniker = this.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
				}
				else
				{
					// Derived Serialization is supported.
					// So need to check to see if we should
					// delegate creation to another serializer.
					
					
					// The lookup table is constructed the first time
					// it's needed. This prevents a sort of recursion
					// when the directory is being constructed.
					if (null == this.derivedClassMonikers)
						this.ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
										
					global::Microsoft.VisualStudio.Modeling.DomainClassInfo derivedClass = null;
					// An unknown moniker tag returns null and logs nothing.
					if (this.derivedClassMonikers.TryGetValue(localName, out derivedClass)  && derivedClass != null)
					{
						FunctionSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as FunctionSerializer;
						moniker = derivedSerializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
					}
				}
			}

			return moniker;
		}

		/// <summary>
		/// Create an instance of the DomainClass Function
		/// identified by the current reader position.
		/// </summary>
		/// <param name="serializationContext">The <see cref="DslModeling::SerializationContext"/> to use to report errors etc.</param>
		/// <param name="reader">XmlReader pointing at the XML representation of the moniker to create.</param>
		/// <param name="sourceRolePlayer">The sourceRolePlayer.</param>
		/// <param name="relDomainClassId">The relDomainClassId.</param>
		/// <param name="partition">The <see cref="DslModeling::Partition"/> in which to create the moniker.</param>
		///	<returns>The created <see cref="DslModeling::Moniker"/> or null.</returns>
		protected override DslModeling::Moniker CreateMonikerInstance(DslModeling::SerializationContext serializationContext, global::System.Xml.XmlReader reader, DslModeling::ModelElement sourceRolePlayer, global::System.Guid relDomainClassId, DslModeling::Partition partition)
		{
			// The attribute is read from sourceRolePlayer, the element that holds the reference,
			// not from a Function.
			string serializedValue = global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, this.MonikerAttributeName);
			
			// A missing or empty reference logs MissingMoniker and returns null. It never makes up
			// an id as CreateInstance does.
			if (string.IsNullOrEmpty(serializedValue))
			{
				global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, this.MonikerAttributeName);
				return null;
			}
			else
			{
				System.Guid deserializedValue;
				try
				{
					
					deserializedValue = new System.Guid(serializedValue);
					// Normalises any Guid format the Guid constructor accepts to "D", for example
					// "{0A1B...}" to "0a1b...-....", so the key matches what
					// CalculateQualifiedName writes.
					serializedValue = deserializedValue.ToString("D", System.Globalization.CultureInfo.CurrentCulture);
					// The moniker is resolved later against the element Id. It keeps the file
					// location so a reference that cannot be resolved can be reported at its line
					// and column.
					DslModeling::Moniker moniker = new DslModeling::Moniker(new DslModeling::MonikerKey(serializedValue, relDomainClassId, Function.DomainClassId, partition.Store), partition.Store);
					
					moniker.Location = serializationContext.Location;
					System.Xml.IXmlLineInfo lineInfo = reader as System.Xml.IXmlLineInfo;
					// Line info is only available when the reader implements IXmlLineInfo.
					// Otherwise only the location is recorded.
					if (lineInfo != null)
					{
						moniker.Line = lineInfo.LineNumber;
						moniker.Column = lineInfo.LinePosition;
					}
					return moniker;	
				}
				catch (System.FormatException)
				{
					global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, this.MonikerAttributeName, typeof(global::System.Guid), serializedValue);
				}
				catch (global::System.OverflowException)
				{
					global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, this.MonikerAttributeName, typeof(global::System.Guid), serializedValue);
				}
				return null;
			}
		}
		
		/// <summary>
		/// Scan hidden 'is' relationship and construct a lookup table.
		/// </summary>
		private void ConstructDerivedClassMonikersLookupTable(DslModeling::SerializationContext serializationContext, DslModeling::DomainDataDirectory domainDataDirectory)
		{
			this.derivedClassMonikers = new System.Collections.Generic.Dictionary<string, global::Microsoft.VisualStudio.Modeling.DomainClassInfo>(System.StringComparer.CurrentCulture);

			DslModeling::DomainClassInfo parentInfo = domainDataDirectory.GetDomainClass(Function.DomainClassId);
			System.Collections.ObjectModel.ReadOnlyCollection<DslModeling::DomainClassInfo> subDomains = parentInfo.AllDescendants;
			
			if (null != subDomains)
			{
				foreach (DslModeling::DomainClassInfo classInfo in subDomains)
				{
					DslModeling::DomainClassXmlSerializer serializer = serializationContext.Directory.GetSerializer(classInfo.Id);
					if (null != serializer)
					{
						string classXmlTag = serializer.MonikerTagName;
						if (!string.IsNullOrEmpty(classXmlTag))
						{
							// Add throws on a duplicate MonikerTagName among the descendants.
							this.derivedClassMonikers.Add(classXmlTag, classInfo);
						}
					}
				}
			}
		}
		#endregion
			
		#region WriteMoniker, Write
		
		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.Write"/>.
		/// </summary>
		public override void WriteMoniker(DslModeling::SerializationContext serializationContext, DslModeling::ModelElement element, global::System.Xml.XmlWriter writer, DslModeling::ModelElement sourceRolePlayer, DslModeling::DomainRelationshipXmlSerializer relSerializer)
		{
			if (null == serializationContext) throw new global::System.ArgumentNullException("serializationContext");
			if (null == element) throw new global::System.ArgumentNullException("element");
			if (null == writer) throw new global::System.ArgumentNullException("writer");
			if (null == sourceRolePlayer) throw new global::System.ArgumentNullException("sourceRolePlayer");
			if (null == relSerializer) throw new global::System.ArgumentNullException("relSerializer");
			
			// The moniker holds only the Id in "D" format. It is read back by
			// CreateMonikerInstance under the same attribute name, "Id".
			string StringValue =  CalculateQualifiedName(serializationContext.Directory, element);
			writer.WriteStartElement(MonikerTagName);
			global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, this.MonikerAttributeName, StringValue);
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.Write"/>.
		/// </summary>
		public override void Write(DslModeling::SerializationContext serializationContext, DslModeling::ModelElement element, global::System.Xml.XmlWriter writer, DslModeling::RootElementSettings rootElementSettings)
		{
			if (null == serializationContext) throw new global::System.ArgumentNullException("serializationContext");
			if (null == element) throw new global::System.ArgumentNullException("element");
			if (null == writer) throw new global::System.ArgumentNullException("writer");

			
			// A namespace and the domain model namespace declarations are written only when root
			// settings are given, that is, only for a root element. Nested functions inherit the
			// namespace.
			if(rootElementSettings != null && !string.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
			{
				writer.WriteStartElement(this.XmlTagName, rootElementSettings.SchemaTargetNamespace);
				//Write the Namespace attributes only once
				DslModeling::SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
			}
			else
				writer.WriteStartElement(this.XmlTagName);
				
			// Version.ToString(4) throws ArgumentException if the version does not define all four
			// components.
			if(rootElementSettings != null && rootElementSettings.Version != null)
				writer.WriteAttributeString(@"dslVersion", rootElementSettings.Version.ToString(4));
				
			// The Id is always written, so CreateInstance can restore the same Guid and monikers
			// keep resolving.
			writer.WriteAttributeString(@"Id", element.Id.ToString("D", System.Globalization.CultureInfo.CurrentCulture));
			
			this.WritePropertiesAsAttributes(serializationContext, element, writer);
			
			// Extensions are written only for a root element. Read looks for them on every
			// element, but a nested element simply has none.
			if(rootElementSettings != null)
			{
				if(!serializationContext.Result.Failed)
				{
					global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.WriteExtensions(serializationContext, element, writer);
				}
			}
			
			if(!serializationContext.Result.Failed)
			{				
				this.WriteElements(serializationContext, element, writer);
			}
			
			// The end element is written even after a failure, so start and end tags stay
			// balanced.
			writer.WriteEndElement();
		}
		#endregion
		
		#region WritePropertiesAsAttributes
		
		/// <summary>
		/// See <see cref="DslModeling::DomainClassXmlSerializer.WritePropertiesAsAttributes"/>.
		/// </summary>
		protected override void WritePropertiesAsAttributes(DslModeling::SerializationContext serializationContext, DslModeling::ModelElement element, global::System.Xml.XmlWriter writer)
		{
			base.WritePropertiesAsAttributes(serializationContext, element, writer);
			global::ERPConnectServices.Designer.Function domainModelElement = element as global::ERPConnectServices.Designer.Function;
	
			if (!serializationContext.Result.Failed)
			{
				// Write out property Name.
				string stringValue = domainModelElement.Name;
				if (!serializationContext.Result.Failed)
				{
					// A null or empty name is not written. On read the attribute is then absent
					// and Name keeps its default.
					if (!string.IsNullOrEmpty(stringValue))
					{
						global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, @"name", stringValue);
					}
				}					
			}
			if (!serializationContext.Result.Failed)
			{
				// Write out property InternalXML.
				string stringValue = domainModelElement.InternalXML;
				if (!serializationContext.Result.Failed)
				{
					// A null or empty InternalXML is left out in the same way. The text is stored
					// as an attribute, so the writer escapes its markup.
					if (!string.IsNullOrEmpty(stringValue))
					{
						global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, @"internalXML", stringValue);
					}
				}					
			}
			if (!serializationContext.Result.Failed)
			{
				// Write out property NoCodeGeneration.

				bool propertyValue = domainModelElement.NoCodeGeneration;

				string stringValue = DslModeling::SerializationUtilities.GetString<bool>(serializationContext, propertyValue); ;
				if (!serializationContext.Result.Failed)
				{
					// Write this property if told to write all properties, or if it has a non-empty value.
					if (serializationContext.WriteOptionalPropertiesWithDefaultValue || string.CompareOrdinal(stringValue, string.Empty) != 0)
					{
						global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, @"noCodeGeneration", stringValue);
					}
				}				
			}
		}
		#endregion
		
		#region WriteElements
		
		/// <summary>
		/// See <see cref="DslModeling::DomainClassXmlSerializer.WriteElements"/>.
		/// </summary>
		protected override void WriteElements(DslModeling::SerializationContext serializationContext, DslModeling::ModelElement element, global::System.Xml.XmlWriter writer)
		{
			base.WriteElements(serializationContext, element, writer);
		}
		#endregion

		#region CalculateQualifiedName

		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.CalculateQualifiedName"/>.
		/// </summary>
		public override string CalculateQualifiedName(DslModeling::DomainXmlSerializerDirectory directory, DslModeling::ModelElement element)
		{
			if (null == directory) throw new global::System.ArgumentNullException("directory");
			if (null == element) throw new global::System.ArgumentNullException("element");

			global::ERPConnectServices.Designer.Function domainModelElement = element as global::ERPConnectServices.Designer.Function;
			return domainModelElement.Id.ToString("D", System.Globalization.CultureInfo.CurrentCulture);
		}
		#endregion
		
		#region GetMonikerQualifier
		
		/// <summary>
		/// See <see cref="DslModeling::DomainXmlSerializer.GetMonikerQualifier"/>.
		/// </summary>
		public override string GetMonikerQualifier(DslModeling::DomainXmlSerializerDirectory directory, DslModeling::ModelElement element)
		{
			if (null == directory) throw new global::System.ArgumentNullException("directory");
			if (null == element) throw new global::System.ArgumentNullException("element");

			// An empty qualifier: monikers are keyed only by the Guid, with no prefix.
			return global::System.String.Empty;
		}
		#endregion
	}
}
