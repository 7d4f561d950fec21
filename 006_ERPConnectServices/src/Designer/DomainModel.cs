namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Table represents a Table.
	/// </summary>
	[System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectId("ad3d4207-745c-4dbe-b5c6-26cadbe87e86")]
	[global::Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Table.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Table.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	public class Table : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructor, domain class Id
		
		/// <summary>
		/// Table domain class id.
		/// </summary>
		public static readonly new global::System.Guid DomainClassId = new global::System.Guid(0xad3d4207, 0x745c, 0x4dbe, 0xb5, 0xc6, 0x26, 0xca, 0xdb, 0xe8, 0x7e, 0x86);
		
		/// <summary>
		/// Table constructor.
		/// </summary>
		/// <param name="store">Store where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public Table(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this((store != null ? store.DefaultPartitionForClass(DomainClassId) : null), propertyAssignments)
		{
		}
		
		/// <summary>
		/// Table constructor.
		/// </summary>
		/// <param name="partition">Partition where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public Table(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
		#endregion
		#region Properties and links (outgoing)
		#region Name domain property code

		/// <summary>
		/// Name domain property's value.
		/// </summary>
		private global::System.String namePropertyStorage = string.Empty;

		/// <summary>
		/// Gets or sets the value of Name domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("27b33b2f-8f59-4f29-97e7-2c9486d3b23a")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Table/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Table/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::Microsoft.VisualStudio.Modeling.ElementName]
		public global::System.String Name
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// Reads go straight to the field and raise nothing; only writes need the handler's
				// change path.
				return this.namePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Writes go through the shared handler instead of assigning namePropertyStorage,
				// so the change is announced with its old and new values. Assigning the field
				// directly would change Name silently. ReadOnly(true) on this property only stops
				// editing in the property grid; code can still set it here.
				global::ERPConnectServices.Designer.Table.NamePropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for Name.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(0x27b33b2f, 0x8f59, 0x4f29, 0x97, 0xe7, 0x2c, 0x94, 0x86, 0xd3, 0xb2, 0x3a);

		/// <summary>
		/// NamePropertyHandler
		/// </summary>
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, global::System.String>
		{
			/// <summary>
			/// The constructor is private so Instance is the only handler object. Every Table
			/// shares it, so it must not hold per-element state.
			/// </summary>
			private NamePropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// Name, so the handler and the attribute name the same domain property.
					return NameDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of Name domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.Table element)
			{
				// The cast to object makes this a plain reference test, whatever equality
				// operators the element type may define.
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				// This reads the field of the element passed in, because one handler instance
				// serves every Table.
				return element.namePropertyStorage;
			}

			/// <summary>
			/// Sets the value of Name domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.Table element, global::System.String newValue)
			{
				// Null is rejected before anything is read or announced, so a failed call changes
				// nothing.
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				// The old value is captured before the write so both values can be passed to the
				// change notifications.
				global::System.String oldValue = GetValue(element);
				// String != compares text, not references, so assigning an equal string is a no-op
				// and raises nothing. Null and empty differ: storage starts as string.Empty, so
				// setting null counts as a change and stores null.
				if (newValue != oldValue)
				{
					// This runs before the field changes, so the element still holds oldValue
					// while it runs. If it throws, the field is left untouched.
					this.ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					// This runs only after the field holds newValue, so listeners that read Name
					// see the new value.
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// NamePropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.Table.NamePropertyHandler Instance = new global::ERPConnectServices.Designer.Table.NamePropertyHandler();
		}
		#endregion
		#region InternalXML domain property code

		/// <summary>
		/// InternalXML domain property's value.
		/// </summary>
		private global::System.String internalXMLPropertyStorage = string.Empty;

		/// <summary>
		/// Gets or sets the value of InternalXML domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("599fd0b2-b56e-4964-a2ac-8dec3e5f0a7a")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Table/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Table/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		public global::System.String InternalXML
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// A new element returns string.Empty until a value is set. After null is assigned
				// this returns null, because the setter accepts it.
				return this.internalXMLPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// As with Name, the write must go through the handler so the change is announced.
				// ReadOnly(true) only affects the property grid.
				global::ERPConnectServices.Designer.Table.InternalXMLPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for InternalXML.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(0x599fd0b2, 0xb56e, 0x4964, 0xa2, 0xac, 0x8d, 0xec, 0x3e, 0x5f, 0xa, 0x7a);

		/// <summary>
		/// InternalXMLPropertyHandler
		/// </summary>
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, global::System.String>
		{
			private InternalXMLPropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// InternalXML.
					return InternalXMLDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of InternalXML domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.Table element)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.internalXMLPropertyStorage;
			}

			/// <summary>
			/// Sets the value of InternalXML domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.Table element, global::System.String newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// Text comparison: reassigning the same XML text does nothing. Going from
				// string.Empty to null, or back, is a change.
				if (newValue != oldValue)
				{
					// This runs before the write, so the element still holds the old XML while it
					// runs.
					this.ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					// This runs after the write, so listeners see the new XML.
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// InternalXMLPropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.Table.InternalXMLPropertyHandler Instance = new global::ERPConnectServices.Designer.Table.InternalXMLPropertyHandler();
		}
		#endregion
		#region NoCodeGeneration domain property code

		/// <summary>
		/// NoCodeGeneration domain property's value.
		/// </summary>
		private global::System.Boolean noCodeGenerationPropertyStorage;

		/// <summary>
		/// Gets or sets the value of NoCodeGeneration domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("40795ec8-822a-4d83-bcca-c105cbe4344c")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Table/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Table/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.Boolean NoCodeGeneration
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is false for a new element, the default of an unassigned Boolean field,
				// until set through the handler.
				return this.noCodeGenerationPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The write must go through the handler; assigning the field directly would skip
				// the change notifications.
				global::ERPConnectServices.Designer.Table.NoCodeGenerationPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for NoCodeGeneration.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(0x40795ec8, 0x822a, 0x4d83, 0xbc, 0xca, 0xc1, 0x05, 0xcb, 0xe4, 0x34, 0x4c);

		/// <summary>
		/// NoCodeGenerationPropertyHandler
		/// </summary>
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, global::System.Boolean>
		{
			private NoCodeGenerationPropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// NoCodeGeneration.
					return NoCodeGenerationDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of NoCodeGeneration domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			public sealed override global::System.Boolean GetValue(global::ERPConnectServices.Designer.Table element)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.noCodeGenerationPropertyStorage;
			}

			/// <summary>
			/// Sets the value of NoCodeGeneration domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.Table element, global::System.Boolean newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.Boolean oldValue = GetValue(element);
				// Setting the current value again is a no-op. Only a real flip, false to true or
				// true to false, raises the two notifications.
				if (newValue != oldValue)
				{
					// This runs before the write, while the element still holds oldValue.
					this.ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// NoCodeGenerationPropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.Table.NoCodeGenerationPropertyHandler Instance = new global::ERPConnectServices.Designer.Table.NoCodeGenerationPropertyHandler();
		}
		#endregion
		#region UseMultibyteExtraction domain property code

		/// <summary>
		/// UseMultibyteExtraction domain property's value.
		/// </summary>
		private global::System.Boolean useMultibyteExtractionPropertyStorage;

		/// <summary>
		/// Gets or sets the value of UseMultibyteExtraction domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("ca10197a-90d1-4da4-9a91-d704786838bf")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Table/UseMultibyteExtraction.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Table/UseMultibyteExtraction.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.Boolean UseMultibyteExtraction
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is false for a new table until set through the handler.
				return this.useMultibyteExtractionPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The write must go through the handler so the change is announced. Unlike Name
				// and InternalXML, this property carries no ReadOnly attribute.
				global::ERPConnectServices.Designer.Table.UseMultibyteExtractionPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for UseMultibyteExtraction.
		/// </summary>
		public static readonly global::System.Guid UseMultibyteExtractionDomainPropertyId = new global::System.Guid(0xca10197a, 0x90d1, 0x4da4, 0x9a, 0x91, 0xd7, 0x04, 0x78, 0x68, 0x38, 0xbf);

		/// <summary>
		/// UseMultibyteExtractionPropertyHandler
		/// </summary>
		internal sealed class UseMultibyteExtractionPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Table, global::System.Boolean>
		{
			private UseMultibyteExtractionPropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// UseMultibyteExtraction.
					return UseMultibyteExtractionDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of UseMultibyteExtraction domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			public sealed override global::System.Boolean GetValue(global::ERPConnectServices.Designer.Table element)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.useMultibyteExtractionPropertyStorage;
			}

			/// <summary>
			/// Sets the value of UseMultibyteExtraction domain property.
			/// </summary>
			/// <param name="element">Table instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.Table element, global::System.Boolean newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.Boolean oldValue = GetValue(element);
				// Setting the same value again raises nothing. Only a flip reaches the
				// notifications.
				if (newValue != oldValue)
				{
					// This runs before the write, while the element still holds oldValue.
					this.ValueChanging(element, oldValue, newValue);
					element.useMultibyteExtractionPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// UseMultibyteExtractionPropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.Table.UseMultibyteExtractionPropertyHandler Instance = new global::ERPConnectServices.Designer.Table.UseMultibyteExtractionPropertyHandler();
		}
		#endregion
		#region ECSModel link

		/// <summary>
		/// Links to ECSModel across outgoing domain role 'Table'.
		/// </summary>
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is null while the table is not linked to a model. The as cast also gives
				// null if the linked element is not an ECSModel.
				return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(this, ECSModelHasTables.TableDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The link lives in the store as an ECSModelHasTables relationship, with this
				// element in the Table role, not in a field of this class.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(this, ECSModelHasTables.TableDomainRoleId, value);
			}
		}
		#endregion
		#endregion
	}
}
namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Function represents a Function.
	/// </summary>
	[System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectId("6fc2458f-8e46-49b5-a15e-80ce477c5a33")]
	[global::Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	public class Function : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructor, domain class Id
		
		/// <summary>
		/// Function domain class id.
		/// </summary>
		public static readonly new global::System.Guid DomainClassId = new global::System.Guid(0x6fc2458f, 0x8e46, 0x49b5, 0xa1, 0x5e, 0x80, 0xce, 0x47, 0x7c, 0x5a, 0x33);
		
		/// <summary>
		/// Function constructor.
		/// </summary>
		/// <param name="store">Store where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public Function(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this((store != null ? store.DefaultPartitionForClass(DomainClassId) : null), propertyAssignments)
		{
		}
		
		/// <summary>
		/// Function constructor.
		/// </summary>
		/// <param name="partition">Partition where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public Function(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
		#endregion
		#region Properties and links (outgoing)
		#region Name domain property code

		/// <summary>
		/// Name domain property's value.
		/// </summary>
		private global::System.String namePropertyStorage = string.Empty;

		/// <summary>
		/// Gets or sets the value of Name domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("f99c8711-1315-4308-9de0-4fe5f079dedd")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::Microsoft.VisualStudio.Modeling.ElementName]
		public global::System.String Name
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// Reads bypass the handler; only writes need the change path.
				return this.namePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// As in Table, the write goes through the handler so the change is announced.
				// ReadOnly(true) only affects the property grid.
				global::ERPConnectServices.Designer.Function.NamePropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for Name.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(0xf99c8711, 0x1315, 0x4308, 0x9d, 0xe0, 0x4f, 0xe5, 0xf0, 0x79, 0xde, 0xdd);

		/// <summary>
		/// NamePropertyHandler
		/// </summary>
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Function, global::System.String>
		{
			/// <summary>
			/// The constructor is private so Instance is the only handler; all Function elements
			/// share it.
			/// </summary>
			private NamePropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// Function.Name. It differs from Table's Name id, so the two properties stay
					// distinct.
					return NameDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of Name domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.Function element)
			{
				// The cast to object makes this a plain reference test.
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.namePropertyStorage;
			}

			/// <summary>
			/// Sets the value of Name domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.Function element, global::System.String newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// Equal text is a no-op. Null versus the initial string.Empty counts as a change.
				if (newValue != oldValue)
				{
					// This runs before the write, while the element still holds oldValue. If it
					// throws, the field is untouched.
					this.ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					// This runs after the write, so listeners see the new Name.
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// NamePropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.Function.NamePropertyHandler Instance = new global::ERPConnectServices.Designer.Function.NamePropertyHandler();
		}
		#endregion
		#region InternalXML domain property code

		/// <summary>
		/// InternalXML domain property's value.
		/// </summary>
		private global::System.String internalXMLPropertyStorage = string.Empty;

		/// <summary>
		/// Gets or sets the value of InternalXML domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("4a190f4e-5668-417a-9e12-10d419232049")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		public global::System.String InternalXML
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is string.Empty for a new element. It can be null once null has been
				// assigned.
				return this.internalXMLPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The write goes through the handler so the change is announced.
				global::ERPConnectServices.Designer.Function.InternalXMLPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for InternalXML.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(0x4a190f4e, 0x5668, 0x417a, 0x9e, 0x12, 0x10, 0xd4, 0x19, 0x23, 0x20, 0x49);

		/// <summary>
		/// InternalXMLPropertyHandler
		/// </summary>
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Function, global::System.String>
		{
			private InternalXMLPropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// Function.InternalXML.
					return InternalXMLDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of InternalXML domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.Function element)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.internalXMLPropertyStorage;
			}

			/// <summary>
			/// Sets the value of InternalXML domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.Function element, global::System.String newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// Reassigning the same XML text does nothing. Empty to null is a change.
				if (newValue != oldValue)
				{
					// This runs before the write, while the element still holds the old XML.
					this.ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// InternalXMLPropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.Function.InternalXMLPropertyHandler Instance = new global::ERPConnectServices.Designer.Function.InternalXMLPropertyHandler();
		}
		#endregion
		#region NoCodeGeneration domain property code

		/// <summary>
		/// NoCodeGeneration domain property's value.
		/// </summary>
		private global::System.Boolean noCodeGenerationPropertyStorage;

		/// <summary>
		/// Gets or sets the value of NoCodeGeneration domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("5ad1d140-b679-4c43-835f-671ec94cce71")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.Boolean NoCodeGeneration
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is false for a new element until set.
				return this.noCodeGenerationPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The write goes through the handler so the change is announced.
				global::ERPConnectServices.Designer.Function.NoCodeGenerationPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for NoCodeGeneration.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(0x5ad1d140, 0xb679, 0x4c43, 0x83, 0x5f, 0x67, 0x1e, 0xc9, 0x4c, 0xce, 0x71);

		/// <summary>
		/// NoCodeGenerationPropertyHandler
		/// </summary>
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.Function, global::System.Boolean>
		{
			private NoCodeGenerationPropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// Function.NoCodeGeneration.
					return NoCodeGenerationDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of NoCodeGeneration domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			public sealed override global::System.Boolean GetValue(global::ERPConnectServices.Designer.Function element)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.noCodeGenerationPropertyStorage;
			}

			/// <summary>
			/// Sets the value of NoCodeGeneration domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.Function element, global::System.Boolean newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.Boolean oldValue = GetValue(element);
				// Only a real flip of the flag raises the two notifications.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// NoCodeGenerationPropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.Function.NoCodeGenerationPropertyHandler Instance = new global::ERPConnectServices.Designer.Function.NoCodeGenerationPropertyHandler();
		}
		#endregion
		#region ECSModel link

		/// <summary>
		/// Links to ECSModel across outgoing domain role 'Function'.
		/// </summary>
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is null while the function is not linked to a model, or if the linked
				// element is not an ECSModel.
				return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(this, ECSModelHasFunctions.FunctionDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The link lives in the store as an ECSModelHasFunctions relationship, with this
				// element in the Function role.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(this, ECSModelHasFunctions.FunctionDomainRoleId, value);
			}
		}
		#endregion
		#endregion
	}
}
namespace ERPConnectServices.Designer
{
	/// <summary>
	/// XtractQL represents a XtractQL.
	/// </summary>
	[System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectId("b799c662-f9df-42b5-8e12-32f9854ef7fc")]
	[global::Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	public class XtractQL : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructor, domain class Id
		
		/// <summary>
		/// XtractQL domain class id.
		/// </summary>
		public static readonly new global::System.Guid DomainClassId = new global::System.Guid(0xb799c662, 0xf9df, 0x42b5, 0x8e, 0x12, 0x32, 0xf9, 0x85, 0x4e, 0xf7, 0xfc);
		
		/// <summary>
		/// XtractQL constructor.
		/// </summary>
		/// <param name="store">Store where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public XtractQL(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this((store != null ? store.DefaultPartitionForClass(DomainClassId) : null), propertyAssignments)
		{
		}
		
		/// <summary>
		/// XtractQL constructor.
		/// </summary>
		/// <param name="partition">Partition where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once the element is created.</param>
		public XtractQL(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
		#endregion
		#region Properties and links (outgoing)
		#region Name domain property code

		/// <summary>
		/// Name domain property's value.
		/// </summary>
		private global::System.String namePropertyStorage = string.Empty;

		/// <summary>
		/// Gets or sets the value of Name domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("2c133cbb-d1a8-46e9-acdf-27bfdce2f35d")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::Microsoft.VisualStudio.Modeling.ElementName]
		public global::System.String Name
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// Reads bypass the handler; only writes need the change path.
				return this.namePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// As in Table, the write goes through the handler so the change is announced.
				// ReadOnly(true) only affects the property grid.
				global::ERPConnectServices.Designer.XtractQL.NamePropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for Name.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(0x2c133cbb, 0xd1a8, 0x46e9, 0xac, 0xdf, 0x27, 0xbf, 0xdc, 0xe2, 0xf3, 0x5d);

		/// <summary>
		/// NamePropertyHandler
		/// </summary>
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.XtractQL, global::System.String>
		{
			/// <summary>
			/// The constructor is private so Instance is the only handler; all XtractQL elements
			/// share it.
			/// </summary>
			private NamePropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// XtractQL.Name.
					return NameDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of Name domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.XtractQL element)
			{
				// The cast to object makes this a plain reference test.
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.namePropertyStorage;
			}

			/// <summary>
			/// Sets the value of Name domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.XtractQL element, global::System.String newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// Equal text is a no-op. Null versus the initial string.Empty counts as a change.
				if (newValue != oldValue)
				{
					// This runs before the write, while the element still holds oldValue. If it
					// throws, the field is untouched.
					this.ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					// This runs after the write, so listeners see the new Name.
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// NamePropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.XtractQL.NamePropertyHandler Instance = new global::ERPConnectServices.Designer.XtractQL.NamePropertyHandler();
		}
		#endregion
		#region InternalXML domain property code

		/// <summary>
		/// InternalXML domain property's value.
		/// </summary>
		private global::System.String internalXMLPropertyStorage = string.Empty;

		/// <summary>
		/// Gets or sets the value of InternalXML domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("8b9fad8c-4d62-4614-ab14-5775964b0017")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		public global::System.String InternalXML
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is string.Empty for a new element. It can be null once null has been
				// assigned.
				return this.internalXMLPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The write goes through the handler so the change is announced.
				global::ERPConnectServices.Designer.XtractQL.InternalXMLPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for InternalXML.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(0x8b9fad8c, 0x4d62, 0x4614, 0xab, 0x14, 0x57, 0x75, 0x96, 0x4b, 0x00, 0x17);

		/// <summary>
		/// InternalXMLPropertyHandler
		/// </summary>
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.XtractQL, global::System.String>
		{
			private InternalXMLPropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// XtractQL.InternalXML.
					return InternalXMLDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of InternalXML domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			public sealed override global::System.String GetValue(global::ERPConnectServices.Designer.XtractQL element)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.internalXMLPropertyStorage;
			}

			/// <summary>
			/// Sets the value of InternalXML domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.XtractQL element, global::System.String newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.String oldValue = GetValue(element);
				// Reassigning the same XML text does nothing. Empty to null is a change.
				if (newValue != oldValue)
				{
					// This runs before the write, while the element still holds the old XML.
					this.ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// InternalXMLPropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.XtractQL.InternalXMLPropertyHandler Instance = new global::ERPConnectServices.Designer.XtractQL.InternalXMLPropertyHandler();
		}
		#endregion
		#region NoCodeGeneration domain property code

		/// <summary>
		/// NoCodeGeneration domain property's value.
		/// </summary>
		private global::System.Boolean noCodeGenerationPropertyStorage;

		/// <summary>
		/// Gets or sets the value of NoCodeGeneration domain property.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectId("be25eaff-0a52-4577-b8bb-dfc20d6b108c")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public global::System.Boolean NoCodeGeneration
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is false for a new element until set.
				return this.noCodeGenerationPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The write goes through the handler so the change is announced.
				global::ERPConnectServices.Designer.XtractQL.NoCodeGenerationPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// DomainProperty Id for NoCodeGeneration.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(0xbe25eaff, 0x0a52, 0x4577, 0xb8, 0xbb, 0xdf, 0xc2, 0x0d, 0x6b, 0x10, 0x8c);

		/// <summary>
		/// NoCodeGenerationPropertyHandler
		/// </summary>
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<global::ERPConnectServices.Designer.XtractQL, global::System.Boolean>
		{
			private NoCodeGenerationPropertyHandler()
				: base()
			{
			}
			
			/// <summary>
			/// Returns DomainProperty Id.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This must stay identical to the Guid in the DomainObjectId attribute on
					// XtractQL.NoCodeGeneration.
					return NoCodeGenerationDomainPropertyId;
				}
			}
			/// <summary>
			/// Gets the value of NoCodeGeneration domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			public sealed override global::System.Boolean GetValue(global::ERPConnectServices.Designer.XtractQL element)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				return element.noCodeGenerationPropertyStorage;
			}

			/// <summary>
			/// Sets the value of NoCodeGeneration domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <param name="newValue">New value.</param>
			public sealed override void SetValue(global::ERPConnectServices.Designer.XtractQL element, global::System.Boolean newValue)
			{
				if (null == (object)element) throw new global::System.ArgumentNullException("element");
				global::System.Boolean oldValue = GetValue(element);
				// Only a real flip of the flag raises the two notifications.
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// NoCodeGenerationPropertyHandler singleton.
			/// </summary>
			public static readonly global::ERPConnectServices.Designer.XtractQL.NoCodeGenerationPropertyHandler Instance = new global::ERPConnectServices.Designer.XtractQL.NoCodeGenerationPropertyHandler();
		}
		#endregion
		#region ECSModel link

		/// <summary>
		/// Links to ECSModel across outgoing domain role 'XtractQL'.
		/// </summary>
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is null while the element is not linked to a model, or if the linked
				// element is not an ECSModel.
				return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(this, ECSModelHasXtractQLs.XtractQLDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The link lives in the store as an ECSModelHasXtractQLs relationship, with this
				// element in the XtractQL role.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(this, ECSModelHasXtractQLs.XtractQLDomainRoleId, value);
			}
		}
		#endregion
		#endregion
	}
}
