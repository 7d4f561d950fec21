namespace ERPConnectServices.Designer
{
	#region Domain types

	#region Function

	/// <summary>
	/// Represents the domain class 'ERPConnectServices.Designer.Function'.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Function.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Function.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	[global::System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("6fc2458f-8e46-49b5-a15e-80ce477c5a33")]
	public class Function : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructor, domain class Id

		/// <summary>
		/// Domain Class Id for Function
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0x6fc2458f, unchecked((short)0x8e46), unchecked((short)0x49b5), new byte[] {0xa1,0x5e,0x80,0xce,0x47,0x7c,0x5a,0x33});

		/// <summary>
		/// Function constructor.
		/// </summary>
		/// <param name="store">Store where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id and value pairs.</param>
		/// <remarks>
		/// Calls the corresponding constructor with the <see cref="global::Microsoft.VisualStudio.Modeling.Partition"/> parameter.
		/// </remarks>
		public Function(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this(store != null ? store.DefaultPartitionForClass(Function.DomainClassId) : null, propertyAssignments)
		{
		}

		/// <summary>
		/// Function constructor.
		/// </summary>
		/// <param name="partition">Partition where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id and value pairs.</param>
		/// <remarks>
		/// Sets the properties to their initial values (if specified in the domain model).
		/// </remarks>
		public Function(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
			#endregion
		#region Property Name

		/// <summary>
		/// Storage for Name
		/// </summary>
		private string namePropertyStorage= string.Empty;

		/// <summary>
		/// The domain property id specifying member Name.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(unchecked((int)0xf99c8711), unchecked((short)0x1315), unchecked((short)0x4308), new byte[] {0x9d,0xe0,0x4f,0xe5,0xf0,0x79,0xde,0xdd});

		/// <summary>
		/// Gets or sets the value of property Name.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("f99c8711-1315-4308-9de0-4fe5f079dedd")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Function/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Function/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::Microsoft.VisualStudio.Modeling.ElementNameAttribute()]
		public string Name
		{
			// DebuggerStepThrough keeps the debugger from stopping in these generated accessors.
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return namePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The setter routes through the handler rather than writing namePropertyStorage,
				// so the store is notified of every change.
				NamePropertyHandler.Instance.SetValue(this, value);
			}
		}

		/// <summary>
		/// There is one shared handler per property. The private constructor and the static
		/// Instance ensure all access to this property goes through the same object.
		/// </summary>
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<Function, string>
		{
			private NamePropertyHandler()
			{
			}

			public static readonly NamePropertyHandler Instance = new NamePropertyHandler();

			/// <summary>
			/// Gets the domain property id of the property handled by this instance.
			/// </summary>
			/// <value>
			/// The domain property id of the property handled by this instance.
			/// </value>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This ties the handler to the Name property id, which the store uses to find
					// the property.
					return NameDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to get the property value.</param>
			/// <returns>
			/// Property value.
			/// </returns>
			public sealed override string GetValue(Function element)
			{
				// A null element throws ArgumentNullException rather than returning a default
				// value.
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				// This reads the field directly, bypassing the public getter.
				return element.namePropertyStorage;
			}

			/// <summary>
			/// Sets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to set the property value.</param>
			/// <param name="newValue">Value to set.</param>
			public sealed override void SetValue(Function element, string newValue)
			{
				// The null check comes before GetValue, so the exception names "element" from this
				// method.
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = GetValue(element);
				// Equal values return early, so ValueChanging and ValueChanged never fire for a
				// no-op assignment. String != compares by value, so assigning an equal string with
				// a different reference still counts as no change.
				if (newValue != oldValue)
				{
					// ValueChanging must run before the field is written and ValueChanged after
					// it, so the handlers see the old value and then the new value in that order.
					// Writing the field directly would skip both notifications.
					this.ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region Property InternalXML

		/// <summary>
		/// Storage for InternalXML
		/// </summary>
		private string internalXMLPropertyStorage = string.Empty;

		/// <summary>
		/// The domain property id specifying member InternalXML.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(0x4a190f4e, 0x5668, 0x417a, new byte[] {0x9e,0x12,0x10,0xd4,0x19,0x23,0x20,0x49});

		/// <summary>
		/// Gets or sets the value of property InternalXML.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("4a190f4e-5668-417a-9e12-10d419232049")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Function/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Function/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::System.ComponentModel.Editor(typeof(Designer.InternalXMLPropertyEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		public string InternalXML
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return internalXMLPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The setter goes through the handler, not the field, so changes raise
				// ValueChanging and ValueChanged like any other domain property.
				InternalXMLPropertyHandler.Instance.SetValue(this, value);
			}
		}

		/// <summary>
		/// There is a single handler instance for InternalXML, reachable only through Instance.
		/// </summary>
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<Function, string>
		{
			private InternalXMLPropertyHandler()
			{
			}

			public static readonly InternalXMLPropertyHandler Instance = new InternalXMLPropertyHandler();

			/// <summary>
			/// Gets the domain property id of the property handled by this instance.
			/// </summary>
			/// <value>
			/// The domain property id of the property handled by this instance.
			/// </value>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This ties the handler to the InternalXML property id.
					return InternalXMLDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to get the property value.</param>
			/// <returns>
			/// Property value.
			/// </returns>
			public sealed override string GetValue(Function element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				// This reads the field directly. The value starts as an empty string, not null.
				return element.internalXMLPropertyStorage;
			}

			/// <summary>
			/// Sets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to set the property value.</param>
			/// <param name="newValue">Value to set.</param>
			public sealed override void SetValue(Function element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					// Same order as for Name: notify, write, notify. An unchanged value raises no
					// events.
					this.ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region Property NoCodeGeneration

		/// <summary>
		/// Storage for NoCodeGeneration
		/// </summary>
		private bool noCodeGenerationPropertyStorage;

		/// <summary>
		/// The domain property id specifying member NoCodeGeneration.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(0x5ad1d140, unchecked((short)0xb679), 0x4c43, new byte[] {0x83,0x5f,0x67,0x1e,0xc9,0x4c,0xce,0x71});

		/// <summary>
		/// Gets or sets the value of property NoCodeGeneration.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("5ad1d140-b679-4c43-835f-671ec94cce71")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.Function/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.Function/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public bool NoCodeGeneration
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return noCodeGenerationPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// The setter goes through the handler so the store is notified of the change. The
				// storage field defaults to false, so code is generated unless this flag is set.
				NoCodeGenerationPropertyHandler.Instance.SetValue(this, value);
			}
		}

		/// <summary>
		/// There is a single handler instance for NoCodeGeneration, reachable only through
		/// Instance.
		/// </summary>
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<Function, bool>
		{
			private NoCodeGenerationPropertyHandler()
			{
			}

			public static readonly NoCodeGenerationPropertyHandler Instance = new NoCodeGenerationPropertyHandler();

			/// <summary>
			/// Gets the domain property id of the property handled by this instance.
			/// </summary>
			/// <value>
			/// The domain property id of the property handled by this instance.
			/// </value>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This ties the handler to the NoCodeGeneration property id.
					return NoCodeGenerationDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to get the property value.</param>
			/// <returns>
			/// Property value.
			/// </returns>
			public sealed override bool GetValue(Function element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				// This reads the field directly. The value defaults to false.
				return element.noCodeGenerationPropertyStorage;
			}

			/// <summary>
			/// Sets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to set the property value.</param>
			/// <param name="newValue">Value to set.</param>
			public sealed override void SetValue(Function element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					// A bool compares by value here, so setting the same flag twice raises events
					// only once.
					this.ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion

		#region Links to other elements
		/// <summary>
		/// Gets or sets the containing <see cref="ECSModel"/> over the incoming <see cref="ECSModelHasFunctions"/> domain role.
		/// </summary>
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(this, ECSModelHasFunctions.FunctionDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Assigning a model sets the containing link over the ECSModelHasFunctions
				// function role.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(this, ECSModelHasFunctions.FunctionDomainRoleId, value);
			}
		}

		#endregion
	}
	#endregion

	#region XtractQL

	/// <summary>
	/// Represents the domain class 'ERPConnectServices.Designer.XtractQL'.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.XtractQL.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.XtractQL.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::System.Diagnostics.DebuggerDisplay("{GetType().Name,nq} (Name = {namePropertyStorage})")]
	[global::System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("b799c662-f9df-42b5-8e12-32f9854ef7fc")]
	public class XtractQL : global::Microsoft.VisualStudio.Modeling.ModelElement
	{
		#region Constructor, domain class Id

		/// <summary>
		/// Domain Class Id for XtractQL
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(unchecked((int)0xb799c662), unchecked((short)0xf9df), 0x42b5, new byte[] {0x8e,0x12,0x32,0xf9,0x85,0x4e,0xf7,0xfc});

		/// <summary>
		/// XtractQL constructor.
		/// </summary>
		/// <param name="store">Store where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id and value pairs.</param>
		/// <remarks>
		/// Calls the corresponding constructor with the <see cref="global::Microsoft.VisualStudio.Modeling.Partition"/> parameter.
		/// </remarks>
		public XtractQL(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: this(store != null ? store.DefaultPartitionForClass(XtractQL.DomainClassId) : null, propertyAssignments)
		{
		}

		/// <summary>
		/// XtractQL constructor.
		/// </summary>
		/// <param name="partition">Partition where the element is to be created.</param>
		/// <param name="propertyAssignments">List of domain property id and value pairs.</param>
		/// <remarks>
		/// Sets the properties to their initial values (if specified in the domain model).
		/// </remarks>
		public XtractQL(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, propertyAssignments)
		{
		}
			#endregion
		#region Property Name

		/// <summary>
		/// Storage for Name
		/// </summary>
		private string namePropertyStorage= string.Empty;

		/// <summary>
		/// The domain property id specifying member Name.
		/// </summary>
		public static readonly global::System.Guid NameDomainPropertyId = new global::System.Guid(0x2c133cbb, unchecked((short)0xd1a8), 0x46e9, new byte[] {0xac,0xdf,0x27,0xbf,0xdc,0xe2,0xf3,0x5d});

		/// <summary>
		/// Gets or sets the value of property Name.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("2c133cbb-d1a8-46e9-acdf-27bfdce2f35d")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.XtractQL/Name.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.XtractQL/Name.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::Microsoft.VisualStudio.Modeling.ElementNameAttribute()]
		public string Name
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return namePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				NamePropertyHandler.Instance.SetValue(this, value);
			}
		}

		/// <summary>
		/// There is a single shared handler for XtractQL.Name, reachable only through Instance.
		/// </summary>
		internal sealed class NamePropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<XtractQL, string>
		{
			private NamePropertyHandler()
			{
			}

			public static readonly NamePropertyHandler Instance = new NamePropertyHandler();

			/// <summary>
			/// Gets the domain property id of the property handled by this instance.
			/// </summary>
			/// <value>
			/// The domain property id of the property handled by this instance.
			/// </value>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This ties the handler to XtractQL's own Name id, which differs from
					// Function's.
					return NameDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to get the property value.</param>
			/// <returns>
			/// Property value.
			/// </returns>
			public sealed override string GetValue(XtractQL element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				// This reads the field directly. The value starts as an empty string.
				return element.namePropertyStorage;
			}

			/// <summary>
			/// Sets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to set the property value.</param>
			/// <param name="newValue">Value to set.</param>
			public sealed override void SetValue(XtractQL element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					// The order and the no-op rule match Function.NamePropertyHandler.SetValue.
					this.ValueChanging(element, oldValue, newValue);
					element.namePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region Property InternalXML

		/// <summary>
		/// Storage for InternalXML
		/// </summary>
		private string internalXMLPropertyStorage = string.Empty;

		/// <summary>
		/// The domain property id specifying member InternalXML.
		/// </summary>
		public static readonly global::System.Guid InternalXMLDomainPropertyId = new global::System.Guid(unchecked((int)0x8b9fad8c), 0x4d62, 0x4614, new byte[] {0xab,0x14,0x57,0x75,0x96,0x4b,0x00,0x17});

		/// <summary>
		/// Gets or sets the value of property InternalXML.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("8b9fad8c-4d62-4614-ab14-5775964b0017")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.XtractQL/InternalXML.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.XtractQL/InternalXML.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		[global::System.ComponentModel.Editor(typeof(Designer.InternalXMLPropertyEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		public string InternalXML
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return internalXMLPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				InternalXMLPropertyHandler.Instance.SetValue(this, value);
			}
		}

		/// <summary>
		/// There is a single shared handler for XtractQL.InternalXML.
		/// </summary>
		internal sealed class InternalXMLPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<XtractQL, string>
		{
			private InternalXMLPropertyHandler()
			{
			}

			public static readonly InternalXMLPropertyHandler Instance = new InternalXMLPropertyHandler();

			/// <summary>
			/// Gets the domain property id of the property handled by this instance.
			/// </summary>
			/// <value>
			/// The domain property id of the property handled by this instance.
			/// </value>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This ties the handler to XtractQL's InternalXML id.
					return InternalXMLDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to get the property value.</param>
			/// <returns>
			/// Property value.
			/// </returns>
			public sealed override string GetValue(XtractQL element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				// This reads the field directly. The value starts as an empty string.
				return element.internalXMLPropertyStorage;
			}

			/// <summary>
			/// Sets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to set the property value.</param>
			/// <param name="newValue">Value to set.</param>
			public sealed override void SetValue(XtractQL element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					// Notify, write, then notify again. An unchanged value raises no events.
					this.ValueChanging(element, oldValue, newValue);
					element.internalXMLPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region Property NoCodeGeneration

		/// <summary>
		/// Storage for NoCodeGeneration
		/// </summary>
		private bool noCodeGenerationPropertyStorage;

		/// <summary>
		/// The domain property id specifying member NoCodeGeneration.
		/// </summary>
		public static readonly global::System.Guid NoCodeGenerationDomainPropertyId = new global::System.Guid(unchecked((int)0xbe25eaff), 0x0a52, 0x4577, new byte[] {0xb8,0xbb,0xdf,0xc2,0x0d,0x6b,0x10,0x8c});

		/// <summary>
		/// Gets or sets the value of property NoCodeGeneration.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("be25eaff-0a52-4577-b8bb-dfc20d6b108c")]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.XtractQL/NoCodeGeneration.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.XtractQL/NoCodeGeneration.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public bool NoCodeGeneration
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return noCodeGenerationPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				NoCodeGenerationPropertyHandler.Instance.SetValue(this, value);
			}
		}

		/// <summary>
		/// There is a single shared handler for XtractQL.NoCodeGeneration.
		/// </summary>
		internal sealed class NoCodeGenerationPropertyHandler : global::Microsoft.VisualStudio.Modeling.DomainPropertyValueHandler<XtractQL, bool>
		{
			private NoCodeGenerationPropertyHandler()
			{
			}

			public static readonly NoCodeGenerationPropertyHandler Instance = new NoCodeGenerationPropertyHandler();

			/// <summary>
			/// Gets the domain property id of the property handled by this instance.
			/// </summary>
			/// <value>
			/// The domain property id of the property handled by this instance.
			/// </value>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					// This ties the handler to XtractQL's NoCodeGeneration id.
					return NoCodeGenerationDomainPropertyId;
				}
			}

			/// <summary>
			/// Gets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to get the property value.</param>
			/// <returns>
			/// Property value.
			/// </returns>
			public sealed override bool GetValue(XtractQL element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				// This reads the field directly. The value defaults to false.
				return element.noCodeGenerationPropertyStorage;
			}

			/// <summary>
			/// Sets the value of a property.
			/// </summary>
			/// <param name="element">Element on which to set the property value.</param>
			/// <param name="newValue">Value to set.</param>
			public sealed override void SetValue(XtractQL element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = GetValue(element);
				if (newValue != oldValue)
				{
					// An unchanged flag raises no events. Otherwise ValueChanging, the write and
					// ValueChanged follow in that order.
					this.ValueChanging(element, oldValue, newValue);
					element.noCodeGenerationPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion

		#region Links to other elements
		/// <summary>
		/// Gets or sets the containing <see cref="ECSModel"/> over the incoming <see cref="ECSModelHasXtractQLs"/> domain role.
		/// </summary>
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(this, ECSModelHasXtractQLs.XtractQLDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Assigning a model sets the containing link over the ECSModelHasXtractQLs role.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(this, ECSModelHasXtractQLs.XtractQLDomainRoleId, value);
			}
		}

		#endregion
	}
	#endregion

	#endregion

	#region Domain relationship types

	#region ECSModelHasTables

	/// <summary>
	/// Represents the DomainRelationship named 'ERPConnectServices.Designer.ECSModelHasTables'.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModelHasTables.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModelHasTables.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::Microsoft.VisualStudio.Modeling.DomainRelationshipAttribute(IsEmbedding=true)]
	[global::System.CLSCompliant(true)]
	[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("41ad0469-0c44-4aa8-8c01-374cc77a0390")]
	public class ECSModelHasTables : global::Microsoft.VisualStudio.Modeling.ElementLink
	{
		#region Constructors, factory methods, and domain relationship id

		/// <summary>
		/// Domain Relationship Id for ECSModelHasTables
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0x41ad0469, unchecked((short)0x0c44), unchecked((short)0x4aa8), new byte[] {0x8c,0x01,0x37,0x4c,0xc7,0x7a,0x03,0x90});

		/// <summary>
		/// ECSModelHasTables relationship constructor.
		/// </summary>
		/// <param name="source">Model element for source role.</param>
		/// <param name="target">Model element for target role.</param>
		/// <remarks>
		/// Creates the link in the partition of the source element.
		/// </remarks>
		public ECSModelHasTables(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Table target)
			: base((source != null ? source.Partition : null), new global::Microsoft.VisualStudio.Modeling.RoleAssignment[] { new global::Microsoft.VisualStudio.Modeling.RoleAssignment(ECSModelHasTables.ECSModelDomainRoleId, source), new global::Microsoft.VisualStudio.Modeling.RoleAssignment(ECSModelHasTables.TableDomainRoleId, target) }, null)
		{
		}

		/// <summary>
		/// ECSModelHasTables relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created</param>
		/// <param name="roleAssignments">List of domain role/player pairs for the new link.</param>
		/// <remarks>
		/// Creates the link in the default partition of the store for this relationship.
		/// </remarks>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: base(store != null ? store.DefaultPartitionForClass(ECSModelHasTables.DomainClassId) : null, roleAssignments, null)
		{
		}

		/// <summary>
		/// ECSModelHasTables relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created</param>
		/// <param name="roleAssignments">List of domain role/player pairs for the new link.</param>
		/// <param name="propertyAssignments">List of domain property id and value pairs.</param>
		/// <remarks>
		/// Creates the link in the default partition of the store for this relationship.
		/// </remarks>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Store store, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(store != null ? store.DefaultPartitionForClass(ECSModelHasTables.DomainClassId) : null, roleAssignments, propertyAssignments)
		{
		}

		/// <summary>
		/// Domain Role ID for ECSModelHasTables.ECSModel
		/// </summary>
		public static readonly global::System.Guid ECSModelDomainRoleId = new global::System.Guid(unchecked((int)0x873f1efd), 0x789f, 0x4e56, new byte[] {0x9e,0x1b,0x09,0x82,0x55,0xda,0x2c,0x2c});

		/// <summary>
		/// ECSModelHasTables relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">List of domain role/player pairs for the new link.</param>
		/// <remarks>
		/// Creates the link without property assignments.
		/// </remarks>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: base(partition, roleAssignments, null)
		{
		}

		/// <summary>
		/// Domain Role ID for ECSModelHasTables.Table
		/// </summary>
		public static readonly global::System.Guid TableDomainRoleId = new global::System.Guid(unchecked((int)0xb3469fc5), unchecked((short)0xd656), 0x42b8, new byte[] {0xad,0x5d,0xd1,0xc7,0xd4,0xd8,0x9b,0xf4});

		/// <summary>
		/// ECSModelHasTables relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">List of domain role/player pairs for the new link.</param>
		/// <param name="propertyAssignments">List of domain property id and value pairs.</param>
		/// <remarks>
		/// Sets the properties to their initial values (if specified in the domain model).
		/// </remarks>
		public ECSModelHasTables(global::Microsoft.VisualStudio.Modeling.Partition partition, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: base(partition, roleAssignments, propertyAssignments)
		{
		}


		#endregion
		#region Role properties
		#region ECSModel

		/// <summary>
		/// Gets or sets the linked <see cref="ECSModel"/> with first role.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModelHasTables/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainRoleAttribute(global::Microsoft.VisualStudio.Modeling.DomainRoleOrder.Source, PropertyName="Tables", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasTables/ECSModel.PropertyDisplayName", PropagatesCopy=global::Microsoft.VisualStudio.Modeling.PropagatesCopyOption.PropagatesCopyToLinkAndOppositeRolePlayer, Multiplicity=global::Microsoft.VisualStudio.Modeling.Multiplicity.ZeroMany)]
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModelHasTables/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("873f1efd-789f-4e56-9e1b-098255da2c2c")]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			// The ECSModel role propagates copy to the link and the opposite role player, so
			// copying a model also copies every embedded table with its link.
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The role player is cast directly, so a player of another type throws instead of
				// yielding null.
				return (global::ERPConnectServices.Designer.ECSModel)global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, ECSModelHasTables.ECSModelDomainRoleId);
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Setting the role player moves this link to another model.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, ECSModelHasTables.ECSModelDomainRoleId, value);
			}
		}
		#endregion
		#region ECSModel link accessor
		/// <summary>
		/// Get the ECSModel which the given Table is embedded in.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.Table element)
		{
			// The result is null when the table has no containing model.
			return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(element, TableDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
		}

		/// <summary>
		/// Set the ECSModel which the given Table is embedded in.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static void SetECSModel(global::ERPConnectServices.Designer.Table element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			// This sets the containing model through the Table role. The multiplicity of One
			// allows only one owner.
			global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(element, TableDomainRoleId, newECSModel);
		}
		#endregion
		#region Table

		/// <summary>
		/// Gets or sets the linked <see cref="Table"/> with second role.
		/// </summary>
		[global::Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModelHasTables/Table.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainRoleAttribute(global::Microsoft.VisualStudio.Modeling.DomainRoleOrder.Target, PropertyName="ECSModel", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasTables/Table.PropertyDisplayName", PropagatesCopy=global::Microsoft.VisualStudio.Modeling.PropagatesCopyOption.DoNotPropagateCopy, Multiplicity=global::Microsoft.VisualStudio.Modeling.Multiplicity.One, PropagatesDelete=true)]
		[global::Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModelHasTables/Table.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("b3469fc5-d656-42b8-ad5d-d1c7d4d89bf4")]
		public virtual global::ERPConnectServices.Designer.Table Table
		{
			// The Table role has multiplicity One and PropagatesDelete, so a table always belongs
			// to exactly one model, and deleting the link or the model deletes the table. Copy
			// does not propagate from the table side, so copying a table alone does not bring its
			// model along.
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This is a direct cast of the Table role player.
				return (global::ERPConnectServices.Designer.Table)global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, ECSModelHasTables.TableDomainRoleId);
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Setting the role player re-targets this link to another table.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, ECSModelHasTables.TableDomainRoleId, value);
			}
		}
		#endregion
		#endregion

		#region Collection getters

		/// <summary>
		/// Gets the Table instances linking to the current instance over the ECSModel domain role.
		/// </summary>
		/// <param name="element">Instance of <see cref="ECSModel"/> to find the <see cref="Table"/> instances for.</param>
		/// <returns>Linked element collection.</returns>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table> GetTables(
			global::ERPConnectServices.Designer.ECSModel element)
		{
			// This returns the live collection of tables embedded in the model over the ECSModel
			// role.
			return global::Microsoft.VisualStudio.Modeling.ModelElement.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table>,global::ERPConnectServices.Designer.Table>(element, ECSModelHasTables.ECSModelDomainRoleId);
		}

		/// <summary>
		/// Gets the links to Table instances from the hosting ECSModel instance over the ECSModel domain role.
		/// This method traverses only immediate links; it does not guarantee to find the instance if it is linked
		/// over multiple links, for example the instance has been promoted to a derived domain class.
		/// </summary>
		/// <param name="eCSModelInstance">Instance of <see cref="ECSModel"/> to find the <see cref="Table"/> instances for.</param>
		/// <returns><see cref="S:System.Collections.ObjectModel.ReadOnlyCollection`1"/> of <see cref="ECSModelHasTables"/> instances.</returns>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasTables> GetLinksToTables(
			global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			// Only immediate links are returned, as read-only.
			return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(eCSModelInstance, ECSModelHasTables.ECSModelDomainRoleId);
		}

		/// <summary>
		/// Gets the link to the ECSModel instance from the current instance over the Table domain role.
		/// </summary>
		/// <param name="tableInstance">Instance of <see cref="Table"/> to find the <see cref="ECSModel"/> instance for.</param>
		/// <returns>ECSModelHasTables link, or null if none found.</returns>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasTables GetLinkToECSModel(
			global::ERPConnectServices.Designer.Table tableInstance)
		{
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasTables> links = global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(tableInstance, ECSModelHasTables.TableDomainRoleId);
			// An unembedded table has no link, so null is returned instead of indexing an empty
			// list.
			if (links.Count == 0)
			{
				return null;
			}
			// The Table role has multiplicity One, so at most one link is expected and the first
			// one is returned.
			return links[0];
		}

		/// <summary>
		/// Get the links of type <see cref="ECSModelHasTables"/> between a specific pair of model elements.
		/// This method returns all link instances which directly link the given role pairs.
		/// </summary>
		/// <param name="source">Model element to search for in the ECSModel role.</param>
		/// <param name="target">Model element to search for in the target role.</param>
		/// <returns>List of ECSModelHasTables instances that link the given pair.</returns>
		/// <remarks>
		/// Use the corresponding GetLink method if only one result is desired.
		/// </remarks>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasTables> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Table target)
		{
			// A new list is built on each call and returned read-only, so callers cannot alter the
			// store's link collection through it.
			global::System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasTables> returnValue = new global::System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasTables>();
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasTables> links = global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(source, ECSModelHasTables.ECSModelDomainRoleId);
			// Only the links held directly by the source over the ECSModel role are scanned. Every
			// link whose Table equals the target is collected, so more than one match is kept if
			// present.
			foreach (global::ERPConnectServices.Designer.ECSModelHasTables link in links)
			{
				if (target.Equals(link.Table))
				{
					returnValue.Add(link);
				}
			}
			return returnValue.AsReadOnly();
		}

		/// <summary>
		/// Get the first link of type <see cref="ECSModelHasTables"/> between a specific pair of model elements.
		/// This method returns the first link instance which directly link the given role pairs; it does not guarantee to
		///  find a link if one exists but is derived by inheriting links through base class links.
		/// </summary>
		/// <param name="source">Model element to search for in the ECSModel domain role.</param>
		/// <param name="target">Model element to search for in the Table domain role.</param>
		/// <returns>First ECSModelHasTables instance that links the given pair, or null if none found.</returns>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasTables GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Table target)
		{
			// This scans the same links as GetLinks but stops at the first match.
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasTables> links = global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasTables>(source, ECSModelHasTables.ECSModelDomainRoleId);
			foreach (global::ERPConnectServices.Designer.ECSModelHasTables link in links)
			{
				if (target.Equals(link.Table))
				{
					return link;
				}
			}
			// No link from this source points at the target.
			return null;
		}

		#endregion
	}
	#endregion

	#endregion
}
