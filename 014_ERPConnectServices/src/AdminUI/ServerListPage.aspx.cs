using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.Administration;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// Server List Page
    /// </summary>
    public class ServerListPage : AdminUIPageBase
    {
        #region Controls

        /// <summary>
        /// Error label
        /// </summary>
        protected Label ErrorLabel;

        /// <summary>
        /// Grid of servers
        /// </summary>
        protected Microsoft.SharePoint.WebControls.SPGridView ServersGrid;

        #endregion

        #region Classes

        ///////////////////////////////////////////////////////////////////////
        // Class ServerInfo
        //

        /// <summary>
        /// Server Info
        /// </summary>
        public class ServerInfo
        {
            #region Public Properties

            /// <summary>
            /// Gets or sets the object ID
            /// </summary>
            public string ID { get; set; }

            /// <summary>
            /// Gets or sets the object name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the role
            /// </summary>
            public string Role { get; set; }

            #endregion

            #region Constructor

            /// <summary>
            /// Contructor of class ServerInfo
            /// </summary>
            public ServerInfo()
            {
                this.ID = string.Empty;
                this.Name = string.Empty;
                this.Role = string.Empty;
            }

            #endregion
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles the PageLoad event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.CreateServerList();
            }
        }

        #endregion

        #region Display Methods

        /// <summary>
        /// Valide that the local farm is not null
        /// Write error message if farm object is not available.
        /// If the farm object is not available we cannot do anything.
        /// </summary>
        protected bool IsLocalFarmValidate(out SPFarm local)
        {
            local = SPFarm.Local;

            if (local == null)
            {
                WriteErrorMessage(ServerMessages.ManageObjects_NoFarmObjectAvialable);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the list of objects for SPGridView
        /// </summary>
        protected void CreateServerList()
        {
            SPFarm local;
            if (!this.IsLocalFarmValidate(out local))
            {
                return;
            }

            List<ServerInfo> infos = new List<ServerInfo>();

            foreach (SPServer server in local.Servers)
            {
                if (server.Role != SPServerRole.Invalid)
                {
                    infos.Add(new ServerInfo
                    {
                        ID = server.Id.ToString(),
                        Name = server.Name,
                        Role = server.Role.ToString()
                    });
                }
            }

            this.ServersGrid.DataSource = infos;
            this.ServersGrid.DataBind();
        }

        /// <summary>
        /// Write an error message
        /// </summary>
        protected void WriteErrorMessage(string message)
        {
            this.ErrorLabel.Text = string.Format("<br>{0}<br><br>", message);
            this.ErrorLabel.Visible = true;
        }

        #endregion
    }
}
