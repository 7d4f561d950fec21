// Stand-in for the base of SharePoint's application pages (_layouts): a plain ASP.NET page.
using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page
    {
    }
}
