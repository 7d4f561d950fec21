using System.Diagnostics;
using System.Windows;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// Represents termination point of the web service operation on NeoDesigner drawing surface.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.TerminationPoint")]
    internal class TerminationPoint : DrawingSurfaceControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of TerminationPoint class.
        /// Initializes all dependency properties.
        /// </summary>
        static TerminationPoint()
        {
            // No logic of its own; its look comes from the default style keyed to this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TerminationPoint),
                new FrameworkPropertyMetadata(typeof(TerminationPoint)));
        }

        #endregion Constructor
    }
}
