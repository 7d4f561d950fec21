namespace ERPConnectServices.Designer
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	using System.Xml;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Microsoft.VisualStudio.Modeling;
	using ERPConnectServices.Designer;
	
	/// <summary>
	/// Serializes and deserializes instances of ECSModelHasFunctions
	/// </summary>
	public class ECSModelHasFunctionsSerializer : DomainRelationshipXmlSerializer
	{
		/// <summary>
		/// LookupTables for derived classes created by CreateInstance.
		/// </summary>
		private Dictionary<string, DomainClassInfo> derivedClasses;
		
		/// <summary>
		/// LookupTables for derived classes created by CreateMonikerInstance.
		/// </summary>
		private Dictionary<string, DomainClassInfo> derivedClassMonikers;


		/// <summary>
		/// Constructor
		/// </summary>
		public ECSModelHasFunctionsSerializer() : base()
		{
		}

		#region appdomain helpers
		/// <summary>
		/// Resets the serializer - must be called when an appdomain is released.
		/// <seealso cref="CustomDirectiveProcessor.HandleProcessRequest"/>
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			// Clearing both tables makes them rebuild on next use against whatever directory is in
			// place then.
			derivedClasses = null;
			derivedClassMonikers = null;
		}
		#endregion // appdomain helpers

		#region CreateInstance

		/// <summary>
		/// The XML tag name to be used for serialized instances of ECSModelHasFunctions.
		/// </summary>
		public override string XmlTagName
		{
			[DebuggerStepThrough]
			get { return "eCSModelHasFunctions"; }
		}

		/// <summary>
		/// The XML tag name to be used for serialized monikers which represent
		/// ECSModelHasFunctions instances.
		/// </summary>
		public override string MonikerTagName
		{
			[DebuggerStepThrough]
			get { return "eCSModelHasFunctionsMoniker"; }
		}

		/// <summary>
		/// Gets the serialized name of the attribute used to serialize/deserialize a relationship Moniker.
		/// </summary>
		public override string MonikerAttributeName
		{
			[DebuggerStepThrough]
			get { return "Id"; }
		}

		/// <summary>
		/// Reads an element that represents an instance of ECSModelHasFunctions.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Element that owns the instance.</param>
		/// <param name="reader">XmlReader.</param>
		public override void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			if (serializationContext == null) { throw new ArgumentNullException("serializationContext"); }
			if (element == null) { throw new ArgumentNullException("element"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }

			ReadPropertiesFromAttributes(serializationContext, element, reader);
			// If reading the attributes failed, no child elements are read, but the element is
			// still skipped below.
			if (!serializationContext.Result.Failed)
			{
				// reader.IsEmptyElement indicates whether the element is in short form or empty form (<X/>).
				// If the element is in empty form, there can be no child elements.
				if (!reader.IsEmptyElement)
				{
					SerializationUtilities.SkipToFirstChild(reader);
					// Read extensions if present
					ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);
					// The order matters: extensions come first, then the target Function, and only
					// then the remaining child elements. Files written by Write follow this same
					// order.
					ReadTargetRolePlayer( serializationContext, element, reader );
					while(!serializationContext.Result.Failed && !reader.EOF && (reader.NodeType == XmlNodeType.Element))
					{
						ReadElements(serializationContext, element, reader);
						// ReadElements left an element it does not recognise. It is reported and
						// skipped so the loop moves forward instead of stopping on the same node.
						if(!serializationContext.Result.Failed && !reader.EOF && (reader.NodeType == XmlNodeType.Element))
						{
							ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
							SerializationUtilities.Skip(reader);
						}
					}
				}
				else
				{
					// An empty element has no child Function, so the link cannot get a target and
					// is reported as dangling.
					ECSSerializationBehaviorSerializationMessages.DanglingRelationship(serializationContext, reader, "ECSModelHasFunctions");
				}
			}
			// Skipping always runs, even after a failure or an empty element, so the reader ends
			// up past this element and the caller can go on with the next sibling.
			SerializationUtilities.Skip(reader); // skip past current element
		}

		/// <summary>
		/// Reads the side of the relationship representing the role played by the target in the relationship.
		/// </summary>
		protected virtual void ReadTargetRolePlayer( SerializationContext serializationContext, ModelElement element, XmlReader reader )
		{
			if (serializationContext == null) { throw new ArgumentNullException("serializationContext"); }
			if (element == null) { throw new ArgumentNullException("element"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }
			
			ModelElement target = null;
			DomainClassXmlSerializer targetSerializer = serializationContext.Directory.GetSerializer(Function.DomainClassId);
			
			while(!serializationContext.Result.Failed && !reader.EOF && (reader.NodeType == XmlNodeType.Element))
			{
				// Only the first child that creates a Function instance is taken as the target,
				// and the loop stops after reading it. Any element before it that is not a
				// Function is reported and skipped. If none is found, the link is reported as
				// dangling below.
				target = targetSerializer.TryCreateInstance(serializationContext, reader, element.Partition);
				if(target != null)
				{
					DomainRoleInfo.SetRolePlayer(element as ElementLink, ECSModelHasFunctions.FunctionDomainRoleId, target);
					DomainClassXmlSerializer targetDerivedSerializer = serializationContext.Directory.GetSerializer(target.GetDomainClass().Id);
					targetDerivedSerializer.Read(serializationContext, target, reader);
					break;
				}
				else
				{
          ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);
          SerializationUtilities.Skip(reader);
				}
			}
			
			if (target == null)
			{
				ECSSerializationBehaviorSerializationMessages.DanglingRelationship(serializationContext, reader, "ECSModelHasFunctions");
			}
		}

		/// <summary>
		/// Reads attributes representing properties.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Element that owns the instance.</param>
		/// <param name="reader">XmlReader.</param>
		protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);
		}

		/// <summary>
		/// Reads child xml elements.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Element that owns the instance.</param>
		/// <param name="reader">XmlReader.</param>
		protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			base.ReadElements(serializationContext, element, reader);
		}

		/// <summary>
		/// Tries to create an instance of ECSModelHasFunctions from the element contained by the current XmlReader node.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">Serializer.</param>
		/// <param name="partition">Partition.</param>
		/// <returns>An instance of ECSModelHasFunctions, or null if the element could not be instantiated due to
		/// incompatible class types.</returns>
		public override ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			if (serializationContext == null) { throw new ArgumentNullException("serializationContext"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }
			if (partition == null) { throw new ArgumentNullException("partition"); }
			
			return InternalTryCreateInstance(serializationContext, reader, partition, false);
		}

		/// <summary>
		/// Creates the descendant instance for this element.
		/// </summary>
		/// <param name="serializationContext">Serialization context</param>
		/// <param name="reader">Xml reader</param>
		/// <param name="partition">Partition</param>
		/// <returns>The element link context instance.</returns>
		public override ElementLink TryCreateDerivedInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			if (serializationContext == null) { throw new ArgumentNullException("serializationContext"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }
			if (partition == null) { throw new ArgumentNullException("partition"); }
			
			return InternalTryCreateInstance(serializationContext, reader, partition, true) as ElementLink;
		}

		/// <summary>
		/// Internal implementation of TryCreateInstance.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">Serializer.</param>
		/// <param name="partition">Partition.</param>
		/// <param name="derivedTypesOnly">Ignore the baseClass xmlTagName, just return a derived type.</param>
		/// <returns>An instance of IDomainModelSerializer, or null if the element could not be instantiated due to
		/// incompatible class types.</returns>
		private ModelElement InternalTryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition, bool derivedTypesOnly)
		{
			ModelElement instance = null;
			
			if (!serializationContext.Result.Failed && !reader.EOF && (reader.NodeType == XmlNodeType.Element))
			{
				// Get the xmlTagName
				string xmlTagName = reader.LocalName;
				// With derivedTypesOnly set, the tag of this class is ignored even when it
				// matches, and only tags of derived kinds can produce an instance.
				if (!derivedTypesOnly && string.Compare(xmlTagName, XmlTagName, StringComparison.CurrentCulture) == 0)
				{
					instance = CreateInstance(serializationContext, reader, partition);
				}
				else
				{
					// To create a derived instance, we need consult the lookup table.
					if (derivedClasses == null)
						ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
						
					DomainClassInfo derivedClassInfo = null;
					if (derivedClasses.TryGetValue(xmlTagName, out derivedClassInfo) && (derivedClassInfo != null))
					{
						// This relies on the serializer of each derived kind being an
						// ECSModelHasFunctionsSerializer.
						ECSModelHasFunctionsSerializer derivedClassSerializer = serializationContext.Directory.GetSerializer(derivedClassInfo.Id) as ECSModelHasFunctionsSerializer;
						instance = derivedClassSerializer.CreateInstance(serializationContext, reader, partition);
					}
				}
			}
			return instance;
		}
		
		/// <summary>
		/// Creates an ECSModelHasFunctions instance from the xml.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader"></param>
		/// <param name="partition"></param>
		/// <returns>An ECSModelHasFunctions instance.</returns>
		protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			String attr;
			Guid instanceId;

			attr = reader.GetAttribute("Id");
			
			try
			{
				if (String.IsNullOrEmpty(attr))
				{
					// With no Id, a fresh Guid is used and a warning is reported, so reading goes
					// on. Since the new Id was never in the file, no moniker in the file can refer
					// to this link.
					instanceId = Guid.NewGuid();
					ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, instanceId);
				}
				else
				{
					// Text that is not a Guid throws FormatException or OverflowException. The
					// handlers below report it as an invalid Id and the method returns null, so no
					// link is created.
					instanceId = new Guid(attr);
				}
				
				// Both role players start as placeholders so the link can exist before its ends
				// are known. ReadTargetRolePlayer sets the Function end; this method does not set
				// the ECSModel end.
				return new ECSModelHasFunctions(partition, new RoleAssignment[] {RoleAssignment.CreatePlaceholderRoleAssignment(ECSModelHasFunctions.ECSModelDomainRoleId), 
							RoleAssignment.CreatePlaceholderRoleAssignment(ECSModelHasFunctions.FunctionDomainRoleId)}, 
							new PropertyAssignment[] { new PropertyAssignment(ElementFactory.IdPropertyAssignment, (object) instanceId) });
			}
			catch(ArgumentNullException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(System.Guid), attr);
			}
			catch(FormatException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(System.Guid), attr);
			}
			catch(OverflowException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(System.Guid), attr);
			}
			return null;
		}
		
		/// <summary>
		/// Constructs the Lookup Table containing XmlTagNames of all the closed descendants of this relationship.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="domainDataDirectory">DomainDataDirectory</param>
		private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			// The comparer uses the current culture, the same as the comparison in
			// InternalTryCreateInstance, so a tag matches the table the same way it matches
			// XmlTagName.
			derivedClasses = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);

			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(ECSModelHasFunctions.DomainClassId);
			ReadOnlyCollection<DomainClassInfo> derivedTypes = domainClass.AllDescendants;

			if (derivedTypes != null)
			{
				foreach (DomainClassInfo derivedClass in derivedTypes)
				{
					Type implementationType = derivedClass.ImplementationClass;
					// Abstract kinds are left out because no instance of them can be created. The
					// moniker table below does not filter them, since a moniker only names an
					// existing link.
					if (!implementationType.IsAbstract)
					{
						DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id);
						if (derivedSerializer != null)
						{
							string derivedXmlTagName = derivedSerializer.XmlTagName;
							if( !string.IsNullOrEmpty( derivedXmlTagName ) )
							{
								// Add throws if two derived kinds share a tag name, so tag names
								// of non-abstract descendants must be unique.
								derivedClasses.Add(derivedXmlTagName, derivedClass);
							}
						}
					}
				}
			}
		}
			
		#endregion // CreateInstance
		
		#region CreateMonikerInstance

		/// <summary>
		/// Tries to create an instance from a moniker. 
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">Xml reader.</param>
		/// <param name="sourceRolePlayer">Element role player.</param>
		/// <param name="relDomainClassId">Relationship domain class Id.</param>
		/// <param name="partition">Partition.</param>
		/// <returns>An instance of ECSModelHasFunctionsMoniker, or null if the element could not be created due to
		/// incompatible class types.</returns>
		public override Moniker TryCreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			if (serializationContext == null) { throw new ArgumentNullException("serializationContext"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }
			if (sourceRolePlayer == null) { throw new ArgumentNullException("sourceRolePlayer"); }
			if (partition == null) { throw new ArgumentNullException("partition"); }

			Moniker instance = null;
			
			if (!serializationContext.Result.Failed && !reader.EOF && (reader.NodeType == XmlNodeType.Element))
			{
				// Get the xmlTagName
				string xmlTagName = reader.LocalName;
				if (string.Compare(xmlTagName, MonikerTagName, StringComparison.CurrentCulture) == 0)
				{
					instance = CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
				}
				else
				{
					// To create a derived instance, we need consult the lookup table.
					if (derivedClassMonikers == null)
						ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
						
					DomainClassInfo derivedClassInfo = null;
					if (derivedClassMonikers.TryGetValue(xmlTagName, out derivedClassInfo) && (derivedClassInfo != null))
					{
						ECSModelHasFunctionsSerializer derivedClassSerializer = serializationContext.Directory.GetSerializer(derivedClassInfo.Id) as ECSModelHasFunctionsSerializer;
						instance = derivedClassSerializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
					}
				}
			}
			return instance;
		}

		/// <summary>
		/// Creates an ECSModelHasFunctionsMoniker instance from the element contained by the current XmlReader node.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="reader">Xml reader.</param>
		/// <param name="sourceRolePlayer">Element role player.</param>
		/// <param name="relDomainClassId">Class id.</param>
		/// <param name="partition">Partition.</param>
		protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			String qualifiedName = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, MonikerAttributeName);
			if (String.IsNullOrEmpty(qualifiedName))
			{
				// A moniker with no Id is reported and yields null. No placeholder key is made for
				// it.
				ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, MonikerAttributeName);
				return null;
			}
			else
			{
				string stringOfQualifiedName = qualifiedName;
				try
				{
					Guid guidOfqualifiedName = new Guid(qualifiedName);
					// The Id is rewritten in "D" form so it matches the text Write and
					// CalculateQualifiedName produce. For example, 32 hex digits with no hyphens,
					// or a value wrapped in braces, become 8-4-4-4-12 hyphenated text and give the
					// same key.
					qualifiedName = guidOfqualifiedName.ToString("D", CultureInfo.CurrentCulture);
					// The key joins the normalized Id with the relationship class being resolved
					// and this relationship's class, within the store of the partition.
					Moniker moniker = new Moniker(new MonikerKey(qualifiedName, relDomainClassId, ECSModelHasFunctions.DomainClassId, partition.Store), partition.Store);
					
					// Store context information
					moniker.Location = serializationContext.Location;
					// The location, line and column are kept so that a moniker that cannot be
					// resolved later can be reported at its place in the file. Readers without
					// line info leave them unset.
					IXmlLineInfo xmlLineInfo = reader as IXmlLineInfo;
					if (xmlLineInfo != null)
					{
						moniker.Line = xmlLineInfo.LineNumber;
						moniker.Column = xmlLineInfo.LinePosition;
					}
					return moniker;
				}
				catch(FormatException)
				{
					ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(System.Guid), stringOfQualifiedName);
				}
				catch(OverflowException)
				{
					ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, MonikerAttributeName, typeof(System.Guid), stringOfQualifiedName);
				}
				return null;
			}
		}
		
		/// <summary>
		/// Constructs the Lookup Table containing MonikerTagNames of all the closed descendants of this relationship.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="domainDataDirectory">DomainDataDirectory</param>
		private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			derivedClassMonikers = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);

			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(ECSModelHasFunctions.DomainClassId);
			ReadOnlyCollection<DomainClassInfo> derivedTypes = domainClass.AllDescendants;

			if (derivedTypes != null)
			{
				foreach (DomainClassInfo derivedClass in derivedTypes)
				{
					DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedClass.Id);
					
					if (derivedSerializer != null)
					{
						string derivedMonikerTagName = derivedSerializer.MonikerTagName;
						if (!string.IsNullOrEmpty(derivedMonikerTagName))
						{
							// Add throws if two descendants share a moniker tag name.
							derivedClassMonikers.Add(derivedMonikerTagName, derivedClass);
						}
					}
				}
			}
		}
		
		#endregion // CreateMonikerInstance
		
		#region WriteRelationship

		/// <summary>
		/// Writes the moniker of the relationship.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Element being serialized.</param>
		/// <param name="writer">Xml writer.</param>
		/// <param name="sourceRolePlayer">Element role player.</param>
		/// <param name="relSerializer">Relationship serializer.</param>
		public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer)
		{
			if (serializationContext == null) { throw new ArgumentNullException("serializationContext"); }
			if (element == null) { throw new ArgumentNullException("element"); }
			if (writer == null) { throw new ArgumentNullException("writer"); }
			if (sourceRolePlayer == null) { throw new ArgumentNullException("sourceRolePlayer"); }
			if (relSerializer == null) { throw new ArgumentNullException("relSerializer"); }
			
			string qualifiedName = CalculateQualifiedName(serializationContext.Directory, element);
			writer.WriteStartElement(MonikerTagName);
			ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, MonikerAttributeName, qualifiedName);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes an element to an xml writer.
		/// </summary>
		/// <param name="serializationContext">Serialization context.</param>
		/// <param name="element">Element being serialized.</param>
		/// <param name="writer">Xml writer.</param>
		/// <param name="rootElementSettings">Root element context.</param>
		public override void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings)
		{
			if (serializationContext == null) { throw new ArgumentNullException("serializationContext"); }
			if (element == null) { throw new ArgumentNullException("element"); }
			if (writer == null) { throw new ArgumentNullException("writer"); }
			
			if (rootElementSettings != null && !string.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
			{
				writer.WriteStartElement(XmlTagName, rootElementSettings.SchemaTargetNamespace);
				SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
			}
			else
			{
				writer.WriteStartElement(XmlTagName);
			}
			
			// The version is written with four components, e.g. 1.0.0.0.
			if (rootElementSettings != null && rootElementSettings.Version != null)
				writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
			// The Id is always written. SerializesId returns true, and CreateInstance reads this
			// attribute back.
			writer.WriteAttributeString("Id", element.Id.ToString("D", CultureInfo.CurrentCulture));
			WritePropertiesAsAttributes(serializationContext, element, writer);

			// Write extensions if present
			if (rootElementSettings != null && !serializationContext.Result.Failed )
			{
				ECSSerializationHelper.Instance.WriteExtensions( serializationContext, element, writer );
			}
			
			ECSModelHasFunctions ecsModelHasFunctions = element as ECSModelHasFunctions;
			// The element must be an ECSModelHasFunctions whose Function is set. The target is
			// written inside the link, matching what ReadTargetRolePlayer expects.
			ModelElement target = ecsModelHasFunctions.Function;
			DomainClassXmlSerializer targetSerializer = serializationContext.Directory.GetSerializer(target.GetDomainClass().Id);
			targetSerializer.Write(serializationContext, target, writer);
					
			// Remaining child elements are written only if writing the target did not fail.
			if (!serializationContext.Result.Failed)
			{
				WriteElements( serializationContext, element, writer );
			}
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a moniker to the passed xml writer.
		/// </summary>
		/// <param name="element">Element being serialized.</param>
		/// <param name="writer">Xml writer.</param>
		/// <param name="serializationContext">Serialization context.</param>
		protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WritePropertiesAsAttributes(serializationContext, element, writer);
		}

		/// <summary>
		/// Writes elements to the passed xml writer.
		/// </summary>
		/// <param name="element">Element being serialized.</param>
		/// <param name="writer">Xml writer.</param>
		/// <param name="serializationContext">Serialization context.</param>
		protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			base.WriteElements(serializationContext, element, writer);
		}
		
		/// <summary>
		/// Computes the qualified name of the element to use in a moniker.
		/// </summary>
		/// <param name="directory">XmlSerializerDirectory to use for serialization.</param>
		/// <param name="element">Element to name.</param>
		/// <returns>The qualified name.</returns>
		public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null) { throw new ArgumentNullException("directory"); }
			if (element == null) { throw new ArgumentNullException("element"); }
			
			ECSModelHasFunctions ecsModelHasFunctions = element as ECSModelHasFunctions;
			// The qualified name is just the link Id in "D" form, which is the same form
			// CreateMonikerInstance normalizes to.
			return ecsModelHasFunctions.Id.ToString("D", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Computes the qualifier xml fragment to use in a moniker.
		/// </summary>
		/// <param name="directory">XmlSerializerDirectory to use for serialization.</param>
		/// <param name="element">Element to name.</param>
		/// <returns>Xml.</returns>
		public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			if (directory == null) { throw new ArgumentNullException("directory"); }
			if (element == null) { throw new ArgumentNullException("element"); }
			
			// No qualifier is needed because the Guid alone identifies the link.
			return string.Empty;
		}
		
		/// <summary>
		/// Indicates whether this serializer serializes ID values for relationship instances.  Returns true.
		/// </summary>
		public override bool SerializesId
		{
			get { return true; }
		}

		/// <summary>
		/// Indicates whether full qualified names should always be used in monikers.  Returns true.
		/// </summary>
		public override bool UsesFullForm
		{
			// Monikers always carry the full Id rather than a shortened form.
			get { return true; }
		}
		
		#endregion // WriteRelationship
		
	}
}
