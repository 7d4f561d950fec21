namespace ERPConnectServices.Designer
{
    using System;
    using Microsoft.VisualStudio.Modeling;

    /// <summary>
    /// CopyClosure class implementation
    /// </summary>
    [CLSCompliant(true)]
    public class ECSCopyClosure : ECSCopyClosureBase, IElementVisitorFilter
    {
    }

    /// <summary>
    /// Class that can be used to filter the copy closure.
    /// </summary>
    [CLSCompliant(true)]
    public class ECSCopyClosureBase : CopyClosureFilter, IElementVisitorFilter
    {
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
	    public ECSCopyClosureBase()
        {
        }
        
        #endregion
    }
}
