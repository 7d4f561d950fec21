using System;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// "ECS" Explorer class (Model Explorer)
    /// This class manages the creation and population of the ECS Explorer
    /// </summary>
    internal class ECSExplorer : ECSExplorerBase
    {
        #region Constructors

        /// <summary>
        /// Basic constructor, creates a window and assigns it to the Window
        /// property.
        /// </summary>
        /// <param name="serviceProvider">The owner</param>
        public ECSExplorer(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
        #endregion
    }
}
