using System;
using System.Windows.Forms;
using System.ComponentModel.Design;

using EnvDTE;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Base tool window hosting the ECS explorer tree.
    /// </summary>
    internal abstract class ECSExplorerToolWindowBase : ModelExplorerToolWindow
    {
        #region Constructors

        /// <summary>
        /// standard constructor for tool window.
        /// </summary>
        /// <param name="serviceProvider">global service provider.</param>
        protected ECSExplorerToolWindowBase(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the name of the Explorer window.
        /// </summary>
        public override string WindowTitle
        {   
            get
            {
                System.Resources.ResourceManager resourceManager
                    = ECSDomainModel.SingletonResourceManager;
                return resourceManager.GetString("ModelExplorerTitle");
            }
        }

        #endregion

        #region New Protected Members

        /// <summary>
        /// Gets the bitmap to display as the bitmap for the window.
        /// </summary>
        protected override int BitmapResource
        {
            get
            {
                // Resource ID of the bitmap strip in the package resources; BitmapIndex selects
                // the image in it.
                return 104;
            }
        }

        /// <summary>
        /// Gets the bitmap to index.
        /// </summary>
        protected override int BitmapIndex
        {
            get { return 0; }
        }

        /// <summary>
        /// Create the vanilla tree container using the default serviceProvider.
        /// </summary>
        protected override ModelExplorerTreeContainer CreateTreeContainer()
        {
            // The tool window itself is passed as the service provider for the tree.
            return new ECSExplorer(this);
        }
        #endregion
        #region Help support

        /// <summary>
        /// Overrides the OnSelectionChanged method to set the F1 help context for the selection
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (ECSHelpKeywordHelper.Instance != null)
            {
                ModelElement element = this.PrimarySelection as ModelElement;
                if (element != null)
                {
                    // Set the F1 help context for the primary selection
                    string helpKeyword = ECSHelpKeywordHelper.Instance.GetHelpKeyword(element);
                    // Unlike the document view, only the selected element's own keyword is set.
                    if (!string.IsNullOrEmpty(helpKeyword) && this.SelectionHelpService != null)
                    {
                        this.SelectionHelpService.AddContextAttribute(string.Empty, helpKeyword, HelpKeywordType.F1Keyword);
                    }
                }
            }
        }
        #endregion

    }
}
