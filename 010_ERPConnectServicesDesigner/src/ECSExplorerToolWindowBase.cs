using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;


namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Represents an abstract base class for the tool window for the ECS model explorer.
	/// </summary>
	internal abstract class ECSExplorerToolWindowBase : ModelExplorerToolWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ECSExplorerToolWindowBase"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service Provider</param>
		protected ECSExplorerToolWindowBase(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		/// <summary>
		/// The title of the explorer window.
		/// </summary>
		public override string WindowTitle
		{
			get
			{
				return global::ERPConnectServices.Designer.ECSDomainModel.SingletonResourceManager.GetString("ModelExplorerTitle");
			}
		}

		/// <summary>
		/// The resource ID for the bitmap strip for this window.
		/// </summary>
		protected override int BitmapResource
		{
			get
			{
				// Resource ID of the bitmap strip used for the window icon; it must match the ID
				// in the package resources.
				return 104;
			}
		}

		/// <summary>
		/// The bitmap index for this window.
		/// </summary>
		protected override int BitmapIndex
		{
			get
			{
				// This is index zero because we use IDB_ECSEXPLORER,
				// which contains only one bitmap.  If we were using
				// IDB_DSLPACKAGE, (which contains all the bitmaps for
				// all the ToolWindows in this VS integration) the index
				// number for this window would be different (such as 7).
				return 0;
			}
		}

		/// <summary>
		/// Creates the tab control hosting the tab pages for views of models.
		/// </summary>
		protected override ModelExplorerTreeContainer CreateTreeContainer()
		{
			// Each tool window gets its own tree container.
			return new ECSExplorer(this);
		}

		/// <summary>
		/// Called after the current selection changes for the Explorer window.
		/// Attempts to extract the current help keyword from the selection.
		/// </summary>
		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			if (ECSHelpKeywordHelper.Instance != null)
			{
				// Unlike the document view, a shape selection here is not resolved to its model
				// element.
				ModelElement modelElement = this.PrimarySelection as ModelElement;
				if (modelElement != null)
				{
					string keyword = ECSHelpKeywordHelper.Instance.GetHelpKeyword(modelElement);
					if (!string.IsNullOrEmpty(keyword) && this.SelectionHelpService != null)
					{
						this.SelectionHelpService.AddContextAttribute(
							string.Empty, keyword, HelpKeywordType.F1Keyword);
					}
				}
			}
		}
	}
}
