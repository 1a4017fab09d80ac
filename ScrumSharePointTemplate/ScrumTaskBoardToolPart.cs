/*
 * Lets a user set up a Scrum task board web part in the edit pane, with a drop-down of the site's
 * task lists and five display checkboxes. CreateChildControls fills and lays out the controls,
 * then calls SyncChanges to copy the web part's current settings into them. ApplyChanges copies
 * the settings back and prepares the chosen list with two hidden text fields. It gives every item
 * without a column the value "0" and redraws the board. SyncChanges and ApplyChanges both call
 * EnsureChildControls first, so the controls are built before they are read or written.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;

namespace Welsano.ScrumSharePointTemplate
{
    public class ScrumTaskBoardToolPart : EditorPart
    {
        /// <summary>
        /// The controls are created with the editor part, but they only get their items and labels,
        /// and a place in Controls, when CreateChildControls runs.
        /// </summary>
        private DropDownList listDropDownList = new DropDownList();
        private CheckBox useHandwriting = new CheckBox();
        private CheckBox showPercentComplete = new CheckBox();
        private CheckBox showStatus = new CheckBox();
        private CheckBox showAvatars = new CheckBox();
        private CheckBox showToolbar = new CheckBox();

        /// <summary>
        /// The ID joins a fixed prefix with the web part's ID, so a webPartID of "board" gives
        /// "ScrumTaskBoardEditorPartboard", and editor parts of different boards on one page get
        /// different IDs.
        /// </summary>
        public ScrumTaskBoardToolPart(string webPartID)
        {
            this.Title = "Scrum Task Board Properties";
            this.ID = "ScrumTaskBoardEditorPart" + webPartID;
        }

        public override bool ApplyChanges()
        {
            EnsureChildControls();
            ScrumTaskBoard webPart = this.WebPartToEdit as ScrumTaskBoard;

            // Items were added by title alone, which makes each item's value its title, so
            // SelectedValue is the title used for the list lookup below.
            webPart.ListName = this.listDropDownList.SelectedValue;
            webPart.UseHandwriting = this.useHandwriting.Checked;
            webPart.ShowPercentComplete = this.showPercentComplete.Checked;
            webPart.ShowStatus = this.showStatus.Checked;
            webPart.ShowAvatars = this.showAvatars.Checked;
            webPart.ShowToolbar = this.showToolbar.Checked;

            // A separate site and web are opened from the current context's IDs and disposed by
            // the using blocks; the chosen list is then found by the title just stored on the web
            // part.
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    SPList lst = web.Lists[webPart.ListName];
                    SPListItemCollection lstItems = lst.Items;
                    // Lets the field and item updates below be saved through this web object.
                    web.AllowUnsafeUpdates = true;
                    // The fields are only added when missing, so applying the pane again for the
                    // same list does not add them twice.
                    if (!lst.Fields.ContainsField("ScrumTaskBoardColumn"))
                    {
                        // Fields.Add returns the new field's internal name, and the indexer turns
                        // that name into the field object that is then changed. Its default "0" is
                        // the column of a task that is on no board.
                        SPField field = lst.Fields[lst.Fields.Add("ScrumTaskBoardColumn", SPFieldType.Text, false)];
                        field.DefaultValue = "0";
                        // The field is hidden only when SharePoint allows toggling it; otherwise
                        // it stays visible.
                        if (field.CanToggleHidden)
                        {
                            field.Hidden = true;
                        }
                        field.Update();
                    }
                    // This field holds the ID of the web part a task is placed on, so boards that
                    // share one list keep their own notes.
                    if (!lst.Fields.ContainsField("ScrumTaskBoardID"))
                    {
                        SPField field = lst.Fields[lst.Fields.Add("ScrumTaskBoardID", SPFieldType.Text, false)];
                        if (field.CanToggleHidden)
                        {
                            field.Hidden = true;
                        }
                        field.Update();
                    }
                    // The list and web are updated before the item loop, so the new fields are
                    // saved before items are written.
                    lst.Update();
                    web.Update();
                    // Only items whose column is null or empty are set to "0" and saved; items
                    // that already have a column keep it.
                    foreach (SPListItem item in lstItems)
                    {
                        if (item["ScrumTaskBoardColumn"] == null || item["ScrumTaskBoardColumn"].ToString() == "")
                        {
                            item["ScrumTaskBoardColumn"] = "0";
                            item.Update();
                        }
                    }
                }
            }

            // Redrawing here makes the board show the new list and options at once.
            webPart.DrawBoard();
            return true;
        }

        public override void SyncChanges()
        {
            EnsureChildControls();
            ScrumTaskBoard webPart = this.WebPartToEdit as ScrumTaskBoard;

            this.listDropDownList.SelectedValue = webPart.ListName;
            this.useHandwriting.Checked = webPart.UseHandwriting;
            this.showPercentComplete.Checked = webPart.ShowPercentComplete;
            this.showStatus.Checked = webPart.ShowStatus;
            this.showAvatars.Checked = webPart.ShowAvatars;
            this.showToolbar.Checked = webPart.ShowToolbar;
        }

        /// <summary>
        /// Only lists built on the Tasks template are offered, and the order of the Controls.Add
        /// calls is the order in which the pane renders, all inside one div.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            this.Controls.Add(new LiteralControl("<div style='margin-left: 10px;' ><br />In order to use Scrum Task Board Webpart you must associate it with a Task list:<br /><br />"));

            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    foreach (SPList lst in web.Lists)
                    {
                        if (lst.BaseTemplate == SPListTemplateType.Tasks)
                        {
                            this.listDropDownList.Items.Add(lst.Title);
                        }
                    }
                }
            }

            this.useHandwriting.Text = "Use handwriting fonts";
            this.showPercentComplete.Text = "Show percent complete";
            this.showStatus.Text = "Show status";
            this.showAvatars.Text = "Show avatars";
            this.showToolbar.Text = "Show toolbar";

            this.Controls.Add(this.listDropDownList);
            this.Controls.Add(new LiteralControl("<br /><br />"));
            this.Controls.Add(this.useHandwriting);
            this.Controls.Add(new LiteralControl("<br />"));
            this.Controls.Add(this.showPercentComplete);
            this.Controls.Add(new LiteralControl("<br />"));
            this.Controls.Add(this.showStatus);
            this.Controls.Add(new LiteralControl("<br />"));
            this.Controls.Add(this.showAvatars);
            this.Controls.Add(new LiteralControl("<br />"));
            this.Controls.Add(this.showToolbar);
            this.Controls.Add(new LiteralControl("</div>"));
            // Copies the web part's current values into the new controls, so the pane opens
            // showing the present settings.
            SyncChanges();
        }
    }
}
