/*
 * Runs each board scenario twice, once for the eBoard and once for the Scrum board, through the
 * Board helper. The helper makes a new site per test, adds tasks to the board's list, and draws or
 * clicks a new web part. The assertions read the rendered HTML and look up note buttons by an ID
 * built from a button prefix, the button name and the task ID. The last test covers avatars, which
 * only the Scrum board has.
 */
using System.Linq;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Xunit;

namespace Welsano.Tests
{
    public class BoardTests
    {
        [Theory]
        [InlineData("eBoard")]
        [InlineData("Scrum")]
        public void DrawsTheNotesOfThisWebPartInTheirColumns(string kind)
        {
            Board board = new Board(kind);
            // The body contains markup; the test expects the note's tooltip to keep the escaped
            // ampersand but drop the tags.
            SPListItem first = board.Task("Write specs", "1", "PercentComplete", "50", "Body", "<p>Specs &amp; <b>tests</b></p>");
            SPListItem last = board.Task("Ship it", "4");
            // Given another web part's ID, so this board must leave it out, as asserted below.
            SPListItem elsewhere = board.Task("Other board", "2");
            elsewhere[board.WebPartID] = "another";
            // A task in column "0" is drawn on no column, but it is offered in the toolbar's
            // drop-down.
            board.Task("Waiting", "0");

            string html = board.Draw();

            // OrderBy on html.IndexOf sorts the headings by where they first appear, so equality
            // means they are drawn in this order.
            Assert.Equal(new[] { "To Do", "In Process", "To Verify", "Done" },
                new[] { "To Do", "In Process", "To Verify", "Done" }.OrderBy(html.IndexOf));
            Assert.Contains("Write specs [50%]", html);
            Assert.Contains("Ship it [0%]", html);
            Assert.DoesNotContain("Other board [", html);
            // The eBoard writes the title attribute in single quotes, the Scrum board in double
            // quotes.
            string quote = kind == "eBoard" ? "'" : "\"";
            Assert.Contains("title=" + quote + "Specs &amp; tests" + quote, html);
            Assert.Contains("window.open(&#39;" + board.Web.Url + "/Lists/" + board.List.Title + "/DispForm.aspx?ID=" + first.ID + "&#39;)", html);
            // A note in the first column has no Left button and one in the last has no Right, but
            // every note has Delete.
            Assert.Null(board.Part.FindControl(board.Buttons + "Left" + first.ID));
            Assert.NotNull(board.Part.FindControl(board.Buttons + "Right" + first.ID));
            Assert.NotNull(board.Part.FindControl(board.Buttons + "Left" + last.ID));
            Assert.Null(board.Part.FindControl(board.Buttons + "Right" + last.ID));
            Assert.NotNull(board.Part.FindControl(board.Buttons + "Delete" + last.ID));
            Assert.Equal(new[] { "Waiting" }, ((DropDownList)board.Part.FindControl(kind == "eBoard" ? "ddleBoard" : "ddlScrumTaskBoard")).Items.Cast<ListItem>().Select(item => item.Text));
            Assert.Contains(kind == "eBoard" ? "eBoard by" : "Scrum SharePoint Template by", html);
        }

        [Theory]
        [InlineData("eBoard")]
        [InlineData("Scrum")]
        public void NoteTextShowsPercentAndStatusAndCutsLongTitles(string kind)
        {
            Board board = new Board(kind);
            string title = new string('x', 120);
            board.Task(title, "1", "PercentComplete", "50", "Status", "Doing");

            // A 120-character title is expected cut to 117 characters plus "..."; cut titles get
            // two spaces before the bracketed parts, and percent complete shows by default while
            // status does not.
            Assert.Contains(">" + new string('x', 117) + "...  [50%]<", board.Draw());
            Assert.Contains(">" + new string('x', 117) + "...  [50%]  [Doing]<", board.Draw(p => p.ShowStatus = true));
            Assert.Contains(">" + new string('x', 117) + "...  [Doing]<", board.Draw(p => { p.ShowStatus = true; p.ShowPercentComplete = false; }));
            Assert.Contains(">" + new string('x', 117) + "...<", board.Draw(p => p.ShowPercentComplete = false));
            // With handwriting fonts, the expected cut is shorter: 97 characters plus "...".
            Assert.Contains(">" + new string('x', 97) + "...  [50%]<", board.Draw(p => p.UseHandwriting = true));
            board.List.Items[0]["Title"] = "Short";
            // With a short title, the percent and status parts are joined by single spaces.
            Assert.Contains(">Short [50%] [Doing]<", board.Draw(p => p.ShowStatus = true));
        }

        [Theory]
        [InlineData("eBoard")]
        [InlineData("Scrum")]
        public void NoteImageFollowsPriority(string kind)
        {
            Board board = new Board(kind);
            board.Task("High", "1", "Priority", "(1) High");
            board.Task("Low", "2", "Priority", "(3) Low");
            board.Task("Normal", "3", "Priority", "(2) Normal");
            // An unknown priority is expected to get the Normal image.
            board.Task("Odd", "4", "Priority", "?");

            string html = board.Draw();

            Assert.Equal(new[] { "High", "Low", "Normal", "Normal" },
                html.Split(new[] { "background-image:url(" + board.Images.Replace(" ", "%20") + "eNote_" }, 0).Skip(1).Select(part => part.Substring(0, part.IndexOf(".jpg)"))));
        }

        [Theory]
        [InlineData("eBoard")]
        [InlineData("Scrum")]
        public void ToolbarCanBeHiddenAndAddNeedsATask(string kind)
        {
            Board board = new Board(kind);
            board.Task("On board", "1");

            // The only task is already on the board, so with none in column "0" the toolbar's
            // control is rendered disabled.
            Assert.Contains("disabled=\"disabled\"", board.Draw());
            // With the toolbar hidden, notes are still drawn but no drop-down or toolbar rule is
            // rendered.
            string html = board.Draw(p => p.ShowToolbar = false);
            Assert.Contains("On board", html);
            Assert.DoesNotContain("<select", html);
            Assert.DoesNotContain("<hr style=\"height: 1px", html);
        }

        [Theory]
        [InlineData("eBoard")]
        [InlineData("Scrum")]
        public void ButtonsMoveTasksAndRedraw(string kind)
        {
            Board board = new Board(kind);
            SPListItem task = board.Task("Move me", "0");
            SPListItem other = board.Task("Clear me", "3");
            SPListItem theirs = board.Task("Keep me", "2", board.WebPartID, "another board");
            board.Draw();

            // Adding moves the selected waiting task to column "1" and stamps it with this board's
            // ID.
            board.Click(kind == "eBoard" ? "Add to eBoard" : "Add to Board");
            Assert.Equal("1", task[board.Column]);
            Assert.Equal("board", task[board.WebPartID]);
            board.Click("Right", task);
            Assert.Equal("2", task[board.Column]);
            board.Click("Left", task);
            Assert.Equal("1", task[board.Column]);
            board.Click("Delete", task);
            Assert.Equal("0", task[board.Column]);
            // Html renders the current part again without making a new one, so the deleted task
            // shows up among the drop-down options.
            Assert.Contains(">Move me</option>", board.Html());
            // Clearing sends this board's tasks to "0" and leaves tasks stamped with another
            // board's ID where they are.
            board.Click(kind == "eBoard" ? "Clear eBoard" : "Clear Board");
            Assert.Equal("0", other[board.Column]);
            Assert.Equal("2", theirs[board.Column]);
            Assert.DoesNotContain("Clear me [", board.Html());
        }

        [Theory]
        [InlineData("eBoard")]
        [InlineData("Scrum")]
        public void MissingListShowsItsError(string kind)
        {
            Board board = new Board(kind);

            // When the list is missing, the whole output is the error message and no board.
            Assert.Equal("List 'Gone' does not exist at site with URL '" + board.Web.Url + "'.", board.Draw(p => p.ListName = "Gone"));
        }

        [Fact]
        public void AvatarsShowTheAssignedPersonsPicture()
        {
            Board board = new Board("Scrum");
            SPListItem ann = board.Web.SiteUserInfoList.Items.Add();
            ann["Title"] = "Ann";
            // The picture value is a URL, a comma and a description; the avatar is expected to use
            // only the URL part as its source.
            ann["Picture"] = "http://pictures/ann.png, Ann";
            ann.Update();
            board.Task("Assigned", "1", "AssignedTo", ann.ID + ";#Ann");

            Assert.Contains("<img alt=\"Ann\" title=\"Ann\" src=\"http://pictures/ann.png\"", board.Draw(p => p.ShowAvatars = true));
            // Avatars are off by default, so no image is rendered.
            Assert.DoesNotContain("<img", board.Draw());
        }
    }
}
