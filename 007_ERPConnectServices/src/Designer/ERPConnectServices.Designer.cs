#pragma warning disable 1591

namespace ERPConnectServices.Designer
{
	#region Function class

	/// <summary>
	/// Function has been defined in the designer.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainObjectId("6fc2458f-8e46-49b5-a15e-80ce477c5a33")]
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::System.CLSCompliant(true)]
	[global::System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	public class Function : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructors, domain class Id
		
		/// <summary>
		/// Creates Function instance.
		/// </summary>
		/// <param name="store">Store where instance is created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once instance is initialized.</param>
		public Function(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this(store != null ? store.DefaultPartitionForClass(DomainClassId) : null, propertyAssignments)
		{
		}

		/// <summary>
		/// Creates Function instance.
		/// </summary>
		/// <param name="partition">Partition where instance is created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once instance is initialized.</param>
		public Function(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}

		/// <summary>
		/// Domain class Id for Function.
		/// </summary>
		public static readonly new global::System.Guid DomainClassId = new global::System.Guid(0x6fc2458f, 0x8e46, 0x49b5, 0xa1, 0x5e, 0x80, 0xce, 0x47, 0x7c, 0x5a, 0x33);

		#endregion
		#region NamePropertyHandler class

		/// <summary>
		/// NamePropertyHandler.
		/// </summary>
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<Function, string>
		{
			private NamePropertyHandler()
			{
			}
			
			/// <summary>
			/// Gets unique identifier (GUID) of NameDomainPropertyId domain property.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return Function.NameDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets value of NameDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <returns>Property value.</returns>
			public sealed override string GetValue(Function element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.namePropertyStorage;
			}

			/// <summary>
			/// Sets new value of NameDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <param name="newValue">New property value.</param>
			public sealed override void SetValue(Function element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly NamePropertyHandler Instance = new NamePropertyHandler();
		}
		#endregion
		#region Name domain property code
		
		/// <summary>
		/// Domain Property Id for Name.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(0xf99c8711, 0x1315, 0x4308, 0x9d, 0xe0, 0x4f, 0xe5, 0xf0, 0x79, 0xde, 0xdd);
		
		/// <summary>
		/// Name domain property.
		/// Identifies the diagram element.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[Microsoft.VisualStudio.Modeling.ElementName]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("f99c8711-1315-4308-9de0-4fe5f079dedd")]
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
				Function.NamePropertyHandler.Instance.SetValue(
					this,
					value);
			}
		}

		/// <summary>
		/// Storage for Name.
		/// </summary>
		private string namePropertyStorage = string.Empty;
		#endregion
		#region InternalXMLPropertyHandler class

		/// <summary>
		/// InternalXMLPropertyHandler.
		/// </summary>
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<Function, string>
		{
			private InternalXMLPropertyHandler()
			{
			}
			
			/// <summary>
			/// Gets unique identifier (GUID) of InternalXMLDomainPropertyId domain property.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return Function.InternalXMLDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets value of InternalXMLDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <returns>Property value.</returns>
			public sealed override string GetValue(Function element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.internalXMLPropertyStorage;
			}

			/// <summary>
			/// Sets new value of InternalXMLDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <param name="newValue">New property value.</param>
			public sealed override void SetValue(Function element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly InternalXMLPropertyHandler Instance = new InternalXMLPropertyHandler();
		}
		#endregion
		#region InternalXML domain property code
		
		/// <summary>
		/// Domain Property Id for InternalXML.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(0x4a190f4e, 0x5668, 0x417a, 0x9e, 0x12, 0x10, 0xd4, 0x19, 0x23, 0x20, 0x49);
		
		/// <summary>
		/// InternalXML domain property.
		/// Used to persist the internal representation.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("4a190f4e-5668-417a-9e12-10d419232049")]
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
				Function.InternalXMLPropertyHandler.Instance.SetValue(
					this,
					value);
			}
		}

		/// <summary>
		/// Storage for InternalXML.
		/// </summary>
		private string internalXMLPropertyStorage = string.Empty;
		#endregion
		#region NoCodeGenerationPropertyHandler class

		/// <summary>
		/// NoCodeGenerationPropertyHandler.
		/// </summary>
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<Function, bool>
		{
			private NoCodeGenerationPropertyHandler()
			{
			}
			
			/// <summary>
			/// Gets unique identifier (GUID) of NoCodeGenerationDomainPropertyId domain property.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return Function.NoCodeGenerationDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets value of NoCodeGenerationDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <returns>Property value.</returns>
			public sealed override bool GetValue(Function element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.noCodeGenerationPropertyStorage;
			}

			/// <summary>
			/// Sets new value of NoCodeGenerationDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">Function instance.</param>
			/// <param name="newValue">New property value.</param>
			public sealed override void SetValue(Function element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly NoCodeGenerationPropertyHandler Instance = new NoCodeGenerationPropertyHandler();
		}
		#endregion
		#region NoCodeGeneration domain property code
		
		/// <summary>
		/// Domain Property Id for NoCodeGeneration.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(0x5ad1d140, 0xb679, 0x4c43, 0x83, 0x5f, 0x67, 0x1e, 0xc9, 0x4c, 0xce, 0x71);
		
		/// <summary>
		/// NoCodeGeneration domain property.
		/// Controls code generation.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.Function/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.Function/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("5ad1d140-b679-4c43-835f-671ec94cce71")]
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
				Function.NoCodeGenerationPropertyHandler.Instance.SetValue(
					this,
					value);
			}
		}

		/// <summary>
		/// Storage for NoCodeGeneration.
		/// </summary>
		private bool noCodeGenerationPropertyStorage = false;
		#endregion
		#region ECSModel domain role code

		/// <summary>
		/// Domain role player property.
		/// Contains current linked element as ECSModel type instance.
		/// </summary>
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(this, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(this, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId, value);
			}
		}

		#endregion
	}
	#endregion

	#region XtractQL class

	/// <summary>
	/// XtractQL has been defined in the designer.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainObjectId("b799c662-f9df-42b5-8e12-32f9854ef7fc")]
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::System.CLSCompliant(true)]
	[global::System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	public class XtractQL : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructors, domain class Id
		
		/// <summary>
		/// Creates XtractQL instance.
		/// </summary>
		/// <param name="store">Store where instance is created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once instance is initialized.</param>
		public XtractQL(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this(store != null ? store.DefaultPartitionForClass(DomainClassId) : null, propertyAssignments)
		{
		}

		/// <summary>
		/// Creates XtractQL instance.
		/// </summary>
		/// <param name="partition">Partition where instance is created.</param>
		/// <param name="propertyAssignments">List of domain property id/value pairs to set once instance is initialized.</param>
		public XtractQL(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}

		/// <summary>
		/// Domain class Id for XtractQL.
		/// </summary>
		public static readonly new global::System.Guid DomainClassId = new global::System.Guid(0xb799c662, 0xf9df, 0x42b5, 0x8e, 0x12, 0x32, 0xf9, 0x85, 0x4e, 0xf7, 0xfc);

		#endregion
		#region NamePropertyHandler class

		/// <summary>
		/// NamePropertyHandler.
		/// </summary>
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<XtractQL, string>
		{
			private NamePropertyHandler()
			{
			}
			
			/// <summary>
			/// Gets unique identifier (GUID) of NameDomainPropertyId domain property.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return XtractQL.NameDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets value of NameDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <returns>Property value.</returns>
			public sealed override string GetValue(XtractQL element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.namePropertyStorage;
			}

			/// <summary>
			/// Sets new value of NameDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <param name="newValue">New property value.</param>
			public sealed override void SetValue(XtractQL element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly NamePropertyHandler Instance = new NamePropertyHandler();
		}
		#endregion
		#region Name domain property code
		
		/// <summary>
		/// Domain Property Id for Name.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(0x2c133cbb, 0xd1a8, 0x46e9, 0xac, 0xdf, 0x27, 0xbf, 0xdc, 0xe2, 0xf3, 0x5d);
		
		/// <summary>
		/// Name domain property.
		/// Identifies the diagram element.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[Microsoft.VisualStudio.Modeling.ElementName]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("2c133cbb-d1a8-46e9-acdf-27bfdce2f35d")]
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
				XtractQL.NamePropertyHandler.Instance.SetValue(
					this,
					value);
			}
		}

		/// <summary>
		/// Storage for Name.
		/// </summary>
		private string namePropertyStorage = string.Empty;
		#endregion
		#region InternalXMLPropertyHandler class

		/// <summary>
		/// InternalXMLPropertyHandler.
		/// </summary>
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<XtractQL, string>
		{
			private InternalXMLPropertyHandler()
			{
			}
			
			/// <summary>
			/// Gets unique identifier (GUID) of InternalXMLDomainPropertyId domain property.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return XtractQL.InternalXMLDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets value of InternalXMLDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <returns>Property value.</returns>
			public sealed override string GetValue(XtractQL element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.internalXMLPropertyStorage;
			}

			/// <summary>
			/// Sets new value of InternalXMLDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <param name="newValue">New property value.</param>
			public sealed override void SetValue(XtractQL element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly InternalXMLPropertyHandler Instance = new InternalXMLPropertyHandler();
		}
		#endregion
		#region InternalXML domain property code
		
		/// <summary>
		/// Domain Property Id for InternalXML.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(0x8b9fad8c, 0x4d62, 0x4614, 0xab, 0x14, 0x57, 0x75, 0x96, 0x4b, 0x0, 0x17);
		
		/// <summary>
		/// InternalXML domain property.
		/// Used to persist the internal representation.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("8b9fad8c-4d62-4614-ab14-5775964b0017")]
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
				XtractQL.InternalXMLPropertyHandler.Instance.SetValue(
					this,
					value);
			}
		}

		/// <summary>
		/// Storage for InternalXML.
		/// </summary>
		private string internalXMLPropertyStorage = string.Empty;
		#endregion
		#region NoCodeGenerationPropertyHandler class

		/// <summary>
		/// NoCodeGenerationPropertyHandler.
		/// </summary>
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<XtractQL, bool>
		{
			private NoCodeGenerationPropertyHandler()
			{
			}
			
			/// <summary>
			/// Gets unique identifier (GUID) of NoCodeGenerationDomainPropertyId domain property.
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return XtractQL.NoCodeGenerationDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets value of NoCodeGenerationDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <returns>Property value.</returns>
			public sealed override bool GetValue(XtractQL element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.noCodeGenerationPropertyStorage;
			}

			/// <summary>
			/// Sets new value of NoCodeGenerationDomainPropertyId domain property.
			/// </summary>
			/// <param name="element">XtractQL instance.</param>
			/// <param name="newValue">New property value.</param>
			public sealed override void SetValue(XtractQL element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
			
			/// <summary>
			/// Handler instance.
			/// </summary>
			public static readonly NoCodeGenerationPropertyHandler Instance = new NoCodeGenerationPropertyHandler();
		}
		#endregion
		#region NoCodeGeneration domain property code
		
		/// <summary>
		/// Domain Property Id for NoCodeGeneration.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(0xbe25eaff, 0x0a52, 0x4577, 0xb8, 0xbb, 0xdf, 0xc2, 0x0d, 0x6b, 0x10, 0x8c);
		
		/// <summary>
		/// NoCodeGeneration domain property.
		/// Controls code generation.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.XtractQL/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.XtractQL/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectId("be25eaff-0a52-4577-b8bb-dfc20d6b108c")]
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
				XtractQL.NoCodeGenerationPropertyHandler.Instance.SetValue(
					this,
					value);
			}
		}

		/// <summary>
		/// Storage for NoCodeGeneration.
		/// </summary>
		private bool noCodeGenerationPropertyStorage = false;
		#endregion
		#region ECSModel domain role code

		/// <summary>
		/// Domain role player property.
		/// Contains current linked element as ECSModel type instance.
		/// </summary>
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(this, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(this, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId, value);
			}
		}

		#endregion
	}
	#endregion
	#region ECSModelHasTables link relationship


	/// <summary>
	/// Relationship ECSModelHasTables.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainObjectId("41ad0469-0c44-4aa8-8c01-374cc77a0390")]
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasTables.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasTables.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.DomainRelationship(IsEmbedding = true)]
	[Microsoft.VisualStudio.Modeling.DomainModelOwner(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::System.CLSCompliant(true)]
	public class ECSModelHasTables : global::Microsoft.VisualStudio.Modeling.ElementLink
	{
		#region Constructors, domain relationship Id

		/// <summary>
		/// Creates ECSModelHasTables link.
		/// </summary>
		/// <param name="source">ECSModel role player.</param>
		/// <param name="target">Table role player.</param>
		public ECSModelHasTables(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Table target)
			: base(
				source != null ? source.Partition : null,
				new global::Microsoft.VisualStudio.Modeling.RoleAssignment[] {
					new global::Microsoft.VisualStudio.Modeling.RoleAssignment(ECSModelHasTables.ECSModelDomainRoleId, source),
					new global::Microsoft.VisualStudio.Modeling.RoleAssignment(ECSModelHasTables.TableDomainRoleId, target) },
				null)
		{
		}

		/// <summary>
		/// Creates ECSModelHasTables link.
		/// </summary>
		/// <param name="store">Store where instance is created.</param>
		/// <param name="roleAssignments">List of relationship role assignments for the new link.</param>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: this(store, roleAssignments, null)
		{
		}

		/// <summary>
		/// Creates ECSModelHasTables link.
		/// </summary>
		/// <param name="store">Store where instance is created.</param>
		/// <param name="roleAssignments">List of relationship role assignments for the new link.</param>
		/// <param name="propertyAssignments">List of relationship property assignments for the new link.</param>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Store store, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base((store != null ? store.DefaultPartitionForClass(DomainClassId) : null), roleAssignments, propertyAssignments)
		{
		}

		/// <summary>
		/// Creates ECSModelHasTables link.
		/// </summary>
		/// <param name="partition">Partition where instance is created.</param>
		/// <param name="roleAssignments">List of relationship role assignments for the new link.</param>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: this(partition, roleAssignments, null)
		{
		}

		/// <summary>
		/// Creates ECSModelHasTables link.
		/// </summary>
		/// <param name="partition">Partition where instance is created.</param>
		/// <param name="roleAssignments">List of relationship role assignments for the new link.</param>
		/// <param name="propertyAssignments">List of relationship property assignments for the new link.</param>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Partition partition, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, roleAssignments, propertyAssignments)
		{
		}

		/// <summary>
		/// Domain class Id for ECSModelHasTables.
		/// </summary>
		public static readonly new global::System.Guid DomainClassId = new global::System.Guid(0x41ad0469, 0x0c44, 0x4aa8, 0x8c, 0x01, 0x37, 0x4c, 0xc7, 0x7a, 0x03, 0x90);

		/// <summary>
		/// ECSModel domain role Id.
		/// </summary>
		public static readonly global::System.Guid ECSModelDomainRoleId = new global::System.Guid(0x873f1efd, 0x789f, 0x4e56, 0x9e, 0x1b, 0x09, 0x82, 0x55, 0xda, 0x2c, 0x2c);

		/// <summary>
		/// Table domain role Id.
		/// </summary>
		public static readonly global::System.Guid TableDomainRoleId = new global::System.Guid(0xb3469fc5, 0xd656, 0x42b8, 0xad, 0x5d, 0xd1, 0xc7, 0xd4, 0xd8, 0x9b, 0xf4);
		#endregion

		/// <summary>
		/// ECSModel domain role property.
		/// Contains current role player as ECSModel type instance.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.DomainObjectId("873f1efd-789f-4e56-9e1b-098255da2c2c")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasTables/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasTables/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainRole(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Source, PropertyName = "Tables", PropertyDisplayNameKey = "ERPConnectServices.Designer.ECSModelHasTables/ECSModel.PropertyDisplayName", Multiplicity = Microsoft.VisualStudio.Modeling.Multiplicity.ZeroMany, PropagatesCopy = Microsoft.VisualStudio.Modeling.PropagatesCopyOption.PropagateCopyToLinkAndOppositeRolePlayer)]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return (global::ERPConnectServices.Designer.ECSModel)global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, ECSModelDomainRoleId);
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, ECSModelDomainRoleId, value);
			}
		}

		/// <summary>
		/// Table domain role getter.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.Table element)
		{
			return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(element, TableDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
		}
		
		/// <summary>
		/// Table domain role setter.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static void SetECSModel(global::ERPConnectServices.Designer.Table element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(element, TableDomainRoleId, newECSModel);
		}
		
		/// <summary>
		/// Table domain role property.
		/// Contains current role player as Table type instance.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.DomainObjectId("b3469fc5-d656-42b8-ad5d-d1c7d4d89bf4")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasTables/Table.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasTables/Table.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainRole(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Target, PropertyName = "ECSModel", PropertyDisplayNameKey = "ERPConnectServices.Designer.ECSModelHasTables/Table.PropertyDisplayName", Multiplicity = Microsoft.VisualStudio.Modeling.Multiplicity.One, PropagatesDelete = true, PropagatesCopy = Microsoft.VisualStudio.Modeling.PropagatesCopyOption.DoNotPropagateCopy)]
		public virtual global::ERPConnectServices.Designer.Table Table
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return (global::ERPConnectServices.Designer.Table)global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, TableDomainRoleId);
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, TableDomainRoleId, value);
			}
		}

		/// <summary>
		/// ECSModel domain role collection getter.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table> GetTables(global::ERPConnectServices.Designer.ECSModel element)
		{
			return global::Microsoft.VisualStudio.Modeling.ModelElement.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table>, global::ERPConnectServices.Designer.Table>(element, ECSModelDomainRoleId);
		}

		/// <summary>
		/// Returns a read-only list containing all links in which the specified ECSModel instance is the ECSModel.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasTables> GetLinksToTables(global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(eCSModelInstance, ECSModelDomainRoleId);
		}
		
		/// <summary>
		/// Return the single link to the ECSModel instance in which the specified Table instance is the Table, or null if the Table is not in such a link.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasTables GetLinkToECSModel(global::ERPConnectServices.Designer.Table tableInstance)
		{
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasTables> links = global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(tableInstance, TableDomainRoleId);
			if (links.Count == 0)
			{
				return null;
			}
			return links[0];
		}

		/// <summary>
		/// Returns a read-only list of all links from the specified ECSModel instance to the specified Table instance, in the role player order.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasTables> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Table target)
		{
			System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasTables> links = new System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasTables>();
			foreach (global::ERPConnectServices.Designer.ECSModelHasTables link in global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(source, ECSModelDomainRoleId))
			{
				if (target.Equals(link.Table))
				{
					links.Add(link);
				}
			}
			return links.AsReadOnly();
		}
		
		/// <summary>
		/// Returns the first instance of the ECSModelHasTables link in which the specified ECSModel is related to the specified Table, or null if there is no such link.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasTables GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Table target)
		{
			foreach (global::ERPConnectServices.Designer.ECSModelHasTables link in global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(source, ECSModelDomainRoleId))
			{
				if (target.Equals(link.Table))
				{
					return link;
				}
			}
			return null;
		}
	}
	#endregion
}
#pragma warning restore 1591
