using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Globalization;
using System.Xml;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;

namespace ERPConnectServices.Designer
{
	/// <doc>
	/// <summary>ECSModel serializer.</summary>
	/// </doc>
	public class ECSModelSerializer : DomainClassXmlSerializer
	{
		#region Fields

		/// <summary> The dictionary that caches the serializers for the derived classes according to the tag name. </summary>
		private Dictionary<string, DomainClassInfo> derivedClasses;
		private Dictionary<string, DomainClassInfo> derivedClassMonikers;

		#endregion // Fields

		#region Constructor

		/// <summary>ECSModelSerializer constructor</summary>
		public ECSModelSerializer()
		{
		}

		#endregion // Constructor

		#region Implementation

		/// <summary>Resets the serializer to initial state so that it can be reused to serialize another model.</summary>
		public override void Reset()
		{
			base.Reset();
			// The lookup tables depend on the domain data directory of the store being processed.
			// Dropping them forces a rebuild on the next use.
			this.derivedClasses = null;
			this.derivedClassMonikers = null;
		}

		#endregion // Implementation

		#region Public xml serialization methods

		/// <doc>
		/// <summary> Gets the XmlTagName for ECSModel. </summary>
		/// <returns>ECSModelSerializer.XmlTagName</returns>
		/// </doc>
		public override string XmlTagName
		{
			// DebuggerStepThrough keeps the debugger from stepping into this constant getter.
			[System.Diagnostics.DebuggerStepThrough]
			get { return "eCSModel"; }
		}

		/// <doc>
		/// <summary> Gets tag name of the element Moniker for ECSModel. </summary>
		/// <returns>Name of the element 'Moniker'.</returns>
		/// </doc>
		public override string MonikerTagName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return "eCSModelMoniker"; }
		}

		/// <doc>
		/// <summary> Gets the attribute of the moniker tag for ECSModel. </summary>
		/// <returns>Name of the attribute 'Moniker'.</returns>
		/// </doc>
		public override string MonikerAttributeName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return "Id"; }
		}

		/// <doc>
		/// <summary>Reads an xml element to construct a ECSModel instance
		/// and reads the xml content into properties and elements of the instance.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="element">ModelElement to read.</param>
		///	<param name="reader">XmlReader to read serialized data from.</param>
		/// </doc>
		public override void Read(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			#region Parameter checking
			if (serializationContext == null)
				throw new ArgumentNullException("serializationContext");
			if (element == null)
				throw new ArgumentNullException("element");
			if (reader == null)
				throw new ArgumentNullException("reader");
			#endregion // Parameter checking

			//
			// At this point the XmlReader should be pointing to the xml element that was used to create the element to deserialize.
			//
			// The xml element may have attributes, which are properties of the type.
			// The xml element may have child xml elements, which are properties and child classes of the type.
			//
		
			// Deserializing properties from attributes
			this.ReadPropertiesFromAttributes(serializationContext, element, reader);
			
			// Deserializing elements
			if (!serializationContext.Result.Failed)
			{
				//As passed in, the reader is currently pointing at the root element for the type instance we are deserializing.
				//Element or metadel packages may have unloaded elements in them (i.e. elements with just monikers) that we need to collect.

				if (!reader.IsEmptyElement)
				{
					// Moving onto the first child is required before ReadExtensions and the child
					// loop, because both expect to start on a child element, not on the root tag.
					Microsoft.VisualStudio.Modeling.SerializationUtilities.SkipToFirstChild(reader);

					// Deserializing extensions
					ECSSerializationHelper.Instance.ReadExtensions(serializationContext, element, reader);

					// The loop runs while the reader sits on an element. Each pass hands control
					// to ReadElements. Leftovers are reported and skipped so that the next pass
					// starts on a fresh sibling.
					while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
					{
						//
						// If the root element was not empty when the reader was passed in then we should now be sitting on its first child element of the root element,
						// otherwise the reader will be positioned at the end of the root element.
						//
						ReadElements(serializationContext, element, reader);
						//
						// The reader should not be pointing at an element or an end element now because if the it was then it means no read methods read
						// the element which is bad.
						//
						if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
						{
							ECSSerializationBehaviorSerializationMessages.UnexpectedXmlElement(serializationContext, reader);

							
							//
							// Skip to the next sibling element.
							// Note: Under normal circumstances the ECSModelSerializer.ReadElements would have read until 
							//       the end element for the root domain class element so in such circumstances the following
							//       skip will result in a NoOp.
							//       This call is present only to ensure that in the unexpected scenario where the ECSModelSerializer.ReadElements
							//       didn't read until the end element then at least this method will still ignore any bad xml.
							//
							Microsoft.VisualStudio.Modeling.SerializationUtilities.Skip(reader);
						}
					}
				}
			}

			//
			// Position the reader at the end of the root element upon exit of this method
			//
			Microsoft.VisualStudio.Modeling.SerializationUtilities.Skip(reader);
		}

		/// <doc>
		/// <summary>Deserialize all attributes as properties of the domain model.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="element">Model element to read deserialized property information into.</param>
		///	<param name="reader">XmlReader to read serialized data from.</param>
		/// </doc>
		protected override void ReadPropertiesFromAttributes(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			//
			// Read properties from attributes for all base classs
			//
			base.ReadPropertiesFromAttributes(serializationContext, element, reader);
			
			#region Cast element instance to the correct type.
			// The element must be an ECSModel. With any other type the cast yields null, and the
			// first property assignment below throws NullReferenceException.
			var incomingInstance = element as ECSModel;
			#endregion // Cast element instance to the correct type.

			#region Read the value of Namespace from the attribute 'namespace'.
			// Every attribute block checks the shared result first. After any failure, the
			// remaining attributes are left unread and their properties keep their prior values.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "namespace");
				if (readValue != null)
				{
					String convertedValue;
					// A value that cannot be converted is reported, and the property keeps its
					// previous value. Loading continues, because IgnoredPropertyValue is a message
					// call here, not a throw.
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.Namespace = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "namespace", typeof(String), readValue);
					}
				}
			}
			#endregion // Read the value of Namespace from the attribute 'namespace'.
			
			#region Read the value of Class from the attribute 'class'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "class");
				if (readValue != null)
				{
					String convertedValue;
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.Class = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "class", typeof(String), readValue);
					}
				}
			}
			#endregion // Read the value of Class from the attribute 'class'.
			
			#region Read the value of Modifier from the attribute 'modifier'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "modifier");
				if (readValue != null)
				{
					String convertedValue;
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.Modifier = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "modifier", typeof(String), readValue);
					}
				}
			}
			#endregion // Read the value of Modifier from the attribute 'modifier'.
			
			#region Read the value of ReuseClasses from the attribute 'reuseClasses'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "reuseClasses");
				if (readValue != null)
				{
					Boolean convertedValue;
					// Conversion to Boolean can fail for text that is not a boolean literal. The
					// property is then left unchanged and a message is recorded.
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.ReuseClasses = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "reuseClasses", typeof(Boolean), readValue);
					}
				}
			}
			#endregion // Read the value of ReuseClasses from the attribute 'reuseClasses'.
			
			#region Read the value of CreateObjectsOutsideOfContextClass from the attribute 'createObjectsOutsideOfContextClass'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "createObjectsOutsideOfContextClass");
				if (readValue != null)
				{
					Boolean convertedValue;
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.CreateObjectsOutsideOfContextClass = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "createObjectsOutsideOfContextClass", typeof(Boolean), readValue);
					}
				}
			}
			#endregion // Read the value of CreateObjectsOutsideOfContextClass from the attribute 'createObjectsOutsideOfContextClass'.
			
			#region Read the value of ConnectionString from the attribute 'connectionString'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "connectionString");
				if (readValue != null)
				{
					String convertedValue;
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.ConnectionString = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "connectionString", typeof(String), readValue);
					}
				}
			}
			#endregion // Read the value of ConnectionString from the attribute 'connectionString'.
			
			#region Read the value of ClientLibrary from the attribute 'clientLibrary'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "clientLibrary");
				if (readValue != null)
				{
					String convertedValue;
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.ClientLibrary = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "clientLibrary", typeof(String), readValue);
					}
				}
			}
			#endregion // Read the value of ClientLibrary from the attribute 'clientLibrary'.
			
			#region Read the value of TargetPlatform from the attribute 'targetPlatform'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "targetPlatform");
				if (readValue != null)
				{
					String convertedValue;
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.TargetPlatform = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "targetPlatform", typeof(String), readValue);
					}
				}
			}
			#endregion // Read the value of TargetPlatform from the attribute 'targetPlatform'.
			
			#region Read the value of CreateMetadataCache from the attribute 'createMetadataCache'.
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				var readValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, element, reader, "createMetadataCache");
				if (readValue != null)
				{
					Boolean convertedValue;
					if (Microsoft.VisualStudio.Modeling.SerializationUtilities.TryGetValue(serializationContext, readValue, out convertedValue))
					{
						incomingInstance.CreateMetadataCache = convertedValue;
					}
					else
					{
						ECSSerializationBehaviorSerializationMessages.IgnoredPropertyValue(serializationContext, reader, "createMetadataCache", typeof(Boolean), readValue);
					}
				}
			}
			#endregion // Read the value of CreateMetadataCache from the attribute 'createMetadataCache'.
		}

		/// <doc>
		/// <summary> Deserializes the child xml elements for ECSModelSerializer. </summary>
		/// <param name="serializationContext"> Serialization Context. </param>
		/// <param name="element">ModelElement to read.</param>
		/// <param name="reader">Xml Reader from which to read xml</param>
		/// </doc>
		protected override void ReadElements(SerializationContext serializationContext, ModelElement element, XmlReader reader)
		{
			// Read elements for all base classes
			base.ReadElements(serializationContext, element, reader);

			#region Cast element instance to the correct type.
			var incomingInstance = element as ECSModel;
			#endregion // Cast element instance to the correct type.

			// ReadElements can be called with the reader already at an end tag, as happens for a
			// root with no children. In that case nothing is read.
			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				//
				// Collect the element serializers
				//
				ReadChildElements(serializationContext, incomingInstance, reader);
			}
		}

		/// <doc>
		/// <summary>Deserialize the child elements.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="element">The ECSModel instance to deserialize to.</param>
		///	<param name="reader">The XmlReader to read serialized data from.</param>
		/// </doc>
		private static void ReadChildElements(SerializationContext serializationContext, ECSModel element, XmlReader reader)
		{
			while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					#region Case tables
					case "tables":
						#region Normal Element.
						if (!reader.IsEmptyElement)
						{
							SerializationUtilities.SkipToFirstChild(reader);

							ReadECSModelHasTablesInstances(serializationContext, element, reader);

							
							//
							// Position the reader at the end of the child element upon exit of this method
							//
							SerializationUtilities.Skip(reader);
						}
						#endregion // Normal element.
						#region Empty element
						else
						{
							// Move to next element
							SerializationUtilities.Skip(reader);
						}
						#endregion // Empty element.
						break;
					#endregion // Case tables
					
					#region Case functions
					case "functions":
						#region Normal Element.
						if (!reader.IsEmptyElement)
						{
							SerializationUtilities.SkipToFirstChild(reader);

							ReadECSModelHasFunctionsInstances(serializationContext, element, reader);

							
							//
							// Position the reader at the end of the child element upon exit of this method
							//
							SerializationUtilities.Skip(reader);
						}
						#endregion // Normal element.
						#region Empty element
						else
						{
							// Move to next element
							SerializationUtilities.Skip(reader);
						}
						#endregion // Empty element.
						break;
					#endregion // Case functions
					
					#region Case xtractQLs
					case "xtractQLs":
						#region Normal Element.
						if (!reader.IsEmptyElement)
						{
							SerializationUtilities.SkipToFirstChild(reader);

							ReadECSModelHasXtractQLsInstances(serializationContext, element, reader);

							
							//
							// Position the reader at the end of the child element upon exit of this method
							//
							SerializationUtilities.Skip(reader);
						}
						#endregion // Normal element.
						#region Empty element
						else
						{
							// Move to next element
							SerializationUtilities.Skip(reader);
						}
						#endregion // Empty element.
						break;
					#endregion // Case xtractQLs
					
					#region Default case
					// Any tag other than the three containers ends this method without consuming
					// the element. Read then sees an element still under the reader, reports
					// UnexpectedXmlElement, skips it and loops back, so the containers after it
					// are still read.
					default:
						{
							return;
						}
					#endregion // Default case
				} // end switch(reader.LocalName)
			}
		}

		/// <doc>
		/// <summary> Deserializes all instances of ECSModelHasTables. </summary>
		/// <remarks>
		///	Note 1: The relationship tag name is telescoped behind the root relationship container tag (i.e. tag associated with the <see cref="ECSModel.Tables"/> role) in short form relationship serialization.<br/>
		///	Note 2: Some telescoped relationship tags could be missing if none of the relationship instances were found in the element being saved, in which case these will not be present.<br/>
		///	For example...Suppose this model has, ECSModelHasTables relationships then <see cref="ECSModel.Tables"/> would be serialized as...
		///	<code>
		///	&lt;eCSModel&gt;
		///	&lt;tables&gt;
		///		&lt;table ... /&gt;
		///		&lt;table ... /&gt;
		///	&lt;/tables&gt;
		///	&lt;/eCSModel&gt;
		///	</code>
		///	Note 3: The long form relationship tag should only appear in cases where...
		///	<list type="ECSModel">
		///	<item>...we could not resolve the type of the role players at the time of serialization. - <b>Very Rare.</b></item>
		///	<item>...the source type of the relationship is abstract. For e.g. imagine an abstract type called Node with properties P1 and P2 which is owning source of relationship called <see cref="ECSModelHasTables"/>. Now suppose that derivation SubNode was not specified for this relationship then its long form xml will appear as (notice the difference in the xml elements)<br/>
		///	<code>
		///	&lt;eCSModel&gt;
		///	&lt;tables&gt;
		///		&lt;table&gt;
		///			&lt;table ... &gt;
		///				&lt;eCSModelHasTables&gt;
		///					&lt;eCSModelHasTables&gt;
		///					&lt;/eCSModelHasTables&gt;
		///				&lt;/eCSModelHasTables&gt;
		///			&lt;/table&gt;
		///		&lt;/table&gt;
		///	&lt;/tables&gt;
		///	&lt;/eCSModel&gt;
		///	</code></item>
		///	</list>
		/// </remarks>
		/// <param name="serializationContext"> Serialization Context. </param>
		/// <param name="reader">Xml Reader from which to read xml</param>
		/// <param name="element"> Parent element holding onto the object. Most probably the store. </param>
		///	<seealso cref="ECSModelSerializer.ReadECSModelHasFunctionsInstances"/>
		///	<seealso cref="ECSModelSerializer.ReadECSModelHasXtractQLsInstances"/>
		/// </doc>
		private static void ReadECSModelHasTablesInstances(SerializationContext serializationContext, ECSModel element, XmlReader reader)
		{
			while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				#region Read short form relationship.
				DomainClassXmlSerializer serializer = null;

				// Tables are read in the opposite order to functions and queries: a bare table
				// element is tried first, matching the short form that WriteChildElements emits
				// for base-type links.
				serializer = serializationContext.Directory.GetSerializer(global::ERPConnectServices.Designer.Table.DomainClassId);
				Table createdForTarget = serializer.TryCreateInstance(serializationContext, reader, element.Partition) as Table;
				if (createdForTarget != null)
				{
					element.Tables.Add(createdForTarget);

					//
					// Deserialize properties for short-form instance.
					//
					serializer = serializationContext.Directory.GetSerializer(createdForTarget.GetDomainClass().Id);
					serializer.Read(serializationContext, createdForTarget, reader);
				}
				#endregion // Read short form relationship.
				#region Read long form relationship with explicit role tags.
				else
				{
					var instanceTypeForValue = typeof(ECSModelHasTables);
					DomainRelationshipXmlSerializer serializerForInstance = serializationContext.Directory.GetSerializer(global::ERPConnectServices.Designer.ECSModelHasTables.DomainClassId) as DomainRelationshipXmlSerializer;
					ECSModelHasTables instanceFor = serializerForInstance.TryCreateInstance(serializationContext, reader, element.Partition) as ECSModelHasTables;
					if (instanceFor != null)
					{
						// Only an exact base-type link is expected in short form. Finding one
						// written in long form raises a message, but the link is still loaded.
						// Derived link types are accepted silently.
						if (instanceFor.GetType() == instanceTypeForValue)
						{
							ECSSerializationBehaviorSerializationMessages.ExpectingShortFormRelationship(serializationContext, reader, typeof(ECSModelHasTables));
						}
						// The link was created without its model end. This step attaches it to the
						// element being read, before the link's own serializer reads the rest.
						DomainRoleInfo.SetRolePlayer(instanceFor, ECSModelHasTables.ECSModelDomainRoleId, element);

						//
						// Deserialize properties for explicit instance.
						//
						serializer = serializationContext.Directory.GetSerializer(instanceFor.GetDomainClass().Id);
						serializer.Read(serializationContext, instanceFor, reader);
					}
					#endregion // Read long form relationship with explicit role tags.
					#region Read unknown element
					else
					{
						//
						// If neither ECSModelHasTables nor its derivations were not instantiated, 
						// then the code will move to the next element.
						//
						SerializationUtilities.Skip(reader);
					}
					#endregion // Read unknown element
				}
			}
		}
		
		/// <doc>
		/// <summary> Deserializes all instances of ECSModelHasFunctions. </summary>
		/// <remarks>
		///	Note 1: The relationship tag name is telescoped behind the root relationship container tag (i.e. tag associated with the <see cref="ECSModel.Functions"/> role) in short form relationship serialization.<br/>
		///	Note 2: Some telescoped relationship tags could be missing if none of the relationship instances were found in the element being saved, in which case these will not be present.<br/>
		///	For example...Suppose this model has, ECSModelHasFunctions relationships then <see cref="ECSModel.Functions"/> would be serialized as...
		///	<code>
		///	&lt;eCSModel&gt;
		///	&lt;functions&gt;
		///		&lt;function ... /&gt;
		///		&lt;function ... /&gt;
		///	&lt;/functions&gt;
		///	&lt;/eCSModel&gt;
		///	</code>
		///	Note 3: The long form relationship tag should only appear in cases where...
		///	<list type="ECSModel">
		///	<item>...we could not resolve the type of the role players at the time of serialization. - <b>Very Rare.</b></item>
		///	<item>...the source type of the relationship is abstract. For e.g. imagine an abstract type called Node with properties P1 and P2 which is owning source of relationship called <see cref="ECSModelHasFunctions"/>. Now suppose that derivation SubNode was not specified for this relationship then its long form xml will appear as (notice the difference in the xml elements)<br/>
		///	<code>
		///	&lt;eCSModel&gt;
		///	&lt;functions&gt;
		///		&lt;function&gt;
		///			&lt;function ... &gt;
		///				&lt;eCSModelHasFunctions&gt;
		///					&lt;eCSModelHasFunctions&gt;
		///					&lt;/eCSModelHasFunctions&gt;
		///				&lt;/eCSModelHasFunctions&gt;
		///			&lt;/function&gt;
		///		&lt;/function&gt;
		///	&lt;/functions&gt;
		///	&lt;/eCSModel&gt;
		///	</code></item>
		///	</list>
		/// </remarks>
		/// <param name="serializationContext"> Serialization Context. </param>
		/// <param name="reader">Xml Reader from which to read xml</param>
		/// <param name="element"> Parent element holding onto the object. Most probably the store. </param>
		///	<seealso cref="ECSModelSerializer.ReadECSModelHasXtractQLsInstances"/>
		///	<seealso cref="ECSModelSerializer.ReadECSModelHasTablesInstances"/>
		/// </doc>
		private static void ReadECSModelHasFunctionsInstances(SerializationContext serializationContext, ECSModel element, XmlReader reader)
		{
			while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				#region Read short form relationship.
				DomainClassXmlSerializer serializer = null;

				serializer = serializationContext.Directory.GetSerializer(global::ERPConnectServices.Designer.ECSModelHasFunctions.DomainClassId);
				ECSModelHasFunctions createdForModel = serializer.TryCreateInstance(serializationContext, reader, element.Partition) as ECSModelHasFunctions;
				if (createdForModel != null)
				{
					DomainRoleInfo.SetRolePlayer(createdForModel, ECSModelHasFunctions.ECSModelDomainRoleId, element);

					//
					// Deserialize properties for short-form instance.
					//
					serializer = serializationContext.Directory.GetSerializer(createdForModel.GetDomainClass().Id);
					serializer.Read(serializationContext, createdForModel, reader);
				}
				#endregion // Read short form relationship.
				#region Read long form relationship with explicit role tags.
				else
				{
					serializer = serializationContext.Directory.GetSerializer(global::ERPConnectServices.Designer.Function.DomainClassId);
					Function createdForTarget = serializer.TryCreateInstance(serializationContext, reader, element.Partition) as Function;
					if (createdForTarget != null)
					{
						// The element was accepted as a bare function, but this relationship is
						// written in long form. The message records the mismatch while the
						// function is still added.
						ECSSerializationBehaviorSerializationMessages.ExpectingFullFormRelationship(serializationContext, reader, typeof(ECSModelHasFunctions));
						element.Functions.Add(createdForTarget);

						//
						// Deserialize properties for explicit instance.
						//
						serializer = serializationContext.Directory.GetSerializer(createdForTarget.GetDomainClass().Id);
						serializer.Read(serializationContext, createdForTarget, reader);
					}
					#endregion // Read long form relationship with explicit role tags.
					#region Read unknown element
					else
					{
						//
						// If neither ECSModelHasFunctions nor its derivations were not instantiated, 
						// then the code will move to the next element.
						//
						SerializationUtilities.Skip(reader);
					}
					#endregion // Read unknown element
				}
			}
		}
		
		/// <doc>
		/// <summary> Deserializes all instances of ECSModelHasXtractQLs. </summary>
		/// <remarks>
		///	Note 1: The relationship tag name is telescoped behind the root relationship container tag (i.e. tag associated with the <see cref="ECSModel.XtractQLs"/> role) in short form relationship serialization.<br/>
		///	Note 2: Some telescoped relationship tags could be missing if none of the relationship instances were found in the element being saved, in which case these will not be present.<br/>
		///	For example...Suppose this model has, ECSModelHasXtractQLs relationships then <see cref="ECSModel.XtractQLs"/> would be serialized as...
		///	<code>
		///	&lt;eCSModel&gt;
		///	&lt;xtractQLs&gt;
		///		&lt;xtractQL ... /&gt;
		///		&lt;xtractQL ... /&gt;
		///	&lt;/xtractQLs&gt;
		///	&lt;/eCSModel&gt;
		///	</code>
		///	Note 3: The long form relationship tag should only appear in cases where...
		///	<list type="ECSModel">
		///	<item>...we could not resolve the type of the role players at the time of serialization. - <b>Very Rare.</b></item>
		///	<item>...the source type of the relationship is abstract. For e.g. imagine an abstract type called Node with properties P1 and P2 which is owning source of relationship called <see cref="ECSModelHasXtractQLs"/>. Now suppose that derivation SubNode was not specified for this relationship then its long form xml will appear as (notice the difference in the xml elements)<br/>
		///	<code>
		///	&lt;eCSModel&gt;
		///	&lt;xtractQLs&gt;
		///		&lt;xtractQL&gt;
		///			&lt;xtractQL ... &gt;
		///				&lt;eCSModelHasXtractQLs&gt;
		///					&lt;eCSModelHasXtractQLs&gt;
		///					&lt;/eCSModelHasXtractQLs&gt;
		///				&lt;/eCSModelHasXtractQLs&gt;
		///			&lt;/xtractQL&gt;
		///		&lt;/xtractQL&gt;
		///	&lt;/xtractQLs&gt;
		///	&lt;/eCSModel&gt;
		///	</code></item>
		///	</list>
		/// </remarks>
		/// <param name="serializationContext"> Serialization Context. </param>
		/// <param name="reader">Xml Reader from which to read xml</param>
		/// <param name="element"> Parent element holding onto the object. Most probably the store. </param>
		///	<seealso cref="ECSModelSerializer.ReadECSModelHasTablesInstances"/>
		///	<seealso cref="ECSModelSerializer.ReadECSModelHasFunctionsInstances"/>
		/// </doc>
		private static void ReadECSModelHasXtractQLsInstances(SerializationContext serializationContext, ECSModel element, XmlReader reader)
		{
			while (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				#region Read short form relationship.
				DomainClassXmlSerializer serializer = null;

				serializer = serializationContext.Directory.GetSerializer(global::ERPConnectServices.Designer.ECSModelHasXtractQLs.DomainClassId);
				ECSModelHasXtractQLs createdForModel = serializer.TryCreateInstance(serializationContext, reader, element.Partition) as ECSModelHasXtractQLs;
				if (createdForModel != null)
				{
					DomainRoleInfo.SetRolePlayer(createdForModel, ECSModelHasXtractQLs.ECSModelDomainRoleId, element);

					//
					// Deserialize properties for short-form instance.
					//
					serializer = serializationContext.Directory.GetSerializer(createdForModel.GetDomainClass().Id);
					serializer.Read(serializationContext, createdForModel, reader);
				}
				#endregion // Read short form relationship.
				#region Read long form relationship with explicit role tags.
				else
				{
					serializer = serializationContext.Directory.GetSerializer(global::ERPConnectServices.Designer.XtractQL.DomainClassId);
					XtractQL createdForTarget = serializer.TryCreateInstance(serializationContext, reader, element.Partition) as XtractQL;
					if (createdForTarget != null)
					{
						// As with functions, a bare XtractQL is accepted here with a message,
						// because the writer always uses the link form.
						ECSSerializationBehaviorSerializationMessages.ExpectingFullFormRelationship(serializationContext, reader, typeof(ECSModelHasXtractQLs));
						element.XtractQLs.Add(createdForTarget);

						//
						// Deserialize properties for explicit instance.
						//
						serializer = serializationContext.Directory.GetSerializer(createdForTarget.GetDomainClass().Id);
						serializer.Read(serializationContext, createdForTarget, reader);
					}
					#endregion // Read long form relationship with explicit role tags.
					#region Read unknown element
					else
					{
						//
						// If neither ECSModelHasXtractQLs nor its derivations were not instantiated, 
						// then the code will move to the next element.
						//
						SerializationUtilities.Skip(reader);
					}
					#endregion // Read unknown element
				}
			}
		}


		/// <summary> Creates an instance of ECSModel if the specified name matched that of the ECSModel or any of its derivations. </summary>
		/// <param name="serializationContext"> Serialization Context. </param>
		/// <param name="reader">Xml Reader from which to read xml</param>
		/// <param name="partition"> Partition to create element from </param>
		/// <returns> Instance of ECSModel if it is able to create it successfully; otherwise null. </returns>
		public override ModelElement TryCreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			#region Parameter checking
			if (serializationContext == null)
				throw new ArgumentNullException("serializationContext");
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (partition == null)
				throw new ArgumentNullException("partition");
			#endregion // Parameter checking

			ModelElement instance = null;

			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;

				// Only the exact tag creates an ECSModel directly. Any other tag is looked up
				// among the tags of non-abstract derived classes. An unknown tag returns null,
				// which lets callers try other serializers.
				if (string.Compare(name, XmlTagName, StringComparison.CurrentCulture) == 0)
				{
					instance = CreateInstance(serializationContext, reader, partition);
				}
				else
				{
					#region Implementation to create as instance of derived class if there exists a serializer for it.
					// If for some reason we were not able to create an instance of the immediate element, we should try 
					// to figure out if the tag name matches that of a derived class.

					// Create the lookup table if not done so already
					if (this.derivedClasses == null)
					{
						// The table is built once per serializer use and cleared by Reset. A
						// serializer reused for another store therefore sees that store's derived
						// classes.
						this.ConstructDerivedClassesLookupTable(serializationContext, partition.DomainDataDirectory);
					}

					DomainClassInfo derivedClass = null;
					if (this.derivedClasses.TryGetValue(name, out derivedClass) && derivedClass != null)
					{
						var serializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as ECSModelSerializer;
						// Derived classes are assumed to have serializers derived from
						// ECSModelSerializer. Otherwise the cast yields null and the next call
						// throws.
						instance = serializer.CreateInstance(serializationContext, reader, partition);
					}
					#endregion // Implementation to create as instance of derived class if there exists a serializer for it.
				}
			}

			return instance;
		}

		/// <doc>
		/// <summary> Creates an instance of ECSModel . </summary>
		/// <param name="serializationContext"> Serialization Context. </param>
		/// <param name="reader">Xml Reader from which to read xml</param>
		/// <param name="partition"> Partition into which to create element from. </param>
		/// <returns> Instance of ECSModel. </returns>
		/// </doc>
		protected override ModelElement CreateInstance(SerializationContext serializationContext, XmlReader reader, Partition partition)
		{
			#region Create an empty instance
			string attributeValue = reader.GetAttribute("Id");
			Guid attributeId;
			ModelElement newElement = null;
			try
			{
				// A missing or empty Id does not reject the element. A new Guid is generated and a
				// MissingId message is recorded, so the loaded model gets an identity different
				// from any other load of the same file.
				if (String.IsNullOrEmpty(attributeValue))
				{
					attributeId = Guid.NewGuid();
					ECSSerializationBehaviorSerializationMessages.MissingId(serializationContext, reader, attributeId);
				}
				else
				{
					// The Guid constructor throws FormatException or OverflowException for
					// malformed text. Both are caught below, reported, and turned into a null
					// return, so the element is not created.
					attributeId = new Guid(attributeValue);
				}
				PropertyAssignment[] propertyAssignments = new PropertyAssignment[] 
				{ 
					new PropertyAssignment(ElementFactory.IdPropertyAssignment, attributeId) 
				};

				newElement = new ECSModel(partition, propertyAssignments);
			}
			#region Catch specific exceptions that are actionable.
			catch (System.ArgumentNullException)
			{
				// In the shown flow this path is only reached if the Guid constructor receives
				// null, which the empty check above already prevents. It is handled the same way
				// as a bad format.
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), attributeValue);
				return null;
			}
			catch (System.FormatException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), attributeValue);
				return null;
			}
			catch (System.OverflowException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, "Id", typeof(Guid), attributeValue);
				return null;
			}
			#endregion // Catch specific exceptions that are actionable.
			#endregion // Create an empty instance

			return newElement;
		}

		/// <summary> Constructs the lookup table for storing name to domain class associations for instantiating derived instances. </summary>
		/// <param name="serializationContext"> The place holder for the serializers, loaders etc., </param>
		/// <param name="domainDataDirectory"> The domain data directory for querying domain class information for the element and its derivations. </param>
		private void ConstructDerivedClassesLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			// Create the lookup table
			this.derivedClasses = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);

			// Get information about ECSModel
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(ECSModel.DomainClassId);

			// Get the information about all the derivations for the type
			ReadOnlyCollection<DomainClassInfo> derivedTypes = domainClass.AllDescendants;
			// A null descendant collection leaves the table empty. Later lookups then simply fail
			// and return null.
			if (derivedTypes != null)
			{
				foreach (DomainClassInfo derivedDomainClass in derivedTypes)
				{
					//
					// Abstract classes cannot be instantiated and we can skip querying the serializer for their tag names.
					//
					Type implementorClassForThis = derivedDomainClass.ImplementationClass;
					// Abstract derived classes are left out of the element table because no
					// instance of them can be created from a tag. The moniker table below keeps
					// them, since a moniker only names an element.
					if (!implementorClassForThis.IsAbstract)
					{
						DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedDomainClass.Id);
						if (derivedSerializer != null)
						{
							string element = derivedSerializer.XmlTagName;
							if (!string.IsNullOrEmpty(element))
							{
								// Dictionary.Add throws ArgumentException if two derived
								// serializers report the same tag name. Tags must be unique across
								// all derived classes.
								this.derivedClasses.Add(element, derivedDomainClass);
							}
						}
					}
				}
			}
		}
		#endregion // Public xml serialization methods

		#region Non public xml serialization methods
		/// <summary>Reads in serialized short/long form monikers from the file and resolves and creates monikers. In case of cross-partition relationships, 
		/// the first pass would have serialized a abbreviated moniker node with no partition information. 
		/// This code now resolves the moniker to detect the exact partition to which it belongs to. This is a no-op for all intra partition monikers.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="reader">XmlReader to read serialized data from.</param>
		/// <param name="sourceRolePlayer">Element being serialized.</param>
		/// <param name="relDomainClassId">The Id for the domain relationship instance being deserialized.</param>
		/// <param name="partition">The partition to read into.</param>
		public override Moniker TryCreateMonikerInstance( SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			#region Parameter checking
			if (serializationContext == null)
				throw new ArgumentNullException("serializationContext");
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (sourceRolePlayer == null)
				throw new ArgumentNullException("sourceRolePlayer");
			if (partition == null)
				throw new ArgumentNullException("partition");
			#endregion // Parameter checking

			Moniker instance = null;

			if (!serializationContext.Result.Failed && !reader.EOF && reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;

				// A moniker is matched on MonikerTagName, not XmlTagName. The two tags differ, as
				// with "eCSModel" and "eCSModelMoniker".
				if (string.Compare(name, this.MonikerTagName, StringComparison.CurrentCulture) == 0)
				{
					instance = this.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
				}
				else
				{
					#region Implementation to create as instance of derived class if there exists a serializer for it.
					// If for some reason we were not able to create an instance of the immediate element, we should try 
					// to figure out if the tag name matches that of a derived class.

					// Create the lookup table if not done so already
					if (this.derivedClassMonikers == null)
					{
						this.ConstructDerivedClassMonikersLookupTable(serializationContext, partition.DomainDataDirectory);
					}

					DomainClassInfo derivedClass = null;
					if (this.derivedClassMonikers.TryGetValue(name, out derivedClass) && derivedClass != null)
					{
						var serializer = serializationContext.Directory.GetSerializer(derivedClass.Id) as ECSModelSerializer;
						instance = serializer.CreateMonikerInstance(serializationContext, reader, sourceRolePlayer, relDomainClassId, partition);
					}
					#endregion // Implementation to create as instance of derived class if there exists a serializer for it.
				}
			}
			return instance;
		}

		/// <summary> Creates an instance of ECSModel Moniker based on the name of the current xml element and the serializer corresponding to this type. </summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="reader">XmlReader to read serialized data from.</param>
		/// <param name="sourceRolePlayer">Element being serialized.</param>
		/// <param name="relDomainClassId">The Id for the domain relationship instance being deserialized.</param>
		/// <param name="partition">The partition to read into.</param>
		/// <returns></returns>
		protected override Moniker CreateMonikerInstance(SerializationContext serializationContext, XmlReader reader, ModelElement sourceRolePlayer, Guid relDomainClassId, Partition partition)
		{
			string attributeValue = ECSSerializationHelper.Instance.ReadAttribute(serializationContext, sourceRolePlayer, reader, this.MonikerAttributeName);
			// A missing or empty Id attribute on a moniker cannot refer to anything. It is
			// reported and null is returned, so no dangling reference is created.
			if (string.IsNullOrEmpty(attributeValue))
			{
				ECSSerializationBehaviorSerializationMessages.MissingMoniker(serializationContext, reader, this.MonikerAttributeName);
				return null;
			}

			try
			{
				Guid guid = new Guid(attributeValue);
				// The parsed Guid is rewritten in "D" form, which is 32 hex digits in groups of
				// 8-4-4-4-12 separated by hyphens, 36 characters in all. Ids written with braces
				// or without hyphens still produce the same key as CalculateQualifiedName.
				attributeValue = guid.ToString("D", CultureInfo.CurrentCulture);
				// The key combines the Id, the relationship class and ECSModel's class. The same
				// Id used through a different relationship therefore resolves as a separate
				// moniker.
				var id = new MonikerKey(attributeValue, relDomainClassId, ECSModel.DomainClassId, partition.Store);
				Moniker moniker = new Moniker(id, partition.Store);
				moniker.Location = serializationContext.Location;
				// Not every XmlReader exposes line information. Without it, the moniker keeps its
				// default line and column, and only Location is set.
				IXmlLineInfo info = reader as IXmlLineInfo;
				if (info != null)
				{
					moniker.Line = info.LineNumber;
					moniker.Column = info.LinePosition;
				}
				return moniker;
			}
			#region Catch specific exceptions that are actionable.
			catch (System.FormatException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, this.MonikerAttributeName, typeof(Guid), attributeValue);
				return null;
			}
			catch (System.OverflowException)
			{
				ECSSerializationBehaviorSerializationMessages.InvalidPropertyValue(serializationContext, reader, this.MonikerAttributeName, typeof(Guid), attributeValue);
				return null;
			}
			#endregion // Catch specific exceptions that are actionable.
		}

		/// <summary> Constructs the lookup table for storing name to domain class associations for instantiating derived instances. </summary>
		/// <param name="serializationContext">The place holder for the serializers, loaders etc.., </param>
		/// <param name="domainDataDirectory">The domain data directory for querying domain class information for the element and its derivations. </param>
		private void ConstructDerivedClassMonikersLookupTable(SerializationContext serializationContext, DomainDataDirectory domainDataDirectory)
		{
			// Create the lookup table
			this.derivedClassMonikers = new Dictionary<string, DomainClassInfo>(StringComparer.CurrentCulture);

			// Get information about ECSModel
			DomainClassInfo domainClass = domainDataDirectory.GetDomainClass(ECSModel.DomainClassId);

			// Get the information about all the derivations for the type
			ReadOnlyCollection<DomainClassInfo> derivedTypes = domainClass.AllDescendants;
			if (derivedTypes != null)
			{
				foreach (DomainClassInfo derivedDomainClass in derivedTypes)
				{
					DomainClassXmlSerializer derivedSerializer = serializationContext.Directory.GetSerializer(derivedDomainClass.Id);
					if (derivedSerializer != null)
					{
						string element = derivedSerializer.MonikerTagName;
						if (!string.IsNullOrEmpty(element))
						{
							// Same uniqueness rule as the element table: two derived classes with
							// the same moniker tag make Add throw.
							this.derivedClassMonikers.Add(element, derivedDomainClass);
						}
					}
				}
			}
		}
		#endregion // Non public xml serialization methods

		#region  Write xml methods
		/// <doc>
		/// <summary>Write a moniker for the ECSModel instance to the Xml writer.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="element">The ECSModel instance to be serialized.</param>
		/// <param name="writer">XmlWriter to write serialized data to.</param>
		/// <param name="sourceRolePlayer">The source element refering to the ECSModel element being serialized.</param>
		/// <param name="relSerializer">The serializer associated with the relationship type connecting the target model element to its source refered by sourceRolePlayer.</param>
		/// </doc>
		public override void WriteMoniker(SerializationContext serializationContext, ModelElement element, XmlWriter writer, ModelElement sourceRolePlayer, DomainRelationshipXmlSerializer relSerializer)
		{
			#region Parameter checking
			if (serializationContext == null)
				throw new ArgumentNullException("serializationContext");
			if (element == null)
				throw new ArgumentNullException("element");
			if (writer == null)
				throw new ArgumentNullException("writer");
			if (sourceRolePlayer == null)
				throw new ArgumentNullException("sourceRolePlayer");
			if (relSerializer == null)
				throw new ArgumentNullException("relSerializer");
			#endregion // Parameter checking

			// The value written is the element's Id in "D" form, which CreateMonikerInstance
			// parses back and normalises to the same text.
			var qualifiedName = this.CalculateQualifiedName(serializationContext.Directory, element);
			writer.WriteStartElement(this.MonikerTagName);
			ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, this.MonikerAttributeName, qualifiedName);
			writer.WriteEndElement();
		}

		/// <doc>
		/// <summary>Writes a ECSModel instance as an xml element.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="element">The ECSModel instance to be serialized.</param>
		/// <param name="writer">XmlWriter to write serialized data to.</param>
		/// <param name="rootElementSettings">
		///  An object that encapsulates data relating to the root element of the model. 
		///  If this parameter is null then Write method will not write the root tag for the incoming model element.
		/// </param>
		/// </doc>
		public override void Write(SerializationContext serializationContext, ModelElement element, XmlWriter writer, RootElementSettings rootElementSettings)
		{
			#region Parameter checking
			if (serializationContext == null)
				throw new ArgumentNullException("serializationContext");
			if (element == null)
				throw new ArgumentNullException("element");
			if (writer == null)
				throw new ArgumentNullException("writer");
			#endregion // Parameter checking
		
			//
			// Indicates the start of the ECSModel xml element in the xml document
			//
			if (rootElementSettings != null && !string.IsNullOrEmpty(rootElementSettings.SchemaTargetNamespace))
			{
				// The target namespace and the domain model namespace declarations are emitted
				// only on the root element. A nested ECSModel inherits namespaces from its parent
				// and writes a plain tag.
				writer.WriteStartElement(XmlTagName, rootElementSettings.SchemaTargetNamespace);
				SerializationUtilities.WriteDomainModelNamespaces(serializationContext.Directory, writer, rootElementSettings.SchemaTargetNamespace);
			}
			else
			{
				writer.WriteStartElement(XmlTagName);
			}

			// Version.ToString(4) requires all four components to be defined. A version built with
			// only two or three components throws ArgumentException here.
			if (rootElementSettings != null && rootElementSettings.Version != null)
				writer.WriteAttributeString("dslVersion", rootElementSettings.Version.ToString(4));
			
			// Identify the element with its Id
			writer.WriteAttributeString("Id", element.Id.ToString("D", CultureInfo.CurrentCulture));

			// Serializing properties as attributes
			WritePropertiesAsAttributes(serializationContext, element, writer);
		
			// Serializing extensions
			if (rootElementSettings != null && !serializationContext.Result.Failed)
			{
				// Extensions are written only for the root element, meaning rootElementSettings is
				// non-null. An ECSModel written nested inside another document carries none.
				ECSSerializationHelper.Instance.WriteExtensions(serializationContext, element, writer);
			}

			// Serializing elements
			if (!serializationContext.Result.Failed)
			{
				WriteElements(serializationContext, element, writer);
			}
		
			//
			// Indicates the end of the ECSModel xml element in the xml document
			//
			writer.WriteEndElement();
		}
		/// <doc>
		/// <summary>Write all attributes as properties of the ECSModel instance.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="element">The ECSModel instance to be serialized.</param>
		/// <param name="writer">XmlWriter to write serialized data to.</param>
		/// </doc>
		protected override void WritePropertiesAsAttributes(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			//  Serialize properties of base class
			base.WritePropertiesAsAttributes(serializationContext, element, writer);
			#region Cast element instance to the correct type.
			var incomingInstance = element as ECSModel;
			#endregion // Cast element instance to the correct type.

			#region Serialize the property 'Namespace'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				String value = incomingInstance.Namespace;
		
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					// Null and empty namespaces are both skipped, so after a round trip they
					// become indistinguishable. Either one loads as whatever Namespace held before
					// reading.
					if (!String.IsNullOrEmpty(value))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "namespace", value);
				}
			}
			#endregion
			
			#region Serialize the property 'Class'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				String value = incomingInstance.Class;
		
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					// The 'class' attribute is left out when the value equals
					// "ERPConnectServicesContext", unless the context asks for values that equal
					// their defaults. Reading a file without the attribute leaves Class as it was
					// when the element was constructed. Both ends must therefore agree on this
					// default, or a round trip changes the value. A null Class is never written.
					if (value != null && (serializationContext.WriteOptionalPropertiesWithDefaultValue || !"ERPConnectServicesContext".Equals(value, StringComparison.Ordinal)))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "class", value);
				}
			}
			#endregion
			
			#region Serialize the property 'Modifier'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				String value = incomingInstance.Modifier;
		
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					if (value != null && (serializationContext.WriteOptionalPropertiesWithDefaultValue || !"Public".Equals(value, StringComparison.Ordinal)))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "modifier", value);
				}
			}
			#endregion
			
			#region Serialize the property 'ReuseClasses'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				Boolean value = incomingInstance.ReuseClasses;
				String rawValue = SerializationUtilities.GetString(serializationContext, value);
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					// "false" is the value left out. A missing 'reuseClasses' attribute on load
					// keeps the property as constructed.
					if (serializationContext.WriteOptionalPropertiesWithDefaultValue || !"false".Equals(rawValue, StringComparison.Ordinal))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "reuseClasses", rawValue);
				}
			}
			#endregion
			
			#region Serialize the property 'CreateObjectsOutsideOfContextClass'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				Boolean value = incomingInstance.CreateObjectsOutsideOfContextClass;
				String rawValue = SerializationUtilities.GetString(serializationContext, value);
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					// This flag is the only one whose omitted value is "true", so it is written
					// only when false. If the literal is changed here but not in the model's
					// default, a saved false and a missing attribute will no longer load the same
					// way.
					if (serializationContext.WriteOptionalPropertiesWithDefaultValue || !"true".Equals(rawValue, StringComparison.Ordinal))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "createObjectsOutsideOfContextClass", rawValue);
				}
			}
			#endregion
			
			#region Serialize the property 'ConnectionString'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				String value = incomingInstance.ConnectionString;
		
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					// The connection string follows the same rule as Namespace: null and empty are
					// both omitted.
					if (!String.IsNullOrEmpty(value))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "connectionString", value);
				}
			}
			#endregion
			
			#region Serialize the property 'ClientLibrary'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				String value = incomingInstance.ClientLibrary;
		
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					if (!String.IsNullOrEmpty(value))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "clientLibrary", value);
				}
			}
			#endregion
			
			#region Serialize the property 'TargetPlatform'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				String value = incomingInstance.TargetPlatform;
		
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					// A null TargetPlatform is never written, even when defaults are forced. An
					// empty one is written only when defaults are forced.
					if (value != null && (serializationContext.WriteOptionalPropertiesWithDefaultValue || !String.Empty.Equals(value, StringComparison.Ordinal)))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "targetPlatform", value);
				}
			}
			#endregion
			
			#region Serialize the property 'CreateMetadataCache'
			if (!serializationContext.Result.Failed) // Check for success so far.
			{
				Boolean value = incomingInstance.CreateMetadataCache;
				String rawValue = SerializationUtilities.GetString(serializationContext, value);
				if (!serializationContext.Result.Failed) // Check for success after the current operation
				{
					// Same rule as ReuseClasses: the attribute is written only for "true", or when
					// defaults are forced.
					if (serializationContext.WriteOptionalPropertiesWithDefaultValue || !"false".Equals(rawValue, StringComparison.Ordinal))
						ECSSerializationHelper.Instance.WriteAttributeString(serializationContext, element, writer, "createMetadataCache", rawValue);
				}
			}
			#endregion
		}

		/// <doc>
		/// <summary>Writes element content for each domain property on the ECSModel instance.</summary>
		/// <param name="serializationContext">Context for the serialization process.</param>
		/// <param name="element">The ECSModel instance to be serialized.</param>
		/// <param name="writer">XmlWriter to write serialized data to.</param>
		/// </doc>
		protected override void WriteElements(SerializationContext serializationContext, ModelElement element, XmlWriter writer)
		{
			// Serializing elements
			base.WriteElements(serializationContext, element, writer);
			#region Cast element instance to the correct type.
			var incomingInstance = element as ECSModel;
			#endregion // Cast element instance to the correct type.

			if (!serializationContext.Result.Failed)
				WriteChildElements(serializationContext, incomingInstance, writer);
		}

		private static void WriteChildElements(SerializationContext serializationContext, ECSModel element, XmlWriter writer)
		{
			// Write out the associated instances of ECSModelHasTables where ECSModel plays the ECSModelHasTables:ECSModel role
			ReadOnlyCollection<ECSModelHasTables> linksToTables = ECSModelHasTables.GetLinksToTables(element);
			// An empty relationship writes no container at all. On load, a missing container
			// leaves the collection empty, which is equivalent.
			if (!serializationContext.Result.Failed && linksToTables.Count > 0)
			{
				writer.WriteStartElement("tables");

				var instanceTypeForValue = typeof(ECSModelHasTables);
				foreach (ECSModelHasTables instanceFor in linksToTables)
				{
					// After a failure the remaining links are skipped. The container is still
					// closed below, so the writer is left balanced.
					if (serializationContext.Result.Failed)
					{
						break;
					}
				
					// A link of exactly the base relationship type is written in short form, as
					// the table element alone with no wrapper. Links of any derived relationship
					// type go through their own serializer, in long form, so their extra data
					// survives. ReadECSModelHasTablesInstances tries the short form first to match
					// this.
					if (instanceFor.GetType() != instanceTypeForValue)
					{
						var serializer = serializationContext.Directory.GetSerializer(instanceFor.GetDomainClass().Id);
						serializer.Write(serializationContext, instanceFor, writer);
					}
					else
					{
						// Only the table is serialized here. The link itself carries nothing that
						// is written in this form, and on load it is recreated by adding the table
						// to element.Tables.
						ModelElement table = instanceFor.Table;
						var tableSerializer = serializationContext.Directory.GetSerializer(table.GetDomainClass().Id);
						tableSerializer.Write(serializationContext, table, writer);
					}
				}

				// Closing the container here matters. Without it the following "functions"
				// container would be nested inside "tables", and the reader would not find it at
				// model level.
				writer.WriteEndElement();
			}

			// Write out the associated instances of ECSModelHasFunctions where ECSModel plays the ECSModelHasFunctions:ECSModel role
			ReadOnlyCollection<ECSModelHasFunctions> linksToFunctions = ECSModelHasFunctions.GetLinksToFunctions(element);
			if (!serializationContext.Result.Failed && linksToFunctions.Count > 0)
			{
				writer.WriteStartElement("functions");

				foreach (ECSModelHasFunctions instanceFor in linksToFunctions)
				{
					if (serializationContext.Result.Failed)
					{
						break;
					}
						
					// Function links are always written through the link's serializer, so the
					// reader expects the link form first. A bare function element is still
					// accepted on load, but it raises ExpectingFullFormRelationship.
					var modelSerializer = serializationContext.Directory.GetSerializer(instanceFor.GetDomainClass().Id);
					modelSerializer.Write(serializationContext, instanceFor, writer);
				}

				writer.WriteEndElement();
			}

			// Write out the associated instances of ECSModelHasXtractQLs where ECSModel plays the ECSModelHasXtractQLs:ECSModel role
			ReadOnlyCollection<ECSModelHasXtractQLs> linksToXtractQLs = ECSModelHasXtractQLs.GetLinksToXtractQLs(element);
			if (!serializationContext.Result.Failed && linksToXtractQLs.Count > 0)
			{
				writer.WriteStartElement("xtractQLs");

				foreach (ECSModelHasXtractQLs instanceFor in linksToXtractQLs)
				{
					if (serializationContext.Result.Failed)
					{
						break;
					}
						
					// Same scheme as functions: the link serializer writes each entry, and
					// ReadECSModelHasXtractQLsInstances tries the link form before the bare
					// XtractQL form.
					var modelSerializer = serializationContext.Directory.GetSerializer(instanceFor.GetDomainClass().Id);
					modelSerializer.Write(serializationContext, instanceFor, writer);
				}

				writer.WriteEndElement();
			}
		}
		#endregion // Write xml methods

		#region Other public methods
		/// <summary> Calculates and returns the fully qualified name path for ECSModel . </summary>
		/// <param name="directory"> The domain class directory. </param>
		/// <param name="element"> The ECSModel element. </param>
		/// <returns> Fully qualified name of the ECSModel element. </returns>
		public override string CalculateQualifiedName(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			#region Parameter checking
			if (directory == null)
				throw new ArgumentNullException("directory");
			if (element == null)
				throw new ArgumentNullException("element");
			#endregion // Parameter checking

			ECSModel actualElement = element as ECSModel;
			// The qualified name is just the Id, because the moniker qualifier below is empty and
			// nothing else takes part in the name.
			return actualElement.Id.ToString("D", CultureInfo.CurrentCulture);
		}
		
		/// <doc>
		/// <summary>Determines qualifier for the moniker. This will be used as the value of the moniker attribute.</summary>
		/// <param name="element">Domain model element being targetted by the moniker</param>
		/// <returns>Moniker Qualifier.</returns>
		/// </doc>
		public override string GetMonikerQualifier(DomainXmlSerializerDirectory directory, ModelElement element)
		{
			#region Parameter checking
			if (directory == null)
				throw new ArgumentNullException("directory");
			if (element == null)
				throw new ArgumentNullException("element");
			#endregion // Parameter checking
		
			// The qualifier is always empty, so monikers to an ECSModel are resolved by Id alone.
			return String.Empty;
		}
		#endregion // Other public methods
	}
}
