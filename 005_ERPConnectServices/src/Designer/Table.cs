namespace ERPConnectServices.Designer
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using Microsoft.VisualStudio.Modeling;
	using Microsoft.VisualStudio.Modeling.Design;
	using Microsoft.VisualStudio.Modeling.Diagrams;

    /// <summary>
	/// DomainClass Table.<br/>
	/// Table
	/// </summary>
	[global::System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("ad3d4207-745c-4dbe-b5c6-26cadbe87e86")]
	[global::Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Table.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Table.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	public class Table : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructors and domain class-specific events/methods
		/// <summary>
		/// Table domain class Id.
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0xad3d4207, 0x745c, 0x4dbe, 0xb5, 0xc6, 0x26, 0xca, 0xdb, 0xe8, 0x7e, 0x86);
		/// <summary>
		/// Initializes a new instance of <see cref="Table"/> and sets the following properties if specified in <paramref name="propertyAssignments"/>.
		/// </summary>
		/// <param name="store">Store where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public Table(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this((store != null) ? store.DefaultPartitionForClass(Table.DomainClassId) : null, propertyAssignments)
		{
		}
		/// <summary>
		/// Initializes a new instance of <see cref="Table"/> and sets the following properties if specified in <paramref name="propertyAssignments"/>.
		/// </summary>
		/// <param name="partition">Partition where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public Table(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
		#endregion
		#region Domain properties and related methods
		#region NameDomainPropertyId

		/// <summary>
		/// Identifies the domain property <see cref="Name" />.
		/// </summary>
		/// <summary>
		/// DomainProperty Id for <see cref="Table.Name"/>.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(0x27b33b2f, 0x8f59, 0x4f29, 0x97, 0xe7, 0x2c, 0x94, 0x86, 0xd3, 0xb2, 0x3a);

		/// <summary>
		/// Name starts as an empty string rather than null, so a newly created Table reports an
		/// empty name until one is assigned.
		/// </summary>
		private string namePropertyStorage = string.Empty;
		#region NamePropertyHandler
		/// <summary>
		/// Each domain property gets a singleton handler that the modeling store uses to read and
		/// write the value with change notification; the store identifies the property by the Guid
		/// the handler returns.
		/// </summary>
		[global::System.CLSCompliant(false)]
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, string>
		{
			/// <summary>
			/// Private constructor to prevent additional instantiation of singleton class. Use <see cref="Instance"/> to get the singleton instance.
			/// </summary>
			private NamePropertyHandler()
			{
			}
			/// <summary>
			/// Gets the unique identifier for the domain property handled by this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This Guid must match NameDomainPropertyId and the DomainObjectId attribute
					// on Name, otherwise the store binds the handler to the wrong property or to
					// none.
					return Table.NameDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of the domain property for a given element.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			public sealed override string GetValue(Table element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.namePropertyStorage;
			}
			/// <summary>
			/// Sets the value of the domain property on a given element to the specified value.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			/// <param name="newValue">New value for domain property.</param>
			public sealed override void SetValue(Table element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = GetValue(element);
				// Assigning the current value is a no-op, so no change events fire and no undo
				// record is produced.
				if (newValue != oldValue)
				{
					// ValueChanging runs before the store field is written and ValueChanged after
					// it; rules and undo tracking depend on seeing the old and new values in this
					// order.
					ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					ValueChanged(element, oldValue, newValue);
				}
			}
			/// <summary>
			/// Singleton instance of the <see cref="NamePropertyHandler"/>.
			/// </summary>
			public static readonly NamePropertyHandler Instance = new NamePropertyHandler();
		}
		#endregion
		/// <summary>
		/// Name is read-only in the property grid, yet code can still set it through the handler;
		/// ElementName marks it as the element's name for the modeling framework.
		/// </summary>
		[global::System.ComponentModel.ReadOnly(true)]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Table/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.ElementNameAttribute()]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Table/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("27b33b2f-8f59-4f29-97e7-2c9486d3b23a")]

		public string Name
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.namePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The setter goes through the handler rather than writing the field, so every
				// change raises store events and must happen inside an open transaction.
				NamePropertyHandler.Instance.SetValue(this, value);
			}
		}
		#endregion
		#region InternalXMLDomainPropertyId

		/// <summary>
		/// Identifies the domain property <see cref="InternalXML" />.
		/// </summary>
		/// <summary>
		/// DomainProperty Id for <see cref="Table.InternalXML"/>.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(0x599fd0b2, 0xb56e, 0x4964, 0xa2, 0xac, 0x8d, 0xec, 0x3e, 0x5f, 0x0a, 0x7a);

		/// <summary>
		/// InternalXML also defaults to an empty string, so consumers of a new Table see an empty
		/// string rather than null.
		/// </summary>
		private string internalXMLPropertyStorage = string.Empty;
		#region InternalXMLPropertyHandler
		[global::System.CLSCompliant(false)]
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, string>
		{
			/// <summary>
			/// Private constructor to prevent additional instantiation of singleton class. Use <see cref="Instance"/> to get the singleton instance.
			/// </summary>
			private InternalXMLPropertyHandler()
			{
			}
			/// <summary>
			/// Gets the unique identifier for the domain property handled by this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return Table.InternalXMLDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of the domain property for a given element.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			public sealed override string GetValue(Table element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.internalXMLPropertyStorage;
			}
			/// <summary>
			/// Sets the value of the domain property on a given element to the specified value.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			/// <param name="newValue">New value for domain property.</param>
			public sealed override void SetValue(Table element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = GetValue(element);
				// String comparison here is by value, so reassigning equal XML text raises no
				// change.
				if (newValue != oldValue)
				{
					ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					ValueChanged(element, oldValue, newValue);
				}
			}
			/// <summary>
			/// Singleton instance of the <see cref="InternalXMLPropertyHandler"/>.
			/// </summary>
			public static readonly InternalXMLPropertyHandler Instance = new InternalXMLPropertyHandler();
		}
		#endregion
		/// <summary>
		/// The XML definition is shown read-only in the property grid and changes only through code
		/// that goes through the handler.
		/// </summary>
		[global::System.ComponentModel.ReadOnly(true)]
		[global::System.ComponentModel.Editor(typeof(Designer.InternalXMLPropertyEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Table/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Table/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("599fd0b2-b56e-4964-a2ac-8dec3e5f0a7a")]

		public string InternalXML
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.internalXMLPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				InternalXMLPropertyHandler.Instance.SetValue(this, value);
			}
		}
		#endregion
		#region NoCodeGenerationDomainPropertyId

		/// <summary>
		/// Identifies the domain property <see cref="NoCodeGeneration" />.
		/// </summary>
		/// <summary>
		/// DomainProperty Id for <see cref="Table.NoCodeGeneration"/>.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(0x40795ec8, 0x822a, 0x4d83, 0xbc, 0xca, 0xc1, 0x05, 0xcb, 0xe4, 0x34, 0x4c);

		/// <summary>
		/// Both switches default to false for new elements, because bool fields start out false.
		/// </summary>
		private bool noCodeGenerationPropertyStorage;
		#region NoCodeGenerationPropertyHandler
		[global::System.CLSCompliant(false)]
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, bool>
		{
			/// <summary>
			/// Private constructor to prevent additional instantiation of singleton class. Use <see cref="Instance"/> to get the singleton instance.
			/// </summary>
			private NoCodeGenerationPropertyHandler()
			{
			}
			/// <summary>
			/// Gets the unique identifier for the domain property handled by this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return Table.NoCodeGenerationDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of the domain property for a given element.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			public sealed override bool GetValue(Table element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.noCodeGenerationPropertyStorage;
			}
			/// <summary>
			/// Sets the value of the domain property on a given element to the specified value.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			/// <param name="newValue">New value for domain property.</param>
			public sealed override void SetValue(Table element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = GetValue(element);
				// Only an actual flip of the switch raises the change events.
				if (newValue != oldValue)
				{
					ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					ValueChanged(element, oldValue, newValue);
				}
			}
			/// <summary>
			/// Singleton instance of the <see cref="NoCodeGenerationPropertyHandler"/>.
			/// </summary>
			public static readonly NoCodeGenerationPropertyHandler Instance = new NoCodeGenerationPropertyHandler();
		}
		#endregion
		/// <summary>
		/// Unlike Name and InternalXML, this switch has no ReadOnly attribute, so users can edit it
		/// in the property grid.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Table/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Table/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("40795ec8-822a-4d83-bcca-c105cbe4344c")]

		public bool NoCodeGeneration
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.noCodeGenerationPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				NoCodeGenerationPropertyHandler.Instance.SetValue(this, value);
			}
		}
		#endregion
		#region UseMultibyteExtractionDomainPropertyId

		/// <summary>
		/// Identifies the domain property <see cref="UseMultibyteExtraction" />.
		/// </summary>
		/// <summary>
		/// DomainProperty Id for <see cref="Table.UseMultibyteExtraction"/>.
		/// </summary>
		public static readonly global::System.Guid UseMultibyteExtractionDomainPropertyId = new global::System.Guid(0xca10197a, 0x90d1, 0x4da4, 0x9a, 0x91, 0xd7, 0x04, 0x78, 0x68, 0x38, 0xbf);

		private bool useMultibyteExtractionPropertyStorage;
		#region UseMultibyteExtractionPropertyHandler
		[global::System.CLSCompliant(false)]
		internal sealed class UseMultibyteExtractionPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, bool>
		{
			/// <summary>
			/// Private constructor to prevent additional instantiation of singleton class. Use <see cref="Instance"/> to get the singleton instance.
			/// </summary>
			private UseMultibyteExtractionPropertyHandler()
			{
			}
			/// <summary>
			/// Gets the unique identifier for the domain property handled by this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return Table.UseMultibyteExtractionDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of the domain property for a given element.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			public sealed override bool GetValue(Table element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.useMultibyteExtractionPropertyStorage;
			}
			/// <summary>
			/// Sets the value of the domain property on a given element to the specified value.
			/// </summary>
			/// <param name="element">Element on which to evaluate the domain property.</param>
			/// <param name="newValue">New value for domain property.</param>
			public sealed override void SetValue(Table element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					ValueChanging(element, oldValue, newValue);
					element.useMultibyteExtractionPropertyStorage = newValue;
					ValueChanged(element, oldValue, newValue);
				}
			}
			/// <summary>
			/// Singleton instance of the <see cref="UseMultibyteExtractionPropertyHandler"/>.
			/// </summary>
			public static readonly UseMultibyteExtractionPropertyHandler Instance = new UseMultibyteExtractionPropertyHandler();
		}
		#endregion
		/// <summary>
		/// Editable in the property grid like NoCodeGeneration; its value is stored and changed the
		/// same way.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Table/UseMultibyteExtraction.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Table/UseMultibyteExtraction.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("ca10197a-90d1-4da4-9a91-d704786838bf")]

		public bool UseMultibyteExtraction
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.useMultibyteExtractionPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				UseMultibyteExtractionPropertyHandler.Instance.SetValue(this, value);
			}
		}
		#endregion
		#region DomainRole ECSModel

		/// <summary>
		/// DomainRole ECSModel
		/// </summary>
		public virtual ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The model is found through the link's Table role; a Table that is not yet
				// embedded in a model yields null.
				return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement((global::Microsoft.VisualStudio.Modeling.ModelElement)this, ECSModelHasTables.TableDomainRoleId) as ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Setting the model creates or replaces the relationship link instead of storing a
				// field, so it too needs an open store transaction.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement((global::Microsoft.VisualStudio.Modeling.ModelElement)this, ECSModelHasTables.TableDomainRoleId, value);
			}
		}
		#endregion
		#endregion
	}
}
