// Stand-in for the page bases and controls of SharePoint's Central Administration pages, as plain
// ASP.NET classes: the pages' base, the dialog master page with its OK button, the grid, form and
// panel controls, the long operation that a dialog shows while it works, and the application pool
// section of the service application dialogs. Every caller is a farm administrator here (see
// SPFarm.CurrentUserIsAdministrator). The master pages themselves are TEMPLATE\ADMIN\admin.master
// and TEMPLATE\LAYOUTS\dialog.master beside this assembly; TEMPLATE\LAYOUTS\sp.js holds the modal
// dialog script the pages open their dialogs with.
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

namespace Microsoft.SharePoint.ApplicationPages
{
    /// <summary>
    /// The base of Central Administration pages: farm administrators may open them, other users only
    /// when the page lets delegated administrators in.
    /// </summary>
    public class GlobalAdminPageBase : LayoutsPageBase
    {
        protected virtual bool AccessibleByDelegatedAdminGroup
        {
            get { return false; }
        }

        protected override void OnPreInit(EventArgs e)
        {
            if (!SPFarm.Local.CurrentUserIsAdministrator() && !AccessibleByDelegatedAdminGroup)
                SPUtility.HandleAccessDenied(new UnauthorizedAccessException());
            base.OnPreInit(e);
        }

        protected void RedirectToErrorPage(string message)
        {
            SPUtility.TransferToErrorPage(message);
        }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>
    /// The master page of dialogs (dialog.master): the page's form with the OK button under it.
    /// </summary>
    public class DialogMaster : MasterPage
    {
        public Button OkButton;
    }

    public class SPGridView : GridView
    {
        public SPGridView()
        {
            AutoGenerateColumns = false;
        }
    }

    public class BoundField : System.Web.UI.WebControls.BoundField
    {
    }

    public class EncodedLiteral : Literal
    {
        public EncodedLiteral()
        {
            Mode = LiteralMode.Encode;
        }
    }

    public class InputFormTextBox : TextBox
    {
    }

    public class InputFormRequiredFieldValidator : RequiredFieldValidator
    {
    }

    public class InputFormRadioButton : RadioButton
    {
    }

    /// <summary>
    /// The panel of links on a Central Administration landing page.
    /// </summary>
    public class AdminControlPanel : Panel
    {
    }

    /// <summary>
    /// A script of _layouts that the page loads, once however often it is named.
    /// </summary>
    public class ScriptLink : Control
    {
        public string Name { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptInclude(typeof(ScriptLink), Name, "/_layouts/" + Name);
        }
    }

    /// <summary>
    /// Shows that a dialog is working while it does something that takes long; EndScript runs a
    /// script in the dialog when the work is done and ends the response.
    /// </summary>
    public sealed class SPLongOperation : IDisposable
    {
        private readonly Page _page;

        public SPLongOperation(Page page)
        {
            _page = page;
        }

        public void Begin()
        {
            _page.Response.Write("<html><body><p>Operation in progress...</p>");
        }

        public void EndScript(string script)
        {
            _page.Response.Write("<script type=\"text/javascript\">" + script + "</script></body></html>");
            _page.Response.Flush();
            _page.Response.End();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The application pool part of a service application dialog: an existing pool of the farm, or
    /// a new one by name.
    /// </summary>
    public class IisWebServiceApplicationPoolSection : UserControl
    {
        private readonly RadioButton _useExisting = new RadioButton { ID = "UseExistingApplicationPool", GroupName = "ApplicationPool", Text = "Use existing application pool", Checked = true };
        private readonly DropDownList _existing = new DropDownList { ID = "ApplicationPools" };
        private readonly RadioButton _createNew = new RadioButton { ID = "CreateNewApplicationPool", GroupName = "ApplicationPool", Text = "Create new application pool" };
        private readonly TextBox _newName = new TextBox { ID = "ApplicationPoolName" };

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (SPIisWebServiceApplicationPool pool in SPFarm.Objects.OfType<SPIisWebServiceApplicationPool>().OrderBy(p => p.Name))
                _existing.Items.Add(pool.Name);
            Controls.Add(_useExisting);
            Controls.Add(_existing);
            Controls.Add(new LiteralControl("<br />"));
            Controls.Add(_createNew);
            Controls.Add(_newName);
        }

        public SPIisWebServiceApplicationPool GetOrCreateApplicationPool()
        {
            SPFarm farm = SPFarm.Local;
            if (_useExisting.Checked)
                return (SPIisWebServiceApplicationPool)farm.GetObject(_existing.SelectedValue, farm.Id, typeof(SPIisWebServiceApplicationPool));
            string name = _newName.Text.Trim();
            if (name.Length == 0)
                throw new ArgumentException("The name of the new application pool is empty.");
            if (farm.GetObject(name, farm.Id, typeof(SPIisWebServiceApplicationPool)) != null)
                throw new SPDuplicateObjectException("An application pool named \"" + name + "\" exists already.");
            var created = new SPIisWebServiceApplicationPool(name, farm);
            created.Update();
            return created;
        }

        public void SetSelectedApplicationPool(SPIisWebServiceApplicationPool applicationPool)
        {
            _useExisting.Checked = true;
            _createNew.Checked = false;
            _existing.SelectedValue = applicationPool.Name;
        }
    }
}
