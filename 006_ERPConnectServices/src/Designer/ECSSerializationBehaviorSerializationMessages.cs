#pragma warning disable 436
using System.Globalization;
using System.Xml;
using Microsoft.VisualStudio.Modeling.Diagrams;
using ERPConnectServices.Designer;
using Microsoft.VisualStudio.Modeling;
using System;
using System.ComponentModel;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// A class that contains static methods that add messages to the Microsoft.VisualStudio.Modeling.SerializationResult.
	/// </summary>
	public static class ECSSerializationBehaviorSerializationMessages
	{
		#region Properties
		/// <summary>
		/// Gets the resource manager
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public static System.Resources.ResourceManager ResourceManager
		{
			// Every message text is looked up by key in the domain model's shared resource
			// manager. GetString returns null for a missing key, and string.Format then throws
			// ArgumentNullException, so renaming a key breaks the matching method at run time.
			[System.Diagnostics.DebuggerStepThrough]
			get { return ECSDomainModel.SingletonResourceManager; }
		}
		#endregion // Properties

		#region Methods

		/// <summary>
		///	Adds a message that the schema for a namespace is ambiguous.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="targetNamespace">Namespace of the schema</param>
		/// <param name="schemaPath">Path of the schema</param>
		public static void AmbiguousSchema(SerializationContext serializationContext, XmlReader reader, string targetNamespace, string schemaPath)
		{
			// Each check throws before any message is added, so a rejected call leaves the result
			// unchanged.
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			// Empty strings are rejected here with ArgumentNullException as well, not
			// ArgumentException.
			if (string.IsNullOrEmpty(targetNamespace)) throw new ArgumentNullException("targetNamespace");
			if (string.IsNullOrEmpty(schemaPath)) throw new ArgumentNullException("schemaPath");

			// The resource text receives the namespace as {0} and the schema path as {1}. The
			// reader is cast with "as", so a reader without IXmlLineInfo yields null and the
			// message carries no line or column.
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("AmbiguousSchema"), targetNamespace, schemaPath), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that the full format of a relationship was expected.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="relationshipType">Type of the relationship</param>
		public static void ExpectingFullFormRelationship(SerializationContext serializationContext, XmlReader reader, Type relationshipType)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (relationshipType == null) throw new ArgumentNullException("relationshipType");

			// Unlike the short-form message, this passes the current element name as {0} and the
			// relationship type name as {1}. The reader must still be on that element when this is
			// called.
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("ExpectingFullFormRelationship"), reader.Name, relationshipType.Name), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that the short format of a relationship was expected.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="relationshipType">Type of the relationship</param>
		public static void ExpectingShortFormRelationship(SerializationContext serializationContext, XmlReader reader, Type relationshipType)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (relationshipType == null) throw new ArgumentNullException("relationshipType");

			// Only the relationship type name is formatted. The reader supplies just the position.
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("ExpectingShortFormRelationship"), relationshipType.Name), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that a property value is ignored.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="propertyName">Name of the property</param>
		/// <param name="propertyType">Type of the property</param>
		/// <param name="value">Value of the property</param>
		public static void IgnoredPropertyValue(SerializationContext serializationContext, XmlReader reader, string propertyName, Type propertyType, string value)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (propertyType == null) throw new ArgumentNullException("propertyType");
			if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");
			// A null value is shown as the literal "<null>" so the message still formats. An empty
			// value passes through unchanged, because only propertyName must be non-empty.
			if (value == null) value = "<null>";

			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("IgnoredPropertyValue"), value, propertyName, propertyType.Name), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that an element id is missing.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="newId">The new id</param>
		public static void MissingId(SerializationContext serializationContext, XmlReader reader, Guid newId)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");

			// The "D" format gives the hyphenated form without braces, as 8-4-4-4-12 hex digit
			// groups.
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("MissingId"), newId.ToString("D", CultureInfo.CurrentCulture)), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that a moniker is resolved to a duplicate relationship.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationResult">Microsoft.VisualStudio.Modeling.SerializationResult</param>
		/// <param name="moniker">Microsoft.VisualStudio.Modeling.Moniker</param>
		public static void MonikerResolvedToDuplicateLink(SerializationResult serializationResult, Moniker moniker)
		{
			if (serializationResult == null) throw new ArgumentNullException("serializationResult");
			if (moniker == null) throw new ArgumentNullException("moniker");

			// The position comes from the moniker's own location, line and column rather than from
			// a reader. This is why this overload writes to a SerializationResult and needs no
			// XmlReader.
			SerializationUtilities.AddMessage(serializationResult, moniker.Location, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("MonikerResolvedToDuplicateLink"), moniker.MonikerName), moniker.Line, moniker.Column);
		}

		/// <summary>
		///	Adds a message that there is no schema for a namespace.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="targetNamespace">Namespace of the schema</param>
		public static void NoSchema(SerializationContext serializationContext, XmlReader reader, string targetNamespace)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (string.IsNullOrEmpty(targetNamespace)) throw new ArgumentNullException("targetNamespace");

			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("NoSchema"), targetNamespace), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a schema validation message.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="message">Text of the message</param>
		public static void SchemaValidationError(SerializationContext serializationContext, XmlReader reader, string message)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (string.IsNullOrEmpty(message)) throw new ArgumentNullException("message");

			// The message text is used as given. It is not looked up in resources or passed
			// through string.Format, so braces in it are harmless.
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, message, reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that an XML element is unexpected.
		/// <para>Category: ErrorCategory.Warning</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		public static void UnexpectedXmlElement(SerializationContext serializationContext, XmlReader reader)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");

			// reader.Name is the qualified name of the node the reader is on, so call this before
			// moving past the unexpected element.
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Warning, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("UnexpectedXmlElement"), reader.Name), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that a moniker is resolved to two elements.
		/// <para>Category: ErrorCategory.Error</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="moniker">Name of the moniker</param>
		/// <param name="element1">First element</param>
		/// <param name="element2">Second element</param>
		public static void AmbiguousMoniker(SerializationContext serializationContext, string moniker, ModelElement element1, ModelElement element2)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			// Only null is rejected here. An empty moniker name is accepted, unlike the string
			// checks in the other methods.
			if (moniker == null) throw new ArgumentNullException("moniker");
			if (element1 == null) throw new ArgumentNullException("element1");
			if (element2 == null) throw new ArgumentNullException("element2");

			// No file position is attached, since the message concerns two elements rather than
			// the current reader node. The cast fixes which AddMessage overload the null binds to.
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Error, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("AmbiguousMoniker"), moniker, SerializationUtilities.GetElementName(element1), SerializationUtilities.GetElementName(element2)), (IXmlLineInfo)null);
		}

		/// <summary>
		///	Adds a message that an element cannot be monikerized.
		/// <para>Category: ErrorCategory.Error</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="domainClassName">Name of the domain class</param>
		public static void CannotMonikerizeElement(SerializationContext serializationContext, string domainClassName)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (string.IsNullOrEmpty(domainClassName)) throw new ArgumentNullException("domainClassName");

			// This writes straight to the context's result with a null location and line and
			// column 0, 0, so the error points to no file position.
			SerializationUtilities.AddMessage(serializationContext.Result, null, SerializationMessageKind.Error, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("CannotMonikerizeElement"), domainClassName), 0, 0);
		}

		/// <summary>
		///	Adds a message that a relationship is dangling.
		/// <para>Category: ErrorCategory.Error</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="relationshipType">Name of the relationship type</param>
		public static void DanglingRelationship(SerializationContext serializationContext, XmlReader reader, string relationshipType)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (string.IsNullOrEmpty(relationshipType)) throw new ArgumentNullException("relationshipType");

			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Error, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("DanglingRelationship"), relationshipType), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that a property value is invalid.
		/// <para>Category: ErrorCategory.Error</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="propertyName">Name of the property</param>
		/// <param name="propertyType">Type of the property</param>
		/// <param name="value">Value of the property</param>
		public static void InvalidPropertyValue(SerializationContext serializationContext, XmlReader reader, string propertyName, Type propertyType, string value)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (propertyType == null) throw new ArgumentNullException("propertyType");
			if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");
			// Same handling as IgnoredPropertyValue: null becomes "<null>", and the only
			// difference is that the message kind is Error.
			if (value == null) value = "<null>";

			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Error, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("InvalidPropertyValue"), value, propertyName, propertyType.Name), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that a moniker attribute is missing.
		/// <para>Category: ErrorCategory.Error</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="monikerAttributeName">Name of the moniker attribute</param>
		public static void MissingMoniker(SerializationContext serializationContext, XmlReader reader, string monikerAttributeName)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (string.IsNullOrEmpty(monikerAttributeName)) throw new ArgumentNullException("monikerAttributeName");

			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Error, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("MissingMoniker"), monikerAttributeName), reader as IXmlLineInfo);
		}

		/// <summary>
		///	Adds a message that a moniker cannot be resolved.
		/// <para>Category: ErrorCategory.Error</para>
		/// </summary>
		/// <param name="serializationResult">Microsoft.VisualStudio.Modeling.SerializationResult</param>
		/// <param name="moniker">Microsoft.VisualStudio.Modeling.Moniker</param>
		public static void UnresolvedMoniker(SerializationResult serializationResult, Moniker moniker)
		{
			if (serializationResult == null) throw new ArgumentNullException("serializationResult");
			if (moniker == null) throw new ArgumentNullException("moniker");

			// Same position source as MonikerResolvedToDuplicateLink, but reported as an Error.
			SerializationUtilities.AddMessage(serializationResult, moniker.Location, SerializationMessageKind.Error, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("UnresolvedMoniker"), moniker.MonikerName), moniker.Line, moniker.Column);
		}

		/// <summary>
		///	Adds a message that the versions do not match.
		/// <para>Category: ErrorCategory.Error</para>
		/// </summary>
		/// <param name="serializationContext">Microsoft.VisualStudio.Modeling.SerializationContext</param>
		/// <param name="reader">System.Xml.XmlReader</param>
		/// <param name="expectedVersion">Expected version</param>
		/// <param name="actualVersion">Actual version</param>
		public static void VersionMismatch(SerializationContext serializationContext, XmlReader reader, Version expectedVersion, Version actualVersion)
		{
			if (serializationContext == null) throw new ArgumentNullException("serializationContext");
			if (reader == null) throw new ArgumentNullException("reader");
			if (expectedVersion == null) throw new ArgumentNullException("expectedVersion");
			if (actualVersion == null) throw new ArgumentNullException("actualVersion");

			// The actual version fills {0} and the expected version fills {1}. ToString(4) prints
			// all four parts, as in 1.0.0.0. It throws ArgumentException if a Version lacks build
			// or revision, for example one built from "1.0".
			SerializationUtilities.AddMessage(serializationContext, SerializationMessageKind.Error, string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSSerializationBehaviorSerializationMessages.ResourceManager.GetString("VersionMismatch"), actualVersion.ToString(4), expectedVersion.ToString(4)), reader as IXmlLineInfo);
		}
		#endregion // Methods
	}
}
