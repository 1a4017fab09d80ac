/*
 * Drives the eBoard feature receiver directly on new sites. Activation must create the task and
 * column lists only once, with hidden board fields. Deactivation must remove from the web part
 * gallery only the files named in the manifest.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using Welsano.eBoard.Features.eBoard;
using Welsano.Example;
using Xunit;

namespace Welsano.Tests
{
    public class FeatureTests
    {
        [Fact]
        public void ActivationMakesTheListsOnce()
        {
            SPSite site = new SPSite("http://tests/" + Guid.NewGuid());
            SPFeatureReceiverProperties properties = new SPFeatureReceiverProperties(site, SharePointHost.EBoardManifest);
            new eBoardEventReceiver().FeatureActivated(properties);
            // Activating a second time must not add a second task list, as the Single assertion at
            // the end checks.
            new eBoardEventReceiver().FeatureActivated(properties);

            SPList tasks = site.RootWeb.Lists["eBoard Tasks"];
            Assert.Equal(SPListTemplateType.Tasks, tasks.BaseTemplate);
            Assert.False(tasks.OnQuickLaunch);
            Assert.Equal("0", tasks.Fields["eBoardColumn"].DefaultValue);
            Assert.True(tasks.Fields["eBoardColumn"].Hidden && tasks.Fields["eBoardWebpartID"].Hidden);
            SPList columns = site.RootWeb.Lists["eBoard Columns"];
            Assert.Equal(SPListTemplateType.GenericList, columns.BaseTemplate);
            // The column list's items are expected in this order, which matches the board's column
            // headings.
            Assert.Equal(new[] { "To Do", "In Process", "To Verify", "Done" }, columns.Items.Select(item => item.Title));
            Assert.Single(site.RootWeb.Lists, list => list.Title == "eBoard Tasks");
        }

        [Fact]
        public void DeactivationDeletesOnlyTheManifestsFiles()
        {
            SPSite site = SharePointHost.OpenSite("http://tests/" + Guid.NewGuid());
            SPList gallery = site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog);
            // A gallery file not named in the manifest, which deactivation must leave in place.
            SPListItem other = gallery.Items.Add();
            other["FileLeafRef"] = "other.webpart";
            other.Update();
            // OpenSite has already activated eBoard, so the manifest's file is in the gallery
            // before the extra one.
            Assert.Equal(new[] { "eBoard.webpart", "other.webpart" }, gallery.Items.Select(item => item.File.Name));

            new eBoardEventReceiver().FeatureDeactivating(new SPFeatureReceiverProperties(site, SharePointHost.EBoardManifest));

            Assert.Equal(new[] { "other.webpart" }, gallery.Items.Select(item => item.File.Name));
        }
    }
}
