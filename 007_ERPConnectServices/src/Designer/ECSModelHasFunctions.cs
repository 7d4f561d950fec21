namespace ERPConnectServices.Designer
{
	
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Collections.ObjectModel;
	using global::System.ComponentModel;
	using global::System.Diagnostics;
	using global::System.Text.RegularExpressions;
	using global::Microsoft.VisualStudio.Modeling;
	using global::Microsoft.VisualStudio.Modeling.Design;
	
	
	/// <summary>
	/// Relationship ECSModelHasFunctions between a parent (source) ECSModel element and child (target) Function element.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("0ed99ad1-6b95-4f9b-801e-d4f596e67882")]
	[Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasFunctions.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasFunctions.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.DomainRelationshipAttribute(IsEmbedding=true)]
	[global::System.CLSCompliantAttribute(true)]
	public class ECSModelHasFunctions : Microsoft.VisualStudio.Modeling.ElementLink
	{
		#region Static fields and constructor
		/// <summary>
		/// Domain class Id for ECSModelHasFunctions.
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0x0ed99ad1,0x6b95,0x4f9b,0x80,0x1e,0xd4,0xf5,0x96,0xe6,0x78,0x82);

		/// <summary>
		/// Domain Role Id for the ECSModel role.
		/// </summary>
		public static readonly global::System.Guid ECSModelDomainRoleId = new global::System.Guid(0xd7b2a013,0x2ea6,0x4c5a,0x94,0x07,0x70,0xe9,0x86,0x76,0xcf,0x39);

		/// <summary>
		/// Domain Role Id for the Function role.
		/// </summary>
		public static readonly global::System.Guid FunctionDomainRoleId = new global::System.Guid(0xc7d9a27e,0xe975,0x45fe,0x8e,0x96,0x3c,0xf3,0xfd,0x65,0x73,0xe8);

		/// <summary>
		/// ECSModelHasFunctions domain relationship constructor.
		/// </summary>
		public ECSModelHasFunctions(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target)
		  : 
				base((source != null ? source.Partition : null), 
				new Microsoft.VisualStudio.Modeling.RoleAssignment[] {					new Microsoft.VisualStudio.Modeling.RoleAssignment(global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId, source), 					new Microsoft.VisualStudio.Modeling.RoleAssignment(global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId, target)}, 
				null) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: 
				base((store != null ? store.DefaultPartitionForClass(global::ERPConnectServices.Designer.ECSModelHasFunctions.DomainClassId) : null), roleAssignments, null) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="propertyAssignments">Property assignments for the new link.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Store store, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: 
				base((store != null ? store.DefaultPartitionForClass(global::ERPConnectServices.Designer.ECSModelHasFunctions.DomainClassId) : null), roleAssignments, propertyAssignments) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: 
				base(partition, roleAssignments, null) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="propertyAssignments">Property assignments for the new link.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasFunctions(global::Microsoft.VisualStudio.Modeling.Partition partition, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: 
				base(partition, roleAssignments, propertyAssignments) {
		}
		#endregion
		#region Role properties
		/// <summary>
		/// Gets or sets the ECSModel.
		/// </summary>
		/// <value>ECSModel</value>
		[Microsoft.VisualStudio.Modeling.DomainRole(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Source, PropertyName="Functions", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.PropertyDisplayName", PropagatesCopy=Microsoft.VisualStudio.Modeling.PropagatesCopyOption.PropagatesCopyToLinkAndOppositeRolePlayer, Multiplicity=Microsoft.VisualStudio.Modeling.Multiplicity.ZeroMany)]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("d7b2a013-2ea6-4c5a-9407-70e98676cf39")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasFunctions/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			// DebuggerStepThrough makes the debugger step over this accessor instead of into it.
			[global::System.Diagnostics.DebuggerStepThrough()]
			get
			{
				// This role id must stay equal to the DomainObjectId on the ECSModel role
				// attribute above, because GetRolePlayer finds the role by it.
				return ((global::ERPConnectServices.Designer.ECSModel)(Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId)));
			}
			[global::System.Diagnostics.DebuggerStepThrough()]
			set
			{
				// This re-points the link's source to another model. The change succeeds only
				// inside a store transaction.
				Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId, value);
			}
		}
		/// <summary>
		/// Gets or sets the Function.
		/// </summary>
		/// <value>Function</value>
		[Microsoft.VisualStudio.Modeling.DomainRole(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Target, PropertyName="ECSModel", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasFunctions/Function.PropertyDisplayName", PropagatesDelete=true, PropagatesCopy=Microsoft.VisualStudio.Modeling.PropagatesCopyOption.DoNotPropagateCopy, Multiplicity=Microsoft.VisualStudio.Modeling.Multiplicity.One)]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("c7d9a27e-e975-45fe-8e96-3cf3fd6573e8")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasFunctions/Function.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasFunctions/Function.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public virtual global::ERPConnectServices.Designer.Function Function
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get
			{
				// The direct cast relies on the Function role being declared for Function
				// elements, so links built through this class always hold one.
				return ((global::ERPConnectServices.Designer.Function)(Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId)));
			}
			[global::System.Diagnostics.DebuggerStepThrough()]
			set
			{
				// This changes which function the link embeds. Like the other setters, it needs an
				// open store transaction.
				Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId, value);
			}
		}
		#endregion
		#region Linked elements navigation
		#region Source = ECSModel, Target = Function
		
		/// <summary>
		/// Get the collection of Function targeted by one or more relationship instances from the given ECSModel.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function> GetFunctions(global::ERPConnectServices.Designer.ECSModel element)
		{
			// This returns the model's functions as a linked collection. Adding or removing
			// through it creates or deletes embedding links, which the store allows only inside a
			// transaction.
			return Microsoft.VisualStudio.Modeling.ModelElement.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.Function>, global::ERPConnectServices.Designer.Function>(element, global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId);
		}
		
		/// <summary>
		/// Get the collection of ECSModelHasFunctions relationships from the given ECSModel.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasFunctions> GetLinksToFunctions(global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			// This returns the link objects rather than the functions, for callers that need the
			// relationship instance itself.
			return Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(eCSModelInstance, global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId);
		}
		
		#endregion
		#region Source = Function, Target = ECSModel
		
		/// <summary>
		/// Get the ECSModelHasFunctions relationship instance that links the given Function to its ECSModel.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasFunctions GetLinkToECSModel(global::ERPConnectServices.Designer.Function functionInstance)
		{
			// Deleting the link returned here also deletes the function, because the Function role
			// has PropagatesDelete set. A function cannot outlive its place in a model.
			global::System.Collections.Generic.IList<ECSModelHasFunctions> links = Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(functionInstance, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId);
			// The Function role has multiplicity One, so a function normally has exactly one link.
			// Zero links occur when the function is not yet embedded in a model or its link has
			// been removed, and the caller then gets null.
			if (links.Count == 0 )
			{
				return null;
			}
			else 
			{
				// Only the first link is returned. Under the One multiplicity a second link is not
				// expected to exist.
				return links[0];
			}
		}
		
		/// <summary>
		/// Gets target ECSModel (from the given source Function).
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.Function element)
		{
			// The as-cast returns null rather than throwing when the linked element is missing or
			// is not an ECSModel.
			return Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(element, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
		}
		
		/// <summary>
		/// Sets target ECSModel (from the given source Function).
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static void SetECSModel(global::ERPConnectServices.Designer.Function element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			// A function can have only one model, so this sets that single link rather than adding
			// another. Like every store change, it needs an open transaction.
			Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(element, global::ERPConnectServices.Designer.ECSModelHasFunctions.FunctionDomainRoleId, newECSModel);
		}
		
		#endregion
		#region Source/Target = {ECSModel, Function}, Link = ECSModelHasFunctions
		
		/// <summary>
		/// Gets the collection of ECSModelHasFunctions relationship instances between given ECSModel and Function
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasFunctions> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target)
		{
			// A fresh list is filled and wrapped read-only, so the result is a snapshot. Links
			// added or removed later do not show up in it.
			global::System.Collections.Generic.List<ECSModelHasFunctions> links = new global::System.Collections.Generic.List<ECSModelHasFunctions>();
			foreach (global::ERPConnectServices.Designer.ECSModelHasFunctions relationshipInstance in Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(source, global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId))
			{
				// target is dereferenced for every link found, so a null target throws once the
				// model has any function links. With no links the loop body never runs and an
				// empty collection comes back.
				if ((target.Equals(relationshipInstance.Function)))
				{
					links.Add(relationshipInstance);
				}
			}
			return links.AsReadOnly();
		}
		
		/// <summary>
		/// Gets an instance ECSModelHasFunctions relationship between given ECSModel and Function, if exists. Returns null otherwise.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasFunctions GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target)
		{
			foreach (global::ERPConnectServices.Designer.ECSModelHasFunctions linkInstance in Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(source, global::ERPConnectServices.Designer.ECSModelHasFunctions.ECSModelDomainRoleId))
			{
				// The same null rule as GetLinks applies: a null target throws as soon as the
				// model has a function link. The first matching link wins and the scan stops
				// there.
				if ((target.Equals(linkInstance.Function)))
				{
					return linkInstance;
				}
			}
			// This is reached when source holds no link to target, including when source has no
			// functions at all.
			return null;
		}
		#endregion
		#endregion
	}
}
