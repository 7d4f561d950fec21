/*
 * Defines the embedding relationship through which an ECSModel owns its XtractQL elements, as a
 * link class kept by the modeling store. Each link holds two role players addressed by the role Id
 * constants: ECSModel as source, declared ZeroMany, and XtractQL as target, declared One and
 * marked PropagatesDelete, so deleting a link also deletes the query it holds. Instance properties
 * read or replace the players of one link, while the static helpers navigate from either end: from
 * a model to its queries or links, and from a query to its owning model or link. Constructors put
 * a new link in the source model's partition or in the store's default partition for this class.
 */
#pragma warning disable 1591
using DslModeling = global::Microsoft.VisualStudio.Modeling;
using DslDesign = global::Microsoft.VisualStudio.Modeling.Design;

namespace ERPConnectServices.Designer
{
	#region ECSModelHasXtractQLs domain relationship

	/// <summary>
	/// DomainRelationship ECSModelHasXtractQLs.
	/// </summary>
	[global::System.CLSCompliant(true)]
	[DslDesign::DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DslDesign::DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
	[DslModeling::DomainObjectId("7844acc2-c1f1-40b3-b5bc-b729f984d5ef")]
	[DslModeling::DomainRelationship(IsEmbedding = true)]
	[DslModeling::DomainModelOwner(typeof(global::ERPConnectServices.Designer.ECSDomainModel))]
	public class ECSModelHasXtractQLs : DslModeling::ElementLink
	{
		#region Constants

		/// <summary>
		/// ECSModelHasXtractQLs domain class Id.
		/// </summary>
		public static readonly new global::System.Guid DomainClassId = new global::System.Guid("7844acc2-c1f1-40b3-b5bc-b729f984d5ef");

		/// <summary>
		/// ECSModel domain role Id.
		/// </summary>
		public static readonly global::System.Guid ECSModelDomainRoleId = new global::System.Guid("a7633eb1-a0b7-42b0-ac2b-ed9de9886a67");

		/// <summary>
		/// XtractQL domain role Id.
		/// </summary>
		public static readonly global::System.Guid XtractQLDomainRoleId = new global::System.Guid("4ea5781a-7ce2-45b0-9777-711506415dd4");

		#endregion
		#region Constructor

		/// <summary>
		/// DomainRelationship ECSModelHasXtractQLs.
		/// </summary>
		public ECSModelHasXtractQLs(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		: 
				base((source != null ? source.Partition : null), new DslModeling::RoleAssignment(ECSModelDomainRoleId, source),new DslModeling::RoleAssignment(XtractQLDomainRoleId, target))
		{
		
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public ECSModelHasXtractQLs(DslModeling::Store store, params DslModeling::RoleAssignment[] roleAssignments)
		: 
				base((store != null ? store.DefaultPartitionForClass(DomainClassId) : null), roleAssignments)
		{
		
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public ECSModelHasXtractQLs(DslModeling::Store store, DslModeling::RoleAssignment[] roleAssignments, DslModeling::PropertyAssignment[] propertyAssignments)
		: 
				base((store != null ? store.DefaultPartitionForClass(DomainClassId) : null), roleAssignments, propertyAssignments)
		{
		
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public ECSModelHasXtractQLs(DslModeling::Partition partition, params DslModeling::RoleAssignment[] roleAssignments)
		: 
				base(partition, roleAssignments)
		{
		
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public ECSModelHasXtractQLs(DslModeling::Partition partition, DslModeling::RoleAssignment[] roleAssignments, DslModeling::PropertyAssignment[] propertyAssignments)
		: 
				base(partition, roleAssignments, propertyAssignments)
		{
		
		}

		#endregion
		#region DomainRole 'ECSModel'


		/// RoleGetter and RoleSetter methods for the ECSModel role.
		[DslDesign::DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DslModeling::DomainRole(DslModeling::DomainRoleOrder.Source, PropertyName = "XtractQLs", PropertyDisplayNameKey = "ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.PropertyDisplayName", PropagatesCopy = DslModeling::PropagatesCopyOption.PropagatesCopyToLinkAndOppositeRolePlayer, Multiplicity = DslModeling::Multiplicity.ZeroMany)]
		[DslDesign::DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DslModeling::DomainObjectId("a7633eb1-a0b7-42b0-ac2b-ed9de9886a67")]
		public virtual global::ERPConnectServices.Designer.ECSModel ECSModel
		{
			// DebuggerStepThrough makes the debugger step over these one-line accessors instead of
			// entering them.
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The store returns the player of the ECSModel role as a ModelElement; the cast is
				// valid because the role is declared for ECSModel.
				return ((global::ERPConnectServices.Designer.ECSModel)(DslModeling::DomainRoleInfo.GetRolePlayer(this, ECSModelDomainRoleId)));
			}
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Assigning a different model moves this existing link to a new owner; the
				// XtractQL end stays the same.
				DslModeling::DomainRoleInfo.SetRolePlayer(this, ECSModelDomainRoleId, value);
			}
		}

		/// RoleGetLinks and RoleSetLinkedElement methods for the ECSModel role.
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.XtractQL element)
		{
			// The lookup starts from the role the given element plays, XtractQL, and returns the
			// player at the opposite end; the as cast yields null when the query has no owning
			// model.
			return DslModeling::DomainRoleInfo.GetLinkedElement(element, XtractQLDomainRoleId) as global::ERPConnectServices.Designer.ECSModel;
		}

		/// <summary>
		/// Static counterpart of the ECSModel property that works from the XtractQL side without
		/// first finding the link object.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static void SetECSModel(global::ERPConnectServices.Designer.XtractQL element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			// The framework sets the element at the opposite end of the XtractQL role, which
			// re-parents the query under newECSModel.
			DslModeling::DomainRoleInfo.SetLinkedElement(element, XtractQLDomainRoleId, newECSModel);
		}
		#endregion
		#region DomainRole 'XtractQL'


		/// RoleGetter and RoleSetter methods for the XtractQL role.
		[DslDesign::DisplayNameResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.DisplayName", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DslModeling::DomainRole(DslModeling::DomainRoleOrder.Target, PropertyName = "ECSModel", PropertyDisplayNameKey = "ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.PropertyDisplayName", PropagatesCopy = DslModeling::PropagatesCopyOption.DoNotPropagateCopy, PropagatesDelete = true, Multiplicity = DslModeling::Multiplicity.One)]
		[DslDesign::DescriptionResource("ERPConnectServices.Designer.ECSModelHasXtractQLs/XtractQL.Description", typeof(global::ERPConnectServices.Designer.ECSDomainModel), "ERPConnectServices.Designer.GeneratedCode.DomainModelResx")]
		[DslModeling::DomainObjectId("4ea5781a-7ce2-45b0-9777-711506415dd4")]
		public virtual global::ERPConnectServices.Designer.XtractQL XtractQL
		{
			// Same stepping behaviour as the ECSModel accessors above.
			[global::System.Diagnostics.DebuggerStepThrough]
			get
			{
				// Cast follows the role declaration: the target of this relationship is always
				// read as an XtractQL.
				return ((global::ERPConnectServices.Designer.XtractQL)(DslModeling::DomainRoleInfo.GetRolePlayer(this, XtractQLDomainRoleId)));
			}
			// Setter for the target end of this one link.
			[global::System.Diagnostics.DebuggerStepThrough]
			set
			{
				// Replacing the target keeps the link and its owning model but swaps which query
				// it embeds.
				DslModeling::DomainRoleInfo.SetRolePlayer(this, XtractQLDomainRoleId, value);
			}
		}

		/// RoleGetLinks and RoleSetLinkedElement methods for the XtractQL role.
		[global::System.Diagnostics.DebuggerStepThrough]
		public static DslModeling::LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL> GetXtractQLs(global::ERPConnectServices.Designer.ECSModel element)
		{
			// Collection of all queries a model owns, found through the source role Id; with
			// ZeroMany on that side it can be empty.
			return DslModeling::ModelElement.GetRoleCollection<DslModeling::LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL>, global::ERPConnectServices.Designer.XtractQL>(element, ECSModelDomainRoleId);
		}


		/// <summary>
		/// Returns the link objects rather than the queries, which is useful when the link itself
		/// must be inspected or deleted.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> GetLinksToXtractQLs(global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			// Asks for links where the given model plays the ECSModel role, so only this
			// relationship's links are returned.
			return DslModeling::DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(eCSModelInstance, ECSModelDomainRoleId);
		}

		/// <summary>
		/// Finds the one embedding link that owns a query, going from the query to the link instead
		/// of from the model.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasXtractQLs GetLinkToECSModel(global::ERPConnectServices.Designer.XtractQL xtractQLInstance)
		{
			// Lookup from the query side uses the XtractQL role Id, the role the argument plays.
			global::System.Collections.Generic.IList<ERPConnectServices.Designer.ECSModelHasXtractQLs> links = DslModeling::DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(xtractQLInstance, XtractQLDomainRoleId);
			// An XtractQL with no owning link gives null rather than an exception.
			if (links.Count == 0) return null;
			// The target role is declared with multiplicity One, so the first link is taken as the
			// owning one.
			return links[0];
		}

		/// <summary>
		/// Returns a list of ECSModelHasXtractQLs links where the 
		/// source (ECSModel) role is played by the specified source
		/// element and the target (XtractQL)
		/// role is played by the specified target element.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::System.Collections.ObjectModel.ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		{
			// Result list starts empty; if no link matches, an empty read-only collection is
			// returned, not null.
			global::System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> links = new global::System.Collections.Generic.List<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>();
			// All links from the source model are fetched first and then filtered by target, since
			// the store is queried by one role at a time.
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> tmpLinks = DslModeling::DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(source, ECSModelDomainRoleId);
			// Example: a model with three links, only one embedding target, ends with a list of
			// one element.
			foreach (global::ERPConnectServices.Designer.ECSModelHasXtractQLs link in tmpLinks)
			{
				// The comparison is called on target, so target must not be null; a null source is
				// passed on to GetElementLinks unchecked.
				if (target.Equals(link.XtractQL))
				{
					// Every matching link is kept, so this method can report more than one link
					// for the same pair.
					links.Add(link);
				}
			}
	
			// AsReadOnly wraps the list so callers cannot add or remove entries.
			return links.AsReadOnly();
		}

		/// <summary>
		/// Returns the ECSModelHasXtractQLs link where the 
		/// source (ECSModel) role is played by the specified source
		/// element and the target (XtractQL)
		/// role is played by the specified target element
		/// or null if no matching ECSModelHasXtractQLs link was found.
		/// </summary>
		[global::System.Diagnostics.DebuggerStepThrough]
		public static global::ERPConnectServices.Designer.ECSModelHasXtractQLs GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		{
			// Same source-side lookup as GetLinks, but the search stops at the first match.
			global::System.Collections.Generic.IList<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> links = DslModeling::DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(source, ECSModelDomainRoleId);
			// Links are scanned in the order GetElementLinks returns them.
			foreach (global::ERPConnectServices.Designer.ECSModelHasXtractQLs link in links)
			{
				// The comparison is called on target, so a null target fails here, as in GetLinks.
				if (target.Equals(link.XtractQL))
				{
					// Returns at the first match, so later links for the same pair are ignored.
					return link;
				}
			}
	
			// Reached when the model has no link to this query, including when it has no links at
			// all.
			return null;
		}
		#endregion
	}

	#endregion // ECSModelHasXtractQLs domain relationship
}
#pragma warning restore 1591
