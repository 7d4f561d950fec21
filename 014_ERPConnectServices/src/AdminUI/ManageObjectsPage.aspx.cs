/*
 * Lists the farm's ERPConnect service objects in a grid and carries out the delete and set-default
 * actions requested through links on that same grid. On a first, non-postback load, HandleAction
 * reads Action, Type, ID and Token from the request and checks each in turn. It then dispatches to
 * one of the Delete methods or to SetDefaultApplicationProxy, and CreateObjectList rebuilds the
 * grid so it reflects the change. CreateLink builds every action link with a token that
 * GetActionToken keeps in a per-browser cookie, and HandleAction runs an action only when the
 * query token equals that cookie. Errors from any step go to ErrorLabel through WriteErrorMessage,
 * and a later message replaces an earlier one.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Administration;

using System.Web.UI.WebControls;

namespace ERPConnectServices.AdminUI
{
    /// <summary>
    /// ManageObjects Admin UI Page
    /// </summary>
    public class ManageObjectsPage : AdminUIPageBase
    {
        #region Controls

        /// <summary>
        /// Error label
        /// </summary>
        protected Label ErrorLabel;

        /// <summary>
        /// Grid of objects
        /// </summary>
        protected Microsoft.SharePoint.WebControls.SPGridView ObjectsGrid;

        /// <summary>
        /// Button that creates the service
        /// </summary>
        protected Button CreateServiceButton;

        #endregion

        /// <summary>
        /// Name of the cookie that holds the per-browser token; GetActionToken writes it and
        /// HandleAction compares it with the Token query value.
        /// </summary>
        private const string ActionTokenCookieName = "ERPConnectActionToken";

        /// <summary>
        /// Token for the current request, filled on first use by GetActionToken so that all links
        /// built in one render share the same value; null until then.
        /// </summary>
        private string actionToken;

        #region Classes

        ///////////////////////////////////////////////////////////////////////
        // Class ObjectInfo
        //

        /// <summary>
        /// Object Info
        /// </summary>
        public class ObjectInfo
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
            /// Gets or sets the object type name
            /// </summary>
            public string TypeName { get; set; }

            /// <summary>
            /// Gets or sets the object SSO
            /// </summary>
            public string SSO { get; set; }

            /// <summary>
            /// Gets or sets the action link
            /// </summary>
            public string Action { get; set; }

            #endregion

            #region Constructor

            /// <summary>
            /// Contructor of class ObjectInfo
            /// </summary>
            public ObjectInfo()
            {
                // Empty defaults let header rows set only Name and still bind blank cells for the
                // other columns; ID gets no default and stays null, and CreateObjectList never
                // sets it.
                this.Name = string.Empty;
                this.TypeName = string.Empty;
                this.SSO = string.Empty;
                this.Action = string.Empty;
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
            // Actions arrive as plain GET links, so they are handled only on a non-postback load;
            // on a postback such as the create-service click, the button handler rebuilds the list
            // itself.
            if (!this.IsPostBack)
            {
                // HandleAction runs before CreateObjectList so that a deleted object is already
                // gone when the grid is built.
                this.HandleAction();
                this.CreateObjectList();
            }
        }

        /// <summary>
        /// Handles the Click event of CreateServiceButton
        /// </summary>
        protected void OnCreateServiceButtonClick(object sender, EventArgs e)
        {
            try
            {
                // If ERPConnectService.Local already exists, the click reports an error and
                // returns without rebuilding the grid.
                if (ERPConnectService.Local == null)
                {
                    ServiceHelper.CreateERPConnectService();
                }
                else
                {
                    WriteErrorMessage(ServerMessages.ManageObjects_ServiceAlreadyExists);
                    return;
                }

                // The rebuild is needed because Page_Load skips the list on postbacks; finding the
                // new service during the rebuild also disables CreateServiceButton.
                this.CreateObjectList();
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown while building the list, is shown as its
                // exception message instead of propagating to the page.
                this.WriteErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Action QueryString
        /// </summary>
        protected void HandleAction()
        {
            // A request without Action is a plain view of the page and not an error, so nothing is
            // written to ErrorLabel.
            if (Request["Action"] == null)
            {
                return;
            }

            // Matching is case-insensitive: 'delete', 'Delete' and 'DELETE' all become DELETE.
            string action = (Request["Action"] ?? string.Empty).ToUpper();
            if (action != "DELETE" && action != "DEFAULT")
            {
                this.WriteErrorMessage(ServerMessages.ManageObjects_ActionIsNotValid);
                return;
            }

            // Type (ObjectType)
            string type = (Request["Type"] ?? string.Empty).ToUpper();
            // The accepted codes follow the dispatch below: ES service, SI service instance, SA
            // service application, SP service proxy, and AP, which only the DEFAULT action uses.
            if (type != "ES" && type != "SI" && type != "SA" && type != "SP" && type != "AP")
            {
                this.WriteErrorMessage(ServerMessages.ManageObjects_TypeIsNotValid);
                return;
            }

            // ID (SPPersistedObject GUID)
            Guid id;
            try
            {
                // A missing ID makes the constructor throw just as a malformed one does; both land
                // in the catch and are reported as an invalid ID.
                id = new Guid(Request["ID"]);
            }
            catch
            {
                this.WriteErrorMessage(ServerMessages.ManageObjects_IDIsNotValid);
                return;
            }

            // The action link must carry the token issued to this browser
            HttpCookie tokenCookie = Request.Cookies[ActionTokenCookieName];
            // The token is read from the query string only, not through Request[...], and an empty
            // cookie never matches. A link followed without the cookie its token came from, for
            // example in another browser, is rejected with the invalid-action message.
            if (tokenCookie == null || string.IsNullOrEmpty(tokenCookie.Value) || tokenCookie.Value != Request.QueryString["Token"])
            {
                this.WriteErrorMessage(ServerMessages.ManageObjects_ActionIsNotValid);
                return;
            }

            // Allow unsafe updates to perform a deletion
            SPContext.Current.Web.AllowUnsafeUpdates = true;

            // DELETE picks the method by Type, and under DELETE a Type of AP matches no branch and
            // changes nothing. DEFAULT ignores Type and treats ID as an application proxy ID.
            if (action == "DELETE")
            {
                if (type == "ES")
                {
                    // Delete ERPConnectService
                    this.DeleteService(id);
                }
                else if (type == "SI")
                {
                    // Delete ERPConnectServiceInstance
                    this.DeleteServiceInstance(id);
                }
                else if (type == "SA")
                {
                    // Delete ERPConnectServiceApplication
                    this.DeleteServiceApplication(id);
                }
                else if (type == "SP")
                {
                    // Delete ERPConnectServiceProxy
                    this.DeleteServiceProxy(id);
                }
            }
            else if (action == "DEFAULT")
            {
                // Set default Application Proxy
                this.SetDefaultApplicationProxy(id);
            }
        }

        #endregion

        #region Objects Handling

        /// <summary>
        /// Valide that the local farm is not null
        /// Write error message if farm object is not available.
        /// If the farm object is not available we cannot do anything.
        /// </summary>
        protected bool IsLocalFarmValidate(out SPFarm local)
        {
            // Every object method starts here; a null local farm yields a written error and false,
            // so callers simply return.
            local = SPFarm.Local;

            if (local == null)
            {
                WriteErrorMessage(ServerMessages.ManageObjects_NoFarmObjectAvialable);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes an ERPConnectService
        /// </summary>
        protected void DeleteService(Guid id)
        {
            SPFarm local;
            if (!this.IsLocalFarmValidate(out local))
            {
                return;
            }

            try
            {
                // A null result is treated as no such service and reported as an invalid ID.
                ERPConnectService erpService = local.Services.GetValue<ERPConnectService>(id);
                if (erpService == null)
                {
                    this.WriteErrorMessage(ServerMessages.ManageObjects_IDIsNotValid);
                    return;
                }

                // A service that still owns applications or instances is refused, so those must be
                // deleted first through their own rows.
                if (erpService.Applications.Count > 0 || erpService.Instances.Count > 0)
                {
                    // Cannot be deleted because it contains service applications and/or service instances.
                    this.WriteErrorMessage(ServerMessages.ManageObjects_ServiceCannotBeDeleted);
                    return;
                }

                // Unprovision is called before Delete, while the service is still registered in
                // the farm.
                erpService.Unprovision();
                erpService.Delete();
            }
            catch (Exception exc)
            {
                this.WriteErrorMessage(exc.Message);
            }
        }

        /// <summary>
        /// Deletes an ERPConnectServiceInstance
        /// </summary>
        protected void DeleteServiceInstance(Guid id)
        {
            SPFarm local;
            if (!this.IsLocalFarmValidate(out local))
            {
                return;
            }

            try
            {
                bool found = false;
                ERPConnectServiceInstance erpSvcInstance = null;
                // Only services that are ERPConnectService or whose name contains 'ERPConnect' are
                // searched, the same filter CreateObjectList uses to show rows. break leaves only
                // the inner loop, and the outer loop goes on through the remaining services.
                foreach (SPService service in local.Services)
                {
                    if (service is ERPConnectService || service.Name.Contains("ERPConnect"))
                    {
                        foreach (SPServiceInstance svcInstance in service.Instances)
                        {
                            if (svcInstance.Id == id)
                            {
                                // The as-cast yields null for an instance of another type while
                                // found is still set, so the check below tests both and reports
                                // such an ID as invalid.
                                erpSvcInstance = svcInstance as ERPConnectServiceInstance;
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (!found || erpSvcInstance == null)
                {
                    WriteErrorMessage(ServerMessages.ManageObjects_IDIsNotValid);
                    return;
                }

                // Delete ERPConnectServiceInstance
                erpSvcInstance.Delete();
            }
            catch (Exception exc)
            {
                this.WriteErrorMessage(exc.Message);
            }
        }

        /// <summary>
        /// Deletes an ERPConnectServiceApplication
        /// </summary>
        protected void DeleteServiceApplication(Guid id)
        {
            SPFarm local;
            if (!this.IsLocalFarmValidate(out local))
            {
                return;
            }

            try
            {
                bool found = false;
                ERPConnectServiceApplication erpSvcApplication = null;
                foreach (SPService service in local.Services)
                {
                    if (service is ERPConnectService || service.Name.Contains("ERPConnect"))
                    {
                        foreach (SPServiceApplication svcApplication in service.Applications)
                        {
                            if (svcApplication.Id == id)
                            {
                                // As with instances, the as-cast leaves null for an application of
                                // another type, which the check below reports as an invalid ID; a
                                // found application is unprovisioned and then deleted.
                                erpSvcApplication = svcApplication as ERPConnectServiceApplication;
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (!found || erpSvcApplication == null)
                {
                    WriteErrorMessage(ServerMessages.ManageObjects_IDIsNotValid);
                    return;
                }

                // Delete ERPConnectServiceApplication
                erpSvcApplication.Unprovision();
                erpSvcApplication.Delete();
            }
            catch (Exception exc)
            {
                this.WriteErrorMessage(exc.Message);
            }
        }

        /// <summary>
        /// Deletes an ERPConnectServiceProxy
        /// </summary>
        protected void DeleteServiceProxy(Guid id)
        {
            SPFarm local;
            if (!this.IsLocalFarmValidate(out local))
            {
                return;
            }

            try
            {
                // Proxies are looked up directly by ID in the farm's service proxy collection with
                // no name filter, and a null result is reported as an invalid ID.
                ERPConnectServiceProxy erpSvcProxy = local.ServiceProxies.GetValue<ERPConnectServiceProxy>(id);
                if (erpSvcProxy == null)
                {
                    WriteErrorMessage(ServerMessages.ManageObjects_IDIsNotValid);
                    return;
                }

                // Delete ERPConnectServiceProxy
                erpSvcProxy.Unprovision();
                erpSvcProxy.Delete();
            }
            catch (Exception exc)
            {
                this.WriteErrorMessage(exc.Message);
            }
        }

        /// <summary>
        /// Sets an as default associated Service Application Proxy
        /// </summary>
        protected void SetDefaultApplicationProxy(Guid id)
        {
            SPFarm local;
            if (!this.IsLocalFarmValidate(out local))
            {
                return;
            }

            try
            {
                bool found = false;
                ERPConnectServiceApplicationProxy erpSvcAppProxy = null;
                // The application proxy is found by walking the ERPConnect service proxies,
                // matched by type or name, and then their application proxies. An ID belonging to
                // a proxy of another type leaves the cast null and is reported as invalid.
                foreach (SPServiceProxy svcProxy in local.ServiceProxies)
                {
                    if (svcProxy is ERPConnectServiceProxy || svcProxy.Name.Contains("ERPConnect"))
                    {
                        foreach (SPServiceApplicationProxy svcAppProxy in svcProxy.ApplicationProxies)
                        {
                            if (svcAppProxy.Id == id)
                            {
                                erpSvcAppProxy = svcAppProxy as ERPConnectServiceApplicationProxy;
                                found = true;
                                break;
                            }
                        }
                    }
                }

                if (!found || erpSvcAppProxy == null)
                {
                    WriteErrorMessage(ServerMessages.ManageObjects_IDIsNotValid);
                    return;
                }

                // ServiceHelper performs the actual change, and any exception it throws is caught
                // below and shown.
                ServiceHelper.SetDefaultServiceApplicationProxy(erpSvcAppProxy);
            }
            catch (Exception exc)
            {
                this.WriteErrorMessage(exc.Message);
            }
        }

        #endregion

        #region Markup Methods

        /// <summary>
        /// Creates the list of objects for SPGridView
        /// </summary>
        protected void CreateObjectList()
        {
            SPFarm local;
            if (!this.IsLocalFarmValidate(out local))
            {
                return;
            }

            // The grid is a flat list. Header rows carry only Name, and Indent levels 1 to 3
            // before each name show the tree depth.
            List<ObjectInfo> infos = new List<ObjectInfo>();

            // Services
            infos.Add(new ObjectInfo { Name = ServerMessages.ManageObjects_Services });
            foreach (SPService service in local.Services)
            {
                // Services are matched by type or by 'ERPConnect' in the name; LoggingService is
                // excluded just below even when its name matches.
                if (service is ERPConnectService || service.Name.Contains("ERPConnect"))
                {
                    if (!(service is LoggingService))
                    {
                        // There can only be one ERPConnectService
                        this.CreateServiceButton.Enabled = false;
                        // Finding any qualifying service disables CreateServiceButton for this
                        // render, and each service row carries a delete link of type ES with its
                        // ID.
                        infos.Add(new ObjectInfo
                        {
                            Name = this.Indent(1, service.Name),
                            TypeName = service.TypeName,
                            // Delete Action
                            Action = this.CreateLink(ServerMessages.ManageObjects_DeleteActionText, "Action=Delete&Type=ES&ID=" + service.Id.ToString())
                        });

                        // Service Applications
                        infos.Add(new ObjectInfo { Name = this.Indent(2, ServerMessages.ManageObjects_Applications) });
                        // Each application and instance row gets its own delete link; the
                        // Applications and Instances headers appear even when those collections
                        // are empty.
                        foreach (SPServiceApplication application in service.Applications)
                        {
                            infos.Add(new ObjectInfo
                            {
                                Name = this.Indent(3, application.Name),
                                TypeName = application.TypeName,
                                // Delete Action
                                Action = this.CreateLink(ServerMessages.ManageObjects_DeleteActionText, "Action=Delete&Type=SA&ID=" + application.Id.ToString())
                            });
                        }

                        // Service Instances
                        infos.Add(new ObjectInfo { Name = this.Indent(2, ServerMessages.ManageObjects_Instances) });
                        // Instance rows show 'name (server)', which tells apart instances of the
                        // same service on different servers.
                        foreach (SPServiceInstance instance in service.Instances)
                        {
                            infos.Add(new ObjectInfo
                            {
                                Name = this.Indent(3, string.Format("{0} ({1})", instance.Name, instance.Server.Name)),
                                TypeName = instance.TypeName,
                                // Delete Action
                                Action = this.CreateLink(ServerMessages.ManageObjects_DeleteActionText, "Action=Delete&Type=SI&ID=" + instance.Id.ToString())
                            });
                        }
                    }
                }
            }

            string defaultProxyName = string.Empty;
            // The default proxy is the first ERPConnectServiceApplicationProxy in the farm's
            // default proxy group. Only its name is kept, so later rows are marked default by name
            // equality, and every proxy that shares that name is marked too.
            foreach (SPServiceApplicationProxy applicationProxy in SPServiceApplicationProxyGroup.Default.DefaultProxies)
            {
                if (applicationProxy is ERPConnectServiceApplicationProxy)
                {
                    defaultProxyName = applicationProxy.Name;
                    break;
                }
            }

            // Service Proxies
            infos.Add(new ObjectInfo { Name = ServerMessages.ManageObjects_ServiceProxies });
            foreach (SPServiceProxy serviceProxy in local.ServiceProxies)
            {
                // Unlike the service loop, this one has no LoggingService exclusion; each matched
                // service proxy gets a delete link of type SP.
                if (serviceProxy is ERPConnectServiceProxy || serviceProxy.Name.Contains("ERPConnect"))
                {
                    infos.Add(new ObjectInfo
                    {
                        Name = this.Indent(1, serviceProxy.Name),
                        TypeName = serviceProxy.TypeName,
                        // Delete Action
                        Action = this.CreateLink(ServerMessages.ManageObjects_DeleteActionText, "Action=Delete&Type=SP&ID=" + serviceProxy.Id.ToString())
                    });

                    // Service Application Proxies
                    infos.Add(new ObjectInfo { Name = this.Indent(2, ServerMessages.ManageObjects_ApplicationProxies) });
                    foreach (SPServiceApplicationProxy applicationProxy in serviceProxy.ApplicationProxies)
                    {
                        bool isDefault = defaultProxyName == applicationProxy.Name;

                        // sso stays null for application proxies that are not
                        // ERPConnectServiceApplicationProxy, which leaves their SSO cell blank.
                        string sso = null;
                        string name = this.Indent(3, applicationProxy.Name + (isDefault ? ServerMessages.ManageObjects_DefaultText : string.Empty));
                        try
                        {
                            if (applicationProxy is ERPConnectServiceApplicationProxy)
                            {
                                ERPConnectServiceApplicationProxy erpAppProxy = applicationProxy as ERPConnectServiceApplicationProxy;

                                // SSOType decides what the SSO column shows. For SNC it shows the
                                // partner name, or 'n/a' when that setting is null; for any other
                                // value it shows the Secure Store application ID. Each GetSetting
                                // call gets a fresh context object.
                                if (erpAppProxy.GetSetting(new ERPConnectServiceApplicationProxyContext(), ERPConnectServiceSettings.SSOType.Key) == "SNC")
                                {
                                    sso = string.Format("SNC (Partner Name: {0})", erpAppProxy.GetSetting(new ERPConnectServiceApplicationProxyContext(), ERPConnectServiceSettings.SNCPartnerName.Key) ?? "n/a");
                                }
                                else
                                {
                                    sso = erpAppProxy.GetSetting(new ERPConnectServiceApplicationProxyContext(), ERPConnectServiceSettings.SecureStoreApplicationID.Key);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failure while reading settings does not stop the list; the cell
                            // shows 'Unknown' and the message goes to the trace log.
                            sso = "Unknown";
                            LoggingService.WriteTrace(TraceSeverity.Unexpected, exc.Message);
                        }

                        // The default proxy gets no action. Every other proxy gets a link that
                        // makes it the default through HandleAction's DEFAULT branch.
                        infos.Add(new ObjectInfo
                        {
                            Name = name,
                            TypeName = applicationProxy.TypeName,
                            SSO = sso, // Secure Store ID
                            // Default Action
                            Action = isDefault ? string.Empty : this.CreateLink(ServerMessages.ManageObjects_DefaultActionText, "Action=Default&Type=AP&ID=" + applicationProxy.Id.ToString())
                        });
                    }
                }
            }

            // The list is bound once, at the end; the early return for a missing farm leaves the
            // grid unbound.
            this.ObjectsGrid.DataSource = infos;
            this.ObjectsGrid.DataBind();
        }

        /// <summary>
        /// Indents the specified text
        /// </summary>
        protected string Indent(int length, string text)
        {
            StringBuilder builder = new StringBuilder();
            // Each level adds three non-breaking spaces, so Indent(2, "Applications") gives six
            // &nbsp; entities followed by the text. A length of zero or less adds none.
            for (int i = 0; i < (length * 3); i++)
            {
                builder.Append("&nbsp;");
            }

            return builder.Append(text).ToString();
        }

        /// <summary>
        /// Creates a URL with the specified parameters
        /// </summary>
        protected string CreateLink(string name, string parameters)
        {
            // The token is appended after the caller's parameters, and the whole URL is
            // HTML-encoded for the href attribute, so the '&' separators appear as '&amp;' in the
            // markup. For a service row the URL reads
            // path?Action=Delete&Type=ES&ID=guid&Token=token.
            string actionUrl = SPHttpUtility.HtmlEncode(string.Format("{0}?{1}&Token={2}", Request.Path, parameters ?? string.Empty, this.GetActionToken()));

            // The onclick confirm cancels navigation when the user declines, so no action request
            // is sent.
            return string.Format("<a href=\"{0}\" onclick=\"return confirm('{1}');\">{2}</a>",
                actionUrl,
                ServerMessages.ManageObjects_ConfirmMessage,
                SPHttpUtility.HtmlEncode(name));
        }

        /// <summary>
        /// Gets the action token of this browser, issuing one if needed
        /// </summary>
        private string GetActionToken()
        {
            // Reuses the token cached for this request. Otherwise it takes the browser's cookie
            // or, if that is missing or empty, issues a new one.
            if (this.actionToken == null)
            {
                HttpCookie cookie = Request.Cookies[ActionTokenCookieName];
                if (cookie == null || string.IsNullOrEmpty(cookie.Value))
                {
                    // A new token is the 32 hex digits of a fresh GUID. HttpOnly keeps it from
                    // page script, and Secure is set only when the current request is HTTPS; with
                    // no expiry it is a session cookie.
                    cookie = new HttpCookie(ActionTokenCookieName, Guid.NewGuid().ToString("N"));
                    cookie.HttpOnly = true;
                    cookie.Secure = Request.IsSecureConnection;
                    Response.Cookies.Add(cookie);
                }

                // When a new cookie was just issued, this request's links already use its value,
                // and the browser sends it back with the next click.
                this.actionToken = cookie.Value;
            }

            return this.actionToken;
        }

        /// <summary>
        /// Writes an error message
        /// </summary>
        protected void WriteErrorMessage(string message)
        {
            // Each call overwrites the label, so only the last error of a request is shown.
            this.ErrorLabel.Text = string.Format("<br>{0}<br><br>", message);
            this.ErrorLabel.Visible = true;
        }

        #endregion
    }
}
