/*
 * Opens the SharePoint site for the request's host, fills a dropdown with the root web's task
 * lists and places the two web parts, each with an Edit link or, when the query string's edit
 * value names it, an editor with OK and Cancel. AddTask writes the form into a new item of the
 * chosen list and gets the assignee's value from AddUser. Activate, Deactivate, AddTask and the OK
 * button each end by redirecting to the bare page path. OnPreRender lists the file names in the
 * web part catalog.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Welsano.eBoard.eBoard;
using Welsano.ScrumSharePointTemplate;

namespace Welsano.Example
{
    /// <summary>
    /// The web part page: a form for new tasks, both boards with their edit panes, and the site's features.
    /// </summary>
    public class DefaultPage : Page
    {
        protected DropDownList TaskList;
        protected TextBox TaskTitle;
        protected DropDownList Priority;
        protected TextBox PercentComplete;
        protected TextBox Status;
        protected TextBox Body;
        protected TextBox AssignedTo;
        protected TextBox Picture;
        protected PlaceHolder EBoardZone;
        protected PlaceHolder ScrumZone;
        protected Literal Gallery;
        /// <summary>
        /// Set in OnInit and read by every later handler and by OnPreRender, so none of them can
        /// run before OnInit.
        /// </summary>
        SPSite site;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            site = SharePointHost.OpenSite(Request.Url.GetLeftPart(UriPartial.Authority));
            foreach (SPList list in site.RootWeb.Lists.Where(l => l.BaseTemplate == SPListTemplateType.Tasks))
            {
                TaskList.Items.Add(list.Title);
            }
            // The parts and their edit controls are added during Init so they exist before view
            // state and postback events are processed, which the OK button's Click handler needs
            // in order to fire.
            AddWebPart(EBoardZone, new eBoardWebPart { ID = "eBoard" });
            AddWebPart(ScrumZone, new ScrumTaskBoard { ID = "ScrumTaskBoard" });
        }

        void AddWebPart(PlaceHolder zone, WebPart part)
        {
            SharePointHost.LoadPersonalization(part);
            // Edit mode is chosen per part: a query of edit=eBoard opens only that part's editor,
            // and any other value, or none, shows an Edit link for both parts.
            if (Request.QueryString["edit"] == part.ID)
            {
                EditorPart editor = SharePointHost.OpenEditor(part, zone);
                zone.Controls.Add(editor);
                // SyncChanges copies the part's settings into the editor only on first load; on a
                // postback it would overwrite what the user typed before ApplyChanges reads it.
                if (!IsPostBack)
                {
                    editor.SyncChanges();
                }
                Button ok = new Button { Text = "OK" };
                ok.Click += delegate
                {
                    editor.ApplyChanges();
                    SharePointHost.SavePersonalization(part);
                    Response.Redirect(Request.Path);
                };
                zone.Controls.Add(ok);
                zone.Controls.Add(new HyperLink { Text = "Cancel", NavigateUrl = Request.Path });
            }
            else
            {
                zone.Controls.Add(new HyperLink { Text = "Edit web part", NavigateUrl = Request.Path + "?edit=" + part.ID });
            }
            PlaceHolder holder = new PlaceHolder();
            holder.Controls.Add(part);
            holder.SetRenderMethodDelegate((writer, container) => SharePointHost.RenderChildren(writer, part));
            zone.Controls.Add(holder);
        }

        protected void AddTask(object sender, EventArgs e)
        {
            SPListItem task = site.RootWeb.Lists[TaskList.SelectedValue].Items.Add();
            task["Title"] = TaskTitle.Text;
            task["Priority"] = Priority.SelectedValue;
            task["PercentComplete"] = PercentComplete.Text;
            task["Status"] = Status.Text;
            task["Body"] = Body.Text;
            if (AssignedTo.Text != "")
            {
                task["AssignedTo"] = AddUser(AssignedTo.Text, Picture.Text);
            }
            task.Update();
            Response.Redirect(Request.Path);
        }

        /// <summary>
        /// The person's "ID;#Name", adding the person to the site's user information list where missing.
        /// </summary>
        string AddUser(string name, string picture)
        {
            SPList users = site.RootWeb.SiteUserInfoList;
            // Matches on Title, so a repeated name reuses and updates the existing user rather
            // than adding a duplicate; if two items share a name, the first one wins.
            SPListItem user = users.Items.FirstOrDefault(u => u.Title == name) ?? users.Items.Add();
            user["Title"] = name;
            if (picture != "")
            {
                user["Picture"] = picture + ", " + name;
            }
            user.Update();
            // Update must come first because it gives a new item its ID; for example, ID 3 and
            // name X give "3;#X".
            return user.ID + ";#" + name;
        }

        protected void Deactivate(object sender, EventArgs e)
        {
            SharePointHost.DeactivateEBoard(site);
            Response.Redirect(Request.Path);
        }

        protected void Activate(object sender, EventArgs e)
        {
            SharePointHost.ActivateEBoard(site);
            Response.Redirect(Request.Path);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Gallery.Text = string.Join(", ", site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog).Items.Select(item => item.File.Name));
        }
    }
}
