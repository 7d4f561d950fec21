/*
 * Checks two pieces of dialog code that need no SAP connection: filling a drop-down with the
 * farm's service applications and turning a search-result cell into a selectable link.
 * ResultGrid_RowDataBound is private, so it is called through the fixture's Invoke with a data row
 * built by hand.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;
using ERPConnectServices.NintexWorkflowActions.Common;
using ERPConnectServices.NintexWorkflowActions.Common.Dialogs;
using Xunit;

namespace ERPConnectServices.NintexWorkflowActions.Tests
{
    /// <summary>
    /// What the dialogs compute without SAP: the application list and the search pop-up's links.
    /// </summary>
    public class DialogTests : NintexFixture
    {
        [Fact]
        public void ApplicationListAndSearchResultLinks()
        {
            var list = new DropDownList();
            list.Items.Add("stale");
            // The stale item is replaced; App1 is the proxy the fixture registers, followed by a
            // (Default) entry.
            ECSUIHelper.PopulateListWithServiceApplications(list);
            Assert.Equal(new[] { "App1", "(Default)" }, list.Items.Cast<ListItem>().Select(i => i.Text));

            var row = new GridViewRow(0, 0, DataControlRowType.DataRow, DataControlRowState.Normal);
            row.Cells.Add(new TableCell { Text = "Z_O&#39;HARE&lt;1&gt;" });
            Invoke(new SearchDialog(), "ResultGrid_RowDataBound", null, new GridViewRowEventArgs(row));
            string link = row.Cells[0].Text;
            Assert.EndsWith(">Z_O&#39;HARE&lt;1&gt;</a>", link);
            string argument = Regex.Match(link, @"onclick=""selectAndClose\('(.*)'\)""").Groups[1].Value;
            // The cell text arrives HTML-encoded; the onclick argument must hold no raw apostrophe
            // inside its quotes, yet decode back to the original name.
            Assert.DoesNotContain("'", argument);
            Assert.Equal("Z_O'HARE<1>", Regex.Unescape(HttpUtility.HtmlDecode(argument)));
        }
    }
}
