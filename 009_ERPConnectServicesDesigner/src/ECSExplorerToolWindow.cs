using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

using EnvDTE;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Shell;

namespace ERPConnectServices.Designer
{
    // Resource guids
    [Guid(Constants.ECSModelExplorerToolWindowId)]
    internal class ECSExplorerToolWindow : ECSExplorerToolWindowBase
    {
        #region Constructors

        /// <summary>
        /// standard constructor for tool window.
        /// </summary>
        /// <param name="serviceProvider">global service provider.</param>
        public ECSExplorerToolWindow(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        #endregion
    }
}
