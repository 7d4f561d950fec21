/*
 * Lists generated sources in a grid. A double-click writes the selected source text to a new
 * temporary file and opens that file in Notepad, and OK closes the dialog with a true result.
 */
namespace WebServiceDesigner
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.IO;
    using System.Diagnostics;
    using Core;

    public partial class ShowGeneratedSourcesDialog
    {
        internal ShowGeneratedSourcesDialog(SourceCodeCollection sources)
        {
            InitializeComponent();
            // A null collection is replaced with an empty one, so the grid always has an items
            // source.
            Sources = sources ?? new SourceCodeCollection();
            SourcesGrid.ItemsSource = Sources;
            SourcesGrid.Focus();
        }

        internal SourceCodeCollection Sources { get; }

        private void OnSourcesGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Execute(() =>
            {
                if (SourcesGrid.SelectedIndex > -1)
                {
                    // Grid items are read as string-to-string pairs, where Value holds the source
                    // text.
                    var sourceCode = ((KeyValuePair<string, string>)SourcesGrid.SelectedItem).Value;
                    // GetTempFileName creates a new, uniquely named empty file on each call, so
                    // every double-click writes to its own file.
                    var path = Path.GetTempFileName();
                    File.WriteAllText(path, sourceCode);
                    Process.Start("notepad.exe", path);
                }
            });
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Execute(() =>
            {
                DialogResult = true;
            });
        }
    }
}
