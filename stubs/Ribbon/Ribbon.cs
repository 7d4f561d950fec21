// Stand-in for RibbonControlsLibrary: the Web Service Designer's ribbon classes under their old
// namespace, each the same control of the ribbon that ships with .NET 4.8.
namespace Microsoft.Windows.Controls.Ribbon
{
    public class Ribbon : System.Windows.Controls.Ribbon.Ribbon { }

    public class RibbonApplicationMenu : System.Windows.Controls.Ribbon.RibbonApplicationMenu { }

    public class RibbonApplicationMenuItem : System.Windows.Controls.Ribbon.RibbonApplicationMenuItem { }

    public class RibbonGallery : System.Windows.Controls.Ribbon.RibbonGallery { }

    public class RibbonGalleryCategory : System.Windows.Controls.Ribbon.RibbonGalleryCategory { }

    public class RibbonTab : System.Windows.Controls.Ribbon.RibbonTab { }

    public class RibbonGroup : System.Windows.Controls.Ribbon.RibbonGroup { }

    public class RibbonButton : System.Windows.Controls.Ribbon.RibbonButton { }

    public class RibbonToggleButton : System.Windows.Controls.Ribbon.RibbonToggleButton { }
}
