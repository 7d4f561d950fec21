/*
 * Code-behind for a table-read dialog. On first load it fills the service-application list. On the
 * load-parameters postback it calls DDIF_FIELDINFO_GET for the entered table name and turns each
 * returned field into a 'FIELDNAME=X;' entry of Signature, wrapped as a loadedSignature script
 * assignment. Errors become labels in ErrorPlaceholder, and a startup script then closes the
 * parent wait dialog.
 */
using System;
using Nintex.Workflow.ServerControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Nintex.Workflow.ApplicationPages;

namespace ERPConnectServices.NintexWorkflowActions.Common.Dialogs
{
   public class ReadTableDialog : NintexLayoutsBase
   {
      protected DropDownList AppNameList;
      protected SingleLineInput TableNameProperty;
      protected PlaceHolder ErrorPlaceholder;

      //for signature of output... the js can handle a delimited string pretty good
      protected string Signature = string.Empty;

      protected void Page_Load(object sender, EventArgs e)
      {
         if (!IsPostBack)
         {
            //--- Populate the dropdown list with the ERPConnect service applications
            ECSUIHelper.PopulateListWithServiceApplications(AppNameList);
         }
      }

      protected void LoadParameters(object sender, EventArgs e)
      {
         string appProxyId = AppNameList.SelectedValue;
         // Set before the empty check, so the selected proxy id is kept on the control even when
         // nothing is loaded.
         AppNameList.Attributes["DataPendingValue"] = appProxyId;

         // An empty table name ends the request before any service call and without the
         // wait-dialog close script.
         if (TableNameProperty.Value.Equals(string.Empty))
         {
            return;
         }
         try
         {
            using (ERPConnectServiceClient client = ERPConnectClientHelper.GetERPConnectServiceClient(appProxyId))
            {
               //retrieve table fields
               ERPFunction functionFields = client.CreateFunction("DDIF_FIELDINFO_GET");
               functionFields.Exports["TABNAME"].ParamValue = TableNameProperty.Value;
               functionFields.Execute();
               foreach (ERPStructure field in functionFields.Tables["DFIES_TAB"])
               {
                  // Each row of DFIES_TAB adds its field name, e.g. fields A and B give
                  // 'A=X;B=X;'; a null field name contributes just '=X;'.
                  Signature += field["FIELDNAME"]?.ToString() + "=X;";
               }
               Signature = "loadedSignature = '" + Signature + "';";
            }
         }
         catch (Exception ex)
         {
            Label l = new Label { Text = ex.Message };
            ErrorPlaceholder.Controls.Add(l);
         }
         // close wait dialog
         Page.ClientScript.RegisterStartupScript(GetType(), "CloseWaitDialog", @"
<script language='javascript'>
    if (window.frameElement != null) {
        if (window.parent.waitDialog != null) {
            window.parent.waitDialog.close();
        }
    }
</script>");
      }
   }
}
