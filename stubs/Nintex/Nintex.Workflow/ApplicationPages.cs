// Stand-in for the bases and controls of Nintex's action dialogs: plain ASP.NET classes.
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;

namespace Nintex.Workflow.ApplicationPages
{
    public class NintexLayoutsBase : LayoutsPageBase
    {
    }
}

namespace Nintex.Workflow.ServerControls
{
    /// <summary>
    /// A one-line text box whose text is its Value.
    /// </summary>
    public class SingleLineInput : TextBox
    {
        public string Value
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    /// <summary>
    /// A drop-down list to choose one of its items.
    /// </summary>
    public class ListSelector : DropDownList
    {
    }
}
