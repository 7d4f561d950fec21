using System.Windows.Controls;

namespace WebServiceDesigner.Controls
{
    /// <summary>
    /// The layout root of the main window and of several dialogs; it lays out as a Grid.
    /// </summary>
    public class ExtendedGrid : Grid
    {
    }
}
