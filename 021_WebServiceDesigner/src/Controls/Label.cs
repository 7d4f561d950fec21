using System.Windows.Controls;

namespace WebServiceDesigner.Controls
{
    /// <summary>
    /// A line of text in a dialog that the code sets through Text.
    /// </summary>
    public class Label : TextBlock
    {
    }
}
