/*
 * Does SharePoint's work for the example and the tests. OpenSite binds SPContext.Current to a
 * site. If the site has no Sprint Backlog list, OpenSite builds lists from the Scrum manifest and
 * activates eBoard. Manifests are XML files found next to the assembly: MakeLists turns
 * ListInstance elements into lists and rows. ActivateEBoard turns File elements into web part
 * gallery items, then runs the feature receiver. OpenEditor and RenderChildren do the editor
 * zone's and page's part, and personalizable property values live in one static dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using Microsoft.SharePoint;
using Welsano.eBoard.Features.eBoard;

namespace Welsano.Example
{
    /// <summary>
    /// What SharePoint does around the web parts: makes the site, activates its features, hands editor parts
    /// their web part and keeps the web parts' personalization.
    /// </summary>
    public static class SharePointHost
    {
        /// <summary>
        /// The assembly's CodeBase is a file URI; its LocalPath gives a file path, whose directory
        /// is the base for both manifest paths.
        /// </summary>
        static readonly string bin = Path.GetDirectoryName(new Uri(typeof(SharePointHost).Assembly.CodeBase).LocalPath);
        public static readonly string EBoardManifest = Path.Combine(bin, "eBoard/eBoard/Elements.xml");
        public static readonly string ScrumManifest = Path.Combine(bin, "ScrumSharePointTemplate/Elements.xml");
        /// <summary>
        /// A single process-wide dictionary with keys of the form web part ID, dot, property name,
        /// such as "board.ShowStatus". Its lock also makes OpenSite's first-use setup run on one
        /// thread at a time.
        /// </summary>
        static readonly Dictionary<string, object> personalization = new Dictionary<string, object>();

        /// <summary>
        /// Opens the site at the URL for this request, making it from the Scrum template with eBoard active on first use.
        /// </summary>
        public static SPSite OpenSite(string url)
        {
            // The context is set before the setup, so code that reads SPContext.Current, such as
            // the tool part, sees this site and its root web.
            SPSite site = new SPSite(url);
            SPContext.Current = new SPContext { Site = site, Web = site.RootWeb };
            lock (personalization)
            {
                if (!eBoardEventReceiver.ListExists(site.RootWeb, Welsano.ScrumSharePointTemplate.Constants.SprintBacklog))
                {
                    MakeLists(site.RootWeb, ScrumManifest);
                    ActivateEBoard(site);
                }
            }
            return site;
        }

        /// <summary>
        /// Loads the whole manifest on each call and returns every element with that tag name at
        /// any depth.
        /// </summary>
        static IEnumerable<XmlElement> Elements(string manifest, string name)
        {
            XmlDocument document = new XmlDocument();
            document.Load(manifest);
            return document.GetElementsByTagName(name).Cast<XmlElement>();
        }

        /// <summary>
        /// Each ListInstance adds one list from its Title and its numeric TemplateType cast to the
        /// enum. Each nested Row then adds one item, whose fields are set by Name to the Field's
        /// inner text.
        /// </summary>
        public static void MakeLists(SPWeb web, string manifest)
        {
            foreach (XmlElement listInstance in Elements(manifest, "ListInstance"))
            {
                string title = listInstance.GetAttribute("Title");
                web.Lists.Add(title, "", (SPListTemplateType)int.Parse(listInstance.GetAttribute("TemplateType")));
                foreach (XmlElement row in listInstance.GetElementsByTagName("Row"))
                {
                    SPListItem item = web.Lists[title].Items.Add();
                    foreach (XmlElement field in row.GetElementsByTagName("Field"))
                    {
                        item[field.GetAttribute("Name")] = field.InnerText;
                    }
                    item.Update();
                }
            }
        }

        /// <summary>
        /// A gallery item is added only when no file of that name is there yet, so running
        /// activation twice leaves one entry per manifest File.
        /// </summary>
        public static void ActivateEBoard(SPSite site)
        {
            SPList gallery = site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog);
            foreach (XmlElement file in Elements(EBoardManifest, "File"))
            {
                if (!gallery.Items.Any(item => item.File.Name == file.GetAttribute("Url")))
                {
                    SPListItem item = gallery.Items.Add();
                    item["FileLeafRef"] = file.GetAttribute("Url");
                    item.Update();
                }
            }
            new eBoardEventReceiver().FeatureActivated(new SPFeatureReceiverProperties(site, EBoardManifest));
        }

        public static void DeactivateEBoard(SPSite site)
        {
            new eBoardEventReceiver().FeatureDeactivating(new SPFeatureReceiverProperties(site, EBoardManifest));
        }

        /// <summary>
        /// The web part's editor part, told its web part and its zone as an EditorZone tells it
        /// (under Mono only private fields hold them).
        /// </summary>
        public static EditorPart OpenEditor(WebPart part, Control zone)
        {
            // Takes the first editor part the web part creates and sets its private fields, so
            // WebPartToEdit and Zone return the given part and zone. If a field name is not found,
            // GetField returns null and the SetValue call throws.
            EditorPart editor = ((IWebEditable)part).CreateEditorParts()[0];
            typeof(EditorPart).GetField("webPartToEdit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, part);
            typeof(EditorPart).GetField("zone", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, zone);
            return editor;
        }

        /// <summary>
        /// Renders the web part's child controls: Mono can't render a WebPart's own tag.
        /// </summary>
        public static void RenderChildren(HtmlTextWriter writer, Control part)
        {
            // Renders whichever child controls exist at call time, in order, so callers must have
            // created them first.
            foreach (Control child in part.Controls)
            {
                child.RenderControl(writer);
            }
        }

        /// <summary>
        /// DeclaredOnly keeps only public instance properties declared on the part's own class, and
        /// of those only the ones marked Personalizable.
        /// </summary>
        static IEnumerable<PropertyInfo> Personalizable(WebPart part)
        {
            return part.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(property => property.IsDefined(typeof(PersonalizableAttribute), true));
        }

        /// <summary>
        /// A later save overwrites the values for the same key. Parts that share an ID share
        /// values, so a new part with the ID "board" gets an earlier one's settings when loaded.
        /// </summary>
        public static void SavePersonalization(WebPart part)
        {
            lock (personalization)
            {
                foreach (PropertyInfo property in Personalizable(part))
                {
                    personalization[part.ID + "." + property.Name] = property.GetValue(part, null);
                }
            }
        }

        /// <summary>
        /// Only properties with a stored key are set; all others keep the values the part already
        /// has.
        /// </summary>
        public static void LoadPersonalization(WebPart part)
        {
            lock (personalization)
            {
                foreach (PropertyInfo property in Personalizable(part))
                {
                    object value;
                    if (personalization.TryGetValue(part.ID + "." + property.Name, out value))
                    {
                        property.SetValue(part, value, null);
                    }
                }
            }
        }
    }
}
