using System;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using System.Web.UI.WebControls;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// Product Version History Admin UI Page
    /// </summary>
    public class ProductVersionHistoryPage : AdminUIPageBase
    {
        #region Controls

        /// <summary>
        /// Error label
        /// </summary>
        protected Label ErrorLabel;

        /// <summary>
        /// Message label
        /// </summary>
        protected Label MessageLabel;

        /// <summary>
        /// Grid of releases
        /// </summary>
        protected Microsoft.SharePoint.WebControls.SPGridView ProductVersionHistoryGrid;

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles the PageLoad event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.ProductVersionHistoryGrid.DataSource = ProductVersionHistory.Releases;
                this.ProductVersionHistoryGrid.DataBind();
            }
        }

        #endregion
    }
}
