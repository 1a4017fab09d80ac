/*
 * Checks the edit pane for both board kinds. The test draws a board, opens its editor with
 * SharePointHost.OpenEditor and checks the controls against the defaults. It then flips every
 * option and applies the change. Last it checks the web part's settings and how the newly chosen
 * list was prepared.
 */
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Welsano.Example;
using Xunit;

namespace Welsano.Tests
{
    public class EditPaneTests
    {
        [Theory]
        [InlineData("eBoard")]
        [InlineData("Scrum")]
        public void OkStoresTheOptionsAndPreparesTheChosenList(string kind)
        {
            Board board = new Board(kind);
            // The second task list's item has no board column yet; applying the pane must set it
            // to "0".
            board.Web.Lists.Add("Other Tasks", "", SPListTemplateType.Tasks);
            SPList other = board.Web.Lists["Other Tasks"];
            SPListItem task = other.Items.Add();
            task["Title"] = "Older task";
            task.Update();
            board.Draw();

            EditorPart pane = SharePointHost.OpenEditor(board.Part, null);
            pane.SyncChanges();
            DropDownList lists = ((Control)pane).Controls.OfType<DropDownList>().Single();
            CheckBox[] options = ((Control)pane).Controls.OfType<CheckBox>().ToArray();
            // Only Tasks-template lists are offered: the two made when the site was opened, then
            // the new one.
            Assert.Equal(new[] { "Sprint Backlog", "eBoard Tasks", "Other Tasks" }, lists.Items.Cast<ListItem>().Select(item => item.Text));
            Assert.Equal(board.List.Title, lists.SelectedValue);
            // The Scrum pane has a fifth checkbox for avatars. By default only percent complete
            // and toolbar are checked: for Scrum the order is handwriting, percent, status,
            // avatars, toolbar.
            Assert.Equal(kind == "eBoard" ? new[] { false, true, false, true } : new[] { false, true, false, false, true }, options.Select(option => option.Checked));

            lists.SelectedValue = "Other Tasks";
            foreach (CheckBox option in options)
            {
                option.Checked = !option.Checked;
            }
            Assert.True(pane.ApplyChanges());

            Assert.Equal("Other Tasks", board.Part.ListName);
            Assert.True(board.Part.UseHandwriting);
            Assert.False(board.Part.ShowPercentComplete);
            Assert.True(board.Part.ShowStatus);
            Assert.False(board.Part.ShowToolbar);
            // The eBoard pane has no avatar checkbox, so only the Scrum part must have avatars
            // turned on.
            Assert.True(kind == "eBoard" || board.Part.ShowAvatars);
            Assert.Equal("0", other.Fields[board.Column].DefaultValue);
            Assert.True(other.Fields[board.Column].Hidden && other.Fields[board.WebPartID].Hidden);
            Assert.Equal("0", task[board.Column]);
            // The toolbar is now off, so a drop-down missing from the HTML shows that applying the
            // pane redrew the board.
            Assert.DoesNotContain("<select", board.Html());
        }
    }
}
