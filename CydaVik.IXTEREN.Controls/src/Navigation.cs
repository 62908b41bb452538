/*
 * Replaces the standard menu output with XSLT-rendered markup. Render reads the current site map
 * node and turns the menu's item tree into nested MenuItems/MenuItem XML through renderMenu. It
 * marks the current item and its ancestors as selected, then transforms the result with the
 * stylesheet at XsltPath, passing Datetime, Guid and Lang. A link target and an image can be
 * embedded in an item's tooltip as bracketed tags.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Xsl;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using CydaVik.IXTEREN.Tools.Utils;
using Microsoft.SharePoint.Navigation;

namespace CydaVik.IXTEREN.Controls
{
    [ToolboxData("<{0}:Navigation runat=\"server\" />")]
    public class Navigation : Menu
    {
        /// <summary>
        /// Key of the current site map node. Render sets it before renderMenu compares items
        /// against it.
        /// </summary>
        private string _currentNodeKey = String.Empty;

        [Description("Relative url to xslt file")]
        [Category("Config")]
        [Browsable(true)]        
        [DefaultValue("/xsltDocs/Navigation.xslt")]
        public string XsltPath
        {
            get
            {
                return _xsltPath;
            }
            set
            {
                // An empty string is ignored, and the previous path is kept.
                _xsltPath = value != "" ? value : _xsltPath;
            }
        }
        private string _xsltPath = "/xsltDocs/Navigation.xslt";

        protected override void Render(HtmlTextWriter htmlTextWriter)
        {
            SiteMapDataSource dataSource = GetDataSource() as SiteMapDataSource;
            SiteMapProvider provider = dataSource.Provider;
            SiteMapNode currentNode = provider.CurrentNode;
            _currentNodeKey = currentNode.Key;

            XmlDocument xmlDocument = new XmlDocument();

            // CurrentLevel starts at -1 and is overwritten with the depth of the item that matches
            // the current node, if there is one.
            XmlNode xmlMenuItems = AddXmlNode(xmlDocument, xmlDocument, "MenuItems");
            AddXmlAttribute(xmlDocument, xmlMenuItems, "CurrentKey", _currentNodeKey);
            AddXmlAttribute(xmlDocument, xmlMenuItems, "CurrentLevel", "-1");
            AddXmlAttribute(xmlDocument, xmlMenuItems, "Level", "-1");
            AddXmlAttribute(xmlDocument, xmlMenuItems, "ParentKey", "");

            MenuItemCollection items = Items;
            if (items.Count > 0)
            {
                foreach (MenuItem menuItem in items)
                {
                    renderMenu(menuItem, xmlDocument, xmlMenuItems);
                }
            }

            XslCompiledTransform xslt = XmlUtil.GetXsltDocument(SPContext.Current.Web, XsltPath);
            XsltArgumentList xsltargs = new XsltArgumentList();
            xsltargs.AddParam("Datetime", "", System.DateTime.Now.ToLongDateString());
            xsltargs.AddParam("Guid", "", System.Guid.NewGuid().ToString());
            xsltargs.AddParam("Lang", "", SPContext.Current.Web.Locale.Name);

            StringBuilder result = XmlUtil.TransformXslt(xslt, xmlDocument.InnerXml, xsltargs);
            htmlTextWriter.Write(result.ToString());
        }

        #region private helper methods
        private void renderMenu(MenuItem item, XmlDocument xmlDocument, XmlNode xmlNode)
        {
            string imageUrl = item.ImageUrl;
            string target = item.Target;
            string toolTip = SPEncode.HtmlDecode(item.ToolTip);

            if (toolTip.IndexOf(']') > -1) // no brace no parameter!
            {
                // The tooltip "Home [target:_blank] [img:/i.png]" yields target "_blank", image
                // "/i.png" and tooltip "Home  " with both tags removed.
                ExtractInfo(ref toolTip, ref target, "[target:");
                ExtractInfo(ref toolTip, ref imageUrl, "[img:");
            }

            XmlNode xmlMenuItem = AddXmlNode(xmlDocument, xmlNode, "MenuItem");
            // Tag values override the item's own ImageUrl and Target. Without a tag, these keep
            // their original values.
            AddXmlAttribute(xmlDocument, xmlMenuItem, "ImageUrl", imageUrl);
            AddXmlAttribute(xmlDocument, xmlMenuItem, "Url", item.NavigateUrl);
            AddXmlAttribute(xmlDocument, xmlMenuItem, "Target", target);
            AddXmlAttribute(xmlDocument, xmlMenuItem, "Title", SPEncode.HtmlDecode(item.Text));
            AddXmlAttribute(xmlDocument, xmlMenuItem, "ToolTip", toolTip);
            AddXmlAttribute(xmlDocument, xmlMenuItem, "Level", item.Depth.ToString());
            AddXmlAttribute(xmlDocument, xmlMenuItem, "Selected", item.Selected.ToString());
            AddXmlAttribute(xmlDocument, xmlMenuItem, "Key", item.DataPath);
            // Attributes.Append replaces an existing attribute of the same name, so these defaults
            // are overwritten below when a parent or a selection applies.
            AddXmlAttribute(xmlDocument, xmlMenuItem, "ParentKey", "");
            if (item.Parent != null)
            {
                AddXmlAttribute(xmlDocument, xmlMenuItem, "ParentKey", item.Parent.DataPath);
            }

            // Keys compare case-insensitively. An exact match also sets the root's CurrentLevel to
            // this item's depth.
            if (item.DataPath.ToLower() == _currentNodeKey.ToLower())
            {
                AddXmlAttribute(xmlDocument, xmlMenuItem, "Selected", "True");
                // The document has no declaration, so ChildNodes[0] is the root MenuItems element.
                AddXmlAttribute(xmlDocument, xmlDocument.ChildNodes[0], "CurrentLevel", item.Depth.ToString());
            }
            else if ((_currentNodeKey.ToLower() + "/").StartsWith(item.DataPath.ToLower().TrimEnd('/') + "/"))
            {
                AddXmlAttribute(xmlDocument, xmlMenuItem, "Selected", "True");
            }

            // Children go in a nested MenuItems element whose Level is one deeper and whose
            // ParentKey is this item's key.
            if (item.ChildItems.Count > 0)
            {
                XmlNode xmlMenuItems = AddXmlNode(xmlDocument, xmlMenuItem, "MenuItems");
                AddXmlAttribute(xmlDocument, xmlMenuItems, "Level", (item.Depth + 1).ToString());
                AddXmlAttribute(xmlDocument, xmlMenuItems, "ParentKey", item.DataPath);

                foreach (MenuItem childItem in item.ChildItems)
                {
                    renderMenu(childItem, xmlDocument, xmlMenuItems);
                }
            }
        }

        private XmlNode AddXmlNode(XmlDocument xmlDocument, XmlNode xmlNode, string nodeName)
        {
            XmlElement xmlElement = xmlDocument.CreateElement(nodeName);
            return xmlNode.AppendChild(xmlElement);
        }

        private void AddXmlAttribute(XmlDocument xmlDocument, XmlNode xmlNode, string attributeName, string attributeValue)
        {
            XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(attributeName);
            xmlAttribute.Value = attributeValue;
            xmlNode.Attributes.Append(xmlAttribute);
        }

        private void ExtractInfo(ref string refToExtract, ref string refToFill, string parameterToExtract)
        {
            // The parameter is found case-insensitively. The tag then runs from the first '[' at
            // that position to the first ']' after it, and every occurrence of that exact text is
            // removed.
            int parameterPosition = refToExtract.ToLower().IndexOf(parameterToExtract.ToLower());
            if (parameterPosition > -1)
            {
                string extractedTag = string.Empty;
                //extract parameter from tooltip
                //value is prased between two brackets []
                int tagStart = refToExtract.IndexOf('[', parameterPosition);
                extractedTag = refToExtract.Substring(tagStart, refToExtract.IndexOf(']', parameterPosition) - tagStart + 1);
                refToExtract = refToExtract.Replace(extractedTag, "");
                extractedTag = extractedTag.Replace("[", "");
                extractedTag = extractedTag.Replace("]", "");
                string[] infos = extractedTag.Split(new char[] { ':' }, 2);
                if (infos[1].Length > 0)
                {
                    refToFill = infos[1];
                }
            }
        }
        #endregion
    }
}
