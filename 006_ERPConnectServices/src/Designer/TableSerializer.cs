using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Design;
using Microsoft.VisualStudio.Modeling.Validation;
namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Serializer for Table
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="dsl", Justification="Generated code.")]
	public class TableSerializer : DomainClassXmlSerializer {
	
		private Dictionary<string, DomainClassInfo> derivedClasses;
		private Dictionary<string, DomainClassInfo> derivedClassMonikers;
		
		/// <summary>
		/// Basic contructor
		/// </summary>
		public TableSerializer():base() {
		}
		
		/// <summary>
		/// Called by the framework when serialization is about to start.
		/// </summary>
		/// <remarks>
		/// Inherited to reset derived class lookup.
		/// </remarks>
		public override void Reset() {
			// Both tables are built lazily on first lookup of an unknown tag, so they must be
			// cleared here to be rebuilt against the directory of the next operation.
			base.Reset();
			derivedClasses = null;
			derivedClassMonikers = null;
		}
	
		/// <summary>
		/// Xml tagname that identifies this class in the model xml.
		/// </summary>
		public override string XmlTagName {
			[DebuggerStepThrough]
			get {
				return "table";
			}
		}
		
		/// <summary>
		/// Xml tagname that identifies the moniker element for this class in the model xml.
		/// </summary>
		public override string MonikerTagName {
			[DebuggerStepThrough]
			get {
				return "tableMoniker";
			}
		}
		
		/// <summary>
		/// Xml attribute name that identifies the moniker elment for this class in the model xml.
		/// </summary>
		public override string MonikerAttributeName {
			[DebuggerStepThrough]
			get {
				return "name"; 
			}
		}
		
		/// <summary>
		/// Concrete serializers must implement this method if they can serve as a root.  This implementation
		///  implements a root, which is typically followed by content subelements and property attributes.  
		/// </summary>
		/// <param name="serializationContext">Serialization context for this read operation</param>
		/// <param name="element"></param>
		/// <param name="reader"></param>
		public override void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader) {
			if(serializationContext == null) throw new ArgumentNullException("serializationContext");  
			if(element == null) throw new ArgumentNullException("element");  
			if(reader == null) throw new ArgumentNullException("reader");  

			// Read property attributes
			ReadPropertiesFromAttributes(serializationContext, element, reader);
			// Once any step has failed, child elements are not read, but the reader is still
			// skipped past this element below so the parent can continue.
			if (!serializationContext.Result.Failed) {
				if (!reader.IsEmptyElement) { 
					// ReadExtensions must run before the loop because extension elements come
					// first among the children.
					SerializationUtilities.SkipToFirstChild(reader); 
					ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);
					// Read nested elements
					while (!(serializationContext.Result.Failed || reader.EOF || reader.NodeType != XmlNodeType.Element)) {
						ReadElements(serializationContext, element, reader);
						if(!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element){
							ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
							// skip the unexpected element and move to the next sibling
							SerializationUtilities.Skip(reader);
						}	
					}
				}
			}
			// bailing on unexpected element, move to parent's first sibling
			SerializationUtilities.Skip(reader);
		}
	
		/// <summary>
		/// Read all attributes in the model xml for the object corresponding to the current element.
		/// </summary>
		/// <param name="serializationContext">Serialization context for this read operation</param>
		/// <param name="element">Element being read into.</param>
		/// <param name="reader">Xml reader to be read from.</param>
		protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader) {
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);
			// The element is assumed to be a Table; any other type gives null and a
			// NullReferenceException on the first property assignment.
			Table instance = element as Table;
			// Read Name
			if (!serializationContext.Result.Failed) {
				string value = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "name");
				if (value != null) {
					string newValue;
					// A value that fails conversion is reported as ignored and leaves the property
					// at its current value instead of failing the whole read.
					if (SerializationUtilities.TryGetValue<string>(serializationContext, value, out newValue)) {
						instance.Name = newValue;
					} else {
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "name", typeof(string), value);
					}
				}
			}
			// Read InternalXML
			if (!serializationContext.Result.Failed) {
				string value = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "internalXML");
				if (value != null) {
					string newValue;
					if (SerializationUtilities.TryGetValue<string>(serializationContext, value, out newValue)) {
						instance.InternalXML = newValue;
					} else {
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "internalXML", typeof(string), value);
					}
				}
			}
			// Read NoCodeGeneration
			if (!serializationContext.Result.Failed) {
				string value = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "noCodeGeneration");
				if (value != null) {
					bool newValue;
					// Conversion is through the serialization utilities, so text that does not
					// parse as a bool is reported and ignored, not thrown.
					if (SerializationUtilities.TryGetValue<bool>(serializationContext, value, out newValue)) {
						instance.NoCodeGeneration = newValue;
					} else {
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "noCodeGeneration", typeof(bool), value);
					}
				}
			}
			// Read UseMultibyteExtraction
			if (!serializationContext.Result.Failed) {
				string value = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "useMultibyteExtraction");
				if (value != null) {
					bool newValue;
					if (SerializationUtilities.TryGetValue<bool>(serializationContext, value, out newValue)) {
						instance.UseMultibyteExtraction = newValue;
					} else {
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "useMultibyteExtraction", typeof(bool), value);
					}
				}
			}
		}

		/// <summary>
		/// Reads elements.
		/// </summary>
		/// <param name="serializationContext">Serialization context for this read operation</param>
		/// <param name="element">Element being read into.</param>
		/// <param name="reader">Xml reader to be read from.</param>
		protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader) {
			base.ReadElements(serializationContext, element, reader);
		}
		
		/// <summary>
		/// Implements an IDomainModelXmlSerializer interface which may be used by XML deserializers to create
		/// model element instances from xml.
		/// Derived classes are inspected when no instance can be created, and successfully located instances are
		/// used to complete creation of the instance.
		/// </summary>
		/// <param name="serializationContext"></param>
		/// <param name="reader"></param>
		/// <param name="partition"></param>
		/// <returns>The created ModelElement, or null.</returns>
		public override ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition) {
			if(serializationContext == null) throw new ArgumentNullException("serializationContext");  
			if(reader == null) throw new ArgumentNullException("reader");  
			if(partition == null) throw new ArgumentNullException("partition");  

			ModelElement result = null;  
			if(!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element) {
				string localname = reader.LocalName;				
				// Consider creation of current element
				if(string.Compare(localname, XmlTagName, StringComparison.CurrentCulture) == 0) {
					result = CreateInstance(serializationContext, reader, partition);
				} else {
					// Initialize lookup table of derived class names
					if (derivedClasses == null) ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);

					// Check for serializer for derived class
					DomainClassInfo derivedClass = null;
					// Tag names not mapped to a concrete descendant give a null result rather than
					// an error, so the caller decides how to report the element it could not
					// create.
					if(derivedClasses.TryGetValue(localname, out derivedClass) && derivedClass != null) {
						// Consider creation of derived class
						TableSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as TableSerializer;
						// The cast assumes every serializer registered for a descendant of Table
						// derives from TableSerializer; any other serializer type makes this a
						// null dereference.
						result = derivedSerializer.CreateInstance(serializationContext, reader, partition);
					}
				}
			}
		  return result;
		}
		
		/// <summary>
		/// Default behavior is to create an instance of the current serializer regardless of tagname.
		/// </summary>
		/// <param name="serializationContext">Current serialization context.</param>
		/// <param name="partition"></param>
		/// <param name="reader">XmlReader</param>
		/// <returns></returns>
		protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition) {
			// Retrieve id value from XML
			string id = reader.GetAttribute("Id");
			Guid elementGuid;
			try {
				// Create element guid based on Id value or auto generate one if Id value is empty			
				if (string.IsNullOrEmpty(id)) {
					// A missing Id is not fatal: a fresh Guid is generated and a warning records
					// it, so a hand-edited file still loads, though references to the old element
					// cannot resolve.
					elementGuid = Guid.NewGuid();
					ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, elementGuid);
				}
				else {
					// The Guid constructor throws FormatException or OverflowException on
					// malformed text; each of these is turned into an InvalidPropertyValue message
					// below, and null is returned.
					elementGuid = new Guid(id);
				}
				return new Table(partition, 
					new PropertyAssignment(ElementFactory.IdPropertyAssignment, elementGuid));
			} catch (ArgumentNullException) {
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), id);
			} catch (FormatException) {
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), id);
			} catch (OverflowException) {
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), id);
			}
			// Reached only after an invalid Id was reported; callers must be ready for a null
			// element.
			return null;
		}
		
		/// <summary>
		/// Build lookup table of derived classes with defined serializers
		/// </summary>
		/// <param name="serializationContext">Serialization context for this read operation</param>
		/// <param name="domainDataDirectory">Domain Data Directory</param>
		private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory) {
			// Keys compare with the current culture, matching the comparison used against
			// XmlTagName in TryCreateInstance, so tag matching can vary with the thread culture.
			derivedClasses = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(Table.DomainClassId);
			ReadOnlyCollection<DomainClassInfo> candidates = domainClass.AllDescendants;
			if (candidates != null) {
				foreach (DomainClassInfo candidate in candidates) {
					Type candidateType = candidate.ImplementationClass;
					// Abstract descendants are skipped because no instance of them can be created;
					// the moniker table below keeps them, since a reference may name any
					// descendant.
					if (!candidateType.IsAbstract) {
						DomainClassXmlSerializer candidateSerializer = serializationContext.Directory.GetSerializer(candidate.Id);
						if (candidateSerializer != null) {
							string candidateElementName = candidateSerializer.XmlTagName;
							if (!string.IsNullOrEmpty(candidateElementName)) {
								// Add throws on a duplicate key, so two concrete descendants that
								// share one XmlTagName stop the table from being built.
								derivedClasses.Add(candidateElementName, candidate);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Attempts to create a moniker for the specified object, which should correspond to the node on which Read was initially called.
		/// A derived class will inspect the element name to select an appropriate implementation if this serializer's element name
		/// designates the base class of a hierarchy.
		/// </summary>
		/// <param name="serializationContext">Serialization context for this read operation.</param>
		/// <param name="reader">Xml reader to be read from.</param>
		/// <param name="sourceRolePlayer">Source relationship reference.</param>
		/// <param name="relDomainClassId">Relationship Id.</param>
		/// <param name="partition">Target partition.</param>
		/// <returns>Moniker with serializer-defined components.</returns>
		public override Moniker TryCreateMonikerInstance (SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition) {
			if(serializationContext == null) throw new ArgumentNullException("serializationContext");  
			if(reader == null) throw new ArgumentNullException("reader");  
			if(sourceRolePlayer == null) throw new ArgumentNullException("sourceRolePlayer");  
			if(partition == null) throw new ArgumentNullException("partition");  

			Moniker result = null;  
			// Pre-load a concrete reader if necessary before passing to the relationship.
			if(!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element) {
				string localname = reader.LocalName;				
				// Consider resolution of current element
				if(string.Compare(localname, MonikerTagName, StringComparison.CurrentCulture) == 0) {
					result = CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
				} else {
					// Initialize lookup table of derived class names
					if (derivedClassMonikers == null) ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);

					// Check for serializer for derived class
					DomainClassInfo derivedClass = null;
					if(derivedClassMonikers.TryGetValue(localname, out derivedClass) && derivedClass != null) {
						// Consider creation of derived class
						TableSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as TableSerializer;
						// As in TryCreateInstance, a descendant's serializer must derive from
						// TableSerializer or this call throws.
						result = derivedSerializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Default behavior is to create an instance of the current serializer regardless of tagname.
		/// </summary>
		/// <param name="serializationContext"></param>
		/// <param name="partition"></param>
		/// <param name="reader"></param>
		/// <param name="sourceRolePlayer"></param>
		/// <param name="relDomainClassId"></param>
		/// <returns>Moniker</returns>
		protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition) {
			// Retrieve the path from the encoded source moniker
		    string path = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, MonikerAttributeName);
			
			// A moniker without its name attribute cannot be resolved, so it is reported and null
			// is returned; null and empty are treated alike.
			if (string.IsNullOrEmpty(path)) {
				ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, MonikerAttributeName);
				return null;
			}
			
			// Get relationship serializer
			DomainRelationshipXmlSerializer relSerializer = serializationContext.Directory.GetSerializer(relDomainClassId) as DomainRelationshipXmlSerializer;
			// Generate moniker for element
			Moniker result = relSerializer.MonikerizeReference(serializationContext, sourceRolePlayer, Table.DomainClassId, path, partition.Store);
			// Location, line and column are recorded so that a reference that fails to resolve
			// later can be reported at its place in the file.
			result.Location = serializationContext.Location;
			// update line and column number for moniker
			IXmlLineInfo li = reader as IXmlLineInfo;
			if (li != null) {
				result.Line = li.LineNumber;
				result.Column = li.LinePosition;
			}
			return result;
		}
		
		/// <summary>
		/// Build lookup table of derived classes with defined serializers
		/// </summary>
		/// <param name="serializationContext">Serialization context for this read operation</param>
		/// <param name="domainDataDirectory">Domain Data Directory</param>
		private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory) {
			derivedClassMonikers = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(Table.DomainClassId);
			ReadOnlyCollection<DomainClassInfo> candidates = domainClass.AllDescendants;
			if (candidates != null) {
				foreach (DomainClassInfo candidate in candidates) {
					DomainClassXmlSerializer candidateSerializer = serializationContext.Directory.GetSerializer(candidate.Id);
					if (candidateSerializer != null) {
						string candidateMonikerName = candidateSerializer.MonikerTagName;
						if (!string.IsNullOrEmpty(candidateMonikerName)) {
							// Add throws if two descendants share one MonikerTagName.
							derivedClassMonikers.Add(candidateMonikerName, candidate);
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// Writes a reference to a root element.   Typically implemented by a relationship serializer, which
		/// determines the result based on the serializer's reference schema.  The base implementation treats
		/// the reference as containment.  Override must write exactly one element.  Base behavior is to write
		/// a qualified element name followed by an Id attribute corresponding to the current element instance.
		/// 
		/// For example, in the 'Containment' relationship (aka 'File reference), the result will be a model element
		/// nested as a child.   In a 'Xml reference' relationship, the result will be an Xml reference element.
		/// </summary>
		/// <param name="serializationContext">Current serialization context.</param>
		/// <param name="element">Element to serialize a reference to.</param>
		/// <param name="writer">XmlWriter</param>
		/// <param name="sourceRolePlayer">Source relationship reference.</param>
		/// <param name="relSerializer">The specific serializer type of the element of the relationship being serialized.</param>
		public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer) {
			// Default implementation.
			if(serializationContext == null) throw new ArgumentNullException("serializationContext");  
			if(element == null)  throw new ArgumentNullException("element");  
			if(writer == null) throw new ArgumentNullException("writer");  
			if(sourceRolePlayer == null) throw new ArgumentNullException("sourceRolePlayer");  
			if(relSerializer == null) throw new ArgumentNullException("relSerializer");

			// Generate reference
			string reference = relSerializer.SerializeReference(serializationContext, sourceRolePlayer, element);
			writer.WriteStartElement(MonikerTagName);
			ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, MonikerAttributeName, reference);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes element at element boundaries.
		/// </summary>
		/// <param name="serializationContext">Serialization context for the write operation.</param>
		/// <param name="element">Element to Xml serialize.</param>
		/// <param name="writer"><see cref="System.Xml.XmlWriter" /> link to stream to update as {element} is written.</param>
		/// <param name="rootElementSettings">Settings for root element generation. Can be null.</param>
		public override void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings)
 		{
 			// Default implementation.
 			if(serializationContext == null) throw new ArgumentNullException("serializationContext");
 			if(element == null) throw new ArgumentNullException("element");
 			if(writer == null)  throw new ArgumentNullException("writer");
 			// A namespaced root is written only when a target namespace is given; otherwise the
 			// element has no namespace and the domain model namespaces are not declared.
 			if (rootElementSettings != null && !string.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
 			{
 				writer.WriteStartElement(XmlTagName, rootElementSettings.SchemaTargetNamespace);
 				SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
 			}
 			else
 			{
 				writer.WriteStartElement(XmlTagName);
 			}
 			// ToString(4) writes all four version parts, for example 1.0.0.0.
 			if (rootElementSettings != null && rootElementSettings.Version != null) writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
 			// The "D" format gives the hyphenated 32-digit form that the Guid constructor in
 			// CreateInstance reads back.
 			writer.WriteAttributeString("Id", element.Id.ToString("D", CultureInfo.CurrentCulture));
 			WritePropertiesAsAttributes(serializationContext, element, writer);
 			// Extensions are written only for a root element, that is, only when
 			// rootElementSettings is supplied.
 			if (rootElementSettings != null && !serializationContext.Result.Failed)
 			{
 				ECSSerializationHelper.Instance.WriteExtensions(serializationContext, element, writer);
 			}
			if(!serializationContext.Result.Failed) {
				WriteElements(serializationContext, element, writer);
			}
			// The end element is written even after a failure so that the XML stays well-formed.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Get all model element properties as attributes and write them to the writer passed in.
		/// </summary>
		/// <param name="serializationContext">Serialization context for the write operation.</param>
		/// <param name="element">Element to Xml serialize.</param>
		/// <param name="writer"><see cref="System.Xml.XmlWriter" /> link to stream to update as {element} is written.</param>
		protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer) {
			base.WritePropertiesAsAttributes(serializationContext, element, writer);
			// As on reading, a non-Table element gives null and a NullReferenceException at the
			// first property access.
			Table instance = element as Table;
			string attributeValue;	
			// Write Name
			if (!serializationContext.Result.Failed) 
			{
				attributeValue = instance.Name;
				if (!serializationContext.Result.Failed) 
				{
					ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "name", attributeValue); 
				}
			}
			// Write InternalXML
			if (!serializationContext.Result.Failed) 
			{
				attributeValue = instance.InternalXML;
				if (!serializationContext.Result.Failed) 
				{
					// An empty or null InternalXML writes no attribute, and Read then leaves the
					// property untouched, so null and empty both come back as the element's
					// default.
					if (!string.IsNullOrEmpty(attributeValue))  // Do not write empty value
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "internalXML", attributeValue); 
				}
			}
			// Write NoCodeGeneration
			if (!serializationContext.Result.Failed) 
			{
				bool rawValue = instance.NoCodeGeneration;
				attributeValue = SerializationUtilities.GetString<bool>(serializationContext, rawValue);
				if (!serializationContext.Result.Failed) 
				{
					// GetString<bool> never yields an empty string, so this test always passes and
					// noCodeGeneration is written whether true or false; only
					// useMultibyteExtraction below is left out when it holds its default.
					if(serializationContext.WriteOptionalPropertiesWithDefaultValue || string.CompareOrdinal(attributeValue, string.Empty) != 0)
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "noCodeGeneration", attributeValue); 
				}
			}
			// Write UseMultibyteExtraction
			if (!serializationContext.Result.Failed) 
			{
				bool rawValue = instance.UseMultibyteExtraction;
				attributeValue = SerializationUtilities.GetString<bool>(serializationContext, rawValue);
				if (!serializationContext.Result.Failed) 
				{
					// The attribute is left out when the value is "false", so a reader that finds
					// no useMultibyteExtraction attribute keeps the property's default; the
					// attribute is written only when it is "true" or when the context asks for
					// defaults.
					if(serializationContext.WriteOptionalPropertiesWithDefaultValue || string.CompareOrdinal(attributeValue, "false") != 0)
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "useMultibyteExtraction", attributeValue); 
				}
			}
		}

		/// <summary>
		/// Write all Xml elements (including containment relationships) corresponding to the current model element.
		/// </summary>
		/// <param name="serializationContext">Serialization context for the write operation.</param>
		/// <param name="element">Element to Xml serialize.</param>
		/// <param name="writer"><see cref="System.Xml.XmlWriter" /> link to stream to update as {element} is written.</param>
		protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer) {
			base.WriteElements(serializationContext, element, writer);
		}
		

		/// <summary>
		/// Returns a string that can be referenced as the fully-qualified element name for the serialized
		/// representation of an element of the specified type.  For example, in a generic XML reference to a State
		/// from a Transition in a statechart language, this would be something like "/Package/Statechart/State".
		/// 
		/// This string value must be recognizable by the deserializer used to read the fragment
		/// (the OriginatorId component stored in the directory maps to a serializer which in turn resolves
		/// the next component of the path into the next level directory entry, etc).
		/// </summary>
		/// <param name="directory">XML directory to search.</param>
		/// <param name="element">Element to serialize.</param>
		public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if(directory == null) throw new ArgumentNullException("directory");
			if(element == null) throw new ArgumentNullException("element");

			// 1) Implementation unencoded sections
			Table instance = element as Table;
			// The path is built from the table name, so names must be unique under one ECSModel
			// for monikers to resolve, and renaming a table breaks references stored by name.
			string path = instance.Name;
			string upperQualifier = null;
			// A table with no ECSModel gets the path "/Name", for example "/Orders".
			ModelElement upper = instance.ECSModel; // DomainPath Root
			if (upper != null)
			{
				DomainClassXmlSerializer upperSerializer = directory.GetSerializer(upper.GetDomainClass().Id);
				upperQualifier = upperSerializer.CalculateQualifiedName(directory, upper);						
			}
			// 2) Finish result with header
			if (String.IsNullOrEmpty(upperQualifier))
				return String.Format(CultureInfo.CurrentCulture, "/{0}", path);
			else if (SimpleMonikerResolver.IsFullyQualified(upperQualifier))
				return String.Format(CultureInfo.CurrentCulture, "{0}/{1}", upperQualifier, path);
			else
				return String.Format(CultureInfo.CurrentCulture, "/{0}/{1}", upperQualifier, path);
		}
		
		/// <summary>
		/// Returns a string useful in constructing a qualified domain path representation for an element in
		/// the context of the specified serializer directory.  The default behavior is to get the qualified name
		/// of the root element in the hierarchy in which this element is contained.	Any overriden implementation
		/// must be constructed such that the resulting qualifier will correctly identify the element instance
		/// within the current serialization context.
		/// </summary>
		/// <param name="directory">XML directory to search.</param>
		/// <param name="element">Element whose moniker qualifier will be constructed.</param>
		public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if(directory == null) throw new ArgumentNullException("directory");
			if(element == null) throw new ArgumentNullException("element");

			Table instance = element as Table;
			// The qualifier is taken from the parent model, so all tables of one model share it;
			// with no parent it is the empty string.
			ModelElement upper = instance.ECSModel;
			if (upper != null)
			{
				DomainClassXmlSerializer rootSerializer = directory.GetSerializer(upper.GetDomainClass().Id);
				return rootSerializer.GetMonikerQualifier(directory, upper);			
			} else {
				return String.Empty;
			}
		}
	}
}
