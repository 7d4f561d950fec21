/*
 * Declares a Grid subclass with no members of its own, so Grid supplies all its layout.
 */
using System.Windows.Controls;

namespace WebServiceDesigner.Designer
{
    internal class DrawingSurfaceContainer : Grid
    {
    }
}
