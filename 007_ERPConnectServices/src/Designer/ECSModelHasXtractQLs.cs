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
	/// Relationship ECSModelHasXtractQLs between a parent (source) ECSModel element and child (target) XtractQL element.
	/// </summary>
	[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("7844acc2-c1f1-40b3-b5bc-b729f984d5ef")]
	[Microsoft.VisualStudio.Modeling.DomainModelOwnerAttribute(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[Microsoft.VisualStudio.Modeling.DomainRelationshipAttribute(IsEmbedding=true)]
	[global::System.CLSCompliantAttribute(true)]
	public class ECSModelHasXtractQLs : Microsoft.VisualStudio.Modeling.ElementLink
	{
		#region Static fields and constructor
		/// <summary>
		/// Domain class Id for ECSModelHasXtractQLs.
		/// </summary>
		public static readonly global::System.Guid DomainClassId = new global::System.Guid(0x7844acc2,0xc1f1,0x40b3,0xb5,0xbc,0xb7,0x29,0xf9,0x84,0xd5,0xef);

		/// <summary>
		/// Domain Role Id for the ECSModel role.
		/// </summary>
		public static readonly global::System.Guid ECSModelDomainRoleId = new global::System.Guid(0xa7633eb1,0xa0b7,0x42b0,0xac,0x2b,0xed,0x9d,0xe9,0x88,0x6a,0x67);

		/// <summary>
		/// Domain Role Id for the XtractQL role.
		/// </summary>
		public static readonly global::System.Guid XtractQLDomainRoleId = new global::System.Guid(0x4ea5781a,0x7ce2,0x45b0,0x97,0x77,0x71,0x15,0x06,0x41,0x5d,0xd4);

		/// <summary>
		/// ECSModelHasXtractQLs domain relationship constructor.
		/// </summary>
		public ECSModelHasXtractQLs(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		  : 
				base((source != null ? source.Partition : null), 
				new Microsoft.VisualStudio.Modeling.RoleAssignment[] {					new Microsoft.VisualStudio.Modeling.RoleAssignment(global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId, source), 					new Microsoft.VisualStudio.Modeling.RoleAssignment(global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId, target)}, 
				null) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasXtractQLs(global::Microsoft.VisualStudio.Modeling.Store store, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: 
				base((store != null ? store.DefaultPartitionForClass(global::ERPConnectServices.Designer.ECSModelHasXtractQLs.DomainClassId) : null), roleAssignments, null) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="store">Store where the relationship is to be created.</param>
		/// <param name="propertyAssignments">Property assignments for the new link.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasXtractQLs(global::Microsoft.VisualStudio.Modeling.Store store, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: 
				base((store != null ? store.DefaultPartitionForClass(global::ERPConnectServices.Designer.ECSModelHasXtractQLs.DomainClassId) : null), roleAssignments, propertyAssignments) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasXtractQLs(global::Microsoft.VisualStudio.Modeling.Partition partition, params global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments)
			: 
				base(partition, roleAssignments, null) {
		}
		
		/// <summary>
		/// Domain relationship constructor.
		/// </summary>
		/// <param name="partition">Partition where the relationship is to be created.</param>
		/// <param name="propertyAssignments">Property assignments for the new link.</param>
		/// <param name="roleAssignments">Role assignments for the new link.</param>
		public ECSModelHasXtractQLs(global::Microsoft.VisualStudio.Modeling.Partition partition, global::Microsoft.VisualStudio.Modeling.RoleAssignment[] roleAssignments, global::Microsoft.VisualStudio.Modeling.PropertyAssignment[] propertyAssignments)
			: 
				base(partition, roleAssignments, propertyAssignments) {
		}
		#endregion
		#region Role properties
		/// <summary>
		/// Gets or sets the ECSModel.
		/// </summary>
		/// <value>ECSModel</value>
		[Microsoft.VisualStudio.Modeling.DomainRole(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Source, PropertyName="XtractQLs", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.PropertyDisplayName", PropagatesCopy=Microsoft.VisualStudio.Modeling.PropagatesCopyOption.PropagatesCopyToLinkAndOppositeRolePlayer, Multiplicity=Microsoft.VisualStudio.Modeling.Multiplicity.ZeroMany)]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("a7633eb1-a0b7-42b0-ac2b-ed9de9886a67")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			// DebuggerStepThrough makes the debugger step over this accessor instead of into it.
			[global::System.Diagnostics.DebuggerStepThrough()]
			get
			{
				// This role id must match the DomainObjectId on the ECSModel role attribute above,
				// since GetRolePlayer finds the role by it.
				return ((global::ERPConnectServices.Designer.ECSModel)(Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId)));
			}
			[global::System.Diagnostics.DebuggerStepThrough()]
			set
			{
				// This moves the link's source to another model. It works only inside a store
				// transaction.
				Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId, value);
			}
		}
		/// <summary>
		/// Gets or sets the XtractQL.
		/// </summary>
		/// <value>XtractQL</value>
		[Microsoft.VisualStudio.Modeling.DomainRole(Microsoft.VisualStudio.Modeling.DomainRoleOrder.Target, PropertyName="ECSModel", PropertyDisplayNameKey="ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.PropertyDisplayName", PropagatesDelete=true, PropagatesCopy=Microsoft.VisualStudio.Modeling.PropagatesCopyOption.DoNotPropagateCopy, Multiplicity=Microsoft.VisualStudio.Modeling.Multiplicity.One)]
		[Microsoft.VisualStudio.Modeling.DomainObjectIdAttribute("4ea5781a-7ce2-45b0-9777-711506415dd4")]
		[Microsoft.VisualStudio.Modeling.Design.DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[Microsoft.VisualStudio.Modeling.Design.DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		public virtual global::ERPConnectServices.Designer.XtractQL XtractQL
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get
			{
				// The direct cast relies on the XtractQL role being declared for XtractQL
				// elements, so links created through this class always hold one.
				return ((global::ERPConnectServices.Designer.XtractQL)(Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId)));
			}
			[global::System.Diagnostics.DebuggerStepThrough()]
			set
			{
				// This changes which query the link embeds. It needs an open store transaction.
				Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetRolePlayer(this, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId, value);
			}
		}
		#endregion
		#region Linked elements navigation
		#region Source = ECSModel, Target = XtractQL
		
		/// <summary>
		/// Get the collection of XtractQL targeted by one or more relationship instances from the given ECSModel.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL> GetXtractQLs(global::ERPConnectServices.Designer.ECSModel element)
		{
			// This returns the model's queries as a linked collection. Adding or removing through
			// it creates or deletes embedding links, which needs an open store transaction.
			return Microsoft.VisualStudio.Modeling.ModelElement.GetRoleCollection<global::Microsoft.VisualStudio.Modeling.LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL>, global::ERPConnectServices.Designer.XtractQL>(element, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId);
		}
		
		/// <summary>
		/// Get the collection of ECSModelHasXtractQLs relationships from the given ECSModel.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> GetLinksToXtractQLs(global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			// This gives the link objects instead of the queries, for callers that work with the
			// relationship instances.
			return Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(eCSModelInstance, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId);
		}
		
		#endregion
		#region Source = XtractQL, Target = ECSModel
		
		/// <summary>
		/// Get the ECSModelHasXtractQLs relationship instance that links the given XtractQL to its ECSModel.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasXtractQLs GetLinkToECSModel(global::ERPConnectServices.Designer.XtractQL xtractQLInstance)
		{
			// Deleting the link returned here also deletes the query, because the XtractQL role
			// has PropagatesDelete set. A query cannot outlive its place in a model.
			global::System.Collections.Generic.IList<ECSModelHasXtractQLs> links = Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(xtractQLInstance, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId);
			// The XtractQL role has multiplicity One, so a query normally has exactly one link.
			// Zero links mean the query is not embedded in any model yet or its link is gone, and
			// null is returned.
			if (links.Count == 0 )
			{
				return null;
			}
			else 
			{
				// Only the first link is taken. The One multiplicity leaves no room for a second.
				return links[0];
			}
		}
		
		/// <summary>
		/// Gets target ECSModel (from the given source XtractQL).
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.XtractQL element)
		{
			// The as-cast turns a missing or differently typed linked element into null instead of
			// an exception.
			return Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetLinkedElement(element, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
		}
		
		/// <summary>
		/// Sets target ECSModel (from the given source XtractQL).
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static void SetECSModel(global::ERPConnectServices.Designer.XtractQL element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			// A query belongs to at most one model, so this sets that one link rather than adding
			// a second. It needs an open store transaction.
			Microsoft.VisualStudio.Modeling.DomainRoleInfo.SetLinkedElement(element, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.XtractQLDomainRoleId, newECSModel);
		}
		
		#endregion
		#region Source/Target = {ECSModel, XtractQL}, Link = ECSModelHasXtractQLs
		
		/// <summary>
		/// Gets the collection of ECSModelHasXtractQLs relationship instances between given ECSModel and XtractQL
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		{
			// The result is a snapshot in a new list, so later additions or removals in the model
			// do not change it.
			global::System.Collections.Generic.List<ECSModelHasXtractQLs> links = new global::System.Collections.Generic.List<ECSModelHasXtractQLs>();
			foreach (global::ERPConnectServices.Designer.ECSModelHasXtractQLs relationshipInstance in Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(source, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId))
			{
				// target is dereferenced on every pass, so a null target throws once the model has
				// any query links. A model without queries returns an empty collection without
				// touching target.
				if ((target.Equals(relationshipInstance.XtractQL)))
				{
					links.Add(relationshipInstance);
				}
			}
			return links.AsReadOnly();
		}
		
		/// <summary>
		/// Gets an instance ECSModelHasXtractQLs relationship between given ECSModel and XtractQL, if exists. Returns null otherwise.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasXtractQLs GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		{
			foreach (global::ERPConnectServices.Designer.ECSModelHasXtractQLs linkInstance in Microsoft.VisualStudio.Modeling.DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(source, global::ERPConnectServices.Designer.ECSModelHasXtractQLs.ECSModelDomainRoleId))
			{
				// A null target throws here too if any query link exists. The scan stops at the
				// first match.
				if ((target.Equals(linkInstance.XtractQL)))
				{
					return linkInstance;
				}
			}
			// This is reached when source holds no link to target, including when it has no
			// queries at all.
			return null;
		}
		#endregion
		#endregion
	}
}
