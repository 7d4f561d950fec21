/*
 * Search page for function or table names on the service application named by the 'proxy' query
 * value. The mode comes from the 'mode' query value and is 'function' by default. Page_Load
 * prepares the inputs on every request. DoSearch runs the chosen search, binds a Name/Description
 * DataTable to ResultGrid and writes a count or error label. ResultGrid_RowDataBound then turns
 * each name cell into a link that passes the name to the client-side selectAndClose. A mode other
 * than 'function' or 'table' shows both inputs but searches nothing.
 */
using System;
using Microsoft.SharePoint.WebControls;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

namespace ERPConnectServices.NintexWorkflowActions.Common.Dialogs
{
   public class SearchDialog : LayoutsPageBase
   {
      protected GridView ResultGrid;
      protected TextBox NameInput;
      protected Label DescriptionLabel;
      protected TextBox DescriptionInput;
      protected PlaceHolder ErrorPlaceholder;
      protected Panel p;
      protected Label NameLabel;
      protected Button submitButton;

      private string _mode = "";
      private string _appProxy = "";

      protected void Page_Load(object sender, EventArgs e)
      {
         // Re-read on each request because these plain fields are not kept across postbacks.
         _mode = Request.QueryString["mode"] ?? "function";
         if (Request.QueryString["proxy"] != null)
         {
            _appProxy = Request.QueryString["proxy"];
         }
         ResultGrid.ShowHeader = true;
         // Runs before the click handler, so a blank submit searches with the wildcard '*'.
         if (string.IsNullOrEmpty(NameInput.Text))
         {
            NameInput.Text = "*";
         }
         if (_mode.Equals("function"))
         {
            DescriptionLabel.Visible = false;
            DescriptionInput.Visible = false;
         }
         else
         {
            // In table mode a blank description becomes '*', which DoSearch turns into the LIKE
            // pattern '%'.
            if (string.IsNullOrEmpty(DescriptionInput.Text))
            {
               DescriptionInput.Text = "*";
            }
         }
      }


      protected void DoSearch(object sender, EventArgs e)
      {
         if (string.IsNullOrEmpty(NameInput.Text))
         {
            Label l = new Label { Text = "Empty input!" };
            ErrorPlaceholder.Controls.Add(l);
            return;
         }
         // what is being searched for?
         if (_mode.Equals("function"))
         {
            // this usually shows up to 20 results, no matter if we don't use wildcards
            // but not if random letters are entered..
            // --IMPORTANT-- sap requires function names to be uppercase or else NOT_FOUND...
            string functionName = NameInput.Text.ToUpperInvariant();
            try
            {
               // A new client is created and disposed for each search.
               using (ERPConnectServiceClient client = ERPConnectClientHelper.GetERPConnectServiceClient(_appProxy))
               {
                  ERPFunction function = client.CreateFunction("RFC_FUNCTION_SEARCH");
                  function.Exports["FUNCNAME"].ParamValue = functionName;
                  string curLanguage = client.GetSettingSAPLanguage();
                  function.Exports["LANGUAGE"].ParamValue = curLanguage;
                  function.Execute();
                  DataTable result = new DataTable();
                  result.Columns.Add("Name");
                  result.Columns.Add("Description");
                  // Copies FUNCNAME and STEXT of every row in the FUNCTIONS result table into Name
                  // and Description.
                  for (int i = 0; i < function.Tables["FUNCTIONS"].Rows.Count; i++)
                  {
                     result.Rows.Add(new[] { (string)function.Tables["FUNCTIONS"][i, "FUNCNAME"], (string)function.Tables["FUNCTIONS"][i, "STEXT"] });
                  }
                  ResultGrid.DataSource = result;
                  ResultGrid.DataBind();
                  // With zero results the label adds a hint naming the language the search ran
                  // with.
                  Label l = new Label { Text = string.Format("Found {0} functions. {1}", result.Rows.Count, result.Rows.Count == 0 ? GetNoRecordsFoundNotice(curLanguage) : string.Empty) };
                  ErrorPlaceholder.Controls.Add(l);
               }
            } catch (Exception ex)
            {
               // Message and proxy id are HTML-encoded because label text is rendered as markup.
               Label l = new Label { Text = HttpUtility.HtmlEncode(string.Format("{0}, Proxy: {1}", ex.Message, _appProxy)) };
               ErrorPlaceholder.Controls.Add(l);
            }
         } else if (_mode.Equals("table"))
         {
            // Turns '*' into '%' for LIKE, upper-cases the name and doubles single quotes so they
            // stay inside the quoted literal, e.g. z*tab becomes Z%TAB.
            string tableName = NameInput.Text.Replace("*","%").ToUpperInvariant().Replace("'", "''");
            // The description keeps its case; only wildcards and quotes are converted.
            string tableDescr = DescriptionInput.Text.Replace("*","%").Replace("'", "''");
            try
            {
               using (ERPConnectServiceClient client = ERPConnectClientHelper.GetERPConnectServiceClient(_appProxy))
               {
                  string curLanguage = client.GetSettingSAPLanguage();
                  ExecuteTableQuerySettings querySettings = new ExecuteTableQuerySettings();
                  querySettings.RowCount = 200;  // limit amount of results due to performance
                  querySettings.Fields.Add("TABNAME");
                  querySettings.Fields.Add("DDTEXT");
                  querySettings.WhereClause="TABNAME LIKE '" + tableName + "'";
                  // Added only when non-empty; with the '*' default it becomes DDTEXT LIKE '%'.
                  if (tableDescr.Length > 0)
                  {
                     querySettings.WhereClause=querySettings.WhereClause + " AND DDTEXT LIKE '" + tableDescr + "'";
                  }
                  // certain tabclass like 'APPEND' are not readable by sap, neither is anything starting with '/'
                  querySettings.WhereClause=querySettings.WhereClause + " AND ( TABCLASS = 'VIEW' OR TABCLASS = 'TRANSP' OR TABCLASS = 'POOL' OR TABCLASS = 'CLUSTER')";
                  // Only descriptions in the service application's language match, which is why
                  // zero results trigger the language hint.
                  querySettings.WhereClause=querySettings.WhereClause + " AND DDLANGUAGE = '"+curLanguage+"'";
                  DataTable result = client.ExecuteTableQuery("DD02V", querySettings);
                  // Renames by position, relying on TABNAME and DDTEXT coming back in the order
                  // they were added to Fields.
                  result.Columns[0].ColumnName = "Name";
                  result.Columns[1].ColumnName = "Description";
                  ResultGrid.DataSource = result;
                  ResultGrid.DataBind();
                  Label l = new Label { Text = string.Format("Found {0} tables. {1}", result.Rows.Count, result.Rows.Count == 0 ? GetNoRecordsFoundNotice(curLanguage) : string.Empty) };
                  ErrorPlaceholder.Controls.Add(l);
               }
            }
            catch (Exception ex)
            {
               Label l = new Label { Text = HttpUtility.HtmlEncode(ex.Message) };
               ErrorPlaceholder.Controls.Add(l);
            }
         }
      }

      //write them out limiting the length of the gridview ... js.exe or sth messes up window size?
      protected void ResultGrid_RowDataBound(object sender, GridViewRowEventArgs e)
      {
         if (e.Row.RowType == DataControlRowType.DataRow)
         {
            // The grid has HTML-encoded the cell, so it is decoded and then re-encoded per target:
            // JavaScript string plus attribute encoding for the onclick argument, HTML for the
            // link text. E.g. A'B is passed as 'A\'B'.
            string name = HttpUtility.HtmlDecode(e.Row.Cells[0].Text);
            e.Row.Cells[0].Text = string.Format("<a style=\"text-decoration: underline; cursor: pointer; cursor: hand;\" onclick=\"selectAndClose('{0}')\">{1}</a>",
               HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(name)),
               HttpUtility.HtmlEncode(name));
         }
      }

      /// <summary>
      /// Builds the zero-result hint with the language code in quotes.
      /// </summary>
      private string GetNoRecordsFoundNotice(string language)
      {
         return string.Format("You might want to check the language setting of the ECS Service Application (currently '{0}').", language);
      }
   }
}
