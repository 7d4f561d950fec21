/*
 * Adds static navigation helpers to the two embedding relationships that link an ECSModel to its
 * Function and XtractQL children, and provides a shared help-keyword helper. Each helper hands an
 * element and one of the role Guids declared on the relationship class to DomainRoleInfo, which
 * finds the matching links in the element's store. The ECSModel source role Guid walks down from a
 * model to its children, and the child's target role Guid walks back up to its model. Both
 * relationship classes follow the same pattern, so a change to one usually belongs in the other
 * too. Setters and collection edits change the store, so they run inside a store transaction like
 * any other model change.
 */
#pragma warning disable 219, 162

using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Design;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Validation;

namespace ERPConnectServices.Designer
{
	#region ECSModelHasFunctions

	public partial class ECSModelHasFunctions
	{

	#region Static helper methods

		[DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.Function element)
		{
			// Looks up the parent through the Function role; the as cast yields null instead of
			// throwing when no ECSModel comes back.
			return DomainRoleInfo.GetLinkedElement(element, FunctionDomainRoleId) as ECSModel;
		}

		[DebuggerStepThrough()]
		public static void SetECSModel(global::ERPConnectServices.Designer.Function element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			// Rebinds the function's single parent link to newECSModel through the Function role,
			// the side whose multiplicity is One.
			DomainRoleInfo.SetLinkedElement(element, FunctionDomainRoleId, newECSModel);
		}

	#endregion
	#region Getting related link instances by role

		[DebuggerStepThrough()]
		public static LinkedElementCollection<global::ERPConnectServices.Designer.Function> GetFunctions(global::ERPConnectServices.Designer.ECSModel element)
		{
			// Returns the live collection of the model's functions, reached through the ECSModel
			// source role, so adding to or removing from it creates or deletes links in the store.
			return GetRoleCollection<LinkedElementCollection<global::ERPConnectServices.Designer.Function>, global::ERPConnectServices.Designer.Function>(element, ECSModelDomainRoleId);
		}

		[DebuggerStepThrough()]
		public static ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasFunctions> GetLinksToFunctions(global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			// Returns the link objects rather than the functions, for callers that need to inspect
			// or delete the link itself.
			return DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(eCSModelInstance, ECSModelDomainRoleId);
		}

		[DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasFunctions GetLinkToECSModel(global::ERPConnectServices.Designer.Function functionInstance)
		{
			IList<global::ERPConnectServices.Designer.ECSModelHasFunctions> links = DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(functionInstance, FunctionDomainRoleId);
			// A function that is not yet embedded has no link, so null is returned instead of
			// indexing an empty list.
			if (links.Count == 0)
			{
				return null;
			}

			// The Function role allows only one parent, so the first link is the only one
			// expected.
			return links[0];
		}

	#endregion
	#region Getting role players by relationship

		[DebuggerStepThrough()]
		public static ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasFunctions> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target)
		{
			// Keeps every link from source whose Function equals target, so two links between the
			// same pair both appear and no match gives an empty collection; target must not be
			// null, because Equals is called on it.
			List<global::ERPConnectServices.Designer.ECSModelHasFunctions> result = new List<global::ERPConnectServices.Designer.ECSModelHasFunctions>();
			IList<global::ERPConnectServices.Designer.ECSModelHasFunctions> relationshipCollection = DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(source, ECSModelDomainRoleId);
			foreach (global::ERPConnectServices.Designer.ECSModelHasFunctions link in relationshipCollection)
			{
				if (target.Equals(link.Function))
				{
					result.Add(link);
				}
			}

			return new ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasFunctions>(result);
		}

		[DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasFunctions GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.Function target)
		{
			// Unlike GetLinks, stops at the first matching link and falls through to null when
			// source has no link to target.
			IList<global::ERPConnectServices.Designer.ECSModelHasFunctions> relationshipCollection = DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasFunctions>(source, ECSModelDomainRoleId);
			foreach (global::ERPConnectServices.Designer.ECSModelHasFunctions link in relationshipCollection)
			{
				if (target.Equals(link.Function))
				{
					return link;
				}
			}

			return null;
		}

	#endregion
	}
	#endregion

	#region ECSModelHasXtractQLs

	public partial class ECSModelHasXtractQLs
	{

	#region Static helper methods

		[DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModel GetECSModel(global::ERPConnectServices.Designer.XtractQL element)
		{
			// Same lookup as the function version, but through the XtractQL role Guid.
			return DomainRoleInfo.GetLinkedElement(element, XtractQLDomainRoleId) as ECSModel;
		}

		[DebuggerStepThrough()]
		public static void SetECSModel(global::ERPConnectServices.Designer.XtractQL element, global::ERPConnectServices.Designer.ECSModel newECSModel)
		{
			// Rebinds the XtractQL's single parent link to newECSModel.
			DomainRoleInfo.SetLinkedElement(element, XtractQLDomainRoleId, newECSModel);
		}

	#endregion
	#region Getting related link instances by role

		[DebuggerStepThrough()]
		public static LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL> GetXtractQLs(global::ERPConnectServices.Designer.ECSModel element)
		{
			// Live collection of the model's XtractQLs; edits to it create or remove links in the
			// store.
			return GetRoleCollection<LinkedElementCollection<global::ERPConnectServices.Designer.XtractQL>, global::ERPConnectServices.Designer.XtractQL>(element, ECSModelDomainRoleId);
		}

		[DebuggerStepThrough()]
		public static ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> GetLinksToXtractQLs(global::ERPConnectServices.Designer.ECSModel eCSModelInstance)
		{
			return DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(eCSModelInstance, ECSModelDomainRoleId);
		}

		[DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasXtractQLs GetLinkToECSModel(global::ERPConnectServices.Designer.XtractQL xtractQLInstance)
		{
			IList<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> links = DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(xtractQLInstance, XtractQLDomainRoleId);
			// An XtractQL with no parent link yields null here.
			if (links.Count == 0)
			{
				return null;
			}

			// Only the first link is used, since the XtractQL role allows one parent.
			return links[0];
		}

	#endregion
	#region Getting role players by relationship

		[DebuggerStepThrough()]
		public static ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> GetLinks(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		{
			// Same filter as the function version, comparing each link's XtractQL with target,
			// which must not be null.
			List<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> result = new List<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>();
			IList<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> relationshipCollection = DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(source, ECSModelDomainRoleId);
			foreach (global::ERPConnectServices.Designer.ECSModelHasXtractQLs link in relationshipCollection)
			{
				if (target.Equals(link.XtractQL))
				{
					result.Add(link);
				}
			}

			return new ReadOnlyCollection<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(result);
		}

		[DebuggerStepThrough()]
		public static global::ERPConnectServices.Designer.ECSModelHasXtractQLs GetLink(global::ERPConnectServices.Designer.ECSModel source, global::ERPConnectServices.Designer.XtractQL target)
		{
			// Returns the first matching link, or null if there is none.
			IList<global::ERPConnectServices.Designer.ECSModelHasXtractQLs> relationshipCollection = DomainRoleInfo.GetElementLinks<global::ERPConnectServices.Designer.ECSModelHasXtractQLs>(source, ECSModelDomainRoleId);
			foreach (global::ERPConnectServices.Designer.ECSModelHasXtractQLs link in relationshipCollection)
			{
				if (target.Equals(link.XtractQL))
				{
					return link;
				}
			}

			return null;
		}

	#endregion
	}
	#endregion

	#region ECSHelpKeywordHelper

	/// <summary>
	/// Shares one instance through Instance; the protected constructor stops outside code from
	/// creating more, while subclasses can still call it.
	/// </summary>
	public class ECSHelpKeywordHelper : ECSHelpKeywordHelperBase
	{
		/// <summary>
		/// Creates a new ECSHelpKeywordHelper.
		/// </summary>
		protected ECSHelpKeywordHelper() : base()
		{
		}

		/// <summary>
		/// Holds the shared instance and stays null until Instance is first read.
		/// </summary>
		private static ECSHelpKeywordHelper helpKeywordHelper;

		/// <summary>
		/// Gets the global static ECSHelpKeywordHelper instance.
		/// </summary>
		public static new ECSHelpKeywordHelper Instance
		{
			// Because of the new modifier, this property hides the base Instance for callers typed
			// as ECSHelpKeywordHelper. The first read creates the object, and later reads return
			// that same object.
			get
			{
				if (helpKeywordHelper == null)
				{
					helpKeywordHelper = new ECSHelpKeywordHelper();
				}
				return helpKeywordHelper;
			}
		}
	}
	#endregion
}
