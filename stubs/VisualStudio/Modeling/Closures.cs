// Stand-in for the Visual Studio DSL modeling SDK: the copy and delete closure filters a domain model hands
// to the designer's copy/paste and delete commands.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Modeling
{
    public enum VisitorFilterResult { DoNotCare, Yes, No }

    public interface IElementVisitorFilter
    {
        VisitorFilterResult ShouldVisitRelationship(ElementWalker walker, ModelElement sourceElement, DomainRoleInfo sourceRoleInfo, DomainRelationshipInfo domainRelationshipInfo, ElementLink targetRelationship);
        VisitorFilterResult ShouldVisitRolePlayer(ElementWalker walker, ModelElement sourceElement, ElementLink elementLink, DomainRoleInfo targetDomainRole, ModelElement targetRolePlayer);
    }

    /// <summary>Walks a model along the links a filter admits (the walk itself is Visual Studio's).</summary>
    public class ElementWalker { }

    /// <summary>Asks its filters in order; the first one that cares decides.</summary>
    public class ChainingElementVisitorFilter : IElementVisitorFilter
    {
        private readonly List<IElementVisitorFilter> filters = new List<IElementVisitorFilter>();

        public void AddFilter(IElementVisitorFilter filter) { filters.Add(filter); }

        public VisitorFilterResult ShouldVisitRelationship(ElementWalker walker, ModelElement sourceElement, DomainRoleInfo sourceRoleInfo, DomainRelationshipInfo domainRelationshipInfo, ElementLink targetRelationship)
        {
            foreach (IElementVisitorFilter filter in filters)
            {
                VisitorFilterResult result = filter.ShouldVisitRelationship(walker, sourceElement, sourceRoleInfo, domainRelationshipInfo, targetRelationship);
                if (result != VisitorFilterResult.DoNotCare) return result;
            }
            return VisitorFilterResult.DoNotCare;
        }

        public VisitorFilterResult ShouldVisitRolePlayer(ElementWalker walker, ModelElement sourceElement, ElementLink elementLink, DomainRoleInfo targetDomainRole, ModelElement targetRolePlayer)
        {
            foreach (IElementVisitorFilter filter in filters)
            {
                VisitorFilterResult result = filter.ShouldVisitRolePlayer(walker, sourceElement, elementLink, targetDomainRole, targetRolePlayer);
                if (result != VisitorFilterResult.DoNotCare) return result;
            }
            return VisitorFilterResult.DoNotCare;
        }
    }

    /// <summary>Copies follow the roles whose opposite role propagates the copy.</summary>
    public class CopyClosureFilter : IElementVisitorFilter
    {
        public virtual VisitorFilterResult ShouldVisitRelationship(ElementWalker walker, ModelElement sourceElement, DomainRoleInfo sourceRoleInfo, DomainRelationshipInfo domainRelationshipInfo, ElementLink targetRelationship)
        {
            return sourceRoleInfo.PropagatesCopy == PropagatesCopyOption.DoNotPropagateCopy ? VisitorFilterResult.DoNotCare : VisitorFilterResult.Yes;
        }

        public virtual VisitorFilterResult ShouldVisitRolePlayer(ElementWalker walker, ModelElement sourceElement, ElementLink elementLink, DomainRoleInfo targetDomainRole, ModelElement targetRolePlayer)
        {
            return targetDomainRole.OppositeDomainRole.PropagatesCopy == PropagatesCopyOption.PropagatesCopyToLinkAndOppositeRolePlayer ? VisitorFilterResult.Yes : VisitorFilterResult.DoNotCare;
        }
    }

    public class CoreCopyClosure : CopyClosureFilter { }

    /// <summary>Deletes follow the roles that propagate the delete.</summary>
    public class CoreDeleteClosure : IElementVisitorFilter
    {
        public virtual VisitorFilterResult ShouldVisitRelationship(ElementWalker walker, ModelElement sourceElement, DomainRoleInfo sourceRoleInfo, DomainRelationshipInfo domainRelationshipInfo, ElementLink targetRelationship)
        {
            return VisitorFilterResult.Yes;
        }

        public virtual VisitorFilterResult ShouldVisitRolePlayer(ElementWalker walker, ModelElement sourceElement, ElementLink elementLink, DomainRoleInfo targetDomainRole, ModelElement targetRolePlayer)
        {
            return targetDomainRole.PropagatesDelete ? VisitorFilterResult.Yes : VisitorFilterResult.DoNotCare;
        }
    }
}
