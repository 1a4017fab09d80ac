/*
 * Renders a task board. Column headings come from the "eBoard Columns" list, and each item in the
 * task list is placed by its eBoardColumn value: the 1-based position of a heading, or 0 for off
 * the board. Each item is tied to this part by its eBoardWebpartID. CreateChildControls calls
 * DrawBoard, which queries each column with GetTasks and builds one card per task with
 * CreateStory. It also builds a toolbar that offers the column-0 tasks. Each click handler changes
 * eBoardColumn or eBoardWebpartID on one item, then calls DrawBoard again, because the controls
 * were already built from the state before the change.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.Collections.Generic;
using PreEmptive.Attributes;


namespace Welsano.eBoard.eBoard
{
    /// <summary>
    /// Every setting below is marked WebBrowsable(false), so the generic property grid does not
    /// show it; the settings are edited through the editor part that CreateEditorParts returns.
    /// </summary>
    public class eBoardWebPart : WebPart, IWebEditable
    {
        /// <summary>
        /// Set by HandleException; while it is true, CreateChildControls skips drawing, so the
        /// error message stays the only content. It is a plain field, so it starts as false on each
        /// new instance.
        /// </summary>
        bool _error = false;

        string listName = string.Empty;
        /// <summary>
        /// Name of the task list that the board reads and updates; it is shared personalization, so
        /// it is stored once for all users of this part.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public string ListName
        {
            get
            {
                // An empty value, whether never set or assigned empty, is replaced by the default
                // list name on the first read and kept in the field.
                if (listName == string.Empty)
                {
                    listName = "eBoard Tasks";
                }
                return listName;
            }
            set
            {
                listName = value;
            }
        }

        /// <summary>
        /// Points editor parts at this web part, so they edit its own properties.
        /// </summary>
        object IWebEditable.WebBrowsableObject
        {
            get { return this; }
        }

	
        /// <summary>
        /// When true, headings and cards use a handwriting font, and CreateStory cuts titles at 97
        /// characters instead of 117.
        /// </summary>
        bool useHandwriting = false;
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public bool UseHandwriting
        {
            get { return useHandwriting; }
            set { useHandwriting = value; }
        }

        /// <summary>
        /// When true, each card appends the item's PercentComplete as " [n%]", or " [0%]" when the
        /// field is empty.
        /// </summary>
        bool showPercentComplete = true;
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(false)]
        public bool ShowPercentComplete
        {
            get { return showPercentComplete; }
            set { showPercentComplete = value; }
        }

        /// <summary>
        /// When true, each card appends " [Status]" if the item has a Status value; otherwise
        /// nothing is added.
        /// </summary>
        bool showStatus = false;
        [WebBrowsable(false)]
        [Personalizable(PersonalizationScope.Shared)]
        public bool ShowStatus
        {
            get { return showStatus; }
            set { showStatus = value; }
        }

        /// <summary>
        /// Controls whether DrawBoard adds the task dropdown, the Add and Clear buttons and the
        /// footer; without them, tasks can only be moved or removed from their cards.
        /// </summary>
        bool showToolbar = true;
        [WebBrowsable(false)]
        [Personalizable(PersonalizationScope.Shared)]
        public bool ShowToolbar
        {
            get { return showToolbar; }
            set { showToolbar = value; }
        }

        
        

        public eBoardWebPart()
        {
            // WebPartExportMode.All lets an exported definition carry every personalizable
            // property value, including ones marked sensitive.
            this.ExportMode = WebPartExportMode.All;
        }

        /// <summary>
        /// Footer HTML that DrawBoard adds after the toolbar buttons, only when ShowToolbar is
        /// true.
        /// </summary>
        const string signature = "<hr style=\"height: 1px; width: 100%; color: Gray\" /> " +
              "<div style=\"width: 100%; text-align: right\">" +
              "<font style='font-size: 9px;font-family: ariel;color:gray'>" +
              "eBoard by <a style='font-size: 9px;font-family: ariel;color:gray' href=\"http://board-author.example\" target=\"_blank\"> Sam Author</a>" +
              "</font>" +
			  "</div>";
        
        [Feature("ChangeURI")]
        protected override void CreateChildControls()
        {
            // Skipped after a failure, so the message that HandleException placed is not cleared
            // by a rebuild.
            if (!_error)
            {
                try
                {                    
                    base.CreateChildControls();
                    DrawBoard();                    
                }
                catch (Exception ex)
                {
                    // Any error while drawing, such as a list name that web.Lists cannot find,
                    // replaces the whole part with the exception message.
                    HandleException(ex);
                }
            }
        }

        public void DrawBoard()
        {            
            // Clearing first lets the click handlers call this again after an update without the
            // board appearing twice.
            Controls.Clear();

            Table eBoard = new Table();
            eBoard.CellSpacing = 0;
            eBoard.CellPadding = 0;
            eBoard.BorderWidth = 1;
            eBoard.BorderColor = System.Drawing.Color.Gray;
            eBoard.Width = Unit.Percentage(100);
            eBoard.Height = Unit.Percentage(100);
            TableRow row = new TableRow();
            row.Height = Unit.Pixel(40);
            TableRow row2 = new TableRow();            
            row2.VerticalAlign = VerticalAlign.Top;
            // Array order defines the column numbers 1..n that are stored in eBoardColumn.
            string[] cols = GetColumns();
            bool first = true;
            bool last = false;
            int i = 1;
            TableCell cell;
            SPListItemCollection items;
            SPListItemCollection allitems;
            // i is the 1-based column number passed to GetTasks; first and last decide which move
            // arrows the cards in this column get.
            foreach (string col in cols)
            {
                if (i == cols.Length)
                {
                    last = true;
                }
                cell = new TableCell();
                cell.Style.Add("padding-top", "10px");
                // Integer division: 3 columns give 33% each and 7 give 14%, so the widths can
                // total less than 100%.
                cell.Style.Add("width", (100 / cols.Length).ToString() + "%");
                cell.HorizontalAlign = HorizontalAlign.Center;
                if (UseHandwriting)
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

                // Returns only tasks whose eBoardColumn equals this column number and whose
                // eBoardWebpartID equals this part's UniqueID.
                items = GetTasks(i.ToString());
                cell = new TableCell();
                cell.Style.Add("padding-left", "10px");
                if (items != null)
                {
                    foreach (SPListItem task in items)
                    {
                        AddStory(cell, first, last, task);
                    }
                    if (!last)
                    {
                        cell.Style.Add("border-right", "1px solid gray");
                    }
                    
                    // The body cell is added only when the query returned a collection.
                    row2.Cells.Add(cell);
                }

                first = false;
                i++;                
            }
            eBoard.Rows.Add(row);
            eBoard.Rows.Add(row2);
            Controls.Add(eBoard);
            
            if (ShowToolbar)
            {                
                Controls.Add(new LiteralControl("<br/><br/>"));
                Controls.Add(new LiteralControl("Tasks: "));

                // Tasks in column "0" are not on any board; they are offered whichever part last
                // held them.
                allitems = GetAllTasks("0");
                DropDownList ddl = new DropDownList();
                // A fixed ID, so buttnAdd_Click can find this list again with FindControl on
                // postback.
                ddl.ID = "ddleBoard";
                ddl.Width = 300;
                bool hasTasks = false;
                foreach (SPListItem task in allitems)
                {
                    // The value is the item ID, which buttnAdd_Click parses back to fetch the
                    // item.
                    ddl.Items.Add(new ListItem(task.Title, task.ID.ToString()));
                    hasTasks = true;
                }
                Controls.Add(ddl);

                Controls.Add(new LiteralControl(" "));
                Button btn = new Button();
                btn.CssClass = "ms-ButtonHeightWidth";
                btn.Text = "Add to eBoard";
                btn.Click += new EventHandler(buttnAdd_Click);
                // Disabled when no column-0 task exists, so Add cannot post with an empty list.
                btn.Enabled = hasTasks;
                Controls.Add(btn);
                Controls.Add(new LiteralControl(" "));

                Button clearbtn = new Button();
                clearbtn.CssClass = "ms-ButtonHeightWidth";
                clearbtn.Text = "Clear eBoard";
                clearbtn.Click += new EventHandler(buttnClear_Click);
                Controls.Add(clearbtn);                

                Controls.Add(new LiteralControl(signature));
            }
            
        }
        
        /// <summary>
        /// Sends every task tied to this part, in any column, back to column 0. eBoardWebpartID is
        /// left as it is, but column 0 keeps the tasks out of GetTasks and puts them back in the
        /// dropdown.
        /// </summary>
        void buttnClear_Click(object sender, EventArgs e)
        {
            // Opened from the current site's ID so that both the site and the web are disposed by
            // the using blocks.
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    SPList list = web.Lists[ListName];
                    SPQuery query = new SPQuery();
                    query.Query = "<Where><Eq><FieldRef Name='eBoardWebpartID' /><Value Type='Text'>" + UniqueID
                    + "</Value></Eq></Where>";
                    SPListItemCollection items = list.GetItems(query);

                    foreach (SPListItem item in items)
                    {
                        item["eBoardColumn"] = "0";
                        item.Update();
                    }
                }
            }
            // Redraws because the board shown so far was built before this event updated the
            // items.
            DrawBoard();
        }

        /// <summary>
        /// Puts the selected dropdown task into column 1 and claims it for this part by writing
        /// this part's UniqueID, which replaces any earlier owner.
        /// </summary>
        void buttnAdd_Click(object sender, EventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    SPList list = web.Lists[ListName];
                    DropDownList ddl = (DropDownList)this.FindControl("ddleBoard");                    
                    // SelectedValue is the item ID string that DrawBoard stored in the list item.
                    int iSelected = Int32.Parse(ddl.SelectedValue);
                    SPListItem item = list.GetItemById(iSelected);
                    item["eBoardColumn"] = "1";
                    item["eBoardWebpartID"] = this.UniqueID;
                    item.Update();
                }
            }
            DrawBoard();
        }

        /// <summary>
        /// Queries the task list in the root web of the current site collection, matching col and
        /// UniqueID as text values. ViewFields limits the loaded fields to the ones the card and
        /// toolbar code reads.
        /// </summary>
        SPListItemCollection GetTasks(string col)
        {
            SPWeb web = SPContext.Current.Site.RootWeb;
            SPList list = web.Lists[ListName];                    
            SPQuery query = new SPQuery();
            query.Query = "<Where><And><Eq><FieldRef Name='eBoardColumn' /><Value Type='Text'>" + col
            + "</Value></Eq><Eq><FieldRef Name='eBoardWebpartID' /><Value Type='Text'>" + UniqueID
            + "</Value></Eq></And></Where>";

            query.ViewFields = "<FieldRef Name='Title' />" +
                                "<FieldRef Name='ID' />" +
                                "<FieldRef Name='Status' />" +
                                "<FieldRef Name='PercentComplete' />" +
                                "<FieldRef Name='Priority' />" +
                                "<FieldRef Name='AssignedTo' />" +
                                "<FieldRef Name='Body' />" +
                                "<FieldRef Name='StartDate' />" +
                                "<FieldRef Name='DueDate' />";

            return list.GetItems(query);
        }

        /// <summary>
        /// Same as GetTasks but filtered on column only, so it spans tasks from every board;
        /// DrawBoard calls it with "0".
        /// </summary>
        SPListItemCollection GetAllTasks(string col)
        {
            SPWeb web = SPContext.Current.Site.RootWeb;
            SPList list = web.Lists[ListName];                    
            SPQuery query = new SPQuery();
            query.Query = "<Where><Eq><FieldRef Name='eBoardColumn' /><Value Type='Text'>" + col
            + "</Value></Eq></Where>";

            query.ViewFields = "<FieldRef Name='Title' />" +
                                "<FieldRef Name='ID' />" +
                                "<FieldRef Name='Status' />" +
                                "<FieldRef Name='PercentComplete' />" +
                                "<FieldRef Name='Priority' />" +
                                "<FieldRef Name='AssignedTo' />" +
                                "<FieldRef Name='Body' />" +
                                "<FieldRef Name='StartDate' />" +
                                "<FieldRef Name='DueDate' />";

            return list.GetItems(query);
        }

        /// <summary>
        /// Wraps one card in a div; because the card table floats left, cards flow side by side and
        /// wrap within the column cell.
        /// </summary>
        void AddStory(TableCell cell, bool firstColl, bool lastColl, SPListItem item)
        {
            Table story = CreateStory(firstColl, lastColl, item);
            cell.Controls.Add(new LiteralControl("<DIV>"));
            cell.Controls.Add(story);
            cell.Controls.Add(new LiteralControl("</DIV>"));
            
            
        }

        /// <summary>
        /// Reads the titles of the "eBoard Columns" list in the order list.Items enumerates them.
        /// An empty list gives an empty array, and DrawBoard then draws no columns.
        /// </summary>
        string[] GetColumns()
        {
            string[] cols = new string[0];
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    SPList list = web.Lists["eBoard Columns"];
                    int count = list.ItemCount;
                    if (count > 0)
                    {
                        SPListItemCollection items = list.Items;
                        // Sized from ItemCount, then filled in enumeration order from the item
                        // collection.
                        cols = new string[count];
                        int i = 0;

                        foreach (SPListItem col in items)
                        {
                            cols[i] = col.Title;
                            i++;
                        }
                    }
                }
            }
            return cols;
        }

        /// <summary>
        /// Removes everything from '&lt;' to the next '&gt;', for example "&lt;p&gt;Fix &amp;amp;
        /// test&lt;/p&gt;" becomes "Fix &amp;amp; test"; entities are left for the caller to
        /// decode. If the regex throws, the input is returned unchanged.
        /// </summary>
        string GetPlainText(string body)
        {
            string xPlainText = body;
            try
            {
                Regex xRegExp = new Regex("\\<[^\\>]*\\>");
                xPlainText = xRegExp.Replace(xPlainText, string.Empty);
            }
            catch
            {

            }
            return xPlainText;
        }

        /// <summary>
        /// Builds one 135 by 165 pixel card. It has a note background chosen by priority, a text
        /// row with the title and optional percent and status, and a bottom row with left, remove
        /// and right image buttons.
        /// </summary>
        Table CreateStory(bool firstColl, bool lastColl, SPListItem item)
        {
            Table story = new Table();
            story.Style.Add("float", "left");
            story.CellSpacing = 0;
            story.CellPadding = 0;
            story.Width = Unit.Pixel(135);
            story.Height = Unit.Pixel(165);
            
            string imgEmote = "eNote_Normal.jpg";
            if (item["Priority"] != null)
            {
                string sPriority = "(2)";
                try
                {
                    // The first three characters pick the image, for example "(1) High" gives
                    // "(1)". A value shorter than three characters throws and falls back to "(2)",
                    // which gets the normal image.
                    sPriority = item["Priority"].ToString().Substring(0,3);
                }
                catch
                {
                    sPriority = "(2)";
                }
                switch (sPriority)
                {
                    case "(1)":
                        {
                            imgEmote = "eNote_High.jpg";
                            break;
                        }
                    case "(3)":
                        {
                            imgEmote = "eNote_Low.jpg";
                            break;
                        }
                    default:
                        {
                            imgEmote = "eNote_Normal.jpg";
                            break;
                        }
                }
            }
            // The image path is rooted at the web application, so the image files must sit under
            // this folder.
            story.BackImageUrl = "/Style Library/IMAGES/eBoard/" + imgEmote;
            story.Style.Add("background-repeat", " no-repeat");
            TableRow row = new TableRow();
            row.Height = Unit.Pixel(145);
            TableCell cell = new TableCell();            
            cell.Style.Add("cursor", "hand");
            // Clicking the card text opens the list's display form for this item ID in a new
            // window.
            cell.Attributes.Add("onclick", "javascript:window.open('" + item.Web.Url + "/" + item.ParentList.Forms[PAGETYPE.PAGE_DISPLAYFORM].Url + "?ID=" + item.ID + "')");
            cell.VerticalAlign = VerticalAlign.Top;
            string body = "";
            if (item["Body"] != null)
            {
                // Tags are stripped, entities decoded and the text encoded again, so the plain
                // text can sit in the title attribute as a hover tooltip.
                body = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(GetPlainText(item["Body"].ToString())));
            }
            if (UseHandwriting)
            {
                cell.Controls.Add(new LiteralControl("<div title='" + body + "' style='width:115px;font-size: 13px;font-family:Bradley Hand ITC, ariel;margin-left: 10px; margin-top: 20px;'>"));
            }
            else
            {
                cell.Controls.Add(new LiteralControl("<div title='" + body + "' style='width:115px;font-size: 11px;font-family: ariel;margin-left: 10px; margin-top: 20px;'>"));
            }
            
            // Maximum number of title characters kept before truncation; it is smaller for the
            // wider handwriting font.
            int limit = 117;
            if (UseHandwriting)
            {
                limit = 97;
            }
            string s = item.Title;
            string prc = "";
            
            if (ShowPercentComplete)
            {
                prc = " [0%]";
                if (item["PercentComplete"] != null)
                {
                    prc = " [" + item["PercentComplete"].ToString() + "%]";
                }
                s = s + prc;
            }
            
            string status = "";
            if (ShowStatus)
            {
                if (item["Status"] != null)
                {
                    status = " [" + item["Status"].ToString() + "]";
                }
                s = s + status;
            }
            // Only the title is measured and cut; the suffixes are added back whole. For a
            // 120-character title with percent shown and status hidden, s becomes the first 117
            // characters, then "... " and then " [40%]".
            if (item.Title.Length > limit)
            {
                if (ShowPercentComplete)
                {
                    if (ShowStatus)
                    {
                        s = item.Title.Substring(0, limit) + "... " + prc + " " + status;
                    }
                    else
                    {
                        s = item.Title.Substring(0, limit) + "... " + prc;
                    }
                }
                else
                {
                    if (ShowStatus)
                    {
                        s = item.Title.Substring(0, limit) + "... " + status;
                    }
                    else
                    {
                        s = item.Title.Substring(0, limit) + "...";
                    }
                }
            }
            // The combined text is encoded once here, so title and status characters cannot form
            // markup.
            cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(s)));						
            cell.Controls.Add(new LiteralControl("</div>"));			
            row.Cells.Add(cell);
			story.Rows.Add(row);
			
			
            row = new TableRow();
            row.Height = Unit.Pixel(20);
            cell = new TableCell();
            cell.VerticalAlign = VerticalAlign.Middle;
            cell.HorizontalAlign = HorizontalAlign.Center;

            // The first column gets no left arrow and the last gets no right arrow, so a move
            // keeps the column within 1..n.
            if (!firstColl)
            {                
                ImageButton imgbtnLeft = new ImageButton();
                imgbtnLeft.ImageUrl = "/Style Library/IMAGES/eBoard/eLeft.png";
                // The item ID is built into each button ID, and the click handlers strip the
                // prefix to get it back. The IDs come out the same when the board is rebuilt on
                // postback, so the click reaches its handler.
                imgbtnLeft.ID = "eBoardImgLeft" + item.ID.ToString();
                imgbtnLeft.Click += new ImageClickEventHandler(imgLeft_Click);
                imgbtnLeft.ToolTip = "Move task back to previous column";
                cell.Controls.Add(imgbtnLeft);
                cell.Controls.Add(new LiteralControl(" "));
            }

            ImageButton imgbtn = new ImageButton();
            imgbtn.ID = "eBoardImgDelete" + item.ID.ToString();
            imgbtn.Click += new ImageClickEventHandler(imgDelete_Click);
            imgbtn.ImageUrl = "/Style Library/IMAGES/eBoard/eDelete.png";
            imgbtn.ToolTip = "Remove " + item.Title + " from eBoard";
            cell.Controls.Add(imgbtn);

            if (!lastColl)
            {
                cell.Controls.Add(new LiteralControl(" "));
                ImageButton imgbtnRight = new ImageButton();
                imgbtnRight.ID = "eBoardImgRight" + item.ID.ToString();
                imgbtnRight.Click += new ImageClickEventHandler(imgRight_Click);
                imgbtnRight.ImageUrl = "/Style Library/IMAGES/eBoard/eRight.png";
                imgbtnRight.ToolTip = "Move task to the next column";
                cell.Controls.Add(imgbtnRight);
            }

            row.Cells.Add(cell);
            story.Rows.Add(row);
            return story;
        }           

        /// <summary>
        /// Takes the card off the board by setting its column to 0, which returns the task to the
        /// toolbar dropdown; eBoardWebpartID is kept.
        /// </summary>
        void imgDelete_Click(object sender, ImageClickEventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    ImageButton imgb = (ImageButton)sender;
                    // For example, sender ID "eBoardImgDelete42" gives item 42.
                    int id = Int32.Parse(imgb.ID.Replace("eBoardImgDelete", ""));
                    SPList list = web.Lists[ListName];
                    SPListItem item = list.GetItemById(id);
                    item["eBoardColumn"] = "0";
                    item.Update();
                }
            }
            DrawBoard();
        }

        /// <summary>
        /// Moves the task back one column: a stored "3" becomes "2". This button exists only on
        /// cards outside the first column, so the result is at least 1.
        /// </summary>
        void imgLeft_Click(object sender, ImageClickEventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    ImageButton imgb = (ImageButton)sender;
                    int id = Int32.Parse(imgb.ID.Replace("eBoardImgLeft", ""));
                    SPList list = web.Lists[ListName];
                    SPListItem item = list.GetItemById(id);
                    int col = Int32.Parse(item["eBoardColumn"].ToString());
                    col--;
                    item["eBoardColumn"] = col.ToString();
                    item.Update();
                }
            }
            DrawBoard();
        }

        /// <summary>
        /// Moves the task forward one column: a stored "2" becomes "3". This button exists only on
        /// cards outside the last column, so the result stays within the heading count the board
        /// was drawn with.
        /// </summary>
        void imgRight_Click(object sender, ImageClickEventArgs e)
        {
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb())
                {                    
                    ImageButton imgb = (ImageButton)sender;
                    int id = Int32.Parse(imgb.ID.Replace("eBoardImgRight", ""));
                    SPList list = web.Lists[ListName];
                    SPListItem item = list.GetItemById(id);
                    int col = Int32.Parse(item["eBoardColumn"].ToString());
                    col++;
                    item["eBoardColumn"] = col.ToString();
                    item.Update();
                }
            }
            DrawBoard();
        }

        /// <summary>
        /// Sets _error so later CreateChildControls calls skip drawing, then replaces all child
        /// controls with the exception message alone.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _error = true;
            Controls.Clear();
            Controls.Add(new LiteralControl(ex.Message));
        }

        /// <summary>
        /// Supplies one custom editor part, built with this part's ID, for editing the settings
        /// hidden from the property grid.
        /// </summary>
        EditorPartCollection IWebEditable.CreateEditorParts()
        {
            List<EditorPart> editors = new List<EditorPart>();
            editors.Insert(editors.Count, new eBoardToolPart(this.ID));
            return new EditorPartCollection(editors);
        }
    }
}
