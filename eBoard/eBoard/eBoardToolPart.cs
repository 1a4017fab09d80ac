/*
 * Provides the edit-pane editor for eBoardWebPart: a drop-down of the current web's task lists
 * plus four display options. CreateChildControls builds the controls and loads them from the web
 * part. SyncChanges reloads them when the pane syncs. ApplyChanges copies the values back and then
 * prepares the chosen list. Preparing the list means adding the hidden text fields eBoardColumn
 * and eBoardWebpartID where they are missing and writing "0" into every empty eBoardColumn, so
 * items without a value get "0", after which the board is redrawn through DrawBoard. Every method
 * reads WebPartToEdit as an eBoardWebPart.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.WebControls.WebParts;

namespace Welsano.eBoard.eBoard
{
    public class eBoardToolPart : EditorPart
    {
        /// <summary>
        /// This initial instance is replaced in CreateChildControls; the check boxes keep their
        /// initial instances.
        /// </summary>
        private DropDownList listDropDownList = new DropDownList();
        private CheckBox useHandwriting = new CheckBox();
        private CheckBox showPercentComplete = new CheckBox();
        private CheckBox showStatus = new CheckBox();
        private CheckBox showToolbar = new CheckBox();

        /// <summary>
        /// Adding the web part ID gives each board on a page its own editor ID.
        /// </summary>
        public eBoardToolPart(string webPartID)
        {
            this.Title = "eBoard Properties";
            this.ID = "eBoardEditorPart" + webPartID;
        }

        public override bool ApplyChanges()
        {
            // EnsureChildControls makes sure the controls exist and hold the posted values before
            // Save reads them.
            EnsureChildControls();
            Save();
            return true;
        }

        private void Save()
        {
            eBoardWebPart webPart = this.WebPartToEdit as eBoardWebPart;

            // The settings are copied to the web part before any list work, so they are already
            // set even if the list update below throws.
            webPart.ListName = listDropDownList.SelectedValue;
            webPart.UseHandwriting = useHandwriting.Checked;
            webPart.ShowPercentComplete = showPercentComplete.Checked;
            webPart.ShowStatus = showStatus.Checked;
            webPart.ShowToolbar = showToolbar.Checked;



            // SPSite and SPWeb are reopened by ID so that the using blocks dispose these copies
            // and not the context objects.
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    // The list is looked up by title, because the drop-down items carry list
                    // titles as their values.
                    SPList list = web.Lists[webPart.ListName];
                    SPListItemCollection Items = list.Items;
                    web.AllowUnsafeUpdates = true;


                    string sFieldName;
                    SPField field;
                    // The ContainsField checks stop a repeated Save from adding the fields twice.
                    // These are the same two fields the feature receiver creates on "eBoard
                    // Tasks", so any task list that is chosen ends up with them.
                    if (!list.Fields.ContainsField("eBoardColumn"))
                    {
                        sFieldName = list.Fields.Add("eBoardColumn", SPFieldType.Text, false);
                        field = list.Fields[sFieldName];
                        field.DefaultValue = "0";
                        if (field.CanToggleHidden)
                        {
                            field.Hidden = true;
                        }
                        field.Update();
                    }
                    if (!list.Fields.ContainsField("eBoardWebpartID"))
                    {
                        sFieldName = list.Fields.Add("eBoardWebpartID", SPFieldType.Text, false);
                        field = list.Fields[sFieldName];
                        if (field.CanToggleHidden)
                        {
                            field.Hidden = true;
                        }
                        field.Update();
                    }
                    list.Update();
                    web.Update();
                    // Both null and "" become "0", while any other value is kept. For example,
                    // items holding null, "" and "2" end up as "0", "0" and "2". Only the changed
                    // items are updated.
                    foreach (SPListItem item in Items)
                    {
                        if (item["eBoardColumn"] == null)
                        {
                            item["eBoardColumn"] = "0";
                            item.Update();
                        }
                        else if (item["eBoardColumn"].ToString() == "")
                        {
                            item["eBoardColumn"] = "0";
                            item.Update();
                        }
                    }
                }
            }

            // The board is redrawn so that the new list and options take effect at once.
            webPart.DrawBoard();
        }

        public override void SyncChanges()
        {
            EnsureChildControls();
            // These are the same assignments as in CreateChildControls, repeated so the controls
            // reflect the web part's current values each time the pane syncs.
            eBoardWebPart webPart = this.WebPartToEdit as eBoardWebPart;

            listDropDownList.SelectedValue = webPart.ListName;
            useHandwriting.Checked = webPart.UseHandwriting;
            showPercentComplete.Checked = webPart.ShowPercentComplete;
            showStatus.Checked = webPart.ShowStatus;
            showToolbar.Checked = webPart.ShowToolbar;
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            eBoardWebPart webPart = this.WebPartToEdit as eBoardWebPart;

            this.Controls.Add(new LiteralControl("<div style='margin-left: 10px;' ><br />In order to use eBoard Webpart you must associate it with a Task list:<br /><br />"));



            // A new drop-down is filled on every call, so its entries always reflect the lists
            // present at the time.
            listDropDownList = new DropDownList();
            listDropDownList.Items.Clear();
            using (SPSite site = new SPSite(SPContext.Current.Site.ID))
            {
                using (SPWeb web = site.OpenWeb(SPContext.Current.Web.ID))
                {
                    foreach (SPList l in web.Lists)
                    {
                        // Only lists built on the Tasks template are offered, which includes
                        // "eBoard Tasks" from the feature.
                        if (l.BaseTemplate == SPListTemplateType.Tasks)
                        {
                            listDropDownList.Items.Add(l.Title);
                        }
                    }
                }
            }

  
            // The saved list title is preselected.
            listDropDownList.SelectedValue = webPart.ListName;
            useHandwriting.Checked = webPart.UseHandwriting;
            showPercentComplete.Checked = webPart.ShowPercentComplete;
            showStatus.Checked = webPart.ShowStatus;
            showToolbar.Checked = webPart.ShowToolbar;

            useHandwriting.Text = "Use handwriting fonts";
            showPercentComplete.Text = "Show percent complete";
            showStatus.Text = "Show status";
            showToolbar.Text = "Show toolbar";

            this.Controls.Add(listDropDownList);
            this.Controls.Add(new LiteralControl("<br /><br />"));
            this.Controls.Add(useHandwriting);
            this.Controls.Add(new LiteralControl("<br />"));
            this.Controls.Add(showPercentComplete);
            this.Controls.Add(new LiteralControl("<br />"));
            this.Controls.Add(showStatus);
            this.Controls.Add(new LiteralControl("<br />"));
            this.Controls.Add(showToolbar);
            // This closes the options block and opens the margin block for the notice below.
            this.Controls.Add(new LiteralControl("</div><br /><DIV style=\"WIDTH: 100%;padding-right:10px;\" class=UserDottedLine></DIV>" + 
                                "<br> <div style=\"margin-left: 10px;margin-right: 30px; \">"));

            // A fixed license notice and a closing separator are appended after the options.
            this.Controls.Add(new LiteralControl("<a rel=\"license\" href=\"http://creativecommons.org/licenses/by/3.0/\">" +
                                "<img alt=\"Creative Commons License\" style=\"border-width:0\" src=\"http://i.creativecommons.org/l/by-nc-nd/3.0/88x31.png\" /></a><br />" +
                                "<span xmlns:dct=\"http://purl.org/dc/terms/\" href=\"http://purl.org/dc/dcmitype/InteractiveResource\" property=\"dct:title\" rel=\"dct:type\">eBoard</span> " +
                                "by <a xmlns:cc=\"http://creativecommons.org/ns#\" href=\"http://author.example\" property=\"cc:attributionName\" rel=\"cc:attributionURL\">Sample Author</a> " +
                                "is licensed under a <a rel=\"license\" href=\"http://creativecommons.org/licenses/by/3.0/\">Creative Commons Attribution 3.0 Unported License</a>.<br />" +
                                "Based on a work at <a xmlns:dct=\"http://purl.org/dc/terms/\" href=\"http://board-project.example\" rel=\"dct:source\">board-project.example</a>.<br />" +
                                "Permissions beyond the scope of this license may be available at " +
                                "<a xmlns:cc=\"http://creativecommons.org/ns#\" href=\"http://board-project.example/license\" rel=\"cc:morePermissions\">http://board-project.example/license</a><br /><br /></div>" +
                                "<DIV style=\"WIDTH: 100%\" class=UserDottedLine></DIV>"));

        }
    }
}
