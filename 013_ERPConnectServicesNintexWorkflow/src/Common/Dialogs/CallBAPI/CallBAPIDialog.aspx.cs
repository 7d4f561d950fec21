/*
 * Code-behind for a configuration dialog. On first load it fills the service-application dropdown.
 * On the load-parameters postback it asks the selected service application for the entered
 * function's metadata and flattens it into a semicolon-delimited Signature string. The page markup
 * reads Signature, ActivityId and ListId as protected fields, and Signature ends up as a
 * JavaScript assignment to loadedSignature. Errors from the service call become labels in
 * ErrorPlaceholder. Whenever a function name was given, a startup script then closes the parent
 * window's wait dialog, so the UI is released even after a failure.
 */
using System;
using System.Web.UI.WebControls;
using Nintex.Workflow.ApplicationPages;
using Nintex.Workflow.ServerControls;

namespace ERPConnectServices.NintexWorkflowActions.Common.Dialogs.CallBAPI
{
   public class CallBAPIDialog : NintexLayoutsBase
   {
      protected Button LoadParametersButton;
      protected DropDownList AppNameList;
      protected SingleLineInput FunctionNameProperty;
      protected PlaceHolder ErrorPlaceholder;
      protected ListSelector OutputList;
      protected DropDownList TableDropDown;
      protected CheckBox CommitCheckbox;
      protected CheckBox BeginScopeCheckbox;
      protected CheckBox EndScopeCheckbox;
      protected SingleLineInput RefCloneInput;
      protected SingleLineInput RefCloneInputSmall;

      /// <summary>
      /// Stays empty unless LoadParameters runs; the markup gets an empty string on first load.
      /// </summary>
      protected string Signature = "";
      protected string ActivityId = "";
      protected string ListId = "";
      
      protected void Page_Load(object sender, EventArgs e)
      {
         // Read on every request, postbacks included, because these plain fields are not kept
         // between requests.
         ActivityId = Request.QueryString["activityId"];
         ListId = Request.QueryString["ListId"];
         // Only on first load, so a postback keeps the user's selection instead of rebuilding the
         // list.
         if (!IsPostBack)
         {
            //--- Populate the dropdown list with the ERPConnect service applications
            ECSUIHelper.PopulateListWithServiceApplications(AppNameList);
         }
      }

      protected void LoadParameters(object sender, EventArgs e)
      {
         string appProxyId = AppNameList.SelectedValue;
         // Written before the empty-name check, so the chosen proxy id is recorded on the control
         // even when nothing is loaded.
         AppNameList.Attributes["DataPendingValue"] = appProxyId;
         if (String.IsNullOrEmpty(FunctionNameProperty.Value))
         {
            // Returns without registering the close script, so this request does not close the
            // wait dialog.
            return;
         }
         try
         {
            using (ERPConnectServiceClient client = ERPConnectClientHelper.GetERPConnectServiceClient(appProxyId))
            {
               // Exceptions from creating or reading the function are caught below and shown as
               // the message text.
               ERPFunction function = client.CreateFunction(FunctionNameProperty.Value);
               // for signature...
               foreach (ERPParameter parameter in function.Exports)
               {
                  // A structure contributes one entry per column, e.g. export S with columns A and
                  // B adds 'exports.S.A;exports.S.B;'. Table-typed parameters are skipped here.
                  if (parameter.IsStructure())
                  {
                     foreach (ERPTableColumn c in parameter.ToStructure().Columns)
                     {
                        Signature += "exports." + parameter.Name + "." + c.Name + ";";
                     }
                  }
                  else if (!parameter.IsTable())
                  {
                     Signature += "exports." + parameter.Name + ";";
                  }
               }
               foreach (ERPParameter parameter in function.Changings)
               {
                  if (parameter.IsStructure())
                  {
                     foreach (ERPTableColumn c in parameter.ToStructure().Columns)
                     {
                        Signature += "changings." + parameter.Name + "." + c.Name + ";";
                     }
                  }
                  else if (!parameter.IsTable())
                  {
                     Signature += "changings." + parameter.Name + ";";
                  }
               }
               // Tables always expand to their columns: table T with column C adds 'tables.T.C;'.
               foreach (ERPTable t in function.Tables)
               {
                  foreach (ERPTableColumn c in t.Columns)
                  {
                     Signature += "tables." + t.Name + "." + c.Name + ";";
                  }
               }
               foreach (ERPParameter parameter in function.Imports)
               {
                  if (parameter.IsStructure())
                  {
                     foreach (ERPTableColumn c in parameter.ToStructure().Columns)
                     {
                        Signature += "imports." + parameter.Name + "." + c.Name + ";";
                     }
                  }
                  else if (!parameter.IsTable())
                  {
                     Signature += "imports." + parameter.Name + ";";
                  }
               }
               // Wraps the list into a script statement, e.g. loadedSignature =
               // 'exports.X;changings.Y;';, keeping the order exports, changings, tables, imports.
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
