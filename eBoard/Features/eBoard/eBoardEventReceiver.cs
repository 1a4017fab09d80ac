/*
 * Sets up and tears down the board's storage when the feature is activated or deactivated at site
 * scope. Activation opens the web returned by site.OpenWeb() and creates two lists if they are
 * missing. "eBoard Tasks" is a task list with two hidden text fields, and "eBoard Columns" is a
 * generic list that gets four column titles when it is empty. Deactivation reads the "File"
 * entries from the feature's element manifests and deletes the items with matching names from the
 * root web's web part gallery. Installing and uninstalling do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using System.Xml;
using System.Linq;
using System.Globalization;

namespace Welsano.eBoard.Features.eBoard
{
    [Guid("f257bbec-70bc-4732-a8aa-904bb2bba419")]
    public class eBoardEventReceiver : SPFeatureReceiver
    {
        [PreEmptive.Attributes.Teardown]
        [STAThread]
        [PreEmptive.Attributes.Setup(CustomEndpoint = "s.info/PreEmptive.Web.Services.Messaging/MessagingServiceV2.asmx")]
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // Only a site-scoped feature does any work; any other parent leaves this method
            // without effect.
            if (properties.Feature.Parent is SPSite)
            {
                SPSite site = (SPSite)properties.Feature.Parent;
                // Only the web opened here is disposed; the SPSite belongs to the feature
                // properties and is left open.
                using (SPWeb web = site.OpenWeb())
                {
                    SPList list;


                    // The title check makes reactivation skip lists that already exist, so their
                    // fields and items are not added twice.
                    if (!ListExists(web, "eBoard Tasks"))
                    {
                        web.Lists.Add("eBoard Tasks", "", SPListTemplateType.Tasks);
                        list = web.Lists["eBoard Tasks"];


                        // Fields.Add returns the internal name, which is then used to fetch the
                        // new field. The default "0" is the same value that the tool part's Save
                        // writes into empty items.
                        string sFieldName = list.Fields.Add("eBoardColumn", SPFieldType.Text, false);
                        SPField field = list.Fields[sFieldName];
                        field.DefaultValue = "0";
                        // Hidden is set only where SharePoint allows it to be toggled; otherwise
                        // the field stays visible.
                        if (field.CanToggleHidden)
                        {
                            field.Hidden = true;
                        }
                        field.Update();
                        sFieldName = list.Fields.Add("eBoardWebpartID", SPFieldType.Text, false);
                        field = list.Fields[sFieldName];
                        if (field.CanToggleHidden)
                        {
                            field.Hidden = true;
                        }
                        field.Update();
                        list.OnQuickLaunch = false;
                        // Unsafe updates are enabled before the list and web Update calls that
                        // follow.
                        web.AllowUnsafeUpdates = true;

                        list.Update();
                        web.Update();
                    }

                    if (!ListExists(web, "eBoard Columns"))
                    {
                        web.Lists.Add("eBoard Columns", "", SPListTemplateType.GenericList);
                        list = web.Lists["eBoard Columns"];
                        list.OnQuickLaunch = false;
                        web.AllowUnsafeUpdates = true;

                        list.Update();
                        web.Update();
                    }

                    // The empty catch discards any failure while seeding, so activation still
                    // succeeds even if the columns list cannot be read or filled.
                    try
                    {
                        SPList columnList = web.Lists["eBoard Columns"];
                        // Seeding happens only on an empty list, so columns that users have
                        // renamed or added survive reactivation.
                        if (columnList.ItemCount == 0)
                        {
                            SPListItem itemAdd = columnList.Items.Add();
                            itemAdd["Title"] = "To Do";
                            itemAdd.Update();
                            itemAdd = columnList.Items.Add();
                            itemAdd["Title"] = "In Process";
                            itemAdd.Update();
                            itemAdd = columnList.Items.Add();
                            itemAdd["Title"] = "To Verify";
                            itemAdd.Update();
                            itemAdd = columnList.Items.Add();
                            itemAdd["Title"] = "Done";
                            itemAdd.Update();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        public static bool ListExists(SPWeb web, string listName)
        {
            // string.Equals is ordinal and case-sensitive, so "eboard tasks" would not count as a
            // match. Every list in the web is checked.
            return web.Lists.Cast<SPList>().Any(list => string.Equals(list.Title, listName));
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            if (properties.Feature.Parent is SPSite)
            {
                SPSite site = (SPSite)properties.Feature.Parent;


                List<string> sListFileName = new List<string>();

                // Element manifests are read for the current culture.
                Microsoft.SharePoint.Administration.SPElementDefinitionCollection defs = properties.Definition.GetElementDefinitions(CultureInfo.CurrentCulture);
                foreach (Microsoft.SharePoint.Administration.SPElementDefinition def in defs)
                {
                    foreach (XmlElement element in def.XmlDefinition.ChildNodes)
                    {
                        // Only the Url of each "File" element is kept. It is later compared with
                        // the gallery file name, so an entry deletes an item only when the two
                        // strings are equal.
                        if (element.Name.Equals("File"))
                        {
                            sListFileName.Add(element.Attributes["Url"].Value);
                        }
                    }
                }


                // The gallery is always the root web's, whichever web activated the feature.
                SPList list = site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog);
                // Matches are collected first and deleted afterwards, so that the loop never
                // deletes from the collection it is iterating.
                List<SPListItem> toDelete = new List<SPListItem>();


                foreach (SPListItem item in list.Items)
                {
                    if (sListFileName.Contains(item.File.Name))
                    {
                        toDelete.Add(item);
                    }
                }

                foreach (SPListItem delItem in toDelete)
                {

                    delItem.Delete();



                }
            }
        }

        /// <summary>
        /// Installing and uninstalling do nothing.
        /// </summary>
        public override void FeatureInstalled(SPFeatureReceiverProperties properties)
        {
        }

        public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
        {
        }
    }
}
