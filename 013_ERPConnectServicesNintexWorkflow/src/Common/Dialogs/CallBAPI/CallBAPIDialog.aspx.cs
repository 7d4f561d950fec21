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

      protected string Signature = "";
      protected string ActivityId = "";
      protected string ListId = "";
      
      protected void Page_Load(object sender, EventArgs e)
      {
         ActivityId = Request.QueryString["activityId"];
         ListId = Request.QueryString["ListId"];
         if (!IsPostBack)
         {
            //--- Popluate the dropdown list with servicesa (that start with ERPConnect
            ECSUIHelper.PopulateListWithServiceApplications(AppNameList);
         }
      }

      protected void LoadParameters(object sender, EventArgs e)
      {
         string appProxyId = AppNameList.SelectedValue;
         AppNameList.Attributes["DataPendingValue"] = appProxyId;
         if (String.IsNullOrEmpty(FunctionNameProperty.Value))
         {
            return;
         }
         try
         {
            using (ERPConnectServiceClient client = ERPConnectClientHelper.GetERPConnectServiceClient(appProxyId))
            {
               ERPFunction function = client.CreateFunction(FunctionNameProperty.Value);
               // for signature...
               foreach (ERPParameter s in function.Exports)
               {
                  if (s.IsStructure())
                  {
                     foreach (ERPTableColumn c in s.ToStructure().Columns)
                     {
                        Signature += "exports." + s.Name + "." + c.Name + ";";
                     }
                  }
                  else if (!s.IsTable())
                  {
                     Signature += "exports." + s.Name + ";";
                  }
               }
               foreach (ERPParameter s in function.Changings)
               {
                  if (s.IsStructure())
                  {
                     foreach (ERPTableColumn c in s.ToStructure().Columns)
                     {
                        Signature += "changings." + s.Name + "." + c.Name + ";";
                     }
                  }
                  else if (!s.IsTable())
                  {
                     Signature += "changings." + s.Name + ";";
                  }
               }
               foreach (ERPTable t in function.Tables)
               {
                  foreach (ERPTableColumn c in t.Columns)
                  {
                     Signature += "tables." + t.Name + "." + c.Name + ";";
                  }
               }
               foreach (ERPParameter s in function.Imports)
               {
                  if (s.IsStructure())
                  {
                     foreach (ERPTableColumn c in s.ToStructure().Columns)
                     {
                        Signature += "imports." + s.Name + "." + c.Name + ";";
                     }
                  }
                  else if (!s.IsTable())
                  {
                     Signature += "imports." + s.Name + ";";
                  }
               }
               Signature = "loadedSignature = '" + Signature + "';";
            }
         }
         catch (Exception e2)
         {
            Label l = new Label { Text = e2.Message };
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
