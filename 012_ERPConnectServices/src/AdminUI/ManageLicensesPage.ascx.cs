/*
 * Shows the licenses stored in the farm in a grid, together with the local farm ID. An
 * administrator can reload or wipe them through partial postbacks inside an update panel. Every
 * action reads the list from LicenseProvider and rebinds the grid, so the grid reflects what is
 * stored in the farm property bag rather than any page state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.ApplicationPages;

namespace ERPConnectServices.AdminUI
{
    public class ManageLicensesPage : GlobalAdminPageBase
    {
        #region Controls
        protected UpdatePanel LicensesGridUpdatePanel;
        protected SPGridView LicensesGrid;
        protected Button DeleteButton;
        protected Button RefreshButton;
        protected Label FarmIDLabel;
        #endregion Controls

        #region Overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!this.IsPostBack)
            {
                // Update license grid on first load
                UpdateLicensesGrid();
                SPFarm farm = SPFarm.Local;
                if (farm != null)
                {
                    // This is the farm ID that LicenseProvider.CheckLicense compares with the farm
                    // signatures inside a license.
                    FarmIDLabel.Text = farm.Id.ToString();
                }
            }

            ScriptManager scriptManager = ScriptManager.GetCurrent(this);
            // Registered on every request, postbacks included, so both buttons keep triggering
            // asynchronous updates of the panel instead of full page posts.
            scriptManager.RegisterAsyncPostBackControl(DeleteButton);
            scriptManager.RegisterAsyncPostBackControl(RefreshButton);
        }
        #endregion Overrides

        #region Events
        /// <summary>
        /// On refresh button click.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        protected void OnRefreshButtonClick(object sender, EventArgs e)
        {
            this.UpdateLicensesGrid();
        }

        /// <summary>
        /// On delete button click.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        protected void OnDeleteButtonClick(object sender, EventArgs e)
        {
            // Delete all licences
            // ...of cause this will not remove the license manager object it self!
            ERPConnectServices.Licensing.LicenseList licenses = Licensing.LicenseProvider.GetLicensesFromSharePointFarm();
            // The emptied list is written back with SetLicensesFromSharePointFarm, which stores an
            // empty Licenses element. The same list object is then bound to the grid, so no second
            // read from the farm is needed.
            licenses.Clear();
            Licensing.LicenseProvider.SetLicensesFromSharePointFarm(licenses);
            this.LicensesGrid.DataSource = licenses;
            this.LicensesGrid.DataBind();
        }
        #endregion Events

        #region Protected Methods
        /// <summary>
        /// Reads the full list from the farm each time; an unconfigured farm gives an empty list,
        /// so the grid binds without a null check.
        /// </summary>
        protected void UpdateLicensesGrid()
        {
            ERPConnectServices.Licensing.LicenseList licenses = Licensing.LicenseProvider.GetLicensesFromSharePointFarm();
            this.LicensesGrid.DataSource = licenses;
            this.LicensesGrid.DataBind();
        }
        #endregion Protected Methods
    }
}
