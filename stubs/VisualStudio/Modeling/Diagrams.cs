// Stand-in for the Visual Studio DSL modeling SDK: the diagram layer (the ECS designer has no diagram, it
// only loads the design surface model and looks through shapes to their model elements).
using System;

namespace Microsoft.VisualStudio.Modeling.Diagrams
{
    [DomainObjectId("f0a3bc55-6a5d-4b1a-9a21-7d6a1e1b0002")]
    [DependsOnDomainModel(typeof(CoreDomainModel))]
    public class CoreDesignSurfaceDomainModel : DomainModel
    {
        public static readonly Guid DomainModelId = new Guid("f0a3bc55-6a5d-4b1a-9a21-7d6a1e1b0002");
        public CoreDesignSurfaceDomainModel(Store store) : base(store, DomainModelId) { }
    }

    public abstract class PresentationElement : ModelElement
    {
        protected PresentationElement(Partition partition, params PropertyAssignment[] propertyAssignments) : base(partition, propertyAssignments) { }
        public ModelElement ModelElement { get; set; }
    }
}
