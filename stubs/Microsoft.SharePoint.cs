// Stand-in for the SharePoint server object model (Microsoft.SharePoint), which runs only inside SharePoint:
// the members that the project, the example host and the tests call, with sites, lists and items kept in memory
// for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Microsoft.SharePoint
{
    public enum SPListTemplateType
    {
        GenericList = 100,
        Tasks = 107,
        UserInformation = 112,
        WebPartCatalog = 113
    }

    public enum SPFieldType
    {
        Text = 2
    }

    public enum PAGETYPE
    {
        PAGE_DISPLAYFORM = 4
    }

    public class SPContext
    {
        [ThreadStatic]
        static SPContext current;

        /// <summary>
        /// The context of the request on this thread, set by the host.
        /// </summary>
        public static SPContext Current
        {
            // In SharePoint, Current is read-only and built from the request; in this stub the
            // host sets it, once per thread.
            get { return current; }
            set { current = value; }
        }

        public SPSite Site { get; set; }

        public SPWeb Web { get; set; }
    }

    public class SPSite : IDisposable
    {
        static readonly List<SPWeb> rootWebs = new List<SPWeb>();
        readonly SPWeb rootWeb;

        /// <summary>
        /// A URL with no site yet creates and keeps a new root web here, where SharePoint throws
        /// FileNotFoundException; later calls with the same URL get the same web.
        /// </summary>
        public SPSite(string url)
        {
            lock (rootWebs)
            {
                rootWeb = rootWebs.Find(web => web.Url == url);
                if (rootWeb == null)
                {
                    rootWeb = new SPWeb(url);
                    rootWebs.Add(rootWeb);
                }
            }
        }

        public SPSite(Guid id)
        {
            lock (rootWebs)
            {
                rootWeb = rootWebs.First(web => web.SiteID == id);
            }
        }

        public Guid ID
        {
            get { return rootWeb.SiteID; }
        }

        public SPWeb RootWeb
        {
            get { return rootWeb; }
        }

        /// <summary>
        /// Returns the same root web object on every call, where SharePoint opens a new SPWeb each
        /// time.
        /// </summary>
        public SPWeb OpenWeb()
        {
            return rootWeb;
        }

        public SPWeb OpenWeb(Guid id)
        {
            if (id != rootWeb.ID)
            {
                throw new ArgumentException("No web with ID " + id + " in the site at " + rootWeb.Url);
            }
            return rootWeb;
        }

        /// <summary>
        /// Empty here, where SharePoint's Dispose releases the site's resources; the shared
        /// in-memory web stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(string url)
        {
            ID = Guid.NewGuid();
            SiteID = Guid.NewGuid();
            Url = url;
            Lists = new SPListCollection(this);
            Lists.Add("Web Part Gallery", "", SPListTemplateType.WebPartCatalog);
            Lists.Add("User Information List", "", SPListTemplateType.UserInformation);
            SiteUserInfoList.Fields.Add("Picture", SPFieldType.Text, false);
        }

        internal Guid SiteID { get; private set; }

        public Guid ID { get; private set; }

        public string Url { get; private set; }

        public SPListCollection Lists { get; private set; }

        public bool AllowUnsafeUpdates { get; set; }

        public SPList SiteUserInfoList
        {
            get { return GetCatalog(SPListTemplateType.UserInformation); }
        }

        public SPList GetCatalog(SPListTemplateType typeCatalog)
        {
            return Lists.First(list => list.BaseTemplate == typeCatalog);
        }

        public void Update()
        {
        }

        public void Dispose()
        {
        }
    }

    public class SPListCollection : List<SPList>
    {
        readonly SPWeb web;

        internal SPListCollection(SPWeb web)
        {
            this.web = web;
        }

        public SPList this[string strListName]
        {
            get
            {
                SPList list = Find(l => l.Title == strListName);
                if (list == null)
                {
                    throw new ArgumentException("List '" + strListName + "' does not exist at site with URL '" + web.Url + "'.");
                }
                return list;
            }
        }

        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            SPList list = new SPList(web, title, templateType);
            Add(list);
            return list.ID;
        }
    }

    public class SPList
    {
        readonly List<SPListItem> items = new List<SPListItem>();
        int lastID;

        internal SPList(SPWeb web, string title, SPListTemplateType templateType)
        {
            ID = Guid.NewGuid();
            ParentWeb = web;
            Title = title;
            BaseTemplate = templateType;
            OnQuickLaunch = true;
            Fields = new SPFieldCollection();
            Forms = new Dictionary<PAGETYPE, SPForm>();
            Forms[PAGETYPE.PAGE_DISPLAYFORM] = new SPForm("Lists/" + title + "/DispForm.aspx");
        }

        public Guid ID { get; private set; }

        internal SPWeb ParentWeb { get; private set; }

        public string Title { get; private set; }

        public SPListTemplateType BaseTemplate { get; private set; }

        public bool OnQuickLaunch { get; set; }

        public SPFieldCollection Fields { get; private set; }

        public Dictionary<PAGETYPE, SPForm> Forms { get; private set; }

        public int ItemCount
        {
            get { return items.Count; }
        }

        public SPListItemCollection Items
        {
            get { return new SPListItemCollection(this, items); }
        }

        public SPListItem GetItemById(int id)
        {
            SPListItem item = items.Find(i => i.ID == id);
            if (item == null)
            {
                throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
            }
            return item;
        }

        public SPListItemCollection GetItems(SPQuery query)
        {
            XmlDocument caml = new XmlDocument();
            caml.LoadXml("<Query>" + query.Query + "</Query>");
            XmlElement where = caml.DocumentElement["Where"];
            // Only Where is read: And recurses, and every other element is treated as string
            // equality between its FieldRef and its Value, where CAML applies each operator;
            // OrderBy and ViewFields are ignored.
            return new SPListItemCollection(this, items.Where(item => where == null || Matches(item, (XmlElement)where.FirstChild)));
        }

        static bool Matches(SPListItem item, XmlElement condition)
        {
            if (condition.Name == "And")
            {
                return condition.ChildNodes.Cast<XmlElement>().All(c => Matches(item, c));
            }
            object value = item[condition["FieldRef"].GetAttribute("Name")];
            return value != null && value.ToString() == condition["Value"].InnerText;
        }

        public void Update()
        {
        }

        internal int Save(SPListItem item)
        {
            items.Add(item);
            return ++lastID;
        }

        internal void Remove(SPListItem item)
        {
            items.Remove(item);
        }
    }

    public class SPForm
    {
        internal SPForm(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }

    public class SPQuery
    {
        public string Query { get; set; }

        public string ViewFields { get; set; }
    }

    public class SPListItemCollection : List<SPListItem>
    {
        readonly SPList list;

        internal SPListItemCollection(SPList list, IEnumerable<SPListItem> items) : base(items)
        {
            this.list = list;
        }

        public SPListItem Add()
        {
            return new SPListItem(list);
        }
    }

    public class SPListItem
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal SPListItem(SPList list)
        {
            ParentList = list;
            foreach (SPField field in list.Fields)
            {
                values[field.InternalName] = field.DefaultValue;
            }
        }

        public SPList ParentList { get; private set; }

        public SPWeb Web
        {
            get { return ParentList.ParentWeb; }
        }

        public int ID { get; private set; }

        public string Title
        {
            get { return this["Title"] as string; }
        }

        public SPFile File
        {
            get { return new SPFile(this["FileLeafRef"] as string); }
        }

        public object this[string fieldName]
        {
            get
            {
                // A field the item was never given reads as null here, and setting one adds it,
                // where SharePoint throws ArgumentException.
                object value;
                if (fieldName == "ID")
                {
                    return ID;
                }
                values.TryGetValue(fieldName, out value);
                return value;
            }
            set { values[fieldName] = value; }
        }

        public void Update()
        {
            if (ID == 0)
            {
                ID = ParentList.Save(this);
            }
        }

        public void Delete()
        {
            ParentList.Remove(this);
        }
    }

    public class SPFile
    {
        internal SPFile(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class SPFieldCollection : List<SPField>
    {
        public SPField this[string strDisplayName]
        {
            get { return GetFieldByInternalName(strDisplayName); }
        }

        public string Add(string strDisplayName, SPFieldType type, bool bRequired)
        {
            // The type and required flag are ignored, so every field is a plain one keyed by the
            // given name, where SharePoint builds a field of the stated type.
            Add(new SPField(strDisplayName));
            return strDisplayName;
        }

        public bool ContainsField(string fieldName)
        {
            return Exists(field => field.InternalName == fieldName);
        }

        public SPField GetFieldByInternalName(string strName)
        {
            SPField field = Find(f => f.InternalName == strName);
            if (field == null)
            {
                throw new ArgumentException("Field '" + strName + "' does not exist.");
            }
            return field;
        }
    }

    public class SPField
    {
        internal SPField(string internalName)
        {
            InternalName = internalName;
            CanToggleHidden = true;
        }

        public string InternalName { get; private set; }

        public string DefaultValue { get; set; }

        public bool Hidden { get; set; }

        public bool CanToggleHidden { get; private set; }

        public void Update()
        {
        }
    }

    public class SPUser
    {
        internal SPUser(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }
    }

    public class SPFieldUserValue
    {
        public SPFieldUserValue(SPWeb web, string fieldValue)
        {
            int id = int.Parse(fieldValue.Substring(0, fieldValue.IndexOf(";#")));
            User = new SPUser(id, web.SiteUserInfoList.GetItemById(id).Title);
        }

        public SPUser User { get; private set; }
    }

    public class SPFieldUrlValue
    {
        public SPFieldUrlValue(string fieldValue)
        {
            Url = fieldValue.Split(new[] { ", " }, 2, StringSplitOptions.None)[0];
        }

        public string Url { get; private set; }
    }
}
