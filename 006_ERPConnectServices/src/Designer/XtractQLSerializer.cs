using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Serializer class for XtractQL.
	/// </summary>
	public class XtractQLSerializer : DomainClassXmlSerializer
	{
		#region Private fields
		private Dictionary<string, DomainClassInfo> derivedClasses;
		private Dictionary<string, DomainClassInfo> derivedClassMonikers;
		#endregion

		#region Constructor
		/// <summary>
		/// XtractQLSerializer Constructor. Called by the serialization framework.
		/// </summary>
		public XtractQLSerializer()
		{
		}
		#endregion

		#region Reset - Called when serializer is used again to read something else
		/// <summary>
		/// Resets the serializer so that it can be used to serialize another element.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			// Both lookup tables are cleared so that the next use rebuilds them from the domain
			// data directory of whatever partition is then being read.
			derivedClasses = null;
			derivedClassMonikers = null;
		}
		#endregion

		#region Xml tag name

		/// <summary>
		/// The XmlTagName property is the name of the Xml element for this class.
		/// </summary>
		public override string XmlTagName
		{
			// DebuggerStepThrough keeps the debugger from stepping into these constant getters.
			[System.Diagnostics.DebuggerStepThrough]
			get { return "xtractQL"; }
		}
		/// <summary>
		/// The MonikerTagName property is the name of the Xml element for relationships that refer to this class.
		/// </summary>
		public override string MonikerTagName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return "xtractQLMoniker"; }
		}
		/// <summary>
		/// The XmlAttributeName property is the attribute name of the Xml element for relationships that refer to this class.
		/// </summary>
		public override string MonikerAttributeName
		{
			// The same attribute name is used when writing a reference and when reading it back,
			// so changing it breaks existing files.
			[System.Diagnostics.DebuggerStepThrough]
			get { return "Id"; }
		}
		#endregion

		#region Read serialization methods

		/// <summary>
		/// Serialize from the reader into a model element.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="element">The model element to serialize into.</param>
		/// <param name="reader">The reader to serialize from.</param>
		public override void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (element == null) throw new ArgumentNullException("element");
			if (reader == null) throw new ArgumentNullException("reader");

			ReadPropertiesFromAttributes(serializationContext, element, reader);
			if (!serializationContext.Result.Failed)
			{
				// Move to the first child element
				if (!reader.IsEmptyElement)
				{
					SerializationUtilities.SkipToFirstChild(reader);

					// Read extension elements
					ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);

					// Read as many elements as possible
					while ((!serializationContext.Result.Failed) &&
						(!reader.EOF) &&
						(reader.NodeType == XmlNodeType.Element))
					{
						// Whatever ReadElements leaves at an element node is unknown to this
						// class. It is reported and skipped, so the loop always moves forward
						// instead of revisiting the same node.
						ReadElements(serializationContext, element, reader);
						if ((!serializationContext.Result.Failed) &&
							(!reader.EOF) &&
							(reader.NodeType == XmlNodeType.Element))
						{
							ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
							// Skip over the unexpected Xml element
							SerializationUtilities.Skip(reader);
						}
					}
				}
			}
			// Skip runs even after a failure or an empty element, so the reader always ends past
			// this element's end tag and the caller is left on the next sibling node.
			SerializationUtilities.Skip(reader);
		}

		/// <summary>
		/// Read and set properties from attributes in the reader.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="element">The model element to be serialized into.</param>
		/// <param name="reader">The reader to serialize from.</param>
		protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);
			XtractQL instanceOfXtractQL = element as XtractQL;
			{
				// Every attribute step is skipped once the context has failed, so a single error
				// stops any further properties from being set.
				if (!serializationContext.Result.Failed)
				{
					string valueToDeserialize = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "name");
					if (valueToDeserialize != null)
					{
						string valueToSetOnModelElement;
						// If the text cannot be converted, the property keeps its current value
						// and a warning is logged. Reading then continues with the next attribute.
						if (SerializationUtilities.TryGetValue<string>(serializationContext, valueToDeserialize, out valueToSetOnModelElement))
						{
							instanceOfXtractQL.Name = valueToSetOnModelElement;
						}
						else
							ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "name", typeof(String), valueToDeserialize);
					}
				}
			}
			{
				if (!serializationContext.Result.Failed)
				{
					string valueToDeserialize = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "internalXML");
					if (valueToDeserialize != null)
					{
						string valueToSetOnModelElement;
						if (SerializationUtilities.TryGetValue<string>(serializationContext, valueToDeserialize, out valueToSetOnModelElement))
						{
							instanceOfXtractQL.InternalXML = valueToSetOnModelElement;
						}
						else
							ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "internalXML", typeof(String), valueToDeserialize);
					}
				}
			}
			{
				if (!serializationContext.Result.Failed)
				{
					string valueToDeserialize = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "noCodeGeneration");
					if (valueToDeserialize != null)
					{
						bool valueToSetOnModelElement;
						// Text that cannot be converted to a bool leaves NoCodeGeneration
						// unchanged, and a warning is logged.
						if (SerializationUtilities.TryGetValue<bool>(serializationContext, valueToDeserialize, out valueToSetOnModelElement))
						{
							instanceOfXtractQL.NoCodeGeneration = valueToSetOnModelElement;
						}
						else
							ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "noCodeGeneration", typeof(bool), valueToDeserialize);
					}
				}
			}
		}

		/// <summary>
		/// Parses the reader for any child elements for the specified element, and deserializes the contents of the elements.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="element">The model element to be serialized into.</param>
		/// <param name="reader">The reader to serialize from.</param>
		protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			// Then check for the base class to handle
			base.ReadElements(serializationContext, element, reader);
		}

		#endregion
		
		#region Create instance

		/// <summary>
		/// Deserialize from the xml and attempt to create the model element.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="reader">The reader to serialize from.</param>
		/// <param name="partition">The partition to create the element in.</param>
		/// <returns>The created model element.</returns>
		public override ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (partition == null) throw new ArgumentNullException("partition");
			ModelElement newElement = null;

			if ((!serializationContext.Result.Failed) && (!reader.EOF) && (reader.NodeType == XmlNodeType.Element))
			{
				string xmlType = reader.LocalName;
				// An exact tag match creates this class directly. Any other tag is looked up only
				// among descendant classes.
				if (string.Compare(xmlType, XmlTagName, StringComparison.CurrentCulture) == 0)
				{
					newElement = CreateInstance(serializationContext, reader, partition);
				}
				else
				{
					// check for a derived class
					if (derivedClasses == null) ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
					DomainClassInfo derivedClass = null;
					// A tag absent from the table leaves newElement null, so the caller treats the
					// node as something this serializer cannot create.
					if (derivedClasses.TryGetValue(xmlType, out derivedClass)) if (derivedClass != null)
						{
							XtractQLSerializer serializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as XtractQLSerializer;
							newElement = serializer.CreateInstance(serializationContext, reader, partition);
						}
				}
			}
			return newElement;
		}

		/// <summary>
		/// Deserialize from the xml and create the model element.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="reader">The reader to serialize from.</param>
		/// <param name="partition">The partition to create the element in.</param>
		/// <returns>The new model element</returns>
		protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			string valueToDeserialize = reader.GetAttribute("Id");
			Guid valueToSetOnModelElement;
			try
			{
				if (string.IsNullOrEmpty(valueToDeserialize))
				{
					// A missing or empty Id gets a fresh Guid and a logged message. Any reference
					// that pointed at the element's former Id can never match this new one.
					valueToSetOnModelElement = Guid.NewGuid();
					ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, valueToSetOnModelElement);
				}
				else
					valueToSetOnModelElement = new Guid(valueToDeserialize);
				return new XtractQL(partition, new PropertyAssignment(ElementFactory.IdPropertyAssignment, valueToSetOnModelElement));
			}
			catch (ArgumentNullException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), valueToDeserialize);
			}
			catch (FormatException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), valueToDeserialize);
			}
			catch (OverflowException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), valueToDeserialize);
			}
			// Returning null tells the caller that no element was made from this node.
			return null;
		}
		private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			// build a lookup table of classes with tag names that derive from this class, based on
			// their Xml translation service properties
			derivedClasses = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			// Only descendants are listed here, because this class itself is matched by the direct
			// tag comparison before the table is consulted.
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(XtractQL.DomainClassId);
			System.Collections.ObjectModel.ReadOnlyCollection<DomainClassInfo> operand = domainClass.AllDescendants;
			if (operand != null) foreach (DomainClassInfo descendantClass in operand)
				{
					Type implClass = descendantClass.ImplementationClass;
					// Abstract classes cannot be instantiated, so they get no entry for element
					// creation.
					if (!implClass.IsAbstract)
					{
						DomainClassXmlSerializer serializer = serializationContext.Directory.GetSerializer(descendantClass.Id);
						if (serializer != null)
						{
							string xmlTagName = serializer.XmlTagName;
							// Classes whose serializer has no tag name cannot be recognised from
							// XML, so they are left out of the table.
							if (!string.IsNullOrEmpty(xmlTagName))
							{
								derivedClasses.Add(xmlTagName, descendantClass);
							}
						}
					}
					else { }
				}
		}

		#endregion

		#region Create moniker instance

		/// <summary>
		/// Deserialize from the xml and attempt to create the moniker.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="reader">The reader to serialize from.</param>
		/// <param name="sourceRolePlayer">The source rolePlayer whose Id we need</param>
		/// <param name="relDomainClassId">the relationship, whose source domain class Id we need</param>
		/// <param name="partition">The partition to create the moniker in.</param>
		/// <returns>The created moniker.</returns>
		public override Moniker TryCreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (sourceRolePlayer == null) throw new ArgumentNullException("sourceRolePlayer");
			if (partition == null) throw new ArgumentNullException("partition");

			Moniker moniker = null;
			if ((!serializationContext.Result.Failed) && (!reader.EOF) && (reader.NodeType == XmlNodeType.Element))
			{
				string xmlType = reader.LocalName;
				if (string.Compare(xmlType, MonikerTagName, StringComparison.CurrentCulture) == 0)
				{
					moniker = CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
				}
				else
				{
					// check for a derived class
					if (derivedClassMonikers == null) ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
					DomainClassInfo derivedClass = null;
					if (derivedClassMonikers.TryGetValue(xmlType, out derivedClass)) if (derivedClass != null)
						{
							XtractQLSerializer serializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as XtractQLSerializer;
							moniker = serializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
						}
				}
			}
			return moniker;
		}

		/// <summary>
		/// Deserialize from the xml and create the moniker.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="reader">The reader to serialize from.</param>
		/// <param name="sourceRolePlayer">The source rolePlayer whose Id we need</param>
		/// <param name="relDomainClassId">the relationship, whose source domain class Id we need</param>
		/// <param name="partition">The partition to create the moniker in.</param>
		/// <returns>The new moniker</returns>
		protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			// The attribute is read in the context of the source role player, the element that
			// holds the reference, not the referenced element.
			string valueToDeserialize = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, MonikerAttributeName);
			// A missing or empty reference Id is reported, and null is returned without any parse
			// attempt.
			if (string.IsNullOrEmpty(valueToDeserialize))
			{
				ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, MonikerAttributeName);
				return null;
			}
			try
			{
				Guid id = new Guid(valueToDeserialize);
				// The parsed Guid is formatted again in "D" form, so references written with
				// braces or without hyphens produce the same key text as the Id that Write and
				// CalculateQualifiedName emit. For example,
				// "{1B4E28BA-2FA1-11D2-883F-0016D3CCA427}" becomes
				// "1b4e28ba-2fa1-11d2-883f-0016d3cca427".
				valueToDeserialize = id.ToString("D", CultureInfo.CurrentCulture);
				// The key combines the Id text, the relationship and this domain class, so the
				// same Id seen through different relationships gives different monikers.
				Moniker moniker = new Moniker(new MonikerKey(valueToDeserialize, relDomainClassId, XtractQL.DomainClassId, partition.Store), partition.Store);
				// The file location and, when the reader supplies it, the line and column are kept
				// so that a reference that fails to resolve can be reported at its position in the
				// source.
				moniker.Location = serializationContext.Location;
				IXmlLineInfo li = reader as IXmlLineInfo;
				if (li != null)
				{
					moniker.Line = li.LineNumber;
					moniker.Column = li.LinePosition;
				}
				return moniker;
			}
			catch (FormatException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(Guid), valueToDeserialize);
			}
			catch (OverflowException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(Guid), valueToDeserialize);
			}
			return null;
		}
		private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			// build a lookup table of classes with tag names that derive from this class, based on
			// their Xml translation service properties
			derivedClassMonikers = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(XtractQL.DomainClassId);
			System.Collections.ObjectModel.ReadOnlyCollection<DomainClassInfo> operand = domainClass.AllDescendants;
			if (operand != null) foreach (DomainClassInfo descendantClass in operand)
				{
					DomainClassXmlSerializer serializer = serializationContext.Directory.GetSerializer(descendantClass.Id);
					if (serializer != null)
					{
						string monikerTagName = serializer.MonikerTagName;
						// Descendants without a moniker tag name are left out, because no
						// reference element could name them.
						if (!string.IsNullOrEmpty(monikerTagName))
						{
							derivedClassMonikers.Add(monikerTagName, descendantClass);
						}
					}
				}
		}
		#endregion

		#region Write Moniker Methods
		/// <summary>
		/// Serialize a moniker to write the monikerElement as Xml.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="element">The element to write.</param>
		/// <param name="writer">The writer to serialize to.</param>
		/// <param name="sourceRolePlayer">The source rolePlayer whose Id we need</param>
		/// <param name="relSerializer">The serializer used to serialize the relationship, for easy access to its Xml tag name</param>
		public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (element == null) throw new ArgumentNullException("element");
			if (writer == null) throw new ArgumentNullException("writer");
			if (sourceRolePlayer == null) throw new ArgumentNullException("sourceRolePlayer");
			if (relSerializer == null) throw new ArgumentNullException("relSerializer");

			// Write the element
			string valueToWrite = CalculateQualifiedName(serializationContext.Directory, element);
			// A reference is written as its own element that carries only the Id attribute.
			writer.WriteStartElement(MonikerTagName);
			ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, MonikerAttributeName, valueToWrite);
			writer.WriteEndElement();
		}
		#endregion

		#region Write serialization methods
		/// <summary>
		/// Serialize from the given element into a writer.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="element">The element to write.</param>
		/// <param name="writer">The writer to serialize to.</param>
		/// <param name="rootElementSettings">Root element settings</param>
		public override void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (element == null) throw new ArgumentNullException("element");
			if (writer == null) throw new ArgumentNullException("writer");

			#region Write Namespace
			// The namespace and the domain model namespaces are written only when root settings
			// supply a target namespace. Nested elements inherit the namespace from the root.
			if (rootElementSettings != null && !string.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
			{
				writer.WriteStartElement(XmlTagName, rootElementSettings.SchemaTargetNamespace);
				SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
			}
			// Inherit the namespace from the root.
			else
				writer.WriteStartElement(XmlTagName);
			#endregion Write Namespace

			if (rootElementSettings != null)
				if (rootElementSettings.Version != null) writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
			// The Id must be written in the same "D" form that CalculateQualifiedName uses for
			// references, so that references resolve on reload.
			writer.WriteAttributeString("Id", element.Id.ToString("D", CultureInfo.CurrentCulture));

			// Write the properties
			WritePropertiesAsAttributes(serializationContext, element, writer);
			// Extension elements are written only when root settings are present, mirroring the
			// unconditional ReadExtensions call during reading.
			if ((rootElementSettings != null) && (!serializationContext.Result.Failed))
			{
				// Write extension elements
				ECSSerializationHelper.Instance.WriteExtensions(serializationContext, element, writer);
			}
			// Write the embedded or linked elements
			if (!serializationContext.Result.Failed)
			{
				WriteElements(serializationContext, element, writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Helper method to write properties of the given element as attributes of the current element.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="element">The element which needs serialized.</param>
		/// <param name="writer">The writer to write to.</param>
		protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WritePropertiesAsAttributes(serializationContext, element, writer);
			XtractQL instanceOfXtractQL = element as XtractQL;
			string valueToSerialize;

			if (!serializationContext.Result.Failed)
			{
				valueToSerialize = instanceOfXtractQL.Name;
				if (!serializationContext.Result.Failed)
				{
					// An empty or null name is not written. On reading, an absent attribute leaves
					// the property untouched.
					if (!string.IsNullOrEmpty(valueToSerialize))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "name", valueToSerialize);
				}
			}

			if (!serializationContext.Result.Failed)
			{
				valueToSerialize = instanceOfXtractQL.InternalXML;
				if (!serializationContext.Result.Failed)
				{
					// Empty definition text is omitted for the same reason as the name.
					if (!string.IsNullOrEmpty(valueToSerialize))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "internalXML", valueToSerialize);
				}
			}

			if (!serializationContext.Result.Failed)
			{
				bool boolValueToSerialize = instanceOfXtractQL.NoCodeGeneration;
				string result = SerializationUtilities.GetString<bool>(serializationContext, boolValueToSerialize);
				if (!serializationContext.Result.Failed)
				{
					// The flag is written whenever its string form is non-empty, or whenever the
					// context asks for properties that hold default values.
					if (serializationContext.WriteOptionalPropertiesWithDefaultValue || string.CompareOrdinal(result, string.Empty) != 0)
					{
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "noCodeGeneration", result);
					}
				}
			}
		}

		/// <summary>
		/// Serialize out any child elements for the given element, and write it to the writer.
		/// </summary>
		/// <param name="serializationContext">Current serialization context</param>
		/// <param name="element">The element to write.</param>
		/// <param name="writer">The writer to serialize to.</param>
		protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			// then call the base class
			base.WriteElements(serializationContext, element, writer);

		}

		#endregion

		#region CalculateQualifiedName and GetMonikerQualifier

		/// <summary>
		/// The calculated qualified name of this class, which is the Id of the XtractQL element.
		/// </summary>
		/// <param name="directory">The serializer directory.</param>
		/// <param name="element">The element for which Id will be the source.</param>
		public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null) throw new ArgumentNullException("directory");
			if (element == null) throw new ArgumentNullException("element");

			XtractQL xtractQL = element as XtractQL;
			// The "D" format here matches the Id attribute written by Write, so a written
			// reference and the element's own Id compare as equal text.
			return xtractQL.Id.ToString("D", CultureInfo.CurrentCulture);
		}
		/// <summary>
		/// The namespace qualifier of the this class.
		/// </summary>
		/// <param name="directory">The serializer directory.</param>
		/// <param name="element">The element for which Id will be the source.</param>
		public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null) throw new ArgumentNullException("directory");
			if (element == null) throw new ArgumentNullException("element");
			// Monikers are identified by Id alone, so there is no namespace prefix to add.
			return string.Empty;
		}
		#endregion
	}
}
