/*
 * When a site-scoped feature is activated, this receiver makes sure the web opened from that site
 * has an "eBoard Tasks" task list with two hidden text columns and an "eBoard Columns" list seeded
 * with four stage titles. Activation can run again without duplicating anything, because
 * ListExists is checked before each list is created. On deactivation it gathers the File URLs from
 * the feature's element manifests and deletes the matching files from the root web's Web Part
 * gallery. The install and uninstall hooks do no work.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.Utilities;
using System.Linq;

namespace Welsano.eBoard
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation and uninstallation.
    /// </summary>
    public class eBoardReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Feature the activated.
        /// </summary>
        /// <param name="properties">Properties.</param>
        [STAThread]
        [PreEmptive.Attributes.Setup(CustomEndpoint = "s.info/PreEmptive.Web.Services.Messaging/MessagingServiceV2.asmx")]
        [PreEmptive.Attributes.Teardown]
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // Only a site-collection parent is handled; under any other parent scope, activation
            // does nothing.
            if (properties.Feature.Parent is SPSite)
            {
                SPSite site = (SPSite)properties.Feature.Parent;
                // The opened web is disposed when the using block ends, so the list references
                // taken inside it must not be kept afterwards.
                using (SPWeb web = site.OpenWeb())
                {
                    // Logic to Create List                
                    if (!ListExists(web, "eBoard Tasks"))
                    {
                        web.Lists.Add("eBoard Tasks", "", SPListTemplateType.Tasks);
                        SPList eboardTasksList = web.Lists["eBoard Tasks"];

                        // Add Additional Columns to List
                        string fieldName = eboardTasksList.Fields.Add("eBoardColumn", SPFieldType.Text, false);
                        SPField field = eboardTasksList.Fields[fieldName];
                        // Tasks added without a value for this column get the text "0".
                        field.DefaultValue = "0";
                        // Hidden is set only when the field allows toggling it; otherwise the
                        // column stays visible and Update still runs.
                        if (field.CanToggleHidden)
                            field.Hidden = true;
                        field.Update();

                        fieldName = eboardTasksList.Fields.Add("eBoardWebpartID", SPFieldType.Text, false);
                        field = eboardTasksList.Fields[fieldName];
                        if (field.CanToggleHidden)
                            field.Hidden = true;
                        field.Update();

                        eboardTasksList.OnQuickLaunch = false;

                        // This is set before the list and web updates that follow.
                        web.AllowUnsafeUpdates = true;                        
                        eboardTasksList.Update();
                        web.Update();
                    }
                    // This check is separate from the tasks list check, so a web that already has
                    // only one of the two lists gets just the missing one.
                    if (!ListExists(web, "eBoard Columns"))
                    {
                        web.Lists.Add("eBoard Columns", "", SPListTemplateType.GenericList);
                        SPList eboardColumnList = web.Lists["eBoard Columns"];

                        eboardColumnList.OnQuickLaunch = false;

                        web.AllowUnsafeUpdates = true;                        
                        eboardColumnList.Update();
                        web.Update();
                    }

                    // Add default values to eBoardColumns
                    try
                    {
                        // Any exception while seeding is caught and dropped, so activation
                        // finishes even if the default rows are not added.
                        SPList eboardColumnList = web.Lists["eBoard Columns"];
                        // Rows are seeded only when the list is empty, so reactivation adds no
                        // duplicates; if every row was deleted, reactivation adds all four again.
                        if (eboardColumnList.ItemCount == 0)
                        {
                            SPListItem newItem = eboardColumnList.Items.Add();
                            newItem["Title"] = "To Do";
                            newItem.Update();
                            newItem = eboardColumnList.Items.Add();
                            newItem["Title"] = "In Process";
                            newItem.Update();
                            newItem = eboardColumnList.Items.Add();
                            newItem["Title"] = "To Verify";
                            newItem.Update();
                            newItem = eboardColumnList.Items.Add();
                            newItem["Title"] = "Done";
                            newItem.Update();
                        }
                    }
                    catch { }
                }
            }
        }

        public static bool ListExists(SPWeb web, string listName)
        {
            // The title comparison is ordinal and case-sensitive, so a list titled "EBoard Tasks"
            // does not count as "eBoard Tasks".
            return web.Lists.Cast<SPList>().Any(list => string.Equals(list.Title, listName));
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            if (properties.Feature.Parent is SPSite)
            {
                SPSite site = (SPSite)properties.Feature.Parent;

                //Obtain all of the file names from the feature manifest
                List<string> urlArray = new List<string>();
                // Manifests are read for the current culture.
                SPElementDefinitionCollection eleDefColl = properties.Definition.GetElementDefinitions(System.Globalization.CultureInfo.CurrentCulture);
                foreach (SPElementDefinition eleDef in eleDefColl)
                {
                    foreach (System.Xml.XmlElement elem in eleDef.XmlDefinition.ChildNodes)
                    {
                        if (elem.Name.Equals("File"))
                        {
                            // These Url values are compared with bare file names below. For
                            // example, Url "Board.webpart" matches a gallery file named
                            // "Board.webpart", but a Url such as "sub/Board.webpart" matches
                            // nothing.
                            urlArray.Add(elem.Attributes["Url"].Value);
                        }
                    }
                }

                //Look through the WP catalog to find the corresponding files
                //Note that we are enumerating the result of SPWeb.GetCatalog before deleting. This is so we don't run into a COM exception, as we cannot delete from a collection (WP catalog is an SPListItemCollection) while enumerating through it
                SPList wpCat = site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog);
                List<SPListItem> deleteNodes = new List<SPListItem>();
                foreach (SPListItem item in wpCat.Items)
                {
                    // The match is exact and case-sensitive against the file name only.
                    if (urlArray.Contains(item.File.Name)) deleteNodes.Add(item);
                }
                foreach (SPListItem item in deleteNodes) item.Delete();
            }
        }

        /// <summary>
        /// Installing the feature needs no work here.
        /// </summary>
        public override void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
        }

        /// <summary>
        /// Cleanup happens on deactivation, so uninstalling does nothing further.
        /// </summary>
        public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
        {
        }
    }
}
