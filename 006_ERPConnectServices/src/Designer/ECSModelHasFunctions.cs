namespace ERPConnectServices.Designer
{
	#region ECSModelHasFunctions domain relationship

	/// <summary>
	/// Implements ECSModelHasFunctions.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute(@"ERPConnectServices.Designer.ECSModelHasFunctions.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), @"ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute(@"ERPConnectServices.Designer.ECSModelHasFunctions.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), @"ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[global::System.CLSCompliant(true)]
	[Microsoft.VisualStudio.Modeling.DomainRelationshipAttribute(IsEmbedding = true)]
	[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute(@"0ed99ad1-6b95-4f9b-801e-d4f596e67882")]
	public class ECSModelHasFunctions : global::Microsoft.VisualStudio.Modeling.ElementLink
	{
		/// <summary>
		/// Relationship ECSModelHasFunctions
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0x0ed99ad1, 0x6b95, 0x4f9b, 0x80, 0x1e, 0xd4, 0xf5, 0x96, 0xe6, 0x78, 0x82);
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSModelHasFunctions"/> relationship.
		/// </summary>
		/// <param name="source">The ECSModel with which to associate the new link. This link will be deleted if <paramref name="source"/> is deleted.</param>
		/// <param name="target">The Function that fills the <see cref="Function"/> role.</param>
		public ECSModelHasFunctions(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target) : 
				base((source != null) ? source.Partition : null, new global::Microsoft.VisualStudio.Modeling.RoleAssignment[] { new global::Microsoft.VisualStudio.Modeling.RoleAssignment(ECSModelHasFunctions.ECSModelDomainRoleId, source), new global::Microsoft.VisualStudio.Modeling.RoleAssignment(ECSModelHasFunctions.FunctionDomainRoleId, target) }, null)
		{
		}
		/// <summary>
		/// Initializes a new <see cref="ECSModelHasFunctions"/> instance.
		/// </summary>
		/// <param name="store">The <see cref="global::Microsoft.VisualStudio.Modeling.Store"/> containing the <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		/// <param name="roleAssignments">A list of role-player pairs for the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments) : 
				base((store != null) ? store.DefaultPartitionForClass(ECSModelHasFunctions.DomainClassId) : null, roleAssignments, null)
		{
		}
		/// <summary>
		/// Initializes a new <see cref="ECSModelHasFunctions"/> instance.
		/// </summary>
		/// <param name="store">The <see cref="global::Microsoft.VisualStudio.Modeling.Store"/> containing the <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		/// <param name="roleAssignments">A list of role-player pairs for the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		/// <param name="propertyAssignments">A list of property-value pairs to initialize on the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Store store, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments) : 
				base((store != null) ? store.DefaultPartitionForClass(ECSModelHasFunctions.DomainClassId) : null, roleAssignments, propertyAssignments)
		{
		}
		/// <summary>
		/// Initializes a new <see cref="ECSModelHasFunctions"/> instance.
		/// </summary>
		/// <param name="partition">The <see cref="global::Microsoft.VisualStudio.Modeling.Partition"/> in which to create the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		/// <param name="roleAssignments">A list of role-player pairs for the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments) : 
				base(partition, roleAssignments, null)
		{
		}
		/// <summary>
		/// Initializes a new <see cref="ECSModelHasFunctions"/> instance.
		/// </summary>
		/// <param name="partition">The <see cref="global::Microsoft.VisualStudio.Modeling.Partition"/> in which to create the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		/// <param name="roleAssignments">A list of role-player pairs for the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		/// <param name="propertyAssignments">A list of property-value pairs to initialize on the new <see cref="global::Microsoft.VisualStudio.Modeling.ElementLink"/>.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Partition partition, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments) : 
				base(partition, roleAssignments, propertyAssignments)
		{
		}
		#region Domain Roles
		
		/// <summary>
		/// DomainRole ECSModel, source role in ECSModelHasFunctions.
		/// </summary>
		public static readonly global::System.Guid ECSModelDomainRoleId = new global::System.Guid(0xd7b2a013, 0x2ea6, 0x4c5a, 0x94, 0x07, 0x70, 0xe9, 0x86, 0x76, 0xcf, 0x39);
		/// <summary>
		/// DomainRole Function, target role in ECSModelHasFunctions.
		/// </summary>
		public static readonly global::System.Guid FunctionDomainRoleId = new global::System.Guid(0xc7d9a27e, 0xe975, 0x45fe, 0x8e, 0x96, 0x3c, 0xf3, 0xfd, 0x65, 0x73, 0xe8);
		/// <summary>
		/// Gets/sets linked ECSModel via ECSModelHasFunctions.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute(@"ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), @"ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute(@"ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), @"ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainRoleAttribute(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Source, PropertyName = @"Functions", PropertyDisplayNameKey = @"ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.PropertyDisplayName", PropagatesCopy = Microsoft.VisualStudio.Modeling.PropagatesCopyOption.PropagateCopyToLinkAndOppositeRolePlayer, Multiplicity = Microsoft.VisualStudio.Modeling.Multiplicity.ZeroMany)]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute(@"d7b2a013-2ea6-4c5a-9407-70e98676cf39")]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			// DebuggerStepThrough keeps the debugger from stepping into these accessors, which
			// only forward to the store's role lookup.
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The cast assumes the source role player is always an ECSModel, which the
				// constructors enforce through ECSModelDomainRoleId.
				return (global::ERPConnectServices.Designer.ECSModel)global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, ECSModelHasFunctions.ECSModelDomainRoleId);
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Changing the source role player moves this link, and with it the embedded
				// Function, to another ECSModel. Deleting that model then deletes the Function,
				// because delete propagates from the Function's role.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, ECSModelHasFunctions.ECSModelDomainRoleId, value);
			}
		}
		/// <summary>
		/// Gets the linked ECSModel via ECSModelHasFunctions.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.Function element)
		{
			// The link is found from the Function's side. The `as` cast gives null both when no
			// ECSModel embeds the Function and when the role player is some other type.
			return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(element, ECSModelHasFunctions.FunctionDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
		}
		/// <summary>
		/// Sets the linked ECSModel via ECSModelHasFunctions.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static void SetECSModel(global::ERPConnectServices.Designer.Function element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			// This goes through the Function's role. Because the relationship embeds, moving a
			// Function to another ECSModel reparents it rather than adding a second owner, which
			// the One multiplicity on the Function's role would not allow.
			global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(element, ECSModelHasFunctions.FunctionDomainRoleId, newECSModel);
		}
		/// <summary>
		/// Gets/sets linked Function via ECSModelHasFunctions.
		/// </summary>
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResourceAttribute(@"ERPConnectServices.Designer.ECSModelHasFunctions/Function.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), @"ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResourceAttribute(@"ERPConnectServices.Designer.ECSModelHasFunctions/Function.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), @"ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.DomainRoleAttribute(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Target, PropertyName = @"ECSModel", PropertyDisplayNameKey = @"ERPConnectServices.Designer.ECSModelHasFunctions/Function.PropertyDisplayName", PropagatesDelete = true, PropagatesCopy = Microsoft.VisualStudio.Modeling.PropagatesCopyOption.DoNotPropagateCopy, Multiplicity = Microsoft.VisualStudio.Modeling.Multiplicity.One)]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute(@"c7d9a27e-e975-45fe-8e96-3cf3fd6573e8")]
		public virtual global::ERPConnectServices.Designer.Function Function
		{
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The cast assumes the target role player is always a Function, which is bound
				// through FunctionDomainRoleId.
				return (global::ERPConnectServices.Designer.Function)global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, ECSModelHasFunctions.FunctionDomainRoleId);
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Swapping the target leaves the old Function without an owner through this link.
				// Under multiplicity One, it must be re-embedded or deleted before the transaction
				// commits for the model to stay valid.
				global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, ECSModelHasFunctions.FunctionDomainRoleId, value);
			}
		}
		/// <summary>
		/// Gets the linked Function via ECSModelHasFunctions.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function> GetFunctions(global::ERPConnectServices.Designer.ECSModel element)
		{
			// The returned collection is live and tied to the store. Adding or removing items
			// creates or deletes links, so changes must run inside a store transaction.
			return global::Microsoft.VisualStudio.Modeling.ModelElement.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function>, global::ERPConnectServices.Designer.Function>(element, ECSModelHasFunctions.ECSModelDomainRoleId);
		}
		/// <summary>
		/// Gets the list of links to the Functions via ECSModelHasFunctions.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasFunctions> GetLinksToFunctions(global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			// This returns the link objects themselves rather than the Functions. It is a
			// read-only snapshot in the model's link order, and it is empty, not null, for a model
			// with no Functions.
			return global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(eCSModelInstance, ECSModelHasFunctions.ECSModelDomainRoleId);
		}
		/// <summary>
		/// Gets the link to the ECSModel via ECSModelHasFunctions.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasFunctions GetLinkToECSModel(global::ERPConnectServices.Designer.Function functionInstance)
		{
			// A Function's role has multiplicity One, so it is embedded in at most one ECSModel.
			// FirstOrDefault takes that single link, or returns null while the Function is not
			// yet, or no longer, embedded.
			return global::System.Linq.Enumerable.FirstOrDefault<global::ERPConnectServices.Designer.ECSModelHasFunctions>(global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(functionInstance, ECSModelHasFunctions.FunctionDomainRoleId));
		}
		/// <summary>
		/// Gets the list of links between source and target via ECSModelHasFunctions.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasFunctions> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target)
		{
			// A fresh list is built on each call, so the result does not reflect links added after
			// the call.
			global::System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasFunctions> list = new global::System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasFunctions>();
			// Only the source's links are walked, so the cost grows with the number of Functions
			// in that model, not with the size of the store.
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasFunctions> currentLinks = global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(source, ECSModelHasFunctions.ECSModelDomainRoleId);
			foreach (global::ERPConnectServices.Designer.ECSModelHasFunctions currentLink in currentLinks)
			{
				// The target must not be null, because Equals is called on it; a null target
				// throws before any link is looked at. Links are matched by the target's own
				// Equals, not by comparing references directly.
				if (target.Equals(currentLink.Function))
				{
					// Every match is kept, so this returns more than one link only if duplicate
					// links exist between the same pair.
					list.Add(currentLink);
				}
			}
			// A read-only view over a fresh list is returned. It is empty when nothing matches, so
			// callers can test Count instead of checking for null.
			return list.AsReadOnly();
		}
		/// <summary>
		/// Gets the link between source and target via ECSModelHasFunctions.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasFunctions GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target)
		{
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasFunctions> currentLinks = global::Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(source, ECSModelHasFunctions.ECSModelDomainRoleId);
			foreach (global::ERPConnectServices.Designer.ECSModelHasFunctions currentLink in currentLinks)
			{
				// The target must not be null here either, since Equals is called on it. The first
				// link in the source's own link order wins. A Function's role has multiplicity
				// One, so at most one link should match.
				if (target.Equals(currentLink.Function))
				{
					return currentLink;
				}
			}
			// Null means the model does not embed this Function. It does not mean the Function is
			// unowned, because it may still be embedded by another ECSModel.
			return null;
		}
		#endregion
	}
	#endregion
}
