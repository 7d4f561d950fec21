using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// The head of a branch: a small box with the branch's label (a condition's or a switch
    /// case's), or without text for the body of a loop.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.BranchBox")]
    internal class BranchBox : Border
    {
        private readonly TextBlock _label = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };

        public BranchBox()
            : this(string.Empty)
        {
        }

        public BranchBox(string label)
        {
            MinWidth = 20;
            MinHeight = 20;
            Padding = new Thickness(6, 2, 6, 2);
            CornerRadius = new CornerRadius(3);
            BorderThickness = new Thickness(1);
            BorderBrush = Brushes.Green;
            Background = Brushes.Honeydew;
            Child = _label;
            Label = label;
        }

        public string Label
        {
            get { return _label.Text; }
            set { _label.Text = value ?? string.Empty; }
        }
    }
}
