using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Modeling.Diagrams;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// "ECS" Explorer class (Model Explorer)
    /// This class manages the creation and population of the ECS Explorer
    /// </summary>
    internal abstract class ECSExplorerBase : ModelExplorerTreeContainer
    {
        #region Constructors

        /// <summary>
        /// Basic constructor, creates a window and assigns it to the Window
        /// property.
        /// </summary>
        /// <param name="serviceProvider">The owner</param>
        protected ECSExplorerBase(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
        #endregion

        #region Initialize views, element visitor creation

        /// <summary>
        /// Create the ExplorerViewElement without relationship
        /// nodes.
        /// </summary>
        protected override IElementVisitor CreateElementVisitor()
        {
            // The visitor builds the tree without relationship nodes.
            return new ExplorerElementVisitor(this);
        }
        #endregion

        #region Explorer Context Menu

        /// <summary>
        /// Overridden to the provide the tool window context menu id.
        /// </summary>
        protected override CommandID ContextMenuCommandId
        {
            // Must match the explorer context menu ID defined in the menu resource.
            get { return Constants.ECSExplorerMenu; }
        }

        #endregion

        #region Drop support overrides

        /// <summary>
        /// Return the root element type id
        /// </summary>
        protected override Guid RootElementDomainClassId
        {
            get { return ECSModel.DomainClassId; }
        }

        /// <summary>
        /// Finds all root elements supported by this Explorer
        /// </summary>
        protected override IList FindRootElements(Store store)
        {
            // Every ECSModel in the store becomes a root of the explorer tree.
            return store.ElementDirectory.FindElements(this.RootElementDomainClassId);
        }

        #endregion
    }
}
