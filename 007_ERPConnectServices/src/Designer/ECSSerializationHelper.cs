/*
 * Gives the designer one shared serialization helper that is created only when Instance is first
 * read. The private constructor stops other code from making further instances, so callers go
 * through Instance.
 */
namespace ERPConnectServices.Designer
{
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Diagrams;
    using Microsoft.VisualStudio.Modeling.Shell;
    
    /// <summary>
    /// Serialization Helper Singleton Implementation
    /// </summary>
    public sealed class ECSSerializationHelper : ECSSerializationHelperBase
    {
        #region Singleton Implementation
        
        /// <summary>
        /// Stays null until the first read of Instance, then holds the one object that every later
        /// read returns.
        /// </summary>
        static ECSSerializationHelper instance;
        ECSSerializationHelper()
        { }
        /// <summary>
        /// Singleton instance of the serialization helper.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ECSSerializationHelper Instance
        {
            // The debugger steps over this getter instead of into it.
            [DebuggerStepThrough]
            get 
            {
                if(instance == null)
                {
                    instance = new ECSSerializationHelper();
                }
                return instance;
            }
        }
        #endregion
    }
}
