using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Convert = System.Convert;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
namespace ERPConnectServices.Designer
{
	/// <summary>
	/// XML Serializer for <see cref="Function"/>.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class FunctionSerializer : DomainClassXmlSerializer
	{
		#region Dictionaries to support serialization of derived classes

		// Lookup tables for derived classes
		Dictionary<string, DomainClassInfo> derivedClasses;
		Dictionary<string, DomainClassInfo> derivedClassMonikers;
		#endregion // Dictionaries to support serialization of derived classes

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public FunctionSerializer()
		{
		}
		#endregion // Constructor

		#region IXmlSerializable Reset
		/// <summary>
		/// Resets the serializer
		/// </summary>
		public override void Reset()
		{
			// Dropping the tables here forces them to be rebuilt on the next create call instead
			// of reusing lookups from an earlier load.
			base.Reset();
			
			// Reset the dictionaries
			this.derivedClasses = null;
			this.derivedClassMonikers = null;

		}
		#endregion // IXmlSerializable Reset

		#region IXmlSerializable XmlTagName property
		/// <summary>
		/// XML tag name
		/// </summary>
		public override string XmlTagName
		{
			[DebuggerStepThrough]
			get
			{
				// This tag name is the key TryCreateInstance compares against and the name Write
				// opens each element with; renaming it stops existing files from loading.
				return "function";
			}
		}
		#endregion // IXmlSerializable XmlTagName property

		#region IMonikerResolver members
		/// <summary>
		/// The xml tag name for monikers
		/// </summary>
		public override string MonikerTagName
		{
			[DebuggerStepThrough]
			get
			{
				// References to this element are written and read under this tag;
				// TryCreateMonikerInstance only accepts this name or a derived class's moniker
				// tag.
				return "functionMoniker";
			}
		}

		/// <summary>
		/// The xml attribute name for the moniker name
		/// </summary>
		public override string MonikerAttributeName
		{
			[DebuggerStepThrough]
			get
			{
				// The same attribute name carries the target Guid in moniker elements and is read
				// back by CreateMonikerInstance.
				return "Id";
			}
		}
		#endregion // IMonikerResolver members

		#region Deserialization methods
		/// <summary>
		/// First step of deserialization - Read X properties, which is used to id the class
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="element">Class element</param>
		/// <param name="reader">The XmlReader attached to this class element</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="element"/> is null or <paramref name="reader"/> is null</exception>
		/// <remarks>
		/// An exception to this rule is made for properties represented by model element references
		/// stored as guids (by mapping to Domain.Guid()). In this case the property setter will raise
		/// an exception if the element is not yet in the store. See also DeferReferencedPropertiesToElements.
		/// </remarks>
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
			// Read the attribute properties
			this.ReadPropertiesFromAttributes(serializationContext, element, reader);

			// Child elements are read only when attribute reading succeeded and the element has
			// content; a self-closing <function/> skips straight to the final Skip below.
			if (!serializationContext.Result.Failed && !reader.IsEmptyElement)
			{
				// Read the element properties and child elements
				SerializationUtilities.SkipToFirstChild(reader);
				// Extensions are read before the known child elements, so any extension content
				// must come first among the children of <function>.
				Designer.ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);
				// Each pass hands the current child to ReadElements; anything it leaves unread at
				// the same position is reported as unexpected and skipped, so the loop always
				// advances and cannot spin on an unknown element.
				while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
				{
					// Read element
					this.ReadElements(serializationContext, element, reader);

					// Did not understand this element - Log an error
					if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
					{
						Designer.ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
						// Skipping after the warning is what moves the reader past an element
						// nobody recognised; without it the while loop would revisit the same node
						// forever.
						SerializationUtilities.Skip(reader);
					}
				}
			}
			// move forward for the next node or close the previous one
			SerializationUtilities.Skip(reader);
		}

		/// <summary>
		/// Read the properties for this class stored as attributes
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="element">Class element</param>
		/// <param name="reader">The XmlReader attached to this class element</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="element"/> is null or <paramref name="reader"/> is null</exception>
		/// <remarks>
		/// An exception to this rule is made for properties represented by model element references
		/// stored as guids (by mapping to Domain.Guid()). In this case the property setter will raise
		/// an exception if the element is not yet in the store. See also DeferReferencedPropertiesToElements.
		/// </remarks>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			// The base class reads its own attributes first; every read below is guarded by
			// Result.Failed so an earlier failure stops further property assignment.
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);
			Function modelElement = element as Function;
			if (!serializationContext.Result.Failed)
			{
				// Missing attributes come back as null and are simply left at the element's
				// default, so older files without name, internalXML or noCodeGeneration still
				// load.
				string serializedValue = Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "name");
				if (serializedValue != null)
				{
					string originalValue;
					// A value that cannot be converted to string is reported as ignored and leaves
					// Name at whatever it held before, rather than failing the whole load.
					if (SerializationUtilities.TryGetValue<string>(serializationContext, serializedValue, out originalValue))
					{
						modelElement.Name = originalValue;
					}
					else
					{
						Designer.ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "name", typeof(String), serializedValue);
					}
				}
				else
				{
					// Name is optional, no warning
				}
			}
			if (!serializationContext.Result.Failed)
			{
				string serializedValue = Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "internalXML");
				if (serializedValue != null)
				{
					string originalValue;
					if (SerializationUtilities.TryGetValue<string>(serializationContext, serializedValue, out originalValue))
					{
						modelElement.InternalXML = originalValue;
					}
					else
					{
						Designer.ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "internalXML", typeof(String), serializedValue);
					}
				}
				else
				{
					// InternalXML is optional, no warning
				}
			}
			if (!serializationContext.Result.Failed)
			{
				string serializedValue = Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "noCodeGeneration");
				if (serializedValue != null)
				{
					bool originalValue;
					if (SerializationUtilities.TryGetValue<bool>(serializationContext, serializedValue, out originalValue))
					{
						modelElement.NoCodeGeneration = originalValue;
						// Only a parsed noCodeGeneration value returns early; an unparsable value
						// is logged and then falls out of the method the same way, so the early
						// return changes nothing today but would skip any attribute read added
						// after this block.
						return;
					}
					else
					{
						Designer.ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "noCodeGeneration", typeof(bool), serializedValue);
					}
				}
			}
		}

		/// <summary>
		/// Reads child elements
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="element">Class element</param>
		/// <param name="reader">The XmlReader attached to this class element</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="element"/> is null or <paramref name="reader"/> is null</exception>
		/// <remarks>
		/// An exception to this rule is made for properties represented by model element references
		/// stored as guids (by mapping to Domain.Guid()). In this case the property setter will raise
		/// an exception if the element is not yet in the store. See also DeferReferencedPropertiesToElements.
		/// </remarks>
		[SuppressMessage("Microsoft.Maintainability", "CA1504:ReviewMisleadingFieldNames")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			base.ReadElements(serializationContext, element, reader);
		}
		#endregion // Deserialization methods

		#region Create instances
		/// <summary>
		/// Creates an instance of this type
		/// <param name="serializationContext">Context</param>
		/// <param name="reader">The XmlReader attached to this class element</param>
		/// <param name="partition">Partition</param>
		/// </summary>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="reader"/> is null or <paramref name="partition"/> is null</exception>
		/// <exception cref="System.NullReferenceException">Not isAbstract and CreateInstance returns null</exception>
		/// <exception cref="System.InvalidCastException">Not isAbstract and CreateInstance does not return instance of this class</exception>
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
			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				// The tag is matched with a culture-sensitive comparison; the derived-class lookup
				// tables use StringComparer.CurrentCulture too, so both paths treat tag names the
				// same way.
				if (String.Compare(localName, this.XmlTagName, StringComparison.CurrentCulture) == 0)
				{
					element = this.CreateInstance(serializationContext, reader, partition);
				}
				else
				{
					// Lazy load lookup tables
					if (this.derivedClasses == null)
					{
						// Built on first use and then kept; Reset clears the tables, so a reused
						// serializer rebuilds them against the current domain data directory.
						ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
					}

					// Check if root element is a derived class
					DomainClassInfo derivedClass;
					// A tag that is neither "function" nor a known derived tag returns null,
					// letting the caller try other serializers for this node.
					if (this.derivedClasses.TryGetValue(localName, out derivedClass) && derivedClass != null)
					{
						// The derived class is expected to have a FunctionSerializer or subclass
						// registered; any other serializer type makes the as-cast null and the
						// next call throws.
						FunctionSerializer serializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as FunctionSerializer;
						element = serializer.CreateInstance(serializationContext, reader, partition);
					}
				}
			}
			return element;
		}

		/// <summary>
		/// Creates an instance of this type
		/// <param name="serializationContext">Context</param>
		/// <param name="reader">The XmlReader attached to this class element</param>
		/// <param name="partition">Partition</param>
		/// </summary>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="reader"/> is null or <paramref name="partition"/> is null</exception>
		/// <exception cref="System.NullReferenceException">Not isAbstract and CreateInstance returns null</exception>
		/// <exception cref="System.InvalidCastException">Not isAbstract and CreateInstance does not return instance of this class</exception>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			// Initialize element properties based on element attributes
			string id = reader.GetAttribute("Id");
			try
			{
				Guid idAsGuid;
				// A missing or empty Id is not an error: a fresh Guid is generated and a MissingId
				// message is logged, so the element loads but its references from other elements
				// by the old Id cannot resolve to it.
				if (String.IsNullOrEmpty(id))
				{
					idAsGuid = Guid.NewGuid();
					Designer.ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, idAsGuid);
				}
				else
				{
					// Any text that is not a valid Guid lands in the catch blocks below, which log
					// an invalid Id and return null so no element is created for this node.
					idAsGuid = new Guid(id);
				}
				return new Function(
					partition, new PropertyAssignment(ElementFactory.IdPropertyAssignment, idAsGuid));
			}
			catch (System.ArgumentNullException)
			{
				Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), id);
			}
			catch (FormatException)
			{
				Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), id);
			}
			catch (OverflowException)
			{
				Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), id);
			}
			// Reached only after one of the catch blocks has logged the bad Id; callers receive
			// null and no Function is added to the partition.
			return null;
		}
		#endregion // Create Instances

		#region Lookup table consruction
		/// <summary>
		/// Constructs a lookup table consisting of serializer xml tag names mapped to DomainClassInfo
		/// </summary>
		/// <param name="serializationContext">Serialization Context</param>
		/// <param name="domainDataDirectory">DomainDataDirectory for this partition</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="domainDataDirectory"/> is null</exception>
		/// <remarks>The lookup table is stored in a class var and is never unloaded</remarks>
		private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			this.derivedClasses = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(Function.DomainClassId);
			System.Collections.ObjectModel.ReadOnlyCollection<DomainClassInfo> derivedClasses = domainClass.AllDescendants;
			if (derivedClasses != null)
			{
				foreach (DomainClassInfo derivedClass in derivedClasses)
				{
					// Do not include abstract derived classes
					System.Type derivedClassCodeGenType = derivedClass.ImplementationClass;
					// Abstract descendants are left out because no instance of them can be
					// created; the moniker table below includes them since a reference may still
					// name them.
					if (derivedClassCodeGenType.IsAbstract)
					{
						continue;
					}

					// Ask the serializer for the xml tag name
					DomainClassXmlSerializer derivedClassSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id);
					if (derivedClassSerializer != null)
					{
						string xmlTagName = derivedClassSerializer.XmlTagName;
						if (!string.IsNullOrEmpty(xmlTagName))
						{
							// Add throws on a duplicate key, so two non-abstract descendants
							// sharing one XML tag name stop the table from being built.
							this.derivedClasses.Add(xmlTagName, derivedClass);
						}
					}
				}
			}
		}
		#endregion // Lookup table consruction

		#region CreateMonikerInstance
		/// <summary>
		/// Creates an element moniker for a model element or an xxxxListMoniker using the MonikerTagName
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="reader">The XmlReader attached to this element</param>
		/// <param name="sourceRolePlayer">Parent of this model element</param>
		/// <param name="relDomainClassId">Relationship Guid</param>
		/// <param name="partition">Partition</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="reader"/> is null or <paramref name="sourceRolePlayer"/> is null or <paramref name="partition"/> is null</exception>
		/// <exception cref="System.NullReferenceException">Not isAbstract and CreateMonikerInstance returns null</exception>
		/// <exception cref="System.InvalidCastException">Not isAbstract and CreateMonikerInstance does not return instance of this class</exception>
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
            if (partition == null)
            {
                throw new System.ArgumentNullException("partition");
            }
			Moniker moniker = null;
			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (String.Compare(localName, this.MonikerTagName, StringComparison.CurrentCulture) == 0)
				{
					moniker = this.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
				}
				else
				{
					// Lazy load lookup tables
					if (this.derivedClassMonikers == null)
					{
						ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
					}

					// Check if root element is a derived class
					DomainClassInfo derivedClass;
					if (this.derivedClassMonikers.TryGetValue(localName, out derivedClass) && derivedClass != null)
					{
						FunctionSerializer serializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as FunctionSerializer;
						moniker = serializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
					}
				}
			}
			return moniker;
		}

		/// <summary>
		/// Creates an element moniker for a model element or an xxxxListMoniker using the MonikerTagName
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="reader">The XmlReader attached to this element</param>
		/// <param name="sourceRolePlayer">Parent of this model element</param>
		/// <param name="relDomainClassId">Relationship Guid</param>
		/// <param name="partition">Partition</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="reader"/> is null or <paramref name="sourceRolePlayer"/> is null or <paramref name="partition"/> is null</exception>
		/// <exception cref="System.NullReferenceException">Not isAbstract and CreateMonikerInstance returns null</exception>
		/// <exception cref="System.InvalidCastException">Not isAbstract and CreateMonikerInstance does not return instance of this class</exception>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			// Constract the target element qualifier
			string monikerQualifier = Designer.ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, MonikerAttributeName);
			// A reference with no Id attribute cannot be resolved; it is logged as a missing
			// moniker and null is returned.
			if (String.IsNullOrEmpty(monikerQualifier))
			{
				Designer.ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, MonikerAttributeName);
				return null;
			}

			try
			{
				Guid targetIdAsGuid = new Guid(monikerQualifier);
				// Re-formatting to the "D" form makes the key match the text
				// CalculateQualifiedName produces, so "{...}" or upper-case Ids in the file
				// resolve to the same element.
				monikerQualifier = targetIdAsGuid.ToString("D", CultureInfo.CurrentCulture);
				Moniker monikerInstance = new Moniker(new MonikerKey(
					monikerQualifier, relDomainClassId, Function.DomainClassId, partition.Store), partition.Store);
				// Location, line and column are kept so an unresolved reference can be reported at
				// its place in the file.
				monikerInstance.Location = serializationContext.Location;
				IXmlLineInfo xmlLine = reader as IXmlLineInfo;
				if (xmlLine != null)
				{
					monikerInstance.Line = xmlLine.LineNumber;
					monikerInstance.Column = xmlLine.LinePosition;
				}
				return monikerInstance;
			}
			catch (FormatException)
			{
				Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(Guid), monikerQualifier);
				return null;
			}
			catch (OverflowException)
			{
				Designer.ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(Guid), monikerQualifier);
				return null;
			}
		}
		#endregion // CreateMonikerInstance

		#region Lookup table consruction
		/// <summary>
		/// Constructs a lookup table consisting of serializer xml tag names mapped to DomainClassInfo
		/// </summary>
		/// <param name="serializationContext">Serialization Context</param>
		/// <param name="domainDataDirectory">DomainDataDirectory for this partition</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="domainDataDirectory"/> is null</exception>
		/// <remarks>The lookup table is stored in a class var and is never unloaded</remarks>
		private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			this.derivedClassMonikers = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(Function.DomainClassId);
			System.Collections.ObjectModel.ReadOnlyCollection<DomainClassInfo> derivedClasses = domainClass.AllDescendants;
			if (derivedClasses != null)
			{
				foreach (DomainClassInfo derivedClass in derivedClasses)
				{
					// Ask the serializer for the xml tag name
					DomainClassXmlSerializer derivedClassSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id);
					if (derivedClassSerializer != null)
					{
						string monikerTagName = derivedClassSerializer.MonikerTagName;
						if (!string.IsNullOrEmpty(monikerTagName))
						{
							// As with the class table, two descendants with the same moniker tag
							// name make Add throw.
							this.derivedClassMonikers.Add(monikerTagName, derivedClass);
						}
					}
				}
			}
		}
		#endregion // Lookup table consruction

		#region WriteMoniker
		/// <summary>
		/// Writes a model moniker to an xml writer
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="element">ELement to be resolved into a moniker</param>
		/// <param name="writer">Writer</param>
		/// <param name="sourceRolePlayer">Parent of this model element</param>
		/// <param name="relSerializer">Serializer for the relationship</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="element"/> is null or <paramref name="sourceRolePlayer"/> is null or <paramref name="relSerializer"/> is null or <paramref name="writer"/> is null</exception>
		/// <remarks>
		/// If an extended serializer was not found for a custom element, this will fall back to write using the generated tag name
		/// </remarks>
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

			// Calucate a unique moniker based on the guid
			string monikerQualifier = this.CalculateQualifiedName(serializationContext.Directory, element);
			
			// Write start element
			writer.WriteStartElement(this.MonikerTagName);
			Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, this.MonikerAttributeName, monikerQualifier);
			writer.WriteEndElement();
		}
		#endregion // WriteMoniker

		#region Serialization methods
		/// <summary>
		/// Serializes a class
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="element">ELement to be serialized</param>
		/// <param name="writer">Writer</param>
		/// <param name="rootElementSettings">Root element settings</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="serializationContext"/> is null or <paramref name="element"/> is null or <paramref name="writer"/> is null</exception>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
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
			
			// A target namespace is written only when root settings carry one, which is the case
			// when this element is the document root.
			if (rootElementSettings != null && !String.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
            {
                writer.WriteStartElement(this.XmlTagName, rootElementSettings.SchemaTargetNamespace);
				SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
            }
            else
            {
                writer.WriteStartElement(this.XmlTagName);
            }

			// Add dlsVersion
			if (rootElementSettings != null && rootElementSettings.Version != null)
			{
				// Version.ToString(4) needs all four components set; a version built with fewer of
				// them throws here.
				writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
			}

			// Put guid first
			writer.WriteAttributeString("Id", element.Id.ToString("D", CultureInfo.CurrentCulture));
            this.WritePropertiesAsAttributes(serializationContext, element, writer);
			// Extensions are written only when root settings are supplied, so they appear for a
			// root element and not for a nested one.
			if (rootElementSettings != null && !serializationContext.Result.Failed)
			{
				Designer.ECSSerializationHelper.Instance.WriteExtensions(serializationContext, element, writer);
			}
			// Write element properties
			if (!serializationContext.Result.Failed)
			{
				this.WriteElements(serializationContext, element, writer);
			}
            writer.WriteEndElement();
		}

		/// <summary>
		/// Write properties stored in attributes
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="element">ELement to be written out</param>
		/// <param name="writer">Writer</param>
		protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WritePropertiesAsAttributes(serializationContext, element, writer);
			Function modelElement = element as Function;
		    if (!serializationContext.Result.Failed)
			{
				// Find the xml string representation of a string    
				string valueToWrite = modelElement.Name;
		        // Empty or null names are not written; on reading, a missing attribute leaves Name
		        // at its default, so an empty string and an unset name look the same after a round
		        // trip.
		        if (!serializationContext.Result.Failed && !string.IsNullOrEmpty(valueToWrite))
		        {
					Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "name", valueToWrite);
				}
			}
		    if (!serializationContext.Result.Failed)
			{
				// Find the xml string representation of a string    
				string valueToWrite = modelElement.InternalXML;
		        // The same rule holds for InternalXML: an empty value is dropped from the file.
		        if (!serializationContext.Result.Failed && !string.IsNullOrEmpty(valueToWrite))
		        {
					Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "internalXML", valueToWrite);
				}
			}
			if (!serializationContext.Result.Failed)
			{
				bool valueObject = modelElement.NoCodeGeneration;
				string valueToWrite = SerializationUtilities.GetString<bool>(serializationContext, valueObject);
				if (!serializationContext.Result.Failed)
				{
                    // The bool is converted to text, which for a bool is never empty, so this test
                    // lets noCodeGeneration be written on every save whether or not
                    // WriteOptionalPropertiesWithDefaultValue is set.
                    if (serializationContext.WriteOptionalPropertiesWithDefaultValue || string.CompareOrdinal(valueToWrite, string.Empty) != 0)
                    {
						Designer.ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "noCodeGeneration", valueToWrite);
					}
				}
			}
		}

		/// <summary>
		/// Write ELements
		/// </summary>
		/// <param name="serializationContext">Context</param>
		/// <param name="element">ELement to be written out</param>
		/// <param name="writer">Writer</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WriteElements(serializationContext, element, writer);
		}
		#endregion // Serialization methods

		#region Monikers
		/// <summary>
		/// Calculates a unique name for this element and caches the mapping between the guid and the name
		/// </summary>
		/// <param name="directory">Directory</param>
		/// <param name="element">Element to be named</param>
		/// <returns>Moniker name</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="directory"/> is null or <paramref name="element"/> is null</exception>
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
		    // The element must be a Function; any other type makes the cast null and the next line
		    // throws.
		    Function localElement = element as Function;
			return localElement.Id.ToString("D", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// protect against GetMonikerQualifier being called all over the place
		/// </summary>
		/// <param name="directory">Directory.</param>
		/// <param name="element">Element the qualifier is needed for.</param>
		/// <returns>The string to use to qualify this object in the JumpToElement stack.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="directory"/> is null or <paramref name="element"/> is null</exception>
		public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
		{
		    if (directory == null)
		    {
		        throw new System.ArgumentNullException("directory");
		    }
		    if (element == null)
		    {
		        throw new System.ArgumentNullException("element");
		    }
		    // Always empty, so nothing qualifies this element in the JumpToElement stack beyond
		    // its Guid moniker.
		    return string.Empty;
		}
		#endregion // Monikers
	}
}
