/*
 * A SharePoint web part that shows tasks from a list as cards laid out in columns. Column headers
 * come from the columns list. Each task's ScrumTaskBoardColumn text field holds its 1-based column
 * position, with "0" meaning off the board. Its ScrumTaskBoardID field ties it to this web part
 * instance's UniqueID. DrawBoard rebuilds every control from those fields in CreateChildControls,
 * and again after each click handler writes an item, so the response shows the change. The toolbar
 * places tasks in column 1 or clears the board, and card buttons shift a task one column or send
 * it back to "0".
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using System.Web.UI;
using System.Web;

namespace Welsano.ScrumSharePointTemplate
{
    [Guid("7092c18a-9b6f-4ba8-8abc-052624fda729")]
    public class ScrumTaskBoard : WebPart, IWebEditable
    {
        /// <summary>
        /// Set by HandleException; while true, CreateChildControls builds nothing, so the error
        /// message stays the only content.
        /// </summary>
        private bool _error = false;
        /// <summary>
        /// Empty until set; the ListName getter replaces an empty value with the Sprint Backlog
        /// title and stores it.
        /// </summary>
        private string listName = string.Empty;
        /// <summary>
        /// Display defaults: percent complete and toolbar shown; status, avatars and the
        /// handwriting font off.
        /// </summary>
        private bool useHandwriting = false;
        private bool showPercentComplete = true;
        private bool showStatus = false;
        private bool showAvatars = false;
        private bool showToolbar = true;

        public ScrumTaskBoard()
        {
            // Lets every personalizable property below be included when the web part is exported.
            this.ExportMode = WebPartExportMode.All;
        }

        /// <summary>
        /// Title of the list that every task query and update uses. WebBrowsable(false) keeps these
        /// settings out of the generic property pane, so they are edited through the editor part
        /// from CreateEditorParts.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public string ListName
        {
            get
            {
                if (listName == string.Empty)
                {
                    listName = Constants.SprintBacklog;
                }
                return listName;
            }
            set { listName = value; }
        }

        /// <summary>
        /// Hands this instance to the editor parts as the object whose properties they read and
        /// write.
        /// </summary>
        object IWebEditable.WebBrowsableObject
        {
            get { return this; }
        }

        /// <summary>
        /// Switches headers and card text to a handwriting font, and lowers CreateStory's title
        /// truncation limit from 117 to 97 characters.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public bool UseHandwriting
        {
            get
            {
                return this.useHandwriting;
            }
            set
            {
                this.useHandwriting = value;
            }
        }

        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public bool ShowPercentComplete
        {
            get
            {
                return this.showPercentComplete;
            }
            set
            {
                this.showPercentComplete = value;
            }
        }

        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public bool ShowStatus
        {
            get
            {
                return this.showStatus;
            }
            set
            {
                this.showStatus = value;
            }
        }

        /// <summary>
        /// When on, each card with an assigned user costs an extra query in GetPictureUrl to find
        /// the user's picture.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public bool ShowAvatars
        {
            get
            {
                return this.showAvatars;
            }
            set
            {
                this.showAvatars = value;
            }
        }

        /// <summary>
        /// Controls whether the task drop-down, the Add and Clear buttons and the footer are
        /// rendered under the board.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public bool ShowToolbar
        {
            get
            {
                return this.showToolbar;
            }
            set
            {
                this.showToolbar = value;
            }
        }

        /// <summary>
        /// Skipped after an error so the message from HandleException is not replaced; any
        /// exception while drawing clears the controls and shows its message instead.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (!_error)
            {
                try
                {
                    base.CreateChildControls();
                    DrawBoard();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Builds a two-row table, with one header cell per column title and, beneath it, a cell
        /// holding the cards whose column value equals that column's 1-based position. It then
        /// optionally adds the toolbar.
        /// </summary>
        public void DrawBoard()
        {
            // Click handlers call this after CreateChildControls has already drawn the board in
            // the same request; clearing first prevents a second copy of the table and toolbar.
            this.Controls.Clear();

            Table table = new Table();
            table.CellSpacing = 0;
            table.CellPadding = 0;
            table.BorderWidth = 1;
            table.BorderColor = Color.Gray;
            table.Width = Unit.Percentage(100);
            table.Height = Unit.Percentage(100);

            TableRow row = new TableRow();
            row.Height = Unit.Pixel(40);
            TableRow row2 = new TableRow();
            row2.VerticalAlign = VerticalAlign.Top;

            // Titles in the order the columns list returns them; a title's position (first = 1) is
            // the value a task stores to appear under it.
            string[] columns = GetColumns();

            // first hides the left arrow on cards in column 1; last hides the right arrow and the
            // right border in the final column.
            bool first = true;
            bool last = false;

            // 1-based column number, used both to detect the last column and as the column value
            // queried for its tasks.
            int i = 1;

            foreach (string col in columns)
            {
                if (i == columns.Length)
                {
                    last = true;
                }
                TableCell cell = new TableCell();
                cell.Style.Add("padding-top", "10px");
                // Integer division, so the widths can fall short of 100%: 3 columns give 33% each,
                // 7 columns give 14%.
                cell.Style.Add("width", (100 / columns.Length).ToString() + "%");
                cell.HorizontalAlign = HorizontalAlign.Center;
                if (this.UseHandwriting)
                {
                    cell.Controls.Add(new LiteralControl("<font style='font-size: 28px;font-family: Bradley Hand ITC, ariel;'>" + HttpUtility.HtmlEncode(col) + "</font>"));
                }
                else
                {
                    cell.Controls.Add(new LiteralControl("<font style='font-size: 26px;font-family: ariel;'>" + HttpUtility.HtmlEncode(col) + "</font>"));
                }
                cell.Controls.Add(new LiteralControl("<hr style='height:1px;width:99%;color:gray'>"));
                cell.Height = Unit.Pixel(40);
                if (!last)
                {
                    cell.Style.Add("border-right", "1px solid gray");
                }
                row.Cells.Add(cell);

                // Tasks of this instance in column i; for the second header the query compares the
                // field with the text "2".
                SPListItemCollection lst = GetTasks(i.ToString());
                cell = new TableCell();
                cell.Style.Add("padding-left", "10px");
                if (lst != null)
                {
                    foreach (SPListItem item in lst)
                    {
                        AddStory(cell, first, last, item);

                    }
                    if (!last)
                    {
                        cell.Style.Add("border-right", "1px solid gray");
                    }
                    row2.Cells.Add(cell);

                }
                first = false;
                i++;
            }

            table.Rows.Add(row);
            table.Rows.Add(row2);
            this.Controls.Add(table);

            if (this.ShowToolbar)
            {
                this.Controls.Add(new LiteralControl("<br/><br/>"));
                this.Controls.Add(new LiteralControl("Tasks: "));
                // Offers only items whose column value is "0", with no ScrumTaskBoardID filter, so
                // tasks removed from any board instance on the same list appear here.
                SPListItemCollection allTasks = GetAllTasks("0");
                DropDownList ddlAllTasks = new DropDownList();
                // Fixed ID so buttnAdd_Click can find this drop-down with FindControl on postback.
                ddlAllTasks.ID = "ddlScrumTaskBoard";
                ddlAllTasks.Width = 300;
                // Add is enabled only when at least one task was listed, so a click has a selected
                // value to parse.
                bool btnEnable = false;
                foreach (SPListItem item in allTasks)
                {
                    ddlAllTasks.Items.Add(new ListItem(item.Title, item.ID.ToString()));
                    btnEnable = true;
                }
                this.Controls.Add(ddlAllTasks);
                this.Controls.Add(new LiteralControl(" "));
                Button buttnAdd = new Button();
                buttnAdd.CssClass = "ms-ButtonHeightWidth";
                buttnAdd.Text = "Add to Board";
                buttnAdd.Click += new EventHandler(buttnAdd_Click);
                buttnAdd.Enabled = btnEnable;
                this.Controls.Add(buttnAdd);
                this.Controls.Add(new LiteralControl(" "));
                Button buttnClear = new Button();
                buttnClear.CssClass = "ms-ButtonHeightWidth";
                buttnClear.Text = "Clear Board";
                buttnClear.Click += new EventHandler(buttnClear_Click);
                this.Controls.Add(buttnClear);
                this.Controls.Add(new LiteralControl(Constants.signature));

            }
        }
        /// <summary>
        /// Takes every task of this instance off the board by writing "0" to its column, then
        /// redraws. The site and web are reopened by ID inside using blocks so they are disposed
        /// after the updates.
        /// </summary>
        private void buttnClear_Click(object sender, EventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    SPList lst = web.Lists[this.ListName];
                    SPQuery query = new SPQuery();
                    // Matching on this instance's UniqueID leaves tasks placed by other boards on
                    // the same list untouched.
                    query.Query = "<Where><Eq><FieldRef Name='ScrumTaskBoardID' /><Value Type='Text'>" + UniqueID + "</Value></Eq></Where>";
                    SPListItemCollection lstItems = lst.GetItems(query);
                    foreach (SPListItem item in lstItems)
                    {
                        item["ScrumTaskBoardColumn"] = "0";
                        item.Update();
                    }
                }
            }
            DrawBoard();
        }
        /// <summary>
        /// Places the selected task in column 1 and stamps it with this instance's UniqueID, the
        /// value GetTasks filters on, then redraws so the card shows in this response.
        /// </summary>
        private void buttnAdd_Click(object sender, EventArgs e)
        {

            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    SPList lst = web.Lists[this.ListName];
                    DropDownList ddlAllTasks = (DropDownList)this.FindControl("ddlScrumTaskBoard");
                    // The selected value is the item ID that DrawBoard stored as each list entry's
                    // value.
                    int taskID = int.Parse(ddlAllTasks.SelectedValue);
                    SPListItem item = lst.GetItemById(taskID);
                    item["ScrumTaskBoardColumn"] = "1";
                    item["ScrumTaskBoardID"] = this.UniqueID;
                    item.Update();
                }
            }
            DrawBoard();
        }
        /// <summary>
        /// Returns this instance's tasks whose column field equals col. Both comparisons are made
        /// as Text, so the column number arrives as a string. ViewFields limits the loaded fields
        /// to those listed.
        /// </summary>
        private SPListItemCollection GetTasks(string col)
        {
            SPWeb web = SPContext.Current.Web;
            SPList lst = web.Lists[this.ListName];
            SPQuery query = new SPQuery();
            query.Query = "<Where><And><Eq><FieldRef Name='ScrumTaskBoardColumn' /><Value Type='Text'>" + col + "</Value></Eq>" +
            "<Eq><FieldRef Name='ScrumTaskBoardID' /><Value Type='Text'>" + UniqueID + "</Value></Eq></And></Where>";
            query.ViewFields = "<FieldRef Name='Title' /><FieldRef Name='ID' /><FieldRef Name='Status' /><FieldRef Name='PercentComplete' /><FieldRef Name='Priority' /><FieldRef Name='AssignedTo' /><FieldRef Name='Body' /><FieldRef Name='StartDate' /><FieldRef Name='DueDate' />";
            return lst.GetItems(query);
        }

        /// <summary>
        /// Returns every item in the given column regardless of board instance; DrawBoard calls it
        /// with "0" to fill the toolbar list.
        /// </summary>
        private SPListItemCollection GetAllTasks(string col)
        {
            SPWeb web = SPContext.Current.Web;
            SPList lst = web.Lists[this.ListName];
            SPQuery query = new SPQuery();
            query.Query = "<Where><Eq><FieldRef Name='ScrumTaskBoardColumn' /><Value Type='Text'>" + col + "</Value></Eq></Where>";
            query.ViewFields = "<FieldRef Name='Title' /><FieldRef Name='ID' /><FieldRef Name='Status' /><FieldRef Name='PercentComplete' /><FieldRef Name='Priority' /><FieldRef Name='AssignedTo' /><FieldRef Name='Body' /><FieldRef Name='StartDate' /><FieldRef Name='DueDate' />";
            return lst.GetItems(query);
        }
        /// <summary>
        /// Wraps each card in its own div inside the column's body cell; the card table itself
        /// floats left, so cards pack side by side.
        /// </summary>
        private void AddStory(TableCell cell, bool firstColl, bool lastColl, SPListItem item)
        {
            Table tblStory = CreateStory(firstColl, lastColl, item);
            cell.Controls.Add(new LiteralControl("<DIV>"));
            cell.Controls.Add(tblStory);
            cell.Controls.Add(new LiteralControl("</DIV>"));
        }
        /// <summary>
        /// Reads the column titles in the order the list enumerates its items; the array is sized
        /// from ItemCount. A list with no items yields an empty array, and DrawBoard then renders a
        /// table with no cells and no task queries.
        /// </summary>
        private string[] GetColumns()
        {
            string[] columns = new string[0];
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    SPList lstColumns = web.Lists[Constants.ScrumTaskBoardColumns];
                    int count = lstColumns.ItemCount;
                    if (count > 0)
                    {
                        SPListItemCollection lstItems = lstColumns.Items;
                        columns = new string[count];
                        int i = 0;
                        foreach (SPListItem item in lstItems)
                        {
                            columns[i] = item.Title;
                            i++;
                        }
                    }
                }
            }
            return columns;
        }
        /// <summary>
        /// Removes everything from "&lt;" to the next "&gt;" and then decodes entities. For
        /// example, "&lt;p&gt;A &amp;amp; B&lt;/p&gt;" becomes "A &amp; B". If either step throws,
        /// the body is returned unchanged.
        /// </summary>
        private string GetPlainText(string body)
        {
            string result = body;
            try
            {
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\<[^\>]*\>");
                result = HttpUtility.HtmlDecode(reg.Replace(result, string.Empty));
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Builds one 135 by 165 pixel card. The top row shows the title over a background note
        /// image picked by priority, and clicking it opens the item. The bottom row holds move and
        /// remove buttons whose IDs embed the item ID, so the click handlers can recover which task
        /// to change.
        /// </summary>
        private Table CreateStory(bool firstColl, bool lastColl, SPListItem item)
        {
            Table tblStory = new Table();
            tblStory.Style.Add("float", "left");
            tblStory.CellSpacing = 0;
            tblStory.CellPadding = 0;
            tblStory.Width = Unit.Pixel(135);
            tblStory.Height = Unit.Pixel(165);

            // An item with no Priority value keeps the normal note image.
            string imgPriority = "eNote_Normal.jpg";

            string pictureID = string.Empty;
            string avatarName = string.Empty;
            string pictureURL = string.Empty;

            if (this.ShowAvatars)
            {

                // SPFieldUserValue parses the stored "id;#name" lookup text into the assigned
                // user, whose ID then keys the picture lookup.
                if (item["AssignedTo"] != null)
                {
                    SPFieldUserValue assignedTo = new SPFieldUserValue(item.Web, item["AssignedTo"] as string);
                    pictureID = assignedTo.User.ID.ToString();
                    avatarName = assignedTo.User.Name;
                    pictureURL = GetPictureUrl(pictureID);

                }
            }

            // Only the first three characters are compared. A value starting "(1)" gives the high
            // image and "(3)" the low one. Anything else gives the normal image, as does a value
            // shorter than three characters, where Substring throws and the catch falls back to
            // "(2)".
            if (item["Priority"] != null)
            {
                string pri = "(2)";
                try
                {
                    pri = item["Priority"].ToString().Substring(0, 3);
                }
                catch
                {
                    pri = "(2)";
                }
                switch (pri)
                {
                    case "(1)":
                        imgPriority = "eNote_High.jpg";
                        break;
                    case "(3)":
                        imgPriority = "eNote_Low.jpg";
                        break;
                    default:
                        imgPriority = "eNote_Normal.jpg";
                        break;
                }
            }

            tblStory.BackImageUrl = Constants.ImagesPath + imgPriority;
            tblStory.Style.Add("background-repeat", " no-repeat");

            TableRow row = new TableRow();
            row.Height = Unit.Pixel(145);
            TableCell cell = new TableCell();
            cell.Style.Add("cursor", "hand");
            // The display form URL is relative to the web, so it is joined to the web URL and the
            // item ID is added as the ID query parameter; the form opens in a new window.
            cell.Attributes.Add("onclick", "javascript:window.open('" + item.Web.Url + "/" + item.ParentList.Forms[PAGETYPE.PAGE_DISPLAYFORM].Url + "?ID=" + item.ID + "')");
            cell.VerticalAlign = VerticalAlign.Top;
            string hover = string.Empty;
            // The body's HTML is flattened to plain text and attribute-encoded to serve as the
            // tooltip of the card text.
            if (item["Body"] != null)
            {
                hover = GetPlainText(item["Body"].ToString());
            }
            if (this.UseHandwriting)
            {
                cell.Controls.Add(new LiteralControl("<div title=\"" + HttpUtility.HtmlAttributeEncode(hover) + "\" style='width:115px;font-size: 13px;font-family:Bradley Hand ITC, ariel;position:relative; margin-left: 10px; margin-top: 20px;'>"));
            }
            else
            {
                cell.Controls.Add(new LiteralControl("<div title=\"" + HttpUtility.HtmlAttributeEncode(hover) + "\" style='width:115px;font-size: 11px;font-family: ariel;position:relative; margin-left: 10px; margin-top: 20px;'>"));
            }

            // Limit on the bare title length; the larger handwriting font fits fewer characters on
            // the fixed-width card.
            int maxLength = 117;
            if (this.UseHandwriting)
            {
                maxLength = 97;
            }

            string title = item.Title;
            string percentCompleteTxt = "";

            // The stored value is printed unchanged followed by "%"; an empty value shows as "
            // [0%]".
            if (this.ShowPercentComplete)
            {
                percentCompleteTxt = " [0%]";
                if (item["PercentComplete"] != null)
                {
                    percentCompleteTxt = " [" + item["PercentComplete"].ToString() + "%]";
                }
                title = title + percentCompleteTxt;
            }

            string statusTxt = "";

            // With status on but no value, nothing is appended.
            if (this.ShowStatus)
            {
                if (item["Status"] != null)
                {
                    statusTxt = " [" + item["Status"].ToString() + "]";
                }
                title = title + statusTxt;
            }

            // Only the bare title length is tested. When it is too long, the title is rebuilt as
            // its first maxLength characters, then "...", then whichever suffixes are enabled. A
            // 120-character title in the normal font with both suffixes becomes 117 characters +
            // "... " + " [50%]" + " " + " [Active]".
            if (item.Title.Length > maxLength)
            {
                if (this.ShowPercentComplete)
                {
                    if (this.ShowStatus)
                    {
                        title = item.Title.Substring(0, maxLength) + "... " + percentCompleteTxt + " " + statusTxt;

                    }
                    else
                    {
                        title = item.Title.Substring(0, maxLength) + "... " + percentCompleteTxt;
                    }
                }
                else
                {
                    if (this.ShowStatus)
                    {
                        title = item.Title.Substring(0, maxLength) + "... " + statusTxt;

                    }
                    else
                    {
                        title = item.Title.Substring(0, maxLength) + "...";
                    }
                }
            }

            // Absolute positioning inside the relatively positioned div places the avatar at the
            // card's lower right.
            if (pictureURL != string.Empty && this.ShowAvatars)
            {
                cell.Controls.Add(new LiteralControl("<img alt=\"" + HttpUtility.HtmlAttributeEncode(avatarName) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(avatarName) + "\" src=\"" + HttpUtility.HtmlAttributeEncode(pictureURL) + "\" style='width:50;height:50px;position:absolute;  bottom:-52; right:-35;' />"));
            }

            // The title is HTML-encoded, so markup in a task title shows as text.
            cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(title)));
            cell.Controls.Add(new LiteralControl("</div>"));
            row.Cells.Add(cell);
            tblStory.Rows.Add(row);

            row = new TableRow();
            row.Height = Unit.Pixel(20);

            cell = new TableCell();
            cell.VerticalAlign = VerticalAlign.Middle;
            cell.HorizontalAlign = HorizontalAlign.Center;
            // There is no left arrow in the first column and no right arrow in the last, so the
            // arrow handlers only receive clicks for moves that stay within the shown columns.
            if (!firstColl)
            {
                ImageButton imgArrowLeft = new ImageButton();
                imgArrowLeft.ImageUrl = Constants.ImagesPath + "eLeft.png";
                // The button ID ends with the item ID, and imgLeft_Click strips the prefix and
                // parses the rest. The per-item ID also keeps buttons of different cards distinct.
                imgArrowLeft.ID = "ScrumTaskBoardImgLeft" + item.ID.ToString();
                imgArrowLeft.Click += new ImageClickEventHandler(imgLeft_Click);
                imgArrowLeft.ToolTip = "Move task back to previous column";
                cell.Controls.Add(imgArrowLeft);
                cell.Controls.Add(new LiteralControl(" "));
            }

            ImageButton imgDelete = new ImageButton();
            imgDelete.ID = "ScrumTaskBoardImgDelete" + item.ID.ToString();
            imgDelete.Click += new ImageClickEventHandler(imgDelete_Click);
            imgDelete.ImageUrl = Constants.ImagesPath + "eDelete.png";
            imgDelete.ToolTip = "Remove " + item.Title + " from ScrumTaskBoard";
            cell.Controls.Add(imgDelete);

            if (!lastColl)
            {
                cell.Controls.Add(new LiteralControl(" "));
                ImageButton imgArrowRight = new ImageButton();
                imgArrowRight.ID = "ScrumTaskBoardImgRight" + item.ID.ToString();
                imgArrowRight.Click += new ImageClickEventHandler(imgRight_Click);
                imgArrowRight.ImageUrl = Constants.ImagesPath + "eRight.png";
                imgArrowRight.ToolTip = "Move task to the next column";
                cell.Controls.Add(imgArrowRight);
            }
            row.Cells.Add(cell);
            tblStory.Rows.Add(row);

            return tblStory;
        }

        /// <summary>
        /// Finds the user's row in the site user info list by ID and returns the URL part of its
        /// Picture field. SPFieldUrlValue splits the stored "url, description" text. The result is
        /// empty when there is no row, no picture, or any exception, and CreateStory then renders
        /// no image.
        /// </summary>
        private string GetPictureUrl(string id)
        {
            string result = string.Empty;
            try
            {
                using (SPSite site = new SPSite(SPContext.Current.Site.ID))
                {
                    using (SPWeb web = site.OpenWeb())
                    {
                        SPList userInfoList = web.SiteUserInfoList;
                        SPQuery query = new SPQuery();
                        query.Query = "<Where><Eq><FieldRef Name = 'ID'/><Value Type='Text'>" + id + "</Value></Eq></Where>";
                        query.ViewFields = "<FieldRef Name='Picture' />";
                        SPListItemCollection lstItems = userInfoList.GetItems(query);
                        if (lstItems.Count > 0)
                        {
                            SPListItem item = lstItems[0];
                            SPField field = userInfoList.Fields.GetFieldByInternalName("Picture");

                            if (item[field.InternalName] != null)
                            {
                                SPFieldUrlValue picture = new SPFieldUrlValue(item[field.InternalName] as string);
                                result = picture.Url;
                            }
                        }
                    }
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Writes "0" to the task's column, which drops it from the board and returns it to the
        /// toolbar's drop-down; ScrumTaskBoardID is left as it was.
        /// </summary>
        private void imgDelete_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    ImageButton bt = (ImageButton)sender;
                    int id = int.Parse(bt.ID.Replace("ScrumTaskBoardImgDelete", ""));
                    SPList lst = web.Lists[this.ListName];
                    SPListItem item = lst.GetItemById(id);
                    item["ScrumTaskBoardColumn"] = "0";
                    item.Update();
                }
            }
            DrawBoard();
        }
        /// <summary>
        /// Reads the current column number and stores it minus one (for example "3" becomes "2"),
        /// then redraws so the card appears one column to the left.
        /// </summary>
        private void imgLeft_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    ImageButton bt = (ImageButton)sender;
                    int id = int.Parse(bt.ID.Replace("ScrumTaskBoardImgLeft", ""));
                    SPList lst = web.Lists[this.ListName];
                    SPListItem item = lst.GetItemById(id);
                    int col = int.Parse(item["ScrumTaskBoardColumn"].ToString());
                    col = col - 1;
                    item["ScrumTaskBoardColumn"] = col.ToString();
                    item.Update();
                }
            }
            DrawBoard();
        }
        /// <summary>
        /// Stores the current column number plus one (for example "2" becomes "3"), then redraws so
        /// the card appears one column to the right.
        /// </summary>
        private void imgRight_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    ImageButton bt = (ImageButton)sender;
                    int id = int.Parse(bt.ID.Replace("ScrumTaskBoardImgRight", ""));
                    SPList lst = web.Lists[this.ListName];
                    SPListItem item = lst.GetItemById(id);
                    int col = int.Parse(item["ScrumTaskBoardColumn"].ToString());
                    col = col + 1;
                    item["ScrumTaskBoardColumn"] = col.ToString();
                    item.Update();
                }
            }
            DrawBoard();
        }

        /// <summary>
        /// Sets the flag that stops later CreateChildControls calls, then replaces everything
        /// rendered so far with the exception message.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _error = true;
            this.Controls.Clear();
            this.Controls.Add(new LiteralControl(ex.Message));
        }

        /// <summary>
        /// Supplies one custom editor part, built with this web part's ID, for the settings hidden
        /// from the generic property pane.
        /// </summary>
        EditorPartCollection IWebEditable.CreateEditorParts()
        {
            List<EditorPart> editors = new List<EditorPart>();
            editors.Insert(editors.Count, new ScrumTaskBoardToolPart(this.ID));
            return new EditorPartCollection(editors);
        }


    }
}
