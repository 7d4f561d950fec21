using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Xml;
using Microsoft.VisualStudio.Modeling;


namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Custom serializer for domain class XtractQL.
	/// </summary>
	public class XtractQLSerializer : DomainClassXmlSerializer
	{
		/// <summary>
		/// Maps an element tag name to the descendant class it creates; null until first needed.
		/// </summary>
		private Dictionary<string, DomainClassInfo> derivedClasses;
		/// <summary>
		/// Maps a moniker tag name to the descendant class it refers to; null until first needed.
		/// </summary>
		private Dictionary<string, DomainClassInfo> derivedClassMonikers;

		/// <summary>
		/// XtractQLSerializer Constructor
		/// </summary>
		public XtractQLSerializer()
		{
		}

		/// <summary>
		/// Resets the serializer.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			// Clearing both tables forces them to be rebuilt from the directory supplied with the
			// next call.
			this.derivedClasses = null;
			this.derivedClassMonikers = null;
		}

		#region Properties

		/// <summary>
		/// Gets the element tag name.
		/// </summary>
		public override string XmlTagName
		{
			[DebuggerStepThrough]
			get { return "xtractQL"; }
		}

		/// <summary>
		/// Gets the element tag name of a moniker.
		/// </summary>
		public override string MonikerTagName
		{
			[DebuggerStepThrough]
			get { return "xtractQLMoniker"; }
		}

		/// <summary>
		/// Gets the attribute name of a moniker subelement.
		/// </summary>
		public override string MonikerAttributeName
		{
			[DebuggerStepThrough]
			get { return "Id"; }
		}

		#endregion

		#region Serializer Behavior

		/// <summary>
		/// Deserializes a XtractQL element from an XML element.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Existing domain model element instance to be deserialized.</param>
		/// <param name="reader">XmlReader for the XML element being deserialized.</param>
		public override void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			if (serializationContext == null)
			{
				throw new ArgumentNullException("serializationContext");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			this.ReadPropertiesFromAttributes(serializationContext, element, reader);
			// Child content is read only when the attributes loaded without failure and the
			// element is not self-closing; an empty element has no children to skip to.
			if (!serializationContext.Result.Failed && !reader.IsEmptyElement)
			{
				// skip to the first child node (elements or text)
				SerializationUtilities.SkipToFirstChild(reader);

				// Extension data is read before the regular child elements, in the same order
				// Write emits them for root elements.
				ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);

				// Each pass handles the known children at the cursor; the loop ends at the closing
				// tag, end of input or a failed context.
				while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
				{
					this.ReadElements(serializationContext, element, reader);
					// A child that ReadElements left unread is reported and skipped rather than
					// failing, so files carrying extra markup still open.
					if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
					{
						// we still have an element, but didn't handle it
						// this should only happen if the child element doesn't exist in Modeling schema
						// it probably got added by another DSL

						// this allows us to successfully open a .xtractQL file that has additional xml elements
						// present in the underlying markup

						ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
						// Skipping is required here; without it the loop would see the same
						// element again and never end.
						SerializationUtilities.Skip(reader);
					}
				}
			}
			// else we just have an XtractQL element with no attrs, value, or children.

			SerializationUtilities.Skip(reader);
		}

		/// <summary>
		/// Reads XtractQL properties from the XML attributes of a XtractQL element.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Existing model element instance to be deserialized.</param>
		/// <param name="reader">XmlReader of the XML element being deserialized.</param>
		/// <remarks>This is only called when the current element has attributes. The reader cursor must not be advanced; it does not
		/// matter where the cursor is positioned when this method is called.</remarks>
		protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);

			XtractQL xtractQLInstance = element as XtractQL;
			
			// Each attribute is read only while the context has not failed, so the first error
			// stops further property assignment.
			if (!serializationContext.Result.Failed)
			{
				// read the attribute in as a string, and then defer to SerializationUtilities.TryGetValue<T>
				string attribValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "name");
				// An absent attribute leaves the property at its current value.
				if (attribValue != null)   
				{
					string propValue;
					// A value that cannot be converted is reported as ignored and the property
					// keeps its prior value, rather than failing the load.
					if (SerializationUtilities.TryGetValue(serializationContext, attribValue, out propValue))
					{
						xtractQLInstance.Name = propValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(
							serializationContext, reader, "name", typeof(string), attribValue);					
					}
				}
			}
			if (!serializationContext.Result.Failed)
			{
				// read the attribute in as a string, and then defer to SerializationUtilities.TryGetValue<T>
				string attribValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "internalXML");
				if (attribValue != null)   
				{
					string propValue;
					if (SerializationUtilities.TryGetValue(serializationContext, attribValue, out propValue))
					{
						xtractQLInstance.InternalXML = propValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(
							serializationContext, reader, "internalXML", typeof(string), attribValue);					
					}
				}
			}
			if (!serializationContext.Result.Failed)
			{
				// read the attribute in as a string, and then defer to SerializationUtilities.TryGetValue<T>
				string attribValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "noCodeGeneration");
				if (attribValue != null)   
				{
					bool propValue;
					// The flag must parse as a boolean; anything else is reported and ignored.
					if (SerializationUtilities.TryGetValue(serializationContext, attribValue, out propValue))
					{
						xtractQLInstance.NoCodeGeneration = propValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(
							serializationContext, reader, "noCodeGeneration", typeof(bool), attribValue);					
					}
				}
			}
		}

		/// <summary>
		/// Reads sub-elements of the current domain model element.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Existing model element instance to be deserialized.</param>
		/// <param name="reader">XmlReader of the XML element being deserialized.</param>
		protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			base.ReadElements(serializationContext, element, reader);

		}

		#endregion

		#region Deserialization

		/// <summary>
		/// Creates an instance of the appropriate class to be deserialized.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">XmlReader positioned at the start tag of the element being deserialized; the cursor should be left unchanged.</param>
		/// <param name="partition">Partition to contain the new instance.</param>
		/// <returns>A domain model element instance, or null if the element should be ignored (no warning is displayed).</returns>
		/// <remarks>
		/// If the context has already failed, this should return null.
		/// If an element other than the top-level element is passed in as the current element, it may create an instance of the child element class.
		/// The cursor should not be advanced.
		/// </remarks>
		public override ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			if (serializationContext == null)
			{
				throw new ArgumentNullException("serializationContext");
			}
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (partition == null)
			{
				throw new ArgumentNullException("partition");
			}

			ModelElement element = null;
			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				string dscriminator = reader.LocalName;
				// An element tagged with this class's own tag is created directly, without
				// building the descendant table.
				if (string.Compare(dscriminator, this.XmlTagName, StringComparison.CurrentCulture) == 0)
				{
					element = this.CreateInstance(serializationContext, reader, partition);
				}
				else
				{
					// The lookup table is built on first use and reused for all later elements;
					// Reset clears it, so a table built against one store's domain directory is
					// not reused after a reset.
					if (this.derivedClasses == null)
					{
						this.ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
					}
					DomainClassInfo childDomainClass = null;
					// Tag names that are neither this class's own tag nor a registered
					// descendant's tag yield null with no message, so the caller decides how to
					// treat the unknown element.
					if (this.derivedClasses.TryGetValue(dscriminator, out childDomainClass) && childDomainClass != null)
					{
						XtractQLSerializer subclassSerializer = serializationContext.Directory.GetSerializer(childDomainClass.Id) as XtractQLSerializer;
						// The descendant's own serializer creates the instance, so an element
						// tagged for a subclass becomes that subclass rather than a plain
						// XtractQL.
						element = subclassSerializer.CreateInstance(serializationContext, reader, partition);
					}
				}
			}
			return element;
		}

		/// <summary>
		/// Creates an instance of XtractQL.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">XmlReader positioned at the start tag of the element being deserialized; the cursor should be left unchanged.</param>
		/// <param name="partition">Partition to contain the new instance.</param>
		/// <returns>A domain model element instance, or null if the element should be ignored (no warning is displayed).</returns>
		protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			// The element's identity comes from its Id attribute so that monikers written
			// elsewhere in the file resolve to this instance.
			string idString = reader.GetAttribute("Id");
			try
			{
				Guid id;
				// A missing or empty Id gets a fresh Guid and a warning; references to the element
				// cannot resolve to that new value.
				if (String.IsNullOrEmpty(idString))
				{
					id = Guid.NewGuid();
					ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, id);
				}
				else
				{					
					// Accepts any format the Guid constructor understands; a malformed value
					// throws and is reported below, and null is returned so the element is
					// skipped.
					id = new Guid(idString);
				}
				return new XtractQL(partition,
					new PropertyAssignment(ElementFactory.IdPropertyAssignment, id)
				);
			}
			catch (ArgumentNullException)
			{			
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, 
					reader, "Id", typeof(Guid), idString);
			}
			catch (FormatException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, 
					reader, "Id", typeof(Guid), idString);
			}
			catch (OverflowException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, 
					reader, "Id", typeof(Guid), idString);
			}
			return null;
		}
		
		/// <summary>
		/// Constructs the lookup table of derived classes to optimize lookup performance
		/// in TryCreateInstance().
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="domainDataDirectory">Domain data directory to get domain class information from.</param>
		private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			// Keys are the descendants' XML tag names; Add throws if two descendants register the
			// same tag name.
			this.derivedClasses = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(XtractQL.DomainClassId);
			ReadOnlyCollection<DomainClassInfo> descendants = domainClass.AllDescendants;
			if (descendants != null)
			{
				foreach (DomainClassInfo childDomainClass in descendants)
				{
					Type t = childDomainClass.ImplementationClass;
					// Abstract descendants are left out because no instance of them can be created
					// from an element tag.
					if (!t.IsAbstract)
					{
						DomainClassXmlSerializer childSerializer = serializationContext.Directory.GetSerializer(childDomainClass.Id);
						if (childSerializer != null)
						{
							string dscriminator = childSerializer.XmlTagName;
							// Descendants whose serializer has no tag name cannot be matched by
							// tag and are left out.
							if (!string.IsNullOrEmpty(dscriminator))
							{
								this.derivedClasses.Add(dscriminator, childDomainClass);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Monikers

		/// <summary>
		/// Retrieves a XtractQL instance from a Moniker subelement by locating the instances corresponding to the current settings.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">XmlReader positioned at the start tag of the element being deserialized; the cursor should be left unchanged.</param>
		/// <param name="sourceRolePlayer">Source role player of the relationship being deserialized.</param>
		/// <param name="relDomainClassId">Domain class of the associated relationship.</param>
		/// <param name="partition">Partition containing the instance being deserialized.</param>
		/// <returns>An instance of the XtractQL.</returns>
		public override Moniker TryCreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			if (serializationContext == null)
			{
				throw new ArgumentNullException("serializationContext");
			}
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (sourceRolePlayer == null)
			{
				throw new ArgumentNullException("sourceRolePlayer");
			}
			if (partition == null)
			{
				throw new ArgumentNullException("partition");
			}

			Moniker moniker = null;
			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				string dscriminator = reader.LocalName;
				// A reference tagged with this class's own moniker tag is created directly,
				// without building the descendant table.
				if (string.Compare(dscriminator, this.MonikerTagName, StringComparison.CurrentCulture) == 0)
				{
					moniker = this.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
				}
				else
				{
					if (this.derivedClassMonikers == null)
					{
						// Built on first use and cleared by Reset, like the element lookup table.
						this.ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
					}
					DomainClassInfo childDomainClass = null;
					if (this.derivedClassMonikers.TryGetValue(dscriminator, out childDomainClass) && childDomainClass != null)
					{
						XtractQLSerializer subclassSerializer = serializationContext.Directory.GetSerializer(childDomainClass.Id) as XtractQLSerializer;
						moniker = subclassSerializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
					}
				}
			}
			return moniker;
		}

		/// <summary>
		/// Creates a moniker referring to an XtractQL from an XML moniker subelement.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">XmlReader positioned at the start tag of the element being deserialized; the cursor should be left unchanged.</param>
		/// <param name="sourceRolePlayer">Source role player of the relationship being deserialized.</param>
		/// <param name="relDomainClassId">Domain class of the associated relationship.</param>
		/// <param name="partition">Partition containing the instance being deserialized.</param>
		/// <returns>An instance of the XtractQL.</returns>
		protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			// References are resolved by the Id attribute alone; an absent or empty value is
			// reported as a missing moniker and gives no reference.
			string idString = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, MonikerAttributeName);
			if (String.IsNullOrEmpty(idString))
			{
				ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, MonikerAttributeName);
				return null;
			}
		
			try
			{
				Guid id = new Guid(idString);
				// The parsed Guid is rewritten in "D" form (32 hex digits in 8-4-4-4-12 groups, no
				// braces), so an Id written with braces or in upper case still yields the same key
				// that CalculateQualifiedName produces when writing.
				idString = id.ToString("D", CultureInfo.CurrentCulture);
				// The key joins the Id with the relationship class and XtractQL's class id; it is
				// resolved to an element only later, so a reference may come before the element it
				// names.
				Moniker moniker = new Moniker( new MonikerKey(idString, relDomainClassId,
						XtractQL.DomainClassId, partition.Store), partition.Store);

				// record source location for use in error handling later
				moniker.Location = serializationContext.Location;
				// Line and column are recorded only when the reader tracks positions, so later
				// resolution errors can point into the file.
				IXmlLineInfo xmlLineInfo = reader as IXmlLineInfo;
				if (xmlLineInfo != null)
				{
					moniker.Line = xmlLineInfo.LineNumber;
					moniker.Column = xmlLineInfo.LinePosition;
				}
				return moniker;
			}
			catch (FormatException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, 
					reader, MonikerAttributeName, typeof(Guid), idString);
				return null;
			}
			catch (OverflowException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, 
					reader, MonikerAttributeName, typeof(Guid), idString);
				return null;
			}
		}

		/// <summary>
		/// Constructs the lookup table of derived class monikers to optimize lookup performance
		/// in TryCreateMonikerInstance().
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="domainDataDirectory">Domain data directory to get domain class information from.</param>
		private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			// This table holds moniker tag names, kept apart from the element tag table, because a
			// reference uses a different tag from the element it points to.
			this.derivedClassMonikers = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(XtractQL.DomainClassId);
			ReadOnlyCollection<DomainClassInfo> descendants = domainClass.AllDescendants;
			if (descendants != null)
			{
				// Unlike the element table, abstract descendants are kept here, since a reference
				// may name any class in the hierarchy.
				foreach (DomainClassInfo childDomainClass in descendants)
				{
					DomainClassXmlSerializer childSerializer = serializationContext.Directory.GetSerializer(childDomainClass.Id);
					if (childSerializer != null)
					{
						string dscriminator = childSerializer.MonikerTagName;
						if (!string.IsNullOrEmpty(dscriminator))
						{
							this.derivedClassMonikers.Add(dscriminator, childDomainClass);
						}
					}
				}
			}
		}

		#endregion

		#region Serialization

		#region Monikers
		/// <summary>
		/// Serializes a moniker for the supplied element.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">XtractQL object to be serialized. Must not be null.</param>
		/// <param name="writer">XmlWriter to write serialized XML to.</param>
		/// <param name="sourceRolePlayer">The source role player that is serializing.</param>
		/// <param name="relSerializer">The XmlSerializer for the associated relationship.</param>
		public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer)
		{
			if (serializationContext == null)
			{
				throw new ArgumentNullException("serializationContext");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (sourceRolePlayer == null)
			{
				throw new ArgumentNullException("sourceRolePlayer");
			}
			if (relSerializer == null)
			{
				throw new ArgumentNullException("relSerializer");
			}
			{
				// The reference carries only the target's Id; the source role player and
				// relationship serializer are checked for null but not otherwise used.
				string monikerString = this.CalculateQualifiedName(serializationContext.Directory, element);
				writer.WriteStartElement(this.MonikerTagName);
				ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, this.MonikerAttributeName, monikerString);
				writer.WriteEndElement();
			}
		}
		#endregion

		/// <summary>
		/// Serializes the supplied XtractQL element.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">XtractQL to be serialized. Must not be null.</param>
		/// <param name="writer">XmlWriter to write serialized XML to.</param>
		/// <param name="rootElementSettings">Represents the root XML element being serialized.
		/// Null for nested element's and other serializers which are not meant to be used to serialize root XML elements.</param>
		public override void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings)
		{
			if (serializationContext == null)
			{
				throw new ArgumentNullException("serializationContext");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			
			// Only a root element with a target namespace declares the namespaces; nested elements
			// inherit them from the enclosing element.
			if (rootElementSettings != null && !String.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
			{
				writer.WriteStartElement(this.XmlTagName, rootElementSettings.SchemaTargetNamespace);
				SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
			}
			else
			{
				writer.WriteStartElement(this.XmlTagName);
			}
			if (rootElementSettings != null && rootElementSettings.Version != null)
			{
				writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
			}
			// The Id is always written in "D" form, the same form that moniker keys are normalized
			// to when read.
			writer.WriteAttributeString("Id", element.Id.ToString("D", CultureInfo.CurrentCulture));
			this.WritePropertiesAsAttributes(serializationContext, element, writer);
			// Extensions are written only for root elements, matching where Read expects them.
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

		/// <summary>
		/// Writes properties of the current model element as XML attributes.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Model element instance to be serialized.</param>
		/// <param name="writer">XmlWriter to write attributes to.</param>
		protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WritePropertiesAsAttributes(serializationContext, element, writer);

			XtractQL xtractQLInstance = element as XtractQL;
			string value;
			
			if (!serializationContext.Result.Failed)
			{
				value = xtractQLInstance.Name;
				// Empty or null names are not written, so they read back as whatever default the
				// property has.
				if (!serializationContext.Result.Failed && !String.IsNullOrEmpty(value))
				{
					ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "name", value);
				}
			}
			if (!serializationContext.Result.Failed)
			{
				value = xtractQLInstance.InternalXML;
				// Empty internal XML is omitted for the same reason; on reading, its absence
				// leaves the property untouched.
				if (!serializationContext.Result.Failed && !String.IsNullOrEmpty(value))
				{
					ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "internalXML", value);
				}
			}
			if (!serializationContext.Result.Failed)
			{
				bool propValue = xtractQLInstance.NoCodeGeneration;
				value = SerializationUtilities.GetString(serializationContext, propValue);  
				// The flag is written when the context asks for defaults, or whenever its string
				// form is non-empty.
				if (!serializationContext.Result.Failed && 
					 (serializationContext.WriteOptionalPropertiesWithDefaultValue || string.CompareOrdinal(value, string.Empty) != 0))
				{
					ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "noCodeGeneration", value);
				}
			}
		}

		/// <summary>
		/// Writes sub-elements of the current model element.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Model element instance to be serialized.</param>
		/// <param name="writer">XmlWriter to write child elements to.</param>
		protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WriteElements(serializationContext, element, writer);

		}

		#endregion

		#region Element Name Calculation

		/// <summary>
		/// Calculates the name (Qualifier) of the XtractQL element being serialized.
		/// </summary>
		/// <param name="directory">XmlSerializerDirectory that this serializer is a part of.</param>
		/// <param name="element">XtractQL object to be serialized.</param>
		/// <returns>The name (Qualifier) of the XtractQL element being serialized.</returns>
		public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null)
			{
				throw new ArgumentNullException("directory");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			XtractQL xtractQLInstance = element as XtractQL;
			// The qualified name is the Id in "D" form, so moniker attributes written by
			// WriteMoniker match the keys built in CreateMonikerInstance.
			return xtractQLInstance.Id.ToString("D", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Calculates what the serializer will consider to be the qualifier of a moniker element being serialized to XML.
		/// This value will be serialized as an XML attribute on the moniker element.
		/// </summary>
		/// <param name="directory">XmlSerializerDirectory that this serializer is a part of.</param>
		/// <param name="element">XtractQL object to be serialized.</param>
		/// <returns>The Qualifier (name) of the XtractQL element being serialized.</returns>
		public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null)
			{
				throw new ArgumentNullException("directory");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			// The qualifier is always empty here; references are matched by Id alone.
			return string.Empty;
		}

		#endregion
	}
}
