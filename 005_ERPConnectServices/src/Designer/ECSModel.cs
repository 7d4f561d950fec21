using Microsoft.VisualStudio.Modeling.Design;
using Microsoft.VisualStudio.Modeling;
using System;
using Microsoft.VisualStudio.Modeling.Validation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Domain Class ECSModel.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("8e133c9b-ef3b-4598-84d5-0acb881eeaed")]
	[Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[Microsoft.VisualStudio.Modeling.Validation.ValidationState(Microsoft.VisualStudio.Modeling.Validation.ValidationState.Enabled)]
	[global::System.CLSCompliant(true)]
	public class ECSModel : ModelElement
	{
		/// <summary>
		/// Validation method for element ECSModel
		/// </summary>
		/// <param name="context">Validation context to log the errors to.</param>
		[Microsoft.VisualStudio.Modeling.Validation.ValidationMethodAttribute(ValidationCategories.Menu)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void Validate(global::Microsoft.VisualStudio.Modeling.Validation.ValidationContext context)
		{
			// Required-value checks are skipped during a serialization transaction, because
			// properties may not have been assigned yet while the file is still being read.
			if (this.Store.InSerializationTransaction)
			{
				return;
			}
			//				require-value Namespace
			if (string.IsNullOrWhiteSpace(this.Namespace))
			{
				context.LogError(@"Domain property 'Namespace' is not defined.", "E1001");
			}
			//				require-value Class
			if (string.IsNullOrWhiteSpace(this.Class))
			{
				context.LogError(@"Domain property 'Class' is not defined.", "E1002");
			}
			//				require-value Modifier
			if (string.IsNullOrWhiteSpace(this.Modifier))
			{
				context.LogError(@"Domain property 'Modifier' is not defined.", "E1003");
			}
			//				require-value ClientLibrary
			if (string.IsNullOrWhiteSpace(this.ClientLibrary))
			{
				context.LogError(@"Domain property 'ClientLibrary' is not defined.", "E1004");
			}
			//				require-value TargetPlatform
			if (string.IsNullOrWhiteSpace(this.TargetPlatform))
			{
				context.LogError(@"Domain property 'TargetPlatform' is not defined.", "E1005");
			}
		}

		/// <summary>
		/// Constructor. Should not be used.
		/// </summary>
		/// <param name="store">Store in which element is created.</param>
		/// <param name="propertyAssignments">Initial attribute values for the new element.</param>
		public ECSModel(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			:this((global::Microsoft.VisualStudio.Modeling.Partition) ((store == null) ? null : store.DefaultPartitionForClass(ECSModel.DomainClassId)), propertyAssignments)
		{
		}
	
		/// <summary>
		/// Private storage for property "Namespace"
		/// </summary>
		private string namespacePropertyStorage = ((string) (""));
		/// <summary>
		/// Private storage for property "Class"
		/// </summary>
		private string classPropertyStorage = ((string) ("ERPConnectServicesContext"));
		/// <summary>
		/// Private storage for property "Modifier"
		/// </summary>
		private string modifierPropertyStorage = ((string) ("Public"));
		/// <summary>
		/// Private storage for property "ReuseClasses"
		/// </summary>
		private bool reuseClassesPropertyStorage;
		/// <summary>
		/// Private storage for property "CreateObjectsOutsideOfContextClass"
		/// </summary>
		private bool createObjectsOutsideOfContextClassPropertyStorage = ((bool) (true));
		/// <summary>
		/// Private storage for property "ConnectionString"
		/// </summary>
		private string connectionStringPropertyStorage = ((string) (""));
		/// <summary>
		/// Private storage for property "ClientLibrary"
		/// </summary>
		private string clientLibraryPropertyStorage = ((string) (""));
		/// <summary>
		/// Private storage for property "TargetPlatform"
		/// </summary>
		private string targetPlatformPropertyStorage = ((string) (""));
		/// <summary>
		/// Private storage for property "CreateMetadataCache"
		/// </summary>
		private bool createMetadataCachePropertyStorage;

		/// <summary>
		/// Constructor. Assigns a partition and associated domain properties.
		/// </summary>
		/// <param name="partition">Partition the element should be placed in.</param>
		/// <param name="propertyAssignments">Initial attribute values for the new element.</param>
		public ECSModel(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			:base(partition, propertyAssignments)
		{
		}
		/// <summary>
		/// Domain Property MetaData for property Namespace
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/Namespace.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/Namespace.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("d7b9c8d6-b86b-40dc-8e0c-9470adb7fa3e")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/Namespace.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public string Namespace
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.namespacePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Every setter goes through the property handler rather than writing the field
				// directly. The handler fires the change notifications, and the store needs those
				// to track the change.
				ECSModel.NamespacePropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property Class
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/Class.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/Class.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("e97e74f8-36fa-444a-b57d-b017c14ee72e")]
		[global::System.ComponentModel.DefaultValue("ERPConnectServicesContext")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/Class.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public string Class
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.classPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.ClassPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property Modifier
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/Modifier.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/Modifier.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("70f08750-c5b5-4c75-a86a-5d73e05671d5")]
		[global::System.ComponentModel.TypeConverter(typeof(Designer.ModifierTypeConverter))]
		[global::System.ComponentModel.DefaultValue("Public")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/Modifier.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public string Modifier
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.modifierPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.ModifierPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property ReuseClasses
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/ReuseClasses.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/ReuseClasses.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("370e58a6-2b9a-43be-a2dc-e2c6be837118")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/ReuseClasses.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public bool ReuseClasses
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.reuseClassesPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.ReuseClassesPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property CreateObjectsOutsideOfContextClass
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("08b65426-0a96-44b2-86b7-1e013feaa9d0")]
		[global::System.ComponentModel.DefaultValue(true)]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/CreateObjectsOutsideOfContextClass.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public bool CreateObjectsOutsideOfContextClass
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.createObjectsOutsideOfContextClassPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property ConnectionString
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/ConnectionString.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/ConnectionString.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("714c02c6-5cae-430f-8d35-0f96690e1c7a")]
		[global::System.ComponentModel.Editor(typeof(Designer.ConnectionStringPropertyEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/ConnectionString.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public string ConnectionString
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.connectionStringPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.ConnectionStringPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property ClientLibrary
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/ClientLibrary.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("37a597a0-179c-4605-9ab1-5eab3cb17465")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/ClientLibrary.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.ReadOnly(true)]
		public string ClientLibrary
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.clientLibraryPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.ClientLibraryPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property TargetPlatform
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/TargetPlatform.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/TargetPlatform.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("0f50ca15-33ee-42c7-930a-b831ef84575b")]
		[global::System.ComponentModel.Design.HelpKeyword("ERPConnect Services SharePoint")]
		[global::System.ComponentModel.TypeConverter(typeof(Designer.TargetPlatformTypeConverter))]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/TargetPlatform.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[global::System.ComponentModel.DefaultValue("")]
		public string TargetPlatform
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.targetPlatformPropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.TargetPlatformPropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// Domain Property MetaData for property CreateMetadataCache
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.CategoryResourceAttribute("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.Category", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("9be188e7-c779-4b73-8be7-f80e0ff40602")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute("ERPConnectServices.Designer.ECSModel/CreateMetadataCache.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public bool CreateMetadataCache
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.createMetadataCachePropertyStorage;
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				ECSModel.CreateMetadataCachePropertyHandler.Instance.SetValue(this, value);
			}
		}
		/// <summary>
		/// ECSModel domain class Id.
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0x8E133C9B, 0xEF3B, 0x4598, 0x84, 0xD5, 0xA, 0xCB, 0x88, 0x1E, 0xEA, 0xED);

		/// <summary>
		/// Internal domain property id for property "Namespace".
		/// </summary>
		public static readonly global::System.Guid NamespaceDomainPropertyId = new global::System.Guid(0xD7B9C8D6, 0xB86B, 0x40DC, 0x8E, 0xC, 0x94, 0x70, 0xAD, 0xB7, 0xFA, 0x3E);

		/// <summary>
		/// Internal domain property id for property "Class".
		/// </summary>
		public static readonly global::System.Guid ClassDomainPropertyId = new global::System.Guid(0xE97E74F8, 0x36FA, 0x444A, 0xB5, 0x7D, 0xB0, 0x17, 0xC1, 0x4E, 0xE7, 0x2E);

		/// <summary>
		/// Internal domain property id for property "Modifier".
		/// </summary>
		public static readonly global::System.Guid ModifierDomainPropertyId = new global::System.Guid(0x70F08750, 0xC5B5, 0x4C75, 0xA8, 0x6A, 0x5D, 0x73, 0xE0, 0x56, 0x71, 0xD5);

		/// <summary>
		/// Internal domain property id for property "ReuseClasses".
		/// </summary>
		public static readonly global::System.Guid ReuseClassesDomainPropertyId = new global::System.Guid(0x370E58A6, 0x2B9A, 0x43BE, 0xA2, 0xDC, 0xE2, 0xC6, 0xBE, 0x83, 0x71, 0x18);

		/// <summary>
		/// Internal domain property id for property "CreateObjectsOutsideOfContextClass".
		/// </summary>
		public static readonly global::System.Guid CreateObjectsOutsideOfContextClassDomainPropertyId = new global::System.Guid(0x08B65426, 0x0A96, 0x44B2, 0x86, 0xB7, 0x1E, 0x01, 0x3F, 0xEA, 0xA9, 0xD0);

		/// <summary>
		/// Internal domain property id for property "ConnectionString".
		/// </summary>
		public static readonly global::System.Guid ConnectionStringDomainPropertyId = new global::System.Guid(0x714C02C6, 0x5CAE, 0x430F, 0x8D, 0x35, 0xF, 0x96, 0x69, 0xE, 0x1C, 0x7A);

		/// <summary>
		/// Internal domain property id for property "ClientLibrary".
		/// </summary>
		public static readonly global::System.Guid ClientLibraryDomainPropertyId = new global::System.Guid(0x37A597A0, 0x179C, 0x4605, 0x9A, 0xB1, 0x5E, 0xAB, 0x3C, 0xB1, 0x74, 0x65);

		/// <summary>
		/// Internal domain property id for property "TargetPlatform".
		/// </summary>
		public static readonly global::System.Guid TargetPlatformDomainPropertyId = new global::System.Guid(0xF50CA15, 0x33EE, 0x42C7, 0x93, 0xA, 0xB8, 0x31, 0xEF, 0x84, 0x57, 0x5B);

		/// <summary>
		/// Internal domain property id for property "CreateMetadataCache".
		/// </summary>
		public static readonly global::System.Guid CreateMetadataCacheDomainPropertyId = new global::System.Guid(0x9BE188E7, 0xC779, 0x4B73, 0x8B, 0xE7, 0xF8, 0xE, 0xF, 0xF4, 0x6, 0x2);

		#region NamespacePropertyHandler

		/// <summary>
		/// Domain Property Handler class for property Namespace
		/// </summary>
		internal sealed class NamespacePropertyHandler : DomainPropertyValueHandler<ECSModel, string>
		{
			/// <summary>
			/// The private constructor means Instance is the only handler for this property, and
			/// all writes to it are routed through that instance.
			/// </summary>
			private NamespacePropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for Namespace
			/// </summary>
			public static readonly ECSModel.NamespacePropertyHandler Instance = new ECSModel.NamespacePropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "Namespace".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.NamespaceDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets Namespace value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override string GetValue(ECSModel element)
			{
				// A null element is rejected here, because the handler is shared and has no
				// element of its own to fall back on.
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.namespacePropertyStorage; 
			}
	
			/// <summary>
			/// Sets Namespace value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				// This is the shared pattern used by every property handler. It compares the
				// values and returns early if nothing changed, so setting the same value raises no
				// change notifications. For strings, != compares by value, so null to null is also
				// a no-op.
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					// ValueChanging runs before the field is written and ValueChanged runs after
					// it. Reordering these calls would give observers the wrong state, because the
					// field itself is the only storage.
					this.ValueChanging(element, oldValue, newValue);
					element.namespacePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region ClassPropertyHandler

		/// <summary>
		/// Domain Property Handler class for property Class
		/// </summary>
		internal sealed class ClassPropertyHandler : DomainPropertyValueHandler<ECSModel, string>
		{
			private ClassPropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for Class
			/// </summary>
			public static readonly ECSModel.ClassPropertyHandler Instance = new ECSModel.ClassPropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "Class".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ClassDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets Class value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override string GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.classPropertyStorage; 
			}
	
			/// <summary>
			/// Sets Class value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.classPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region ModifierPropertyHandler

		/// <summary>
		/// Domain Property Handler class for property Modifier
		/// </summary>
		internal sealed class ModifierPropertyHandler : DomainPropertyValueHandler<ECSModel, string>
		{
			private ModifierPropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for Modifier
			/// </summary>
			public static readonly ECSModel.ModifierPropertyHandler Instance = new ECSModel.ModifierPropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "Modifier".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ModifierDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets Modifier value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override string GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.modifierPropertyStorage; 
			}
	
			/// <summary>
			/// Sets Modifier value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.modifierPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region ReuseClassesPropertyHandler

		/// <summary>
		/// Domain Property Handler class for property ReuseClasses
		/// </summary>
		internal sealed class ReuseClassesPropertyHandler : DomainPropertyValueHandler<ECSModel, bool>
		{
			private ReuseClassesPropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for ReuseClasses
			/// </summary>
			public static readonly ECSModel.ReuseClassesPropertyHandler Instance = new ECSModel.ReuseClassesPropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "ReuseClasses".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ReuseClassesDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets ReuseClasses value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override bool GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.reuseClassesPropertyStorage; 
			}
	
			/// <summary>
			/// Sets ReuseClasses value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.reuseClassesPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region CreateObjectsOutsideOfContextClassPropertyHandler

		/// <summary>
		/// Domain Property Handler class for property CreateObjectsOutsideOfContextClass
		/// </summary>
		internal sealed class CreateObjectsOutsideOfContextClassPropertyHandler : DomainPropertyValueHandler<ECSModel, bool>
		{
			private CreateObjectsOutsideOfContextClassPropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for CreateObjectsOutsideOfContextClass
			/// </summary>
			public static readonly ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler Instance = new ECSModel.CreateObjectsOutsideOfContextClassPropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "CreateObjectsOutsideOfContextClass".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.CreateObjectsOutsideOfContextClassDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets CreateObjectsOutsideOfContextClass value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override bool GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.createObjectsOutsideOfContextClassPropertyStorage; 
			}
	
			/// <summary>
			/// Sets CreateObjectsOutsideOfContextClass value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.createObjectsOutsideOfContextClassPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region ConnectionStringPropertyHandler

		/// <summary>
		/// Domain Property Handler class for property ConnectionString
		/// </summary>
		internal sealed class ConnectionStringPropertyHandler : DomainPropertyValueHandler<ECSModel, string>
		{
			private ConnectionStringPropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for ConnectionString
			/// </summary>
			public static readonly ECSModel.ConnectionStringPropertyHandler Instance = new ECSModel.ConnectionStringPropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "ConnectionString".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ConnectionStringDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets ConnectionString value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override string GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.connectionStringPropertyStorage; 
			}
	
			/// <summary>
			/// Sets ConnectionString value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.connectionStringPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region ClientLibraryPropertyHandler

		/// <summary>
		/// Domain Property Handler class for property ClientLibrary
		/// </summary>
		internal sealed class ClientLibraryPropertyHandler : DomainPropertyValueHandler<ECSModel, string>
		{
			private ClientLibraryPropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for ClientLibrary
			/// </summary>
			public static readonly ECSModel.ClientLibraryPropertyHandler Instance = new ECSModel.ClientLibraryPropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "ClientLibrary".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.ClientLibraryDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets ClientLibrary value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override string GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.clientLibraryPropertyStorage; 
			}
	
			/// <summary>
			/// Sets ClientLibrary value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.clientLibraryPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region TargetPlatformPropertyHandler

		/// <summary>
		/// Domain Property Handler class for property TargetPlatform
		/// </summary>
		internal sealed class TargetPlatformPropertyHandler : DomainPropertyValueHandler<ECSModel, string>
		{
			private TargetPlatformPropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for TargetPlatform
			/// </summary>
			public static readonly ECSModel.TargetPlatformPropertyHandler Instance = new ECSModel.TargetPlatformPropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "TargetPlatform".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.TargetPlatformDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets TargetPlatform value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override string GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.targetPlatformPropertyStorage; 
			}
	
			/// <summary>
			/// Sets TargetPlatform value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, string newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				string oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.targetPlatformPropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
		#region CreateMetadataCachePropertyHandler

		/// <summary>
		/// Domain Property Handler class for property CreateMetadataCache
		/// </summary>
		internal sealed class CreateMetadataCachePropertyHandler : DomainPropertyValueHandler<ECSModel, bool>
		{
			private CreateMetadataCachePropertyHandler()
			{
			}
	
			/// <summary>
			/// Handler for CreateMetadataCache
			/// </summary>
			public static readonly ECSModel.CreateMetadataCachePropertyHandler Instance = new ECSModel.CreateMetadataCachePropertyHandler();
	
			/// <summary>
			/// Returns DomainPropertyId for property "CreateMetadataCache".
			/// </summary>
			public sealed override global::System.Guid DomainPropertyId
			{
				[global::System.Diagnostics.DebuggerStepThrough]
				get
				{
					return ECSModel.CreateMetadataCacheDomainPropertyId;
				}
			}
	
			/// <summary>
			/// Gets CreateMetadataCache value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override bool GetValue(ECSModel element)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				return element.createMetadataCachePropertyStorage; 
			}
	
			/// <summary>
			/// Sets CreateMetadataCache value using BypassPropertyValidation flag. 
			/// </summary>
			/// <param name="element">Superclass type is 'ModelElement'</param>
			[global::System.Diagnostics.DebuggerStepThrough]
			public sealed override void SetValue(ECSModel element, bool newValue)
			{
				if (element == null)
				{
					throw new global::System.ArgumentNullException("element");
				}
				bool oldValue = this.GetValue(element);
				if (newValue != oldValue)
				{
					this.ValueChanging(element, oldValue, newValue);
					element.createMetadataCachePropertyStorage = newValue;
					this.ValueChanged(element, oldValue, newValue);
				}
			}
		}
		#endregion
	
		/// <summary>
		/// Gets the collection of the ECSModel's Tables collection role.
		/// </summary>
		/// <value>LinkedElementCollection&lt;Table&gt;, a logical collection that surfaces all of the Tables elements targeted by instances of ECSModelHasTables.</value>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table> Tables
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The collection is backed by ECSModelHasTables links, so adding or removing items
				// creates or deletes links, and the model owns the tables through them.
				return GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Table>, global::ERPConnectServices.Designer.Table>(ECSModelHasTables.ECSModelDomainRoleId);
			}
		}
	
		/// <summary>
		/// Gets the collection of the ECSModel's Functions collection role.
		/// </summary>
		/// <value>LinkedElementCollection&lt;Function&gt;, a logical collection that surfaces all of the Functions elements targeted by instances of ECSModelHasFunctions.</value>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function> Functions
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This collection is backed by ECSModelHasFunctions links in the same way.
				return GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function>, global::ERPConnectServices.Designer.Function>(ECSModelHasFunctions.ECSModelDomainRoleId);
			}
		}
	
		/// <summary>
		/// Gets the collection of the ECSModel's XtractQLs collection role.
		/// </summary>
		/// <value>LinkedElementCollection&lt;XtractQL&gt;, a logical collection that surfaces all of the XtractQLs elements targeted by instances of ECSModelHasXtractQLs.</value>
		public virtual global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL> XtractQLs
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// This collection is backed by ECSModelHasXtractQLs links in the same way.
				return GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL>, global::ERPConnectServices.Designer.XtractQL>(ECSModelHasXtractQLs.ECSModelDomainRoleId);
			}
		}
	
		#region Serialization Helpers
		/// <summary>
		/// Can this element merge the specified toolbox item data in the context of the parent.
		/// </summary>
		/// <param name="rootElement">The root element being deserialized</param>
		/// <param name="elementGroupPrototype">A ElementGroupPrototype object representing the element(s) being dropped.</param>
		/// <returns>value indicating if merge can be performed.</returns>
		/// <remarks>
		/// This method is used to decide whether or not the serialized data in the specified toolbox item data
		/// can be merged into this element.
		/// </remarks>
		protected override bool CanMerge(ProtoElementBase rootElement, ElementGroupPrototype elementGroupPrototype)
		{
			if (elementGroupPrototype == null)
			{
				throw new ArgumentNullException("elementGroupPrototype");
			}
			if (rootElement != null)
			{
				DomainClassInfo rootElementClassInfo = this.Partition.DomainDataDirectory.GetDomainClass(rootElement.DomainClassId);
				// The root element of a dropped prototype is accepted if it is an XtractQL,
				// Function or Table, or a subclass of one of them. IsDerivedFrom covers derived
				// classes as well as the exact class.
				if (rootElementClassInfo.IsDerivedFrom(XtractQL.DomainClassId))
				{
					return true;
				}

				if (rootElementClassInfo.IsDerivedFrom(Function.DomainClassId))
				{
					return true;
				}

				if (rootElementClassInfo.IsDerivedFrom(Table.DomainClassId))
				{
					return true;
				}
			}
			// Any other root type, or a null rootElement, is left for the base class to decide.
			return base.CanMerge(rootElement, elementGroupPrototype);
		}
	
		/// <summary>
		/// Relates the source element to this element using the specified element group.
		/// </summary>
		/// <param name="sourceElement">The <see cref="ModelElement"/> being related.</param>
		/// <param name="elementGroup">The <see cref="ElementGroup"/> to help with the relationship.</param>
		/// <remarks>
		/// This method is used to forge a relationship between the specified source element and this
		/// element given an <see cref="ElementGroup"/>. This method uses the <see cref="ElementGroup"/>
		/// to help determine what kind of relationship to forge between the two elements.
		/// </remarks>
		protected override void MergeRelate(ModelElement sourceElement, ElementGroup elementGroup)
		{
			if (sourceElement == null)
			{
				throw new ArgumentNullException("sourceElement");
			}

			// The type checks run in a fixed order: XtractQL, then Function, then Table. The first
			// match wins, and the element is added to exactly one owning collection before the
			// method returns.
			XtractQL xQL = sourceElement as XtractQL;
			if (xQL != null)
			{
	            this.XtractQLs.Add(xQL);
				return;
			}

			Function function = sourceElement as Function;
			if (function != null)
			{
				this.Functions.Add(function);
				return;
			}

			Table table = sourceElement as Table;
			if (table != null)
			{
				this.Tables.Add(table);
				return;
			}

			if (sourceElement is ExtensionElement)
			{
				// If we copy any of the ExtensionElements, we do not want to create an ExtensionRelationship to the ExtensionElements,
				// because this is equivalent to creating an instance of the extension. Also, any ExtensionRelationship from an
				// ExtensionElement to a ModelElement is deleted by the framework.
				if (sourceElement.Store.TransactionManager.CurrentTransaction.TopLevelTransaction.Context.ContextInfo.ContainsKey("{9DAFD42A-DC0E-4d78-8C3F-8266B2CF8B33}"))
				{
					return;
				}
			}

			// Anything not handled above, including an ExtensionElement outside that copy context,
			// falls through to the default merge.
			base.MergeRelate(sourceElement, elementGroup);
		}
	
		/// <summary>
		/// Disconnects the specified source element from this element.
		/// </summary>
		/// <param name="sourceElement">The <see cref="ModelElement"/> being disconnected.</param>
		/// <remarks>
		/// This method is used to breakdown a relationship between the specified source element and this
		/// element. This is the opposite sode of MergeRelate.
		/// </remarks>
		protected override void MergeDisconnect(ModelElement sourceElement)
		{
			if (sourceElement == null)
			{
				throw new ArgumentNullException("sourceElement");
			}

			XtractQL xQL = sourceElement as XtractQL;
			if (xQL != null)
			{
				// Every link between this model and the element is deleted, not just the first, so
				// a duplicate link cannot survive the disconnect. The two role ids tell Delete
				// which ends to treat as the roles being removed.
				foreach (ECSModelHasXtractQLs link in ECSModelHasXtractQLs.GetLinks(this, xQL))
				{
					link.Delete(ECSModelHasXtractQLs.ECSModelDomainRoleId, ECSModelHasXtractQLs.XtractQLDomainRoleId);
				}
				return;
			}

			Function function = sourceElement as Function;
			if (function != null)
			{
				foreach (ECSModelHasFunctions link in ECSModelHasFunctions.GetLinks(this, function))
				{
					link.Delete(ECSModelHasFunctions.ECSModelDomainRoleId, ECSModelHasFunctions.FunctionDomainRoleId);
				}
				return;
			}

			Table table = sourceElement as Table;
			if (table != null)
			{
				foreach (ECSModelHasTables link in ECSModelHasTables.GetLinks(this, table))
				{
					link.Delete(ECSModelHasTables.ECSModelDomainRoleId, ECSModelHasTables.TableDomainRoleId);
				}
				return;
			}
			base.MergeDisconnect(sourceElement);
		}
	
		#endregion
		#region Non Generated Code

		/// <summary>
		/// Validation method for element ECSModel.
		/// </summary>
		/// <param name="context">Validation context to log the errors to.</param>
		[Microsoft.VisualStudio.Modeling.Validation.ValidationMethodAttribute(ValidationCategories.Open | ValidationCategories.Load | ValidationCategories.Menu)]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void ValidateMonikerAmbiguity(Microsoft.VisualStudio.Modeling.Validation.ValidationContext context)
		{
			// While a serialization transaction is running the store may be only partly loaded, so
			// reporting ambiguities at that point would be premature. This check is skipped until
			// serialization has finished.
			if (this.Store.InSerializationTransaction)
			{
				return;
			}
			IDictionary<Guid, IMonikerResolver> monikerResolvers = ECSSerializationHelper.Instance.GetMonikerResolvers(this.Store);
			// Every element in the store is fed back through the resolver so that any two elements
			// sharing a moniker raise AmbiguousMonikerException. Each clash is then logged instead
			// of being thrown out of validation.
			foreach (ModelElement element in this.Store.ElementDirectory.AllElements)
			{
				// The lookup key is the id of the element's domain model, not of its class. Every
				// element from one domain model therefore goes through the same resolver.
				Guid classId = ((DomainObjectInfo)element.GetDomainClass()).DomainModel.Id;
				IMonikerResolver resolver = null;
				// Elements whose domain model has no registered resolver are skipped, so their
				// monikers are never checked for ambiguity.
				if (!monikerResolvers.TryGetValue(classId, out resolver))
				{
					continue;
				}
				if (resolver == null)
				{
					continue;
				}
				// Only SimpleMonikerResolver exposes ProcessAddedElement and Reset. Any other
				// resolver type is passed over both here and during the cleanup below.
				SimpleMonikerResolver simpleResolver = resolver as SimpleMonikerResolver;
				if (simpleResolver == null)
				{
					continue;
				}
				try
				{
					simpleResolver.ProcessAddedElement(element);
				}
				catch (AmbiguousMonikerException ambiguousMonikerException)
				{
					// The message template comes from the "AmbiguousMoniker" resource and is
					// filled in three places: the moniker, the element being processed, and the
					// element it clashed with. Both elements are attached so that the error can
					// navigate to either one.
					context.LogError(string.Format(CultureInfo.CurrentCulture, global::ERPConnectServices.Designer.ECSDomainModel.SingletonResourceManager.GetString("AmbiguousMoniker"), ambiguousMonikerException.Moniker, SerializationUtilities.GetElementName(element), SerializationUtilities.GetElementName(ambiguousMonikerException.Element)), "AmbiguousMoniker", this, ambiguousMonikerException.Element);
				}
			}
			// The resolvers now hold state from the pass above, so each one is reset here. Without
			// this, the next validation run would start with those monikers already registered and
			// would report every element as ambiguous.
			foreach (IMonikerResolver resolver in monikerResolvers.Values)
			{
				SimpleMonikerResolver simpleResolver = resolver as SimpleMonikerResolver;
				if (simpleResolver == null)
				{
					continue;
				}
				simpleResolver.Reset();
			}
			// The dictionary returned by GetMonikerResolvers is cleared after use. Callers must
			// not expect it to still contain entries once this method returns.
			monikerResolvers.Clear();
		}
		#endregion
		}
}
