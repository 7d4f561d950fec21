/*
 * Holds the top-level settings of a designer model as a domain class of the
 * Microsoft.VisualStudio.Modeling framework: naming for generated code (Namespace, Class,
 * Modifier), several generation switches, connection and platform strings, and the Table, Function
 * and XtractQL elements it owns through relationship links. Each property keeps its value in a
 * private field that its getter reads directly, while its setter hands the value to a nested
 * singleton handler that compares old and new values and wraps the write in the base class's
 * change notifications. The merge overrides decide which dropped elements the model accepts, link
 * them into the matching collection, and unlink them again. Two validation methods report missing
 * required strings and duplicate monikers across the whole store, and both do nothing while the
 * store is serializing.
 */
namespace ERPConnectServices.Designer
{
	#region ECSModel domain class

	/// <summary>
	/// DomainClass ECSModel.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Validation.ValidationState(Microsoft.VisualStudio.Modeling.Validation.ValidationState.Enabled)]
	[Microsoft.VisualStudio.Modeling.DomainObjectId("8e133c9b-ef3b-4598-84d5-0acb881eeaed")]
	[Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[System.CLSCompliant(true)]
	public class ECSModel : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructor, domain class Id
		
		/// <summary>
		/// ECSModel domain class Id.
		/// </summary>
		public static readonly new System.Guid DomainClassId = new System.Guid(0x8e133c9b, 0xef3b, 0x4598, 0x84, 0xd5, 0x0a, 0xcb, 0x88, 0x1e, 0xea, 0xed);

		/// <summary>
		/// Constructor.
		/// </summary>
		public ECSModel(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this((store == null ? null : store.DefaultPartitionForClass(ECSModel.DomainClassId)), propertyAssignments)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ECSModel(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
		#endregion
		#region Domain properties
		
		#region Namespace domain property code
		
		/// <summary>
		/// Namespace domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/Namespace.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/Namespace.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/Namespace.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("d7b9c8d6-b86b-40dc-8e0c-9470adb7fa3e")]
		public string Namespace
		{
			// Marked so the debugger steps over the accessor; the getter reads the backing field
			// directly and never goes through the handler, so a read raises no notifications.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.namespacePropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Writes go through the shared handler rather than assigning the field, so an
				// unchanged value is ignored and a changed one is bracketed by the handler's
				// change notifications; assigning namespacePropertyStorage directly would skip
				// both.
				ECSModel.NamespacePropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Starts as an empty string, and the property has no DefaultValue attribute, so a new
		/// model has no namespace and Validate reports E1001 until one is set.
		/// </summary>
		private string namespacePropertyStorage = string.Empty;
		
		/// <summary>
		/// DomainProperty NamespaceDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid NamespaceDomainPropertyId = new System.Guid(0xd7b9c8d6, 0xb86b, 0x40dc, 0x8e, 0x0c, 0x94, 0x70, 0xad, 0xb7, 0xfa, 0x3e);
		
		/// <summary>
		/// Value handler for Namespace: the one instance created in the static Instance field
		/// serves every ECSModel, so it keeps no per-element state and reaches the value only
		/// through the element passed in.
		/// </summary>
		internal sealed class NamespacePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, string>
		{
			/// <summary>
			/// Private, so Instance stays the only handler object for this property.
			/// </summary>
			private NamespacePropertyHandler()
				: base()
			{
			}
		
			/// <summary>
			/// Binds this handler to NamespaceDomainPropertyId, which holds the same GUID as the
			/// DomainObjectId attribute on the Namespace property.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.NamespaceDomainPropertyId;
				}
			}
		
			public sealed override string GetValue(ECSModel element)
			{
				// Casting to object makes this a plain reference test that no overloaded operator
				// can affect; a null element gives ArgumentNullException instead of a
				// NullReferenceException on the field read.
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.namespacePropertyStorage;
			}
		
			/// <summary>
			/// Change path for Namespace: read the current value, do nothing if it equals the new
			/// one, otherwise notify, store and notify again.
			/// </summary>
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				// String != compares contents, so assigning an equal string, even a different
				// instance, does nothing. Null counts as different from the empty default, so
				// setting null stores null. Example: old "" and new "Sales" reach the write; old
				// "Sales" and new "Sales" return with no notifications.
				if (newValue != oldValue)
				{
					// The before-notification runs while the field still holds oldValue and the
					// after-notification only once newValue is stored; keep this order if the
					// write is changed.
					this.ValueChanging(element, oldValue, newValue);
					element.namespacePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.NamespacePropertyHandler Instance = new ECSModel.NamespacePropertyHandler();
		}
		#endregion
		
		#region Class domain property code
		
		/// <summary>
		/// Class domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/Class.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/Class.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/Class.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("e97e74f8-36fa-444a-b57d-b017c14ee72e")]
		[global::System.ComponentModel.DefaultValue("ERPConnectServicesContext")]
		public string Class
		{
			// Like every getter in this class, this reads the field without the handler.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.classPropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Routed through ClassPropertyHandler so the no-change check and the notifications
				// apply.
				ECSModel.ClassPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Set to the same text as the DefaultValue attribute on the property; the attribute does
		/// not set the field, so both must change together to keep the property grid's default in
		/// line with what a new element holds.
		/// </summary>
		private string classPropertyStorage = "ERPConnectServicesContext";
		
		/// <summary>
		/// DomainProperty ClassDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid ClassDomainPropertyId = new System.Guid(0xe97e74f8, 0x36fa, 0x444a, 0xb5, 0x7d, 0xb0, 0x17, 0xc1, 0x4e, 0xe7, 0x2e);
		
		/// <summary>
		/// Same singleton handler pattern as for Namespace, bound to ClassDomainPropertyId.
		/// </summary>
		internal sealed class ClassPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, string>
		{
			private ClassPropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ClassDomainPropertyId;
				}
			}
		
			public sealed override string GetValue(ECSModel element)
			{
				// Rejects a null element before the field is touched.
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.classPropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				// Clearing Class to an empty or whitespace string is accepted here; only Validate,
				// under the Menu category, reports it as E1002.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.classPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.ClassPropertyHandler Instance = new ECSModel.ClassPropertyHandler();
		}
		#endregion
		
		#region Modifier domain property code
		
		/// <summary>
		/// Modifier domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/Modifier.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/Modifier.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/Modifier.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("70f08750-c5b5-4c75-a86a-5d73e05671d5")]
		[global::System.ComponentModel.TypeConverter(typeof(ModifierTypeConverter))]
		[global::System.ComponentModel.DefaultValue("Public")]
		public string Modifier
		{
			// Reads the stored string unchanged, whatever ModifierTypeConverter shows for it in
			// the grid.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.modifierPropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The TypeConverter attribute on the property only affects editing in the property
				// grid; this setter passes any string on to the handler, including ones the
				// converter would not offer.
				ECSModel.ModifierPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// "Public" matches the DefaultValue attribute, so a new element passes the E1003 check
		/// without user input.
		/// </summary>
		private string modifierPropertyStorage = "Public";
		
		/// <summary>
		/// DomainProperty ModifierDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid ModifierDomainPropertyId = new System.Guid(0x70f08750, 0xc5b5, 0x4c75, 0xa8, 0x6a, 0x5d, 0x73, 0xe0, 0x56, 0x71, 0xd5);
		
		/// <summary>
		/// Handler for Modifier, following the same compare, notify, store, notify sequence as the
		/// other string properties.
		/// </summary>
		internal sealed class ModifierPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, string>
		{
			private ModifierPropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ModifierDomainPropertyId;
				}
			}
		
			public sealed override string GetValue(ECSModel element)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.modifierPropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				// Only a value that differs from the stored one reaches ValueChanging.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.modifierPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.ModifierPropertyHandler Instance = new ECSModel.ModifierPropertyHandler();
		}
		#endregion
		
		#region ReuseClasses domain property code
		
		/// <summary>
		/// ReuseClasses domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/ReuseClasses.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/ReuseClasses.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/ReuseClasses.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("370e58a6-2b9a-43be-a2dc-e2c6be837118")]
		public bool ReuseClasses
		{
			// Returns the stored flag with no conversion.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.reuseClassesPropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Setting the flag to its current value is a no-op in the handler.
				ECSModel.ReuseClassesPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// No initializer and no DefaultValue attribute, so every new model starts with this flag
		/// false.
		/// </summary>
		private bool reuseClassesPropertyStorage;
		
		/// <summary>
		/// DomainProperty ReuseClassesDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid ReuseClassesDomainPropertyId = new System.Guid(0x370e58a6, 0x2b9a, 0x43be, 0xa2, 0xdc, 0xe2, 0xc6, 0xbe, 0x83, 0x71, 0x18);
		
		/// <summary>
		/// Handler typed on bool; the same sequence applies, with value comparison of the two
		/// flags.
		/// </summary>
		internal sealed class ReuseClassesPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, bool>
		{
			private ReuseClassesPropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ReuseClassesDomainPropertyId;
				}
			}
		
			public sealed override bool GetValue(ECSModel element)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.reuseClassesPropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, bool newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				// Example: stored false and new true passes this test and fires both
				// notifications; stored true and new true returns at once.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.reuseClassesPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.ReuseClassesPropertyHandler Instance = new ECSModel.ReuseClassesPropertyHandler();
		}
		#endregion
		
		#region CreateObjectsOutsideOfContextClass domain property code
		
		/// <summary>
		/// CreateObjectsOutsideOfContextClass domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("08b65426-0a96-44b2-86b7-1e013feaa9d0")]
		[global::System.ComponentModel.DefaultValue(true)]
		public bool CreateObjectsOutsideOfContextClass
		{
			// Plain field read, as for the other flags.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.createObjectsOutsideOfContextClassPropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Assignments pass through the handler, so the change notifications fire only when
				// the flag actually flips.
				ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Starts true, matching DefaultValue(true); unlike ReuseClasses and CreateMetadataCache, a
		/// new model has this switch on.
		/// </summary>
		private bool createObjectsOutsideOfContextClassPropertyStorage = true;
		
		/// <summary>
		/// DomainProperty CreateObjectsOutsideOfContextClassDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid CreateObjectsOutsideOfContextClassDomainPropertyId = new System.Guid(0x08b65426, 0x0a96, 0x44b2, 0x86, 0xb7, 0x1e, 0x01, 0x3f, 0xea, 0xa9, 0xd0);
		
		/// <summary>
		/// Handler for CreateObjectsOutsideOfContextClass, bound to its own property id.
		/// </summary>
		internal sealed class CreateObjectsOutsideOfContextClassPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, bool>
		{
			private CreateObjectsOutsideOfContextClassPropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.CreateObjectsOutsideOfContextClassDomainPropertyId;
				}
			}
		
			public sealed override bool GetValue(ECSModel element)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.createObjectsOutsideOfContextClassPropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, bool newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				// Repeating the default true does nothing here, so a freshly created element
				// reports no change for it.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.createObjectsOutsideOfContextClassPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler Instance = new ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler();
		}
		#endregion
		
		#region ConnectionString domain property code
		
		/// <summary>
		/// ConnectionString domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/ConnectionString.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/ConnectionString.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/ConnectionString.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("714c02c6-5cae-430f-8d35-0f96690e1c7a")]
		[global::System.ComponentModel.Editor(typeof(ConnectionStringPropertyEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		public string ConnectionString
		{
			// Returns the stored string as is; nothing here parses or checks it.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.connectionStringPropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The ConnectionStringPropertyEditor attached to the property only shapes editing
				// in the property grid; this setter stores any string, without checking its
				// format.
				ECSModel.ConnectionStringPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Empty by default, and Validate does not check it, so a model with no connection string
		/// logs no validation error.
		/// </summary>
		private string connectionStringPropertyStorage = string.Empty;
		
		/// <summary>
		/// DomainProperty ConnectionStringDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid ConnectionStringDomainPropertyId = new System.Guid(0x714c02c6, 0x5cae, 0x430f, 0x8d, 0x35, 0x0f, 0x96, 0x69, 0x0e, 0x1c, 0x7a);
		
		/// <summary>
		/// Handler for ConnectionString, bound to ConnectionStringDomainPropertyId.
		/// </summary>
		internal sealed class ConnectionStringPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, string>
		{
			private ConnectionStringPropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ConnectionStringDomainPropertyId;
				}
			}
		
			public sealed override string GetValue(ECSModel element)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.connectionStringPropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				// Equal text means no notifications and no write.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.connectionStringPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.ConnectionStringPropertyHandler Instance = new ECSModel.ConnectionStringPropertyHandler();
		}
		#endregion
		
		#region ClientLibrary domain property code
		
		/// <summary>
		/// ClientLibrary domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/ClientLibrary.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/ClientLibrary.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("37a597a0-179c-4605-9ab1-5eab3cb17465")]
		[global::System.ComponentModel.ReadOnly(true)]
		public string ClientLibrary
		{
			// Returns the stored value; there is no fallback when it is empty.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.clientLibraryPropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// ReadOnly(true) on the property makes the property grid show this value as not
				// editable, but the setter stays public, so code can still change it through the
				// handler.
				ECSModel.ClientLibraryPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Empty by default and not editable in the grid, so it must be assigned by code before
		/// Validate's E1004 check can pass.
		/// </summary>
		private string clientLibraryPropertyStorage = string.Empty;
		
		/// <summary>
		/// DomainProperty ClientLibraryDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid ClientLibraryDomainPropertyId = new System.Guid(0x37a597a0, 0x179c, 0x4605, 0x9a, 0xb1, 0x5e, 0xab, 0x3c, 0xb1, 0x74, 0x65);
		
		/// <summary>
		/// Handler for ClientLibrary; its SetValue works even though the property is read-only in
		/// the grid.
		/// </summary>
		internal sealed class ClientLibraryPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, string>
		{
			private ClientLibraryPropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ClientLibraryDomainPropertyId;
				}
			}
		
			public sealed override string GetValue(ECSModel element)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.clientLibraryPropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				// A value equal to the current one is dropped before any notification.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.clientLibraryPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.ClientLibraryPropertyHandler Instance = new ECSModel.ClientLibraryPropertyHandler();
		}
		#endregion
		
		#region TargetPlatform domain property code
		
		/// <summary>
		/// TargetPlatform domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/TargetPlatform.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/TargetPlatform.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/TargetPlatform.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("0f50ca15-33ee-42c7-930a-b831ef84575b")]
		[global::System.ComponentModel.TypeConverter(typeof(TargetPlatformTypeConverter))]
		[global::System.ComponentModel.DefaultValue("")]
		[global::System.ComponentModel.Design.HelpKeyword("ERPConnect Services SharePoint")]
		public string TargetPlatform
		{
			// Returns the stored string; the TargetPlatformTypeConverter on the property affects
			// only how the grid presents it.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.targetPlatformPropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Any string the caller assigns is stored through the handler, whether or not the
				// converter would offer it.
				ECSModel.TargetPlatformPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// The empty default matches DefaultValue(""), but an empty value fails Validate with
		/// E1005, so a new model is invalid until a platform is chosen.
		/// </summary>
		private string targetPlatformPropertyStorage = string.Empty;
		
		/// <summary>
		/// DomainProperty TargetPlatformDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid TargetPlatformDomainPropertyId = new System.Guid(0x0f50ca15, 0x33ee, 0x42c7, 0x93, 0x0a, 0xb8, 0x31, 0xef, 0x84, 0x57, 0x5b);
		
		/// <summary>
		/// Handler for TargetPlatform, bound to TargetPlatformDomainPropertyId.
		/// </summary>
		internal sealed class TargetPlatformPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, string>
		{
			private TargetPlatformPropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.TargetPlatformDomainPropertyId;
				}
			}
		
			public sealed override string GetValue(ECSModel element)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.targetPlatformPropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				// Equal strings skip the notifications and the write.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.targetPlatformPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.TargetPlatformPropertyHandler Instance = new ECSModel.TargetPlatformPropertyHandler();
		}
		#endregion
		
		#region CreateMetadataCache domain property code
		
		/// <summary>
		/// CreateMetadataCache domain property's value.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("9be188e7-c779-4b73-8be7-f80e0ff40602")]
		public bool CreateMetadataCache
		{
			// Plain read of the flag.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.createMetadataCachePropertyStorage;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Goes through the handler so only a real change is announced.
				ECSModel.CreateMetadataCachePropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// No initializer, so it starts false.
		/// </summary>
		private bool createMetadataCachePropertyStorage;
		
		/// <summary>
		/// DomainProperty CreateMetadataCacheDomainPropertyId.
		/// </summary>
		public static readonly global::System.Guid CreateMetadataCacheDomainPropertyId = new System.Guid(0x9be188e7, 0xc779, 0x4b73, 0x8b, 0xe7, 0xf8, 0x0e, 0x0f, 0xf4, 0x06, 0x02);
		
		/// <summary>
		/// Handler for CreateMetadataCache, the last of the nine property handlers, all built the
		/// same way.
		/// </summary>
		internal sealed class CreateMetadataCachePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<ECSModel, bool>
		{
			private CreateMetadataCachePropertyHandler()
				: base()
			{
			}
		
			public sealed override global::System.Guid DomainPropertyId
			{
				[System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.CreateMetadataCacheDomainPropertyId;
				}
			}
		
			public sealed override bool GetValue(ECSModel element)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.createMetadataCachePropertyStorage;
			}
		
			public sealed override void SetValue(ECSModel element, bool newValue)
			{
				if ((object)element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				// Only a flip between true and false reaches the notifications.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.createMetadataCachePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly ECSModel.CreateMetadataCachePropertyHandler Instance = new ECSModel.CreateMetadataCachePropertyHandler();
		}
		#endregion
		#endregion
		#region Navigation properties
		
		/// <summary>
		/// Tables. Opposite ECSModelHasTables."ECSModel" link.This will be stored in the domain class that plays the other role.
		/// </summary>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table> Tables
		{
			// Not a stored list: each read asks the base class for the Table elements linked to
			// this model through ECSModelHasTables, with this element in the ECSModel role. Adding
			// to or removing from the returned collection creates or deletes those links, which
			// requires an open store transaction.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return base.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table>, global::ERPConnectServices.Designer.Table>(ECSModelHasTables.ECSModelDomainRoleId);
			}
		}
		/// <summary>
		/// Functions. Opposite ECSModelHasFunctions."ECSModel" link.This will be stored in the domain class that plays the other role.
		/// </summary>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function> Functions
		{
			// Same live collection for Function elements over ECSModelHasFunctions; MergeRelate
			// adds dropped functions here.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return base.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function>, global::ERPConnectServices.Designer.Function>(ECSModelHasFunctions.ECSModelDomainRoleId);
			}
		}
		/// <summary>
		/// XtractQLs. Opposite ECSModelHasXtractQLs."ECSModel" link.This will be stored in the domain class that plays the other role.
		/// </summary>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL> XtractQLs
		{
			// Same live collection for XtractQL elements over ECSModelHasXtractQLs.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return base.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL>, global::ERPConnectServices.Designer.XtractQL>(ECSModelHasXtractQLs.ECSModelDomainRoleId);
			}
		}
		#endregion
		#region Merge/Relate/Delete methods
		
		/// <summary>
		/// CanMerge method for merging this element with another element.
		/// </summary>
		/// <param name="rootElement">The proto element that was dragged to create <paramref name="elementGroupPrototype"/>.</param>
		/// <param name="elementGroupPrototype">The <see cref="global::Microsoft.VisualStudio.Modeling.ElementGroupPrototype"/> that defines the element that will be assimilated into this ResolveElement.</param>
		/// <returns>True if can merge; false otherwise.</returns>
		protected override bool CanMerge(global::Microsoft.VisualStudio.Modeling.ProtoElementBase rootElement, global::Microsoft.VisualStudio.Modeling.ElementGroupPrototype elementGroupPrototype)
		{
			// A null prototype is rejected outright, even though the type checks below use only
			// rootElement.
			if (elementGroupPrototype == null)
			{
				throw new global::System.ArgumentNullException("elementGroupPrototype");
			}
			// With no root element the type checks are skipped and the base class decides.
			if (rootElement != null)
			{
				// Looks up the dropped element's class metadata through the partition so that
				// IsDerivedFrom can match subclasses as well as the exact classes.
				global::Microsoft.VisualStudio.Modeling.DomainClassInfo classWeAreDroppingOn = base.Partition.DomainDataDirectory.GetDomainClass(rootElement.DomainClassId);
				// Example: a dropped element whose class derives from Table returns true here
				// without asking the base; an element of any other class falls through all three
				// checks to base.CanMerge.
				if (classWeAreDroppingOn.IsDerivedFrom(global::ERPConnectServices.Designer.Table.DomainClassId))
				{
					return true;
				}
				if (classWeAreDroppingOn.IsDerivedFrom(global::ERPConnectServices.Designer.Function.DomainClassId))
				{
					return true;
				}
				if (classWeAreDroppingOn.IsDerivedFrom(global::ERPConnectServices.Designer.XtractQL.DomainClassId))
				{
					return true;
				}
			}
			// Anything not derived from Table, Function or XtractQL is left to the base
			// implementation.
			return base.CanMerge(rootElement, elementGroupPrototype);
		}
		
		/// <summary>
		/// Relate method for merging this element with another element.
		/// </summary>
		/// <param name="sourceElement">Element that is being assimilated into <paramref name="elementGroup"/>.</param>
		/// <param name="elementGroup"><see cref="global::Microsoft.VisualStudio.Modeling.ElementGroup"/> containing merge information.</param>
		protected override void MergeRelate(global::Microsoft.VisualStudio.Modeling.ModelElement sourceElement, global::Microsoft.VisualStudio.Modeling.ElementGroup elementGroup)
		{
			// A null source throws before any link is made.
			if (sourceElement == null)
			{
				throw new global::System.ArgumentNullException("sourceElement");
			}
			ECSModel element = this;
			// Casts are tried in the order Table, Function, XtractQL and the first match returns,
			// so an element is added to at most one collection.
			global::ERPConnectServices.Designer.Table targetTables = sourceElement as global::ERPConnectServices.Designer.Table;
			if (targetTables != null)
			{
				// Adding to the role collection creates the ECSModelHasTables link; the return
				// keeps the element from also reaching base.MergeRelate.
				element.Tables.Add(targetTables);
				return;
			}
			global::ERPConnectServices.Designer.Function targetFunctions = sourceElement as global::ERPConnectServices.Designer.Function;
			if (targetFunctions != null)
			{
				// Creates the ECSModelHasFunctions link for a dropped function.
				element.Functions.Add(targetFunctions);
				return;
			}
			global::ERPConnectServices.Designer.XtractQL targetXtractQLs = sourceElement as global::ERPConnectServices.Designer.XtractQL;
			if (targetXtractQLs != null)
			{
				// Creates the ECSModelHasXtractQLs link for a dropped XtractQL element.
				element.XtractQLs.Add(targetXtractQLs);
				return;
			}
			// An extension element is left unrelated, with no call to the base, only when the
			// top-level transaction's context carries this key; an extension element without the
			// key, and any other unmatched element, goes on to base.MergeRelate.
			if (sourceElement is global::Microsoft.VisualStudio.Modeling.ExtensionElement
				&& sourceElement.Store.TransactionManager.CurrentTransaction.TopLevelTransaction.Context.ContextInfo.ContainsKey("{9DAFD42A-DC0E-4d78-8C3F-8266B2CF8B33}"))
			{
				return;
			}
			// Default handling for source elements that matched none of the cases above.
			base.MergeRelate(sourceElement, elementGroup);
		}
		
		/// <summary>
		/// MergeDisconnect method for merging this element with another element.
		/// </summary>
		/// <param name="sourceElement">Element that is being assimilated into this element.</param>
		protected override void MergeDisconnect(global::Microsoft.VisualStudio.Modeling.ModelElement sourceElement)
		{
			// Null is rejected before any link lookup.
			if (sourceElement == null)
			{
				throw new global::System.ArgumentNullException("sourceElement");
			}
			// Mirrors MergeRelate: the source element's type picks the relationship whose links
			// are removed.
			global::ERPConnectServices.Designer.Table sourceTables = sourceElement as global::ERPConnectServices.Designer.Table;
			if (sourceTables != null)
			{
				// GetLinks returns every ECSModelHasTables link between this model and that table,
				// so repeated links are all removed.
				foreach(ECSModelHasTables link in ECSModelHasTables.GetLinks(this, sourceTables))
				{
					// Passing both role ids tells Delete not to propagate the deletion to the
					// elements playing those roles, so only the link goes and both the model and
					// the table remain in the store.
					link.Delete(ECSModelHasTables.ECSModelDomainRoleId, ECSModelHasTables.TableDomainRoleId);
				}
				return;
			}
			global::ERPConnectServices.Designer.Function sourceFunctions = sourceElement as global::ERPConnectServices.Designer.Function;
			if (sourceFunctions != null)
			{
				foreach(ECSModelHasFunctions link in ECSModelHasFunctions.GetLinks(this, sourceFunctions))
				{
					// Removes just the ECSModelHasFunctions link, leaving the model and the
					// function in place.
					link.Delete(ECSModelHasFunctions.ECSModelDomainRoleId, ECSModelHasFunctions.FunctionDomainRoleId);
				}
				return;
			}
			global::ERPConnectServices.Designer.XtractQL sourceXtractQLs = sourceElement as global::ERPConnectServices.Designer.XtractQL;
			if (sourceXtractQLs != null)
			{
				foreach(ECSModelHasXtractQLs link in ECSModelHasXtractQLs.GetLinks(this, sourceXtractQLs))
				{
					// Removes just the ECSModelHasXtractQLs link, leaving both ends in place.
					link.Delete(ECSModelHasXtractQLs.ECSModelDomainRoleId, ECSModelHasXtractQLs.XtractQLDomainRoleId);
				}
				return;
			}
			// Elements of none of the three types are handed to the base implementation.
			base.MergeDisconnect(sourceElement);
		}
		#endregion
		#region Validation method
		
		/// <summary>
		/// Checks that the required domain properties are defined.
		/// </summary>
		/// <param name="context">Context.</param>
		[Microsoft.VisualStudio.Modeling.Validation.ValidationMethod(Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Menu)]
		private void Validate(global::Microsoft.VisualStudio.Modeling.Validation.ValidationContext context)
		{
			// Skip validation if we are in the middle of serialization
			if (this.Store.InSerializationTransaction)
			{
				// Returning here means nothing is logged during serialization, even if required
				// properties are empty at that moment.
				return;
			}
			// IsNullOrWhiteSpace treats null, "" and "   " alike. Each check is independent, so a
			// model with the field defaults logs three errors, E1001, E1004 and E1005, while Class
			// and Modifier pass on their non-empty defaults.
			if (string.IsNullOrWhiteSpace(this.Namespace))
			{
				// Errors are logged without a target element; the codes E1001 to E1005 tell the
				// fields apart.
				context.LogError("Domain property 'Namespace' is not defined.", "E1001");
			}
			if (string.IsNullOrWhiteSpace(this.Class))
			{
				context.LogError("Domain property 'Class' is not defined.", "E1002");
			}
			if (string.IsNullOrWhiteSpace(this.Modifier))
			{
				context.LogError("Domain property 'Modifier' is not defined.", "E1003");
			}
			if (string.IsNullOrWhiteSpace(this.ClientLibrary))
			{
				context.LogError("Domain property 'ClientLibrary' is not defined.", "E1004");
			}
			if (string.IsNullOrWhiteSpace(this.TargetPlatform))
			{
				context.LogError("Domain property 'TargetPlatform' is not defined.", "E1005");
			}
		}
		
		#endregion
		#region Moniker validation methods
		
		/// <summary>
		/// Checks the store for ambiguous monikers.
		/// </summary>
		/// <param name="context">Context.</param>
		[Microsoft.VisualStudio.Modeling.Validation.ValidationMethod(Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Menu
	| Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Open
	| Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Load)]
		private void ValidateMonikerAmbiguity(global::Microsoft.VisualStudio.Modeling.Validation.ValidationContext context)
		{
			// Skip validation if we are in the middle of serialization
			if (this.Store.InSerializationTransaction)
			{
				// Same guard as in Validate; because this method is also registered for the Open
				// and Load categories, the guard applies to those runs as well.
				return;
			}
			// Resolvers are keyed by domain model id and drive a single pass over the whole store,
			// not only over this model's own elements.
			global::System.Collections.Generic.IDictionary<global::System.Guid, global::Microsoft.VisualStudio.Modeling.IMonikerResolver> monikerResolvers = ECSSerializationHelper.Instance.GetMonikerResolvers(this.Store);
			// Visits every element in the store, links and elements of other domain models
			// included.
			foreach (global::Microsoft.VisualStudio.Modeling.ModelElement element in this.Store.ElementDirectory.AllElements)
			{
				global::System.Guid domainModelId = element.GetDomainClass().DomainModel.Id;
				global::Microsoft.VisualStudio.Modeling.IMonikerResolver monikerResolver = null;
				// Elements whose domain model has no resolver entry, or a null one, are skipped.
				if (monikerResolvers.TryGetValue(domainModelId, out monikerResolver) && monikerResolver != null)
				{
					// Only SimpleMonikerResolver instances are checked; other resolver types are
					// passed over.
					global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver simpleMonikerResolver = monikerResolver as global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver;
					if (simpleMonikerResolver != null)
					{
						try
						{
							// ProcessAddedElement throws AmbiguousMonikerException when this
							// element's moniker clashes; the exception carries the moniker and the
							// other element involved.
							simpleMonikerResolver.ProcessAddedElement(element);
						}
						catch(global::Microsoft.VisualStudio.Modeling.AmbiguousMonikerException exception)
						{
							// The message is the AmbiguousMoniker resource, formatted in the
							// current culture with the moniker and both element names, and
							// attached to this model and the clashing element; the loop then
							// continues, so every clash in the store is reported in one run.
							context.LogError(string.Format(global::System.Globalization.CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSDomainModel.SingletonResourceManager.GetString("AmbiguousMoniker"), exception.Moniker, global::Microsoft.VisualStudio.Modeling.SerializationUtilities.GetElementName(element), global::Microsoft.VisualStudio.Modeling.SerializationUtilities.GetElementName(exception.Element)), "AmbiguousMoniker", this, exception.Element);
						}
					}
				}
			}
			// After the scan every simple resolver is reset and the map cleared, so registrations
			// made during the check are not kept in the resolvers.
			foreach (global::Microsoft.VisualStudio.Modeling.IMonikerResolver monikerResolver in monikerResolvers.Values)
			{
				global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver simpleMonikerResolver = monikerResolver as global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver;
				if (simpleMonikerResolver != null)
				{
					simpleMonikerResolver.Reset();
				}
			}
			monikerResolvers.Clear();
		}
		
		#endregion
	}
	#endregion
}
