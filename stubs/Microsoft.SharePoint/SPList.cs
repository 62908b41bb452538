// Stand-in for SharePoint's lists, items and fields (see SPSite.cs). Not SharePoint.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.SharePoint
{
    public class SPListCollection : IEnumerable
    {
        readonly List<SPList> lists = new List<SPList>();
        readonly SPWeb web;

        internal SPListCollection(SPWeb web) { this.web = web; }

        public SPList this[string strListName]
        {
            get { return lists.Find(l => l.Title == strListName) ?? throw new ArgumentException("There is no list " + strListName); }
        }

        public SPList this[Guid uniqueID]
        {
            get { return lists.Find(l => l.ID == uniqueID) ?? throw new ArgumentException("There is no list " + uniqueID); }
        }

        public SPList Add(string title, Guid id)
        {
            SPList list = new SPList(web, title, id == Guid.Empty ? Guid.NewGuid() : id);
            lists.Add(list);
            return list;
        }

        public IEnumerator GetEnumerator() { return lists.GetEnumerator(); }
    }

    public class SPList
    {
        internal SPList(SPWeb web, string title, Guid id)
        {
            ParentWeb = web;
            Title = title;
            ID = id;
            Fields = new SPFieldCollection(this);
            Fields.Add("Title", "Text");
            Items = new SPListItemCollection();
        }

        public SPWeb ParentWeb { get; }
        public string Title { get; }
        public Guid ID { get; }
        public SPFieldCollection Fields { get; }
        public SPListItemCollection Items { get; }

        /// <summary>Adds an item, with a file at the web-relative url when one is given.</summary>
        public SPListItem AddItem(string fileUrl, string title)
        {
            SPListItem item = new SPListItem(this, fileUrl == null ? null : new SPFile(ParentWeb, fileUrl));
            item["Title"] = title;
            Items.Add(item);
            return item;
        }

        /// <summary>Runs a CAML query of the form Where/Eq(FieldRef, Value) over the items.</summary>
        public SPListItemCollection GetItems(SPQuery query)
        {
            XmlDocument caml = new XmlDocument();
            caml.LoadXml(query.Query);
            // Only a single Where/Eq with one FieldRef and Value is read, and the values are
            // compared as exact text. Other CAML, such as And, Or or Geq, makes eq null and
            // throws, whereas SharePoint evaluates those operators.
            XmlElement eq = (XmlElement)caml.SelectSingleNode("/Where/Eq");
            string name = ((XmlElement)eq.SelectSingleNode("FieldRef")).GetAttribute("Name");
            string value = eq.SelectSingleNode("Value").InnerText;
            SPListItemCollection result = new SPListItemCollection();
            foreach (SPListItem item in Items)
            {
                if (item.GetText(name) == value) result.Add(item);
            }
            return result;
        }
    }

    public class SPQuery
    {
        public string Query { get; set; }
    }

    public class SPListItemCollection : IEnumerable
    {
        readonly List<SPListItem> items = new List<SPListItem>();

        public SPListItem this[int index] => items[index];
        internal void Add(SPListItem item) { items.Add(item); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class SPFile
    {
        readonly SPWeb web;
        internal SPFile(SPWeb web, string url) { this.web = web; Url = url; }

        /// <summary>The web-relative url, such as "Pages/default.aspx".</summary>
        public string Url { get; }
        public string ServerRelativeUrl => web.ServerRelativeUrl.TrimEnd('/') + "/" + Url;
    }

    public class SPListItem
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        internal SPListItem(SPList list, SPFile file) { ParentList = list; File = file; }

        public SPList ParentList { get; }
        public SPFile File { get; }
        public SPFieldCollection Fields => ParentList.Fields;

        /// <summary>The field's value made from the stored text, which is null when nothing is stored.</summary>
        public object this[string fieldName]
        {
            get
            {
                SPField field = Fields.GetFieldByInternalName(fieldName);
                return field.GetFieldValue(GetText(fieldName));
            }
            set
            {
                Fields.GetFieldByInternalName(fieldName);
                if (value == null) Values.Remove(fieldName);
                else Values[fieldName] = value.ToString();
            }
        }

        internal string GetText(string fieldName)
        {
            string text;
            return Values.TryGetValue(fieldName, out text) ? text : null;
        }

        /// <summary>
        /// Does nothing in this stub, since the indexer's setter already stores values.
        /// SharePoint's SPListItem.Update writes the changes to the list, and without it they are
        /// lost.
        /// </summary>
        public void Update() { }
    }

    public class SPFieldCollection
    {
        internal readonly Dictionary<string, string> Types = new Dictionary<string, string>();
        internal readonly Dictionary<string, Dictionary<string, object>> Properties = new Dictionary<string, Dictionary<string, object>>();

        internal SPFieldCollection(SPList list) { List = list; }

        internal SPList List { get; }

        public bool ContainsField(string fieldName) { return Types.ContainsKey(fieldName); }

        /// <summary>Adds a field of the given type, such as "Text" or a type from the fldtypes XML.</summary>
        public void Add(string fieldName, string typeName)
        {
            Types[fieldName] = typeName;
            Properties[fieldName] = new Dictionary<string, object>();
        }

        /// <summary>Creates the field through the FieldTypeClass of its type in the fldtypes XML.</summary>
        public SPField GetFieldByInternalName(string fieldName)
        {
            if (!ContainsField(fieldName)) throw new ArgumentException("There is no field " + fieldName);
            string typeClass = new SPFieldTypeDefinition(List.ParentWeb.Site, Types[fieldName]).FieldTypeClass;
            if (typeClass == null) return new SPField(this, fieldName);
            return (SPField)Activator.CreateInstance(Type.GetType(typeClass, true), this, fieldName);
        }
    }

    /// <summary>A field type from the fldtypes*.xml files in the site folder's _xml folder.</summary>
    public class SPFieldTypeDefinition
    {
        readonly XmlNode node;

        internal SPFieldTypeDefinition(SPSite site, string typeName)
        {
            node = site.FieldTypes.Find(n => n.SelectSingleNode("Field[@Name='TypeName']").InnerText == typeName);
        }

        public string FieldTypeClass => Get("FieldTypeClass");
        public string FieldEditorUserControl => Get("FieldEditorUserControl");

        string Get(string name) { return node?.SelectSingleNode("Field[@Name='" + name + "']")?.InnerText; }
    }

    public class SPField
    {
        readonly SPFieldCollection fields;
        readonly Dictionary<string, object> properties;

        public SPField(SPFieldCollection fields, string fieldName)
        {
            this.fields = fields;
            InternalName = fieldName;
            properties = new Dictionary<string, object>(fields.Properties[fieldName]);
        }

        /// <summary>
        /// typeName is ignored and displayName becomes InternalName, so TypeAsString works only if
        /// a field of that name was added. SharePoint keeps the given type for a new field.
        /// </summary>
        public SPField(SPFieldCollection fields, string typeName, string displayName)
        {
            this.fields = fields;
            InternalName = displayName;
            properties = new Dictionary<string, object>();
        }

        public string InternalName { get; }
        public string TypeAsString => fields.Types[InternalName];
        public SPFieldTypeDefinition FieldTypeDefinition => new SPFieldTypeDefinition(fields.List.ParentWeb.Site, TypeAsString);

        public virtual WebControls.BaseFieldControl FieldRenderingControl => null;

        public virtual object GetFieldValue(string value) { return value; }

        public object GetCustomProperty(string propertyName)
        {
            object value;
            return properties.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetCustomProperty(string propertyName, object propertyValue) { properties[propertyName] = propertyValue; }

        /// <summary>Stores the custom properties with the field.</summary>
        public virtual void Update() { fields.Properties[InternalName] = new Dictionary<string, object>(properties); }
    }

    public class SPFieldMultiLineText : SPField
    {
        public SPFieldMultiLineText(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public SPFieldMultiLineText(SPFieldCollection fields, string typeName, string displayName) : base(fields, typeName, displayName) { }
    }
}
