namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections.Specialized;
    using Microsoft.VisualStudio.Modeling;

    /// <summary>
    /// Class that will traverse all the cross-model references and flag them.
    /// </summary>
    [CLSCompliant(true)]
    public class ECSDeleteClosure : ECSDeleteClosureBase, IElementVisitorFilter
    {
    }

    /// <summary>
    /// Base class that will traverse all the cross-model references and flag them.
    /// The need for this class is that during V Sync for model references we need to get the full closure 
    /// of the connections that have been deleted. This is because the VSync for model references does not 
    /// automatically cascades the deletes and we need to make sure that the reference models are being flagged
    /// correctly.
    /// </summary>
    [CLSCompliant(true)]
    public class ECSDeleteClosureBase : IElementVisitorFilter
    {
        /// <summary>
        /// The keys are domain role Ids. The bool values are never read, and only whether a key is
        /// present decides the walk.
        /// </summary>
        private HybridDictionary domainRoles;

        /// <summary>
        /// Initializes a new instance of ECSDeleteClosureBase class.
        /// </summary>
        [CLSCompliant(true)]
        public ECSDeleteClosureBase()
        {
            /// These are the domain roles existing on the connections between the model and the reference models.
            /// Based on the domain roles that were flagged when deleted from the model we need to make sure that
            /// they are also flagged when they are persisted on the disk.
            DomainRoles.Add(ECSModelHasTables.TableDomainRoleId, true);
            // Only links reaching the Table, Function and XtractQL roles are followed. Each role
            // Id may be added only once, because a duplicate key makes HybridDictionary.Add throw
            // ArgumentException. A new embedded element type needs its role Id added here, or the
            // walk stops at it.
            DomainRoles.Add(ECSModelHasFunctions.FunctionDomainRoleId, true);
            DomainRoles.Add(ECSModelHasXtractQLs.XtractQLDomainRoleId, true);

        }

        /// <summary>
        /// This method decides whether a given relationship should be navigated in the domain model.
        /// </summary>
        /// <param name="walker">Element walker.</param>
        /// <param name="sourceElement">Source model element.</param>
        /// <param name="sourceRoleInfo">Source role the role player is playing in the relationship.</param>
        /// <param name="domainRelationshipInfo">domain relationship the walker came across in the walk.</param>
        /// <param name="targetRelationship">element link which represents the relationship.</param>
        /// <returns>VisitorFilterResult.Yes if the relationship should be navigated otherwise VisitorFilterResult.No.</returns>
        public virtual VisitorFilterResult ShouldVisitRelationship(ElementWalker walker, 
                                                                   ModelElement sourceElement, 
                                                                   DomainRoleInfo sourceRoleInfo, 
                                                                   DomainRelationshipInfo domainRelationshipInfo,
                                                                   ElementLink targetRelationship)
        {
            /// This part of the code decides whether the role player on target end of given element
            /// link should be visited as part of the domain model walk or not. Here we are interested in flagging
            /// all the connections between the local model and the reference models.
            return VisitorFilterResult.Yes;
        }

        /// <summary>
        /// This method decides whether a given element link's target role player should be visited as part of the domain model walk or not.
        /// </summary>
        /// <param name="walker">Walker instance.</param>
        /// <param name="sourceElement">source model element.</param>
        /// <param name="elementLink">element link which is the source of the particular domain role.</param>
        /// <param name="targetDomainRole">target domain role the walker wants to explore.</param>
        /// <param name="targetRolePlayer">Role player on the target role.</param>
        /// <returns>Yes if we need to visit the given role of the relationship otherwise No.</returns>
        public virtual VisitorFilterResult ShouldVisitRolePlayer(ElementWalker walker,
                                                                 ModelElement sourceElement,
                                                                 ElementLink elementLink,
                                                                 DomainRoleInfo targetDomainRole,
                                                                 ModelElement targetRolePlayer)
        {
            // ShouldVisitRelationship accepts every relationship, so this role check is the only
            // filter on the walk.
            if (targetDomainRole == null)
            {
                // A null role throws instead of being treated as No.
                throw new ArgumentNullException("targetDomainRole");
            }

            /// This part of the code decides whether the role player on target end of given element
            /// link should be visited as part of the domain model walk or not. Here we are only interested in flagging
            /// all the connections between the local model and the reference models.
            if (!DomainRoles.Contains(targetDomainRole.Id))
            {
                // Any other role stops the walk. This includes the model end of the same three
                // relationships, so walking from a table back to its model returns No.
                return VisitorFilterResult.No;
            }
            return VisitorFilterResult.Yes;
        }

        /// <summary>
        /// HybridDictionary instance that contains the cross-model domain role Ids.
        /// </summary>
        private HybridDictionary DomainRoles
        {
            get
            {
                // The dictionary is created on first use. The constructor's first Add triggers
                // that, so it is never null after construction.
                if (domainRoles == null)
                {
                    domainRoles = new HybridDictionary();
                }
                return domainRoles;
            }
        }        
    }
}
