/*
 * Editor part for SecureStoreWebPart that offers a drop-down of the target applications reported
 * by SecureStore.GetAllAppropriableApplications. It writes the chosen ID into the web part's
 * TargetApplicationName. SyncChanges records the web part's current value so CreateChildControls
 * can preselect it, and ApplyChanges copies the selection back or rejects it with a
 * WebPartPageUserException. The application list is fetched once and kept in view state.
 */
using Microsoft.Office.SecureStoreService.Server;
using Microsoft.SharePoint.WebPartPages;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ERPConnectServices.WebParts
{
    internal sealed class TargetApplicationEditorPart : EditorPart
    {
        private SecureStoreWebPart _secureStoreWebPart;
        private DropDownList _targetApplicationNamesDropDownList;
        private string _activeTargetApplicationName;

        /// <summary>
        /// Valid target application names
        /// </summary>
        private List<string> TargetApplicationNames
        {
            // Fetched on first access and kept in ViewState across postbacks. If the lookup
            // throws, an empty list is stored, so no application is offered and the lookup is not
            // retried while that view state persists.
            get 
            {
                if (ViewState["TargetApplicationNames"] == null)
                {
                    try
                    {
                        ViewState["TargetApplicationNames"] = SecureStore.GetAllAppropriableApplications();
                    }
                    catch
                    {
                        ViewState["TargetApplicationNames"] = new List<string>();
                    }
                }

                return (List<string>)ViewState["TargetApplicationNames"];
            }
        }

        public TargetApplicationEditorPart()
        {
            Title = ResourceHelper.GetLocalizedString("SecureStoreWebPartTargetApplicationNameCategoryName");
        }

        public override bool ApplyChanges()
        {
            EnsureChildControls();

            // With no applications, or with the blank first item selected, nothing is saved and
            // the page shows the localized error.
            if (TargetApplicationNames.Count == 0)
            {
                throw new WebPartPageUserException(ResourceHelper.GetLocalizedString("SecureStoreWebPartTargetApplicationNameNoneAvailable"));
            }

            if (_targetApplicationNamesDropDownList.SelectedItem == null || _targetApplicationNamesDropDownList.SelectedItem.Text == string.Empty)
            {
                throw new WebPartPageUserException(ResourceHelper.GetLocalizedString("SecureStoreWebPartTargetApplicationNameSelectionError"));
            }

            _secureStoreWebPart = WebPartToEdit as SecureStoreWebPart;
            if (_secureStoreWebPart != null)
            {
                // Stores the list item's text, which is an application ID from the lookup.
                _secureStoreWebPart.TargetApplicationName = _activeTargetApplicationName = _targetApplicationNamesDropDownList.SelectedItem.Text;
                return true;
            }

            // False when the edited web part isn't a SecureStoreWebPart.
            return false;
        }

        public override void SyncChanges()
        {
            _secureStoreWebPart = WebPartToEdit as SecureStoreWebPart;
            {
                if (_secureStoreWebPart != null && !string.IsNullOrEmpty(_secureStoreWebPart.TargetApplicationName))
                {
                    _activeTargetApplicationName = _secureStoreWebPart.TargetApplicationName;
                }
            }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            if (TargetApplicationNames.Count == 0)
            {
                Controls.Add(new LiteralControl(string.Format("<p>{0}</p>", ResourceHelper.GetLocalizedString("SecureStoreWebPartTargetApplicationNameNoneAvailable"))));
            }
            else
            {
                _targetApplicationNamesDropDownList = new DropDownList();

                // The leading blank item is the default choice, and ApplyChanges rejects it as no
                // selection.
                _targetApplicationNamesDropDownList.Items.Add(new ListItem(string.Empty));
                foreach (string targetApplicationName in TargetApplicationNames)
                {
                    ListItem item = new ListItem(targetApplicationName);
                    // Preselects the item matching the name recorded by SyncChanges or
                    // ApplyChanges.
                    if (!string.IsNullOrEmpty(_activeTargetApplicationName) && targetApplicationName == _activeTargetApplicationName)
                    {
                        item.Selected = true;
                    }

                    _targetApplicationNamesDropDownList.Items.Add(item);
                }

                Controls.Add(new LiteralControl(ResourceHelper.GetLocalizedString("SecureStoreWebPartTargetApplicationNameMessage") + "<br><br>&nbsp;"));
                Controls.Add(_targetApplicationNamesDropDownList);
                Controls.Add(new LiteralControl("<br>&nbsp;"));
            }
        }
    }
}
