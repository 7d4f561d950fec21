using System;
using System.Diagnostics;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Design;
using ERPConnectServices.Designer;

namespace ERPConnectServices.Designer
{
	#region ECSModelHasFunctions domain relationship

	/// <summary>
	/// ECSModelHasFunctions domain relationship.
	/// </summary>
	[DescriptionResource("ERPConnectServices.Designer.ECSModelHasFunctions.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DisplayNameResource("ERPConnectServices.Designer.ECSModelHasFunctions.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DomainObjectId("0ed99ad1-6b95-4f9b-801e-d4f596e67882")]
	[DomainModelOwner(typeof(ECSDomainModel))]
	[DomainRelationship(IsEmbedding=true)]
	[CLSCompliant(true)]
	public partial class ECSModelHasFunctions : ElementLink
	{
		#region Constructors and domain class Id
	
		/// <summary>
		/// ECSModelHasFunctions domain class Id.
		/// </summary>
		public static readonly Guid DomainClassId = new Guid(0x0ed99ad1, 0x6b95, 0x4f9b, 0x80, 0x1e, 0xd4, 0xf5, 0x96, 0xe6, 0x78, 0x82);

        /// <summary>
		/// ECSModelHasFunctions relationship constructor.
		/// </summary>
		/// <param name="source">Starting point of the new link.</param>
		/// <param name="target">End point of the new link.</param>
		public ECSModelHasFunctions(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target) : base(source == null ? ((Partition)null) : source.Partition, new RoleAssignment[] { new RoleAssignment(ECSModelDomainRoleId, source), new RoleAssignment(FunctionDomainRoleId, target) }, null)
		{
		}

		/// <summary>
		/// ECSModelHasFunctions relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		public ECSModelHasFunctions(Store store, params RoleAssignment[] roleAssignments) : base(store == null ? ((Partition)null) : store.DefaultPartitionForClass(DomainClassId), roleAssignments, null)
		{
		}

		/// <summary>
		/// ECSModelHasFunctions relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		/// <param name="propertyAssignments">New relationship property assignments.</param>
		public ECSModelHasFunctions(Store store, RoleAssignment[] roleAssignments, PropertyAssignment[] propertyAssignments) : base(store == null ? ((Partition)null) : store.DefaultPartitionForClass(DomainClassId), roleAssignments, propertyAssignments)
		{
		}

		/// <summary>
		/// ECSModelHasFunctions relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		public ECSModelHasFunctions(Partition partition, params RoleAssignment[] roleAssignments) : base(partition, roleAssignments, null)
		{
		}

		/// <summary>
		/// ECSModelHasFunctions relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		/// <param name="propertyAssignments">New relationship property assignments.</param>
		public ECSModelHasFunctions(Partition partition, RoleAssignment[] roleAssignments, PropertyAssignment[] propertyAssignments) : base(partition, roleAssignments, propertyAssignments)
		{
		}
		#endregion

		#region Role ECSModel domain role

			#region Role revision constants
        
			/// <summary>
			/// ECSModel domain role Guid.
			/// </summary>
			public static readonly Guid ECSModelDomainRoleId = new Guid(0xd7b2a013, 0x2ea6, 0x4c5a, 0x94, 0x07, 0x70, 0xe9, 0x86, 0x76, 0xcf, 0x39);
			#endregion

		/// <summary>
		/// ECSModel domain role.
		/// The relationship of the functions on a ECS model
		/// </summary>
		[DomainRole(DomainRoleOrder.Source, PropertyName="Functions", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.PropertyDisplayName", Multiplicity=Multiplicity.ZeroMany, PropagatesCopy=PropagatesCopyOption.PropagatesCopyToLinkAndOppositeRolePlayer)]
		[DescriptionResource("ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DisplayNameResource("ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DomainObjectId("d7b2a013-2ea6-4c5a-9407-70e98676cf39")]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			// Stepping into the accessor is skipped in the debugger because it only delegates to
			// the store's role lookup.
			[DebuggerStepThrough]
			get
			{
				// Resolves the player of the source role through the store rather than a field, so
				// the value always reflects the link's current role assignment. The cast throws if
				// some other element type was assigned to this role.
				return ((ECSModel)(DomainRoleInfo.GetRolePlayer(this, ECSModelDomainRoleId)));
			}
			// The setter is skipped in the debugger for the same reason, since it only forwards to
			// the store.
			[DebuggerStepThrough]
			set
			{
				// Reassigning the source moves this function to another model; because the
				// relationship embeds, the function then belongs to the new model and is removed
				// from the old model's Functions collection.
				DomainRoleInfo.SetRolePlayer(this, ECSModelDomainRoleId, value);
			}
		}
		#endregion

		#region Role Function domain role

			#region Role revision constants
        
			/// <summary>
			/// Function domain role Guid.
			/// </summary>
			public static readonly Guid FunctionDomainRoleId = new Guid(0xc7d9a27e, 0xe975, 0x45fe, 0x8e, 0x96, 0x3c, 0xf3, 0xfd, 0x65, 0x73, 0xe8);
			#endregion

		/// <summary>
		/// Function domain role.
		/// </summary>
		[DomainRole(DomainRoleOrder.Target, PropertyName="ECSModel", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasFunctions/Function.PropertyDisplayName", Multiplicity=Multiplicity.One, PropagatesDelete=true, PropagatesCopy=PropagatesCopyOption.DoNotPropagateCopy)]
		[DescriptionResource("ERPConnectServices.Designer.ECSModelHasFunctions/Function.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DisplayNameResource("ERPConnectServices.Designer.ECSModelHasFunctions/Function.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DomainObjectId("c7d9a27e-e975-45fe-8e96-3cf3fd6573e8")]
		public virtual global::ERPConnectServices.Designer.Function Function
		{
			// Stepping into the accessor is skipped because it only delegates to the store.
			[DebuggerStepThrough]
			get
			{
				// Reads the target player from the store. The Function side has multiplicity One,
				// so each function is embedded by exactly one link of this kind.
				return ((Function)(DomainRoleInfo.GetRolePlayer(this, FunctionDomainRoleId)));
			}
			// The setter only forwards to the store, so it is skipped in the debugger as well.
			[DebuggerStepThrough]
			set
			{
				// Replacing the target makes this link embed a different function. The function
				// that was replaced is left without this link, and because the Function role
				// propagates delete, it no longer follows the model when the model is deleted.
				DomainRoleInfo.SetRolePlayer(this, FunctionDomainRoleId, value);
			}
		}
		#endregion
	}
	#endregion

	#region ECSModelHasXtractQLs domain relationship

	/// <summary>
	/// ECSModelHasXtractQLs domain relationship.
	/// </summary>
	[DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DomainObjectId("7844acc2-c1f1-40b3-b5bc-b729f984d5ef")]
	[DomainModelOwner(typeof(ECSDomainModel))]
	[DomainRelationship(IsEmbedding=true)]
	[CLSCompliant(true)]
	public partial class ECSModelHasXtractQLs : ElementLink
	{
		#region Constructors and domain class Id
	
		/// <summary>
		/// ECSModelHasXtractQLs domain class Id.
		/// </summary>
		public static readonly Guid DomainClassId = new Guid(0x7844acc2, 0xc1f1, 0x40b3, 0xb5, 0xbc, 0xb7, 0x29, 0xf9, 0x84, 0xd5, 0xef);

        /// <summary>
		/// ECSModelHasXtractQLs relationship constructor.
		/// </summary>
		/// <param name="source">Starting point of the new link.</param>
		/// <param name="target">End point of the new link.</param>
		public ECSModelHasXtractQLs(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target) : base(source == null ? ((Partition)null) : source.Partition, new RoleAssignment[] { new RoleAssignment(ECSModelDomainRoleId, source), new RoleAssignment(XtractQLDomainRoleId, target) }, null)
		{
		}

		/// <summary>
		/// ECSModelHasXtractQLs relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		public ECSModelHasXtractQLs(Store store, params RoleAssignment[] roleAssignments) : base(store == null ? ((Partition)null) : store.DefaultPartitionForClass(DomainClassId), roleAssignments, null)
		{
		}

		/// <summary>
		/// ECSModelHasXtractQLs relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		/// <param name="propertyAssignments">New relationship property assignments.</param>
		public ECSModelHasXtractQLs(Store store, RoleAssignment[] roleAssignments, PropertyAssignment[] propertyAssignments) : base(store == null ? ((Partition)null) : store.DefaultPartitionForClass(DomainClassId), roleAssignments, propertyAssignments)
		{
		}

		/// <summary>
		/// ECSModelHasXtractQLs relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		public ECSModelHasXtractQLs(Partition partition, params RoleAssignment[] roleAssignments) : base(partition, roleAssignments, null)
		{
		}

		/// <summary>
		/// ECSModelHasXtractQLs relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">Initial role assignments for the new relationship.</param>
		/// <param name="propertyAssignments">New relationship property assignments.</param>
		public ECSModelHasXtractQLs(Partition partition, RoleAssignment[] roleAssignments, PropertyAssignment[] propertyAssignments) : base(partition, roleAssignments, propertyAssignments)
		{
		}
		#endregion

		#region Role ECSModel domain role

			#region Role revision constants
        
			/// <summary>
			/// ECSModel domain role Guid.
			/// </summary>
			public static readonly Guid ECSModelDomainRoleId = new Guid(0xa7633eb1, 0xa0b7, 0x42b0, 0xac, 0x2b, 0xed, 0x9d, 0xe9, 0x88, 0x6a, 0x67);
			#endregion

		/// <summary>
		/// ECSModel domain role.
		/// </summary>
		[DomainRole(DomainRoleOrder.Source, PropertyName="XtractQLs", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.PropertyDisplayName", Multiplicity=Multiplicity.ZeroMany, PropagatesCopy=PropagatesCopyOption.PropagatesCopyToLinkAndOppositeRolePlayer)]
		[DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DomainObjectId("a7633eb1-a0b7-42b0-ac2b-ed9de9886a67")]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			// Skipped when stepping in the debugger because it is a thin delegate.
			[DebuggerStepThrough]
			get
			{
				// The owning model is looked up from the link's role assignment. The cast fails if
				// a non-ECSModel element was placed in the source role.
				return ((ECSModel)(DomainRoleInfo.GetRolePlayer(this, ECSModelDomainRoleId)));
			}
			// Skipped when stepping in the debugger because it is a thin delegate.
			[DebuggerStepThrough]
			set
			{
				// Assigning a different model moves the embedded XtractQL to it, because the
				// relationship is embedding.
				DomainRoleInfo.SetRolePlayer(this, ECSModelDomainRoleId, value);
			}
		}
		#endregion

		#region Role XtractQL domain role

			#region Role revision constants
        
			/// <summary>
			/// XtractQL domain role Guid.
			/// </summary>
			public static readonly Guid XtractQLDomainRoleId = new Guid(0x4ea5781a, 0x7ce2, 0x45b0, 0x97, 0x77, 0x71, 0x15, 0x06, 0x41, 0x5d, 0xd4);
			#endregion

		/// <summary>
		/// XtractQL domain role.
		/// </summary>
		[DomainRole(DomainRoleOrder.Target, PropertyName="ECSModel", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.PropertyDisplayName", Multiplicity=Multiplicity.One, PropagatesDelete=true, PropagatesCopy=PropagatesCopyOption.DoNotPropagateCopy)]
		[DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DomainObjectId("4ea5781a-7ce2-45b0-9777-711506415dd4")]
		public virtual global::ERPConnectServices.Designer.XtractQL XtractQL
		{
			// Skipped when stepping in the debugger because it is a thin delegate.
			[DebuggerStepThrough]
			get
			{
				// Reads the query element from the store. Its multiplicity of One means each
				// XtractQL has at most one embedding link to a model.
				return ((XtractQL)(DomainRoleInfo.GetRolePlayer(this, XtractQLDomainRoleId)));
			}
			// Skipped when stepping in the debugger because it is a thin delegate.
			[DebuggerStepThrough]
			set
			{
				// Swapping the target re-parents the link onto another query element. The Target
				// role propagates delete, so deleting the model removes whichever XtractQL the
				// link holds at that moment.
				DomainRoleInfo.SetRolePlayer(this, XtractQLDomainRoleId, value);
			}
		}
		#endregion
	}
	#endregion
}
