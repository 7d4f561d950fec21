using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Shell;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents an abstract base class for the model explorer for an ECS file.
	/// </summary>
	internal abstract class ECSExplorerBase : ModelExplorerTreeContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSExplorerBase"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		protected ECSExplorerBase(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		/// <summary>
		/// Creates an element visitor
		/// </summary>
		/// <returns>Element visitor</returns>
		protected override IElementVisitor CreateElementVisitor()
		{
			return new ExplorerElementVisitor(this);
		}

		/// <summary>
		/// Uses the explorer context menu declared in Constants.
		/// </summary>
		protected override CommandID ContextMenuCommandId
		{
			get { return Constants.ECSExplorerMenu; }
		}

		protected override Guid RootElementDomainClassId
		{
			get { return ECSModel.DomainClassId; }
		}

		/// <summary>
		/// Returns every ECSModel in the store; the explorer shows each as a root.
		/// </summary>
		protected override IList FindRootElements(Store store)
		{
			return store.ElementDirectory.FindElements(this.RootElementDomainClassId);
		}

	}
}
