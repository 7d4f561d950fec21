using System.Windows;

namespace WebServiceDesigner
{
    /// <summary>
    /// The about dialog's hidden window (Alt+double-click on the product name, Ctrl+click on it,
    /// then Shift+click on Version History). It shows the product name.
    /// </summary>
    public partial class ValbetiaDialog : Window
    {
        public ValbetiaDialog()
        {
            InitializeComponent();
            ProductName.Text = WebServiceDesigner.Resources.StringTable.ApplicationTitle;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
