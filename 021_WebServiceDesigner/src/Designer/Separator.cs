using System.Diagnostics;
using System.Windows;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// Represents a user interface space (only the height) that separates to entities within the NeoDesigner drawing surface.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.Separator")]
    internal class Separator : DrawingSurfaceControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of Separator class.
        /// Initializes all dependency properties.
        /// </summary>
        static Separator()
        {
            // No logic of its own; its height and look come from the default style keyed to this
            // type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Separator),
                new FrameworkPropertyMetadata(typeof(Separator)));
        }

        #endregion Constructor
    }
}
