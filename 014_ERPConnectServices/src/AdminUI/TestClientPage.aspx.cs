using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using System.Web.UI.WebControls;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// TestClient Admin UI Page
    /// </summary>
    public class TestClientPage : AdminUIPageBase
    {
        #region Controls

        /// <summary>
        /// Error label
        /// </summary>
        protected Label ErrorLabel;

        /// <summary>
        /// Output label
        /// </summary>
        protected Label OutputLabel;

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles the Page_Load event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
