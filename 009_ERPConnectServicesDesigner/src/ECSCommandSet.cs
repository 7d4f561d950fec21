using System;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Class for handling ECS Context menu commands (View ECS Model Explorer)
    /// </summary>
    internal class ECSCommandSet : ECSCommandSetBase
    {
        /// <summary>
        /// Concrete command set created and initialized by the package.
        /// </summary>
        public ECSCommandSet(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }
    }
}
