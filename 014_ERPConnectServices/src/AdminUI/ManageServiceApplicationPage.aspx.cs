using System;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using System.Web.UI.WebControls;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// ManageServiceApplication Admin UI Page
    /// </summary>
    public class ManageServiceApplicationPage : AdminUIPageBase
    {
        #region Controls

        /// <summary>
        /// Link to the test page of the application proxies
        /// </summary>
        protected HyperLink TestApplicationProxyLink;

        #endregion

        #region Event Handling

        /// <summary>
        /// Raises the <see cref="E:Load"/> event
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.TestApplicationProxyLink.NavigateUrl = "TestApplicationProxy.aspx?ID=" + ServiceApplicationID.ToString();
        }

        #endregion
    }
}
