using System;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Welsano.eBoard.eBoard;
using Welsano.Example;
using Welsano.ScrumSharePointTemplate;

namespace Welsano.Tests
{
    /// <summary>
    /// One of the two boards on a new site, as the example host joins them: "eBoard" or "Scrum".
    /// </summary>
    public class Board
    {
        public readonly bool IsEBoard;
        public readonly SPWeb Web;
        public readonly SPList List;
        public readonly string Column;
        public readonly string WebPartID;
        public readonly string Buttons;
        public readonly string Images;
        public dynamic Part;

        public Board(string kind)
        {
            IsEBoard = kind == "eBoard";
            // A fresh GUID in the URL gives every board its own site, so no lists or items carry
            // over between tests.
            Web = SharePointHost.OpenSite("http://tests/" + Guid.NewGuid()).RootWeb;
            List = Web.Lists[IsEBoard ? "eBoard Tasks" : Constants.SprintBacklog];
            Column = IsEBoard ? "eBoardColumn" : "ScrumTaskBoardColumn";
            WebPartID = IsEBoard ? "eBoardWebpartID" : "ScrumTaskBoardID";
            Buttons = IsEBoard ? "eBoardImg" : "ScrumTaskBoardImg";
            Images = IsEBoard ? "/Style Library/IMAGES/eBoard/" : Constants.ImagesPath;
            Part = Create();
        }

        public WebPart Create()
        {
            WebPart part = IsEBoard ? (WebPart)new eBoardWebPart() : new ScrumTaskBoard();
            // Task() stamps each item's web part column with "board", so this ID is what makes the
            // items belong to the part.
            part.ID = "board";
            return part;
        }

        /// <summary>
        /// A task of this board's list in the given column (0: on no board), with field name and value pairs.
        /// </summary>
        public SPListItem Task(string title, string column, params string[] fields)
        {
            SPListItem task = List.Items.Add();
            task["Title"] = title;
            task[Column] = column;
            task[WebPartID] = "board";
            // Fields come as name and value pairs; an odd count throws at fields[i + 1].
            for (int i = 0; i < fields.Length; i += 2)
            {
                task[fields[i]] = fields[i + 1];
            }
            task.Update();
            return task;
        }

        /// <summary>
        /// Draws a new web part with the given settings and returns its HTML.
        /// </summary>
        public string Draw(Action<dynamic> settings = null)
        {
            // A new part on every call, so settings from one Draw do not carry into the next;
            // Html() redraws the current part instead.
            Part = Create();
            if (settings != null)
            {
                settings(Part);
            }
            return Html();
        }

        public string Html()
        {
            // FindControl makes the part build its child controls, which must exist before they
            // are rendered.
            Part.FindControl("");
            StringWriter text = new StringWriter();
            SharePointHost.RenderChildren(new HtmlTextWriter(text), Part);
            return text.ToString();
        }

        /// <summary>
        /// Clicks the note's button ("Left", "Right" or "Delete") or the toolbar's button with that text.
        /// </summary>
        public void Click(string button, SPListItem task = null)
        {
            // Toolbar buttons are found by text among the part's own controls, and Single throws
            // on none or several. Note buttons go by ID, as in "eBoardImgRight" + 5 for task 5.
            Control control = task == null
                ? ((Control)Part).Controls.OfType<Button>().Single(b => b.Text == button)
                : Part.FindControl(Buttons + button + task.ID);
            ((IPostBackEventHandler)control).RaisePostBackEvent(null);
        }
    }
}
