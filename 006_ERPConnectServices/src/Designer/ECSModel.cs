#pragma warning disable 1591

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// ECSModel domain model.
	/// </summary>
	[global::System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectId("8e133c9b-ef3b-4598-84d5-0acb881eeaed")]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Validation.ValidationState(global::Microsoft.VisualStudio.Modeling.Validation.ValidationState.Enabled)]
	public class ECSModel : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Validation methods
		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="context">The context.</param>
		[global::Microsoft.VisualStudio.Modeling.Validation.ValidationMethod(global::Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Menu)]
		private void Validate(global::Microsoft.VisualStudio.Modeling.Validation.ValidationContext context)
		{
			// This check runs only for Menu validation, as its attribute says. It returns without
			// logging anything while the store is in a serialization transaction.
			if (Store.InSerializationTransaction)
			{
				return;
			}
			// The five checks are independent and none of them returns early, so a model that
			// lacks several settings gets one error per setting in a single run. Null, empty and
			// whitespace-only text all count as missing; for example, Namespace = "   " logs
			// E1001. A newly created model starts with Namespace, ClientLibrary and TargetPlatform
			// empty, so it reports E1001, E1004 and E1005 until those are set. Class and Modifier
			// pass on their defaults. Each error is logged with an empty element array, so none is
			// tied to a particular element.
			if (string.IsNullOrWhiteSpace(Namespace))
				context.LogError("Domain property 'Namespace' is not defined.", "E1001", new global::Microsoft.VisualStudio.Modeling.ModelElement[]{});
			
			// Class starts as "ERPConnectServicesContext", so this check fires only after the
			// value has been cleared or set to blank text.
			if (string.IsNullOrWhiteSpace(Class))
				context.LogError("Domain property 'Class' is not defined.", "E1002", new global::Microsoft.VisualStudio.Modeling.ModelElement[]{});
			
			// Modifier starts as "Public"; as with Class, this check fires only after the value
			// has been blanked.
			if (string.IsNullOrWhiteSpace(Modifier))
				context.LogError("Domain property 'Modifier' is not defined.", "E1003", new global::Microsoft.VisualStudio.Modeling.ModelElement[]{});
			
			// ClientLibrary starts empty and is marked read-only for the property grid, so a user
			// cannot clear E1004 there. The value has to be assigned through the property setter
			// from code.
			if (string.IsNullOrWhiteSpace(ClientLibrary))
				context.LogError("Domain property 'ClientLibrary' is not defined.", "E1004", new global::Microsoft.VisualStudio.Modeling.ModelElement[]{});
			
			// TargetPlatform defaults to "", which this check treats as missing, so the default
			// value alone never passes.
			if (string.IsNullOrWhiteSpace(TargetPlatform))
				context.LogError("Domain property 'TargetPlatform' is not defined.", "E1005", new global::Microsoft.VisualStudio.Modeling.ModelElement[]{});
			
		}
		#endregion
		#region Constructor, domain class Id
		/// <summary>
		/// ECSModel domain class Id.
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0x8e133c9bu, 0xef3b, 0x4598, 0x84, 0xD5, 0x0A, 0xCB, 0x88, 0x1E, 0xEA, 0xED);
		/// <summary>
		/// Initializes a new instance of <see cref="ECSModel"/>.
		/// </summary>
		/// <param name="store">The <see cref="global::Microsoft.VisualStudio.Modeling.Store"/> where the new element is to be created.</param>
		/// <param name="propertyAssignments">List of domain properties and their corresponding values to be assigned to the newly created element as part of elemet creation. This is equivalent to calling <see cref="global::Microsoft.VisualStudio.Modeling.ModelElement.SetDomainProperties(global::Microsoft.VisualStudio.Modeling.PropertyAssignment[])"/> method immediately after elemet creation.</param>
		public ECSModel(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this((store == null ? null : store.DefaultPartitionForClass(ECSModel.DomainClassId)), propertyAssignments)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of <see cref="ECSModel"/>.
		/// </summary>
		/// <param name="partition">The <see cref="global::Microsoft.VisualStudio.Modeling.Partition"/> where the new element is to be created.</param>
		/// <param name="propertyAssignments">List of domain properties and their corresponding values to be assigned to the newly created element as part of elemet creation. This is equivalent to calling <see cref="global::Microsoft.VisualStudio.Modeling.ModelElement.SetDomainProperties(global::Microsoft.VisualStudio.Modeling.PropertyAssignment[])"/> method immediately after elemet creation.</param>
		public ECSModel(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
		#endregion
		#region Domain properties
		
		/// <summary>
		/// Storage for Namespace.
		/// </summary>
		private global::System.String namespacePropertyStorage = string.Empty;
		
		/// <summary>
		/// Domain Property Namespace Id.
		/// </summary>
		public static readonly global::System.Guid NamespaceDomainPropertyId = new global::System.Guid(0xd7b9c8d6u, 0xb86b, 0x40dc, 0x8e, 0x0c, 0x94, 0x70, 0xad, 0xb7, 0xfa, 0x3e);
		
		/// <summary>
		/// Gets or sets the value of the 'Namespace' domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("d7b9c8d6-b86b-40dc-8e0c-9470adb7fa3e")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/Namespace.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/Namespace.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/Namespace.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.String Namespace
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The getter reads the field directly, so reading never raises events. The field
				// starts as string.Empty and holds null only if null was assigned.
				return this.namespacePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				// Every write goes through the handler singleton rather than the field, so that
				// ValueChanging and ValueChanged are raised. Assigning namespacePropertyStorage
				// directly would change the value without notifying the store.
				global::ERPConnectServices.Designer.ECSModel.NamespacePropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// NamespacePropertyHandler is used to get, set and notify changes in Namespace.
		/// </summary>
		internal sealed class NamespacePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.String>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private NamespacePropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// The handler is matched to its property by this id, so it must stay equal to
					// NamespaceDomainPropertyId and to the DomainObjectId attribute on Namespace.
					return global::ERPConnectServices.Designer.ECSModel.NamespaceDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of Namespace for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of Namespace.</returns>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				// GetValue throws for a null element rather than returning a default. SetValue
				// makes the same check first.
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.namespacePropertyStorage;
			}

			/// <summary>
			/// Sets new value for Namespace on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for Namespace.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.String newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// String != compares text, not references, so assigning an equal string raises no
				// events. Null and "" are different values here, so setting null over "" counts as
				// a change.
				if (newValue != oldValue)
				{
					// ValueChanging runs before the field is written and ValueChanged runs after
					// it. Keep this order, so that the first sees the old stored value and the
					// second sees the new one.
					this.ValueChanging(element, oldValue, newValue);
					element.namespacePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the NamespacePropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.NamespacePropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.NamespacePropertyHandler();
		}
		
		/// <summary>
		/// Storage for Class.
		/// </summary>
		private global::System.String classPropertyStorage = @"ERPConnectServicesContext";
		
		/// <summary>
		/// Domain Property Class Id.
		/// </summary>
		public static readonly global::System.Guid ClassDomainPropertyId = new global::System.Guid(0xe97e74f8u, 0x36fa, 0x444a, 0xb5, 0x7d, 0xb0, 0x17, 0xc1, 0x4e, 0xe7, 0x2e);
		
		/// <summary>
		/// Gets or sets the value of the 'Class' domain property.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Default value: "ERPConnectServicesContext"
		/// </para>
		/// </remarks>
		[global::System.ComponentModel.DefaultValueAttribute(@"ERPConnectServicesContext")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("e97e74f8-36fa-444a-b57d-b017c14ee72e")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/Class.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/Class.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/Class.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.String Class
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The field starts as "ERPConnectServicesContext", which matches the
				// DefaultValueAttribute. The property grid compares the current value against that
				// attribute, so change the two together.
				return this.classPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				global::ERPConnectServices.Designer.ECSModel.ClassPropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// ClassPropertyHandler is used to get, set and notify changes in Class.
		/// </summary>
		internal sealed class ClassPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.String>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private ClassPropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This id must stay equal to ClassDomainPropertyId and to the DomainObjectId
					// attribute on Class.
					return global::ERPConnectServices.Designer.ECSModel.ClassDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of Class for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of Class.</returns>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.classPropertyStorage;
			}

			/// <summary>
			/// Sets new value for Class on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for Class.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.String newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// Assigning the current value again raises nothing. Clearing it to "" or
				// whitespace does raise the events, and afterwards trips E1002.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.classPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the ClassPropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.ClassPropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.ClassPropertyHandler();
		}
		
		/// <summary>
		/// Storage for Modifier.
		/// </summary>
		private global::System.String modifierPropertyStorage = @"Public";
		
		/// <summary>
		/// Domain Property Modifier Id.
		/// </summary>
		public static readonly global::System.Guid ModifierDomainPropertyId = new global::System.Guid(0x70f08750u, 0xc5b5, 0x4c75, 0xa8, 0x6a, 0x5d, 0x73, 0xe0, 0x56, 0x71, 0xd5);
		
		/// <summary>
		/// Gets or sets the value of the 'Modifier' domain property.
		/// The modifier clause determines the accessibility of the generated code.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Default value: "Public"
		/// </para>
		/// </remarks>
		[global::System.ComponentModel.DefaultValueAttribute(@"Public")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("70f08750-c5b5-4c75-a86a-5d73e05671d5")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/Modifier.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/Modifier.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/Modifier.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.TypeConverter(typeof(global::ERPConnectServices.Designer.ModifierTypeConverter))]
		public global::System.String Modifier
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The field starts as "Public", which matches the DefaultValueAttribute; keep the
				// two equal.
				return this.modifierPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				// The type converter shapes only how the grid edits this value. This setter
				// accepts any string, including one the converter would not offer.
				global::ERPConnectServices.Designer.ECSModel.ModifierPropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// ModifierPropertyHandler is used to get, set and notify changes in Modifier.
		/// </summary>
		internal sealed class ModifierPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.String>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private ModifierPropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This id must stay equal to ModifierDomainPropertyId and to the attribute on
					// Modifier.
					return global::ERPConnectServices.Designer.ECSModel.ModifierDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of Modifier for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of Modifier.</returns>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.modifierPropertyStorage;
			}

			/// <summary>
			/// Sets new value for Modifier on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for Modifier.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.String newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// As with the other strings, only a change in text, or a switch between null and
				// text, raises the events.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.modifierPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the ModifierPropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.ModifierPropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.ModifierPropertyHandler();
		}
		
		/// <summary>
		/// Storage for ReuseClasses.
		/// </summary>
		private global::System.Boolean reuseClassesPropertyStorage;
		
		/// <summary>
		/// Domain Property ReuseClasses Id.
		/// </summary>
		public static readonly global::System.Guid ReuseClassesDomainPropertyId = new global::System.Guid(0x370e58a6u, 0x2b9a, 0x43be, 0xa2, 0xdc, 0xe2, 0xc6, 0xbe, 0x83, 0x71, 0x18);
		
		/// <summary>
		/// Gets or sets the value of the 'ReuseClasses' domain property.
		/// If selected the generated classes will be placed into a separate file named DataClasses.cs
		/// that will be overridden on the next save. If you select to include code outside of partial
		/// methods always choose a new file.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Default value: false
		/// </para>
		/// </remarks>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("370e58a6-2b9a-43be-a2dc-e2c6be837118")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/ReuseClasses.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/ReuseClasses.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/ReuseClasses.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.Boolean ReuseClasses
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The bool field has no initializer, so it starts false. Unlike
				// CreateObjectsOutsideOfContextClass, it has no DefaultValueAttribute.
				return this.reuseClassesPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				global::ERPConnectServices.Designer.ECSModel.ReuseClassesPropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// ReuseClassesPropertyHandler is used to get, set and notify changes in ReuseClasses.
		/// </summary>
		internal sealed class ReuseClassesPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.Boolean>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private ReuseClassesPropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return global::ERPConnectServices.Designer.ECSModel.ReuseClassesDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of ReuseClasses for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of ReuseClasses.</returns>
			public sealed override global::System.Boolean GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.reuseClassesPropertyStorage;
			}

			/// <summary>
			/// Sets new value for ReuseClasses on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for ReuseClasses.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.Boolean newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.Boolean oldValue = GetValue(element);
				// For a bool, only a flip from false to true or back raises the events.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.reuseClassesPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the ReuseClassesPropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.ReuseClassesPropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.ReuseClassesPropertyHandler();
		}
		
		/// <summary>
		/// Storage for CreateObjectsOutsideOfContextClass.
		/// </summary>
		private global::System.Boolean createObjectsOutsideOfContextClassPropertyStorage = true;
		
		/// <summary>
		/// Domain Property CreateObjectsOutsideOfContextClass Id.
		/// </summary>
		public static readonly global::System.Guid CreateObjectsOutsideOfContextClassDomainPropertyId = new global::System.Guid(0x08b65426u, 0x0a96, 0x44b2, 0x86, 0xb7, 0x1e, 0x01, 0x3f, 0xea, 0xa9, 0xd0);
		
		/// <summary>
		/// Gets or sets the value of the 'CreateObjectsOutsideOfContextClass' domain property.
		/// Use to allow the creation of new objects which are placed outside of the context class,
		/// this way you can simply use new Tablename() without the requrie of another Add function to
		/// the context class.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Default value: true
		/// </para>
		/// </remarks>
		[global::System.ComponentModel.DefaultValueAttribute(true)]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("08b65426-0a96-44b2-86b7-1e013feaa9d0")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.Boolean CreateObjectsOutsideOfContextClass
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The field starts true, which matches DefaultValueAttribute(true).
				return this.createObjectsOutsideOfContextClassPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				global::ERPConnectServices.Designer.ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// CreateObjectsOutsideOfContextClassPropertyHandler is used to get, set and notify changes in CreateObjectsOutsideOfContextClass.
		/// </summary>
		internal sealed class CreateObjectsOutsideOfContextClassPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.Boolean>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private CreateObjectsOutsideOfContextClassPropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return global::ERPConnectServices.Designer.ECSModel.CreateObjectsOutsideOfContextClassDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of CreateObjectsOutsideOfContextClass for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of CreateObjectsOutsideOfContextClass.</returns>
			public sealed override global::System.Boolean GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.createObjectsOutsideOfContextClassPropertyStorage;
			}

			/// <summary>
			/// Sets new value for CreateObjectsOutsideOfContextClass on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for CreateObjectsOutsideOfContextClass.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.Boolean newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.Boolean oldValue = GetValue(element);
				// A repeated assignment of the same bool raises no events.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.createObjectsOutsideOfContextClassPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the CreateObjectsOutsideOfContextClassPropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler();
		}
		
		/// <summary>
		/// Storage for ConnectionString.
		/// </summary>
		private global::System.String connectionStringPropertyStorage = string.Empty;
		
		/// <summary>
		/// Domain Property ConnectionString Id.
		/// </summary>
		public static readonly global::System.Guid ConnectionStringDomainPropertyId = new global::System.Guid(0x714c02c6u, 0x5cae, 0x430f, 0x8d, 0x35, 0x0f, 0x96, 0x69, 0x0e, 0x1c, 0x7a);
		
		/// <summary>
		/// Gets or sets the value of the 'ConnectionString' domain property.
		/// If set this connection string is copied to the app.config file in the ERPConnect services
		/// project, version 2 of the designer and higher sets these two propeties automatically when
		/// using the designer wizard for creating server explorer connections. Don't confuse this
		/// property with connection string properties you can set on the generated context class
		/// responsible for runtime connections.
		/// </summary>
		[global::System.ComponentModel.EditorAttribute(typeof(global::ERPConnectServices.Designer.ConnectionStringPropertyEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("714c02c6-5cae-430f-8d35-0f96690e1c7a")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/ConnectionString.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/ConnectionString.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/ConnectionString.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.String ConnectionString
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// ConnectionString starts empty and is not checked by Validate, so an empty value
				// passes.
				return this.connectionStringPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				// The Editor attribute applies only to grid edits. Code can assign any string
				// here, including null.
				global::ERPConnectServices.Designer.ECSModel.ConnectionStringPropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// ConnectionStringPropertyHandler is used to get, set and notify changes in ConnectionString.
		/// </summary>
		internal sealed class ConnectionStringPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.String>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private ConnectionStringPropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This id must stay equal to ConnectionStringDomainPropertyId and to the
					// attribute on ConnectionString.
					return global::ERPConnectServices.Designer.ECSModel.ConnectionStringDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of ConnectionString for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of ConnectionString.</returns>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.connectionStringPropertyStorage;
			}

			/// <summary>
			/// Sets new value for ConnectionString on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for ConnectionString.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.String newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.connectionStringPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the ConnectionStringPropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.ConnectionStringPropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.ConnectionStringPropertyHandler();
		}
		
		/// <summary>
		/// Storage for ClientLibrary.
		/// </summary>
		private global::System.String clientLibraryPropertyStorage = string.Empty;
		
		/// <summary>
		/// Domain Property ClientLibrary Id.
		/// </summary>
		public static readonly global::System.Guid ClientLibraryDomainPropertyId = new global::System.Guid(0x37a597a0u, 0x179c, 0x4605, 0x9a, 0xb1, 0x5e, 0xab, 0x3c, 0xb1, 0x74, 0x65);
		
		/// <summary>
		/// Gets or sets the value of the 'ClientLibrary' domain property.
		/// The client library used to communicate with ERP systems via DCOM.
		/// Use ERPConnect for classic Microsoft Windows client applications, if you deploy to SharePoint
		/// ERPConnect Services has to be used as designer and generated code do differ.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("37a597a0-179c-4605-9ab1-5eab3cb17465")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/ClientLibrary.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/ClientLibrary.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.String ClientLibrary
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The property is read-only in the grid, so this returns empty until code sets a
				// value.
				return this.clientLibraryPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				// This setter is the only route for filling ClientLibrary, since the grid will not
				// edit it.
				global::ERPConnectServices.Designer.ECSModel.ClientLibraryPropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// ClientLibraryPropertyHandler is used to get, set and notify changes in ClientLibrary.
		/// </summary>
		internal sealed class ClientLibraryPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.String>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private ClientLibraryPropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return global::ERPConnectServices.Designer.ECSModel.ClientLibraryDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of ClientLibrary for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of ClientLibrary.</returns>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.clientLibraryPropertyStorage;
			}

			/// <summary>
			/// Sets new value for ClientLibrary on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for ClientLibrary.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.String newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.clientLibraryPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the ClientLibraryPropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.ClientLibraryPropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.ClientLibraryPropertyHandler();
		}
		
		/// <summary>
		/// Storage for TargetPlatform.
		/// </summary>
		private global::System.String targetPlatformPropertyStorage = @"";
		
		/// <summary>
		/// Domain Property TargetPlatform Id.
		/// </summary>
		public static readonly global::System.Guid TargetPlatformDomainPropertyId = new global::System.Guid(0x0f50ca15u, 0x33ee, 0x42c7, 0x93, 0x0a, 0xb8, 0x31, 0xef, 0x84, 0x57, 0x5b);
		
		/// <summary>
		/// Gets or sets the value of the 'TargetPlatform' domain property.
		/// Choose the target platform for which code should be generated. If you choose SharePoint you
		/// need to make sure that the ERP Connect Services SharePoint Extensions
		/// are installed, if the context class can't be found alter the namespace. Refer to the SharePoint
		/// documentation in the folder ERPConnect Client. DCOM2 context can be used with IIS for better
		/// performance, setup of DCOM2 on IIS is outlined in documentation as well.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Default value: ""
		/// </para>
		/// </remarks>
		[global::System.ComponentModel.DefaultValueAttribute(@"")]
		[global::System.ComponentModel.TypeConverter(typeof(global::ERPConnectServices.Designer.TargetPlatformTypeConverter))]
		[global::System.ComponentModel.Design.HelpKeyword("ERPConnect Services SharePoint")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("0f50ca15-33ee-42c7-930a-b831ef84575b")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/TargetPlatform.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/TargetPlatform.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/TargetPlatform.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.String TargetPlatform
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The default "" equals string.Empty, so a fresh model fails the TargetPlatform
				// check in Validate.
				return this.targetPlatformPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				// Through this setter, whatever the type converter offers in the grid, code can
				// store any string.
				global::ERPConnectServices.Designer.ECSModel.TargetPlatformPropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// TargetPlatformPropertyHandler is used to get, set and notify changes in TargetPlatform.
		/// </summary>
		internal sealed class TargetPlatformPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.String>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private TargetPlatformPropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This id must stay equal to TargetPlatformDomainPropertyId and to the
					// attribute on TargetPlatform.
					return global::ERPConnectServices.Designer.ECSModel.TargetPlatformDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of TargetPlatform for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of TargetPlatform.</returns>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.targetPlatformPropertyStorage;
			}

			/// <summary>
			/// Sets new value for TargetPlatform on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for TargetPlatform.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.String newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.targetPlatformPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the TargetPlatformPropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.TargetPlatformPropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.TargetPlatformPropertyHandler();
		}
		
		/// <summary>
		/// Storage for CreateMetadataCache.
		/// </summary>
		private global::System.Boolean createMetadataCachePropertyStorage;
		
		/// <summary>
		/// Domain Property CreateMetadataCache Id.
		/// </summary>
		public static readonly global::System.Guid CreateMetadataCacheDomainPropertyId = new global::System.Guid(0x9be188e7u, 0xc779, 0x4b73, 0x8b, 0xe7, 0xf8, 0x0e, 0x0f, 0xf4, 0x06, 0x02);
		
		/// <summary>
		/// Gets or sets the value of the 'CreateMetadataCache' domain property.
		/// Additional code will be generated that allows you to call the Tables.Refresh method to refresh
		/// the metadata at runtime. Basically allows you to use new table definitions at runtime.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("9be188e7-c779-4b73-8be7-f80e0ff40602")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.CategoryResource("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.Boolean CreateMetadataCache
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The field starts false, and there is no DefaultValueAttribute for it.
				return this.createMetadataCachePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
		    set
			{
				global::ERPConnectServices.Designer.ECSModel.CreateMetadataCachePropertyHandler.Instance.SetValue(this, value);
			}
		}
		
		/// <summary>
		/// CreateMetadataCachePropertyHandler is used to get, set and notify changes in CreateMetadataCache.
		/// </summary>
		internal sealed class CreateMetadataCachePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.ECSModel, global::System.Boolean>
		{
			/// <summary>
			/// Hide constructor of singleton type.
			/// </summary>
			private CreateMetadataCachePropertyHandler()
			{
			}
			
			/// <summary>
			/// DomainPropertyId for this handler.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return global::ERPConnectServices.Designer.ECSModel.CreateMetadataCacheDomainPropertyId;
				}
			}
			
			/// <summary>
			/// Returns the current value of CreateMetadataCache for the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <returns>Current value of CreateMetadataCache.</returns>
			public sealed override global::System.Boolean GetValue(global::ERPConnectServices.Designer.ECSModel element)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				return element.createMetadataCachePropertyStorage;
			}

			/// <summary>
			/// Sets new value for CreateMetadataCache on the instance.
			/// </summary>
			/// <param name="element">Instance of ECSModel.</param>
			/// <param name="newValue">New value for CreateMetadataCache.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.ECSModel element, global::System.Boolean newValue)
			{
				if (element == null) throw new global::System.ArgumentNullException("element");
				global::System.Boolean oldValue = GetValue(element);
				// As with ReuseClasses, only a real flip raises the events.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.createMetadataCachePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Gets the singleton instance of the CreateMetadataCachePropertyHandler.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.ECSModel.CreateMetadataCachePropertyHandler Instance = new global::ERPConnectServices.Designer.ECSModel.CreateMetadataCachePropertyHandler();
		}
		
		#endregion
		
		#region Outward roles
		/// <summary>
		/// Returns a <see cref="global::Microsoft.VisualStudio.Modeling.LinkedElementCollection{T}">LinkedElementCollection</see> of '<see cref="global::ERPConnectServices.Designer.Table">Table</see>' instances related through the role 'ECSModel domain'.
		/// </summary>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table> Tables
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The collection is reached through the model end of ECSModelHasTables. Adding a
				// Table to it creates a link, and removing one deletes that link.
				return base.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table>, global::ERPConnectServices.Designer.Table>(global::ERPConnectServices.Designer.ECSModelHasTables.ECSModelDomainRoleId);
			}
		}
		
		/// <summary>
		/// Returns a <see cref="global::Microsoft.VisualStudio.Modeling.LinkedElementCollection{T}">LinkedElementCollection</see> of '<see cref="global::ERPConnectServices.Designer.Function">Function</see>' instances related through the role 'ECSModel domain'.
		/// </summary>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function> Functions
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The same as Tables, through the model end of ECSModelHasFunctions.
				return base.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function>, global::ERPConnectServices.Designer.Function>(global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId);
			}
		}
		
		/// <summary>
		/// Returns a <see cref="global::Microsoft.VisualStudio.Modeling.LinkedElementCollection{T}">LinkedElementCollection</see> of '<see cref="global::ERPConnectServices.Designer.XtractQL">XtractQL</see>' instances related through the role 'ECSModel domain'.
		/// </summary>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL> XtractQLs
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The same as Tables, through the model end of ECSModelHasXtractQLs.
				return base.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL>, global::ERPConnectServices.Designer.XtractQL>(global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId);
			}
		}
		#endregion
		#region Copy/Remove/Merge closure
		/// <summary>
		/// Merge Behavior: called during merge, on a referenced element (source) once a new reference
		/// has been established to a target element e.g., because source has been added to a
		/// diagram or a Package. This method determines whether to ignore this element. If yes, a warning
		/// is written out to the messages panel.
		/// </summary>
		/// <param name="rootElement">It is the root element being validated for closure purposes.</param>
		/// <param name="elementGroupPrototype">The element group prototype.</param>
		/// <returns><c>true</c> if this instance can merge the specified element group prototype; otherwise, <c>false</c>.</returns>
		protected override global::System.Boolean CanMerge(global::Microsoft.VisualStudio.Modeling.ProtoElementBase rootElement, global::Microsoft.VisualStudio.Modeling.ElementGroupPrototype elementGroupPrototype)
		{
			// A null prototype throws even when rootElement is null.
			if (elementGroupPrototype == null) throw new global::System.ArgumentNullException("elementGroupPrototype");
			if (rootElement != null)
			{
				// IsDerivedFrom also accepts subclasses of Table, Function and XtractQL, so a new
				// subclass can be merged without changes here. All three tests return true, so
				// their order does not matter.
				global::Microsoft.VisualStudio.Modeling.DomainClassInfo domainClass = Partition.DomainDataDirectory.GetDomainClass(rootElement.DomainClassId);
				if (domainClass.IsDerivedFrom(global::ERPConnectServices.Designer.Table.DomainClassId))
				{
					return true;
				}
				if (domainClass.IsDerivedFrom(global::ERPConnectServices.Designer.Function.DomainClassId))
				{
					return true;
				}
				if (domainClass.IsDerivedFrom(global::ERPConnectServices.Designer.XtractQL.DomainClassId))
				{
					return true;
				}
			}
			// Anything not matched above, including a null root element, is left to the base
			// class.
			return base.CanMerge(rootElement, elementGroupPrototype);
		}
		
		/// <summary>
		/// Merge Behavior: merge relate implementation.
		/// </summary>
		/// <param name="sourceElement">It is the element being merged.</param>
		/// <param name="elementGroup">The group of elements which are related, see ModelElement.Merge.</param>
		protected override void MergeRelate(global::Microsoft.VisualStudio.Modeling.ModelElement sourceElement, global::Microsoft.VisualStudio.Modeling.ElementGroup elementGroup)
		{
			// Types are tested in the order Table, Function, XtractQL. Each match is added to its
			// own collection, which links it to this model. An element that is none of the three
			// goes to the base class.
			if (sourceElement == null) throw new global::System.ArgumentNullException("sourceElement");
			global::ERPConnectServices.Designer.Table sourceTable = sourceElement as global::ERPConnectServices.Designer.Table;
			if (sourceTable != null)
			{
				Tables.Add(sourceTable);
			}
			else
			{
				global::ERPConnectServices.Designer.Function sourceFunction = sourceElement as global::ERPConnectServices.Designer.Function;
				if (sourceFunction != null)
				{
					Functions.Add(sourceFunction);
				}
				else
				{
					global::ERPConnectServices.Designer.XtractQL sourceXtractQL = sourceElement as global::ERPConnectServices.Designer.XtractQL;
					if (sourceXtractQL != null)
					{
						XtractQLs.Add(sourceXtractQL);
					}
					else
					{
						// Only extension elements get the extra check below. Every other leftover
						// type goes straight to the base class.
						if (sourceElement is global::Microsoft.VisualStudio.Modeling.ExtensionElement)
						{
							// CurrentTransaction is dereferenced without a check, so this branch
							// expects to run inside a transaction. An ExtensionElement is dropped
							// only when the top-level transaction context carries this key;
							// otherwise it falls through to the base class.
							if (sourceElement.Store.TransactionManager.CurrentTransaction.TopLevelTransaction.Context.ContextInfo.ContainsKey("{9DAFD42A-DC0E-4d78-8C3F-8266B2CF8B33}"))
							{
								// Don't copy elements created as part of auto-correct.
								return;
							}
							
						}
						base.MergeRelate(sourceElement, elementGroup);
					}
				}
			}
		}
		
		/// <summary>
		/// Merge Behavior: merge disconnect implementation.
		/// </summary>
		/// <param name="sourceElement">It is the element being deleted.</param>
		protected override void MergeDisconnect(global::Microsoft.VisualStudio.Modeling.ModelElement sourceElement)
		{
			// A null element throws before any type test is made.
			if (sourceElement == null) throw new global::System.ArgumentNullException("sourceElement");
			// This mirrors MergeRelate, with the same type order. Only the links between this
			// model and the element are deleted here.
			global::ERPConnectServices.Designer.Table sourceTable = sourceElement as global::ERPConnectServices.Designer.Table;
			if (sourceTable != null)
			{
				// GetLinks returns every link between this model and the table, so if there is
				// more than one, all of them are removed.
				foreach (global::ERPConnectServices.Designer.ECSModelHasTables element in global::ERPConnectServices.Designer.ECSModelHasTables.GetLinks(this, sourceTable))
				{
					element.Delete(global::ERPConnectServices.Designer.ECSModelHasTables.ECSModelDomainRoleId, global::ERPConnectServices.Designer.ECSModelHasTables.TableDomainRoleId);
				}
			}
			else
			{
				global::ERPConnectServices.Designer.Function sourceFunction = sourceElement as global::ERPConnectServices.Designer.Function;
				if (sourceFunction != null)
				{
					// Same as for tables: every link between this model and the function is
					// deleted.
					foreach (global::ERPConnectServices.Designer.ECSModelHasFunctions element in global::ERPConnectServices.Designer.ECSModelHasFunctions.GetLinks(this, sourceFunction))
					{
						element.Delete(global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId);
					}
				}
				else
				{
					global::ERPConnectServices.Designer.XtractQL sourceXtractQL = sourceElement as global::ERPConnectServices.Designer.XtractQL;
					if (sourceXtractQL != null)
					{
						// Same again for XtractQL: every link between this model and the element
						// is deleted.
						foreach (global::ERPConnectServices.Designer.ECSModelHasXtractQLs element in global::ERPConnectServices.Designer.ECSModelHasXtractQLs.GetLinks(this, sourceXtractQL))
						{
							element.Delete(global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId);
						}
					}
					else
					{
						// Elements that are not Table, Function or XtractQL are left to the base
						// class.
						base.MergeDisconnect(sourceElement);
					}
				}
			}
		}
		#endregion
		
		#region Validation methods
		
		/// <summary>
		/// Verifies that there are no ambiguities in resolving monikers.
		/// </summary>
		/// <param name="context">The validation context.</param>
		[global::Microsoft.VisualStudio.Modeling.Validation.ValidationMethod(global::Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Load | global::Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Menu | global::Microsoft.VisualStudio.Modeling.Validation.ValidationCategories.Open)]
		private void ValidateMonikerAmbiguity(global::Microsoft.VisualStudio.Modeling.Validation.ValidationContext context)
		{
			// This method runs for Load, Open and Menu validation alike, and the early return
			// applies to all three.
			if (Store.InSerializationTransaction)
			{
				// The post-load fix up will do validation.
				return;
			}
			
			// One dictionary, keyed by domain model id, is fetched for this store and then reused
			// for every element in the loop below.
			global::System.Collections.Generic.IDictionary<global::System.Guid, global::Microsoft.VisualStudio.Modeling.IMonikerResolver> resolvers = global::ERPConnectServices.Designer.ECSSerializationHelper.Instance.GetMonikerResolvers(Store);
			
			// This walks every element in the store, not only those this model contains. Elements
			// of other domain models in the same store are checked too, each with the resolver of
			// its own model.
			foreach (global::Microsoft.VisualStudio.Modeling.ModelElement element in Store.ElementDirectory.AllElements)
			{
				global::System.Guid domainModelId = element.GetDomainClass().DomainModel.Id;
				global::Microsoft.VisualStudio.Modeling.IMonikerResolver resolver = null; 
				// Only the resolver stored for the element's own domain model id is used. A
				// missing key or a null entry leaves that element unchecked without any error.
				if (resolvers.TryGetValue(domainModelId, out resolver) && resolver != null)
				{
					// Only SimpleMonikerResolver instances take part. Any other kind of resolver
					// is skipped here and again at the reset below.
					global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver simpleResolver = resolver as global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver;
					if (simpleResolver != null)
					{
						try
						{
							// ProcessAddedElement registers the element's moniker with the
							// resolver. An ambiguity therefore shows up when a later element in
							// the same pass repeats a moniker that is already registered.
							simpleResolver.ProcessAddedElement(element); // Throws exception on ambiguous monikers.
						}
						catch (global::Microsoft.VisualStudio.Modeling.AmbiguousMonikerException e)
						{
							// The error is logged against this model and against the clashing
							// element carried by the exception. The loop then goes on, so one run
							// reports every clash instead of stopping at the first. The text comes
							// from the "AmbiguousMoniker" resource and takes three values in this
							// order: the moniker, the name of the element being processed, and the
							// name of the element it clashes with.
							context.LogError(
								string.Format(global::System.Globalization.CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSDomainModel.SingletonResourceManager.GetString("AmbiguousMoniker"), e.Moniker, global::Microsoft.VisualStudio.Modeling.SerializationUtilities.GetElementName(element), global::Microsoft.VisualStudio.Modeling.SerializationUtilities.GetElementName(e.Element)),
								"AmbiguousMoniker",
								this,
								e.Element);
						}
					}
				}
			}
			
			// Each simple resolver is reset after the scan, so the monikers registered during this
			// pass do not stay in it once validation ends.
			foreach (global::Microsoft.VisualStudio.Modeling.IMonikerResolver resolver in resolvers.Values)
			{
				global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver simpleResolver = resolver as global::Microsoft.VisualStudio.Modeling.SimpleMonikerResolver;
				if (simpleResolver != null)
					simpleResolver.Reset();
			}
			// The dictionary is emptied once its resolvers have been reset; nothing after this
			// point reads it.
			resolvers.Clear();
		}
		#endregion
	}
	
}
#pragma warning restore 1591
