using System;
using System.Data;
using System.IO;
using System.Web;
using System.Xml;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The site settings. The settings table HL_Config holds one row with one column per setting
    /// (GetSiteConfig). The XML file ~/App_Data/SiteConfig.config (root SiteConfigInfo) holds the
    /// settings read by path (GetSiteString): where the file or the node is missing, the HL_Config
    /// column named like the path's last step answers (e.g. "SiteConfigInfo/CityArea" -> CityArea).
    /// </summary>
    public class SiteConfigBll : IDisposable
    {
        public SiteConfigBll()
        {
        }

        /// <summary>The settings table HL_Config (one row, one column per setting).</summary>
        public DataTable GetSiteConfig()
        {
            using (Conn conn = new Conn()) return conn.GetDataTable("select * from HL_Config");
        }

        /// <summary>The full path of ~/App_Data/SiteConfig.config.</summary>
        public static string ConfigFile
        {
            get
            {
                return HttpContext.Current != null
                    ? HttpContext.Current.Server.MapPath("~/App_Data/SiteConfig.config")
                    : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "SiteConfig.config");
            }
        }

        private static XmlDocument Load(bool create)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            string file = ConfigFile;
            if (File.Exists(file))
            {
                xml.Load(file);
                return xml;
            }
            if (!create) return null;
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));
            xml.AppendChild(xml.CreateElement("SiteConfigInfo"));
            return xml;
        }

        private static void Save(XmlDocument xml)
        {
            string file = ConfigFile;
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            xml.Save(file);
        }

        /// <summary>
        /// The setting at that path ("SiteConfigInfo/CityArea"): the node's text in
        /// SiteConfig.config, else the HL_Config column named like the last step, else "".
        /// </summary>
        public string GetSiteString(string xpath)
        {
            if (string.IsNullOrEmpty(xpath)) return "";
            try
            {
                XmlDocument xml = Load(false);
                XmlNode node = xml == null ? null : xml.SelectSingleNode(xpath);
                if (node != null) return node.InnerText;
            }
            catch (XmlException)
            {
            }
            catch (System.Xml.XPath.XPathException)
            {
            }
            string name = xpath.Substring(xpath.LastIndexOf('/') + 1);
            DataTable dt = GetSiteConfig();
            if (dt.Rows.Count == 0 || !dt.Columns.Contains(name) || dt.Rows[0][name] == DBNull.Value) return "";
            return dt.Rows[0][name].ToString();
        }

        /// <summary>
        /// Sets the node at that path in SiteConfig.config (made, with the file, when missing), and
        /// the HL_Config column named like the last step when there is one.
        /// </summary>
        public bool UpDateConfigNode(string xpath, string value)
        {
            if (string.IsNullOrEmpty(xpath)) return false;
            XmlDocument xml = Load(true);
            SetNode(xml, xpath, value);
            Save(xml);
            string name = xpath.Substring(xpath.LastIndexOf('/') + 1);
            DataTable dt = GetSiteConfig();
            // The column name comes from the table itself, not from the caller.
            foreach (DataColumn column in dt.Columns)
            {
                if (string.Equals(column.ColumnName, name, StringComparison.OrdinalIgnoreCase))
                {
                    using (Conn conn = new Conn())
                        conn.Execute("update HL_Config set " + column.ColumnName + "=@Value",
                            conn.CreateParameter("@Value", DbType.String, value ?? ""));
                    break;
                }
            }
            return true;
        }

        // Finds or makes each element of a plain "A/B/C" path and sets the last one's text.
        private static void SetNode(XmlDocument xml, string xpath, string value)
        {
            string[] steps = xpath.Trim('/').Split('/');
            XmlNode parent = xml;
            for (int i = 0; i < steps.Length; i++)
            {
                XmlNode next = null;
                foreach (XmlNode child in parent.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element && child.Name == steps[i]) { next = child; break; }
                }
                if (next == null)
                {
                    if (parent == xml && xml.DocumentElement != null)
                        throw new ArgumentException("The path does not start at the root " + xml.DocumentElement.Name + ": " + xpath);
                    next = parent.AppendChild(xml.CreateElement(steps[i]));
                }
                parent = next;
            }
            parent.InnerText = value ?? "";
        }

        /// <summary>
        /// Sets the template of each page (the nodes under SiteConfigInfo/TemplateSetList), in the
        /// order the template-project page passes them.
        /// </summary>
        public bool UpdateTemplateSet(string UserReg, string Login, string Password, string ShowProduct, string Sell,
            string ProductCompare, string CategoryList, string ProductList, string ShopList, string ShopBuy, string ShopIndex,
            string Index, string SpecialDefault, string Browseoffer, string SearchProduct, string Article, string ArticleList,
            string ShopReview, string ShopIntro, string MemberIndex, string IdentifySuccess, string IdentifyCompany,
            string IdentifyUser, string IdentifyAgree, string IdentifyChoose, string PublishPreview, string Announce,
            string CommonShopIndex, string SeniorShopIndex, string ClassChoose, string SaleProduct, string EditProduct,
            string IdentifyAlert, string SearchShop, string ShopAllMessage, string RequestProduct, string ShopingCar,
            string AdminError, string AdminSuccess, string ShopError, string ShopSuccess, string MemberError, string MemberSuccess)
        {
            string[,] nodes =
            {
                { "UserReg", UserReg }, { "Login", Login }, { "Password", Password }, { "ShowProduct", ShowProduct },
                { "Sell", Sell }, { "ProductCompare", ProductCompare }, { "CategoryList", CategoryList },
                { "ProductList", ProductList }, { "ShopList", ShopList }, { "ShopBuy", ShopBuy }, { "ShopIndex", ShopIndex },
                { "Index", Index }, { "SpecialDefault", SpecialDefault }, { "Browseoffer", Browseoffer },
                { "SearchProduct", SearchProduct }, { "Article", Article }, { "ArticleList", ArticleList },
                { "ShopReview", ShopReview }, { "ShopIntro", ShopIntro }, { "MemberIndex", MemberIndex },
                { "IdentifySuccess", IdentifySuccess }, { "IdentifyCompany", IdentifyCompany }, { "IdentifyUser", IdentifyUser },
                { "IdentifyAgree", IdentifyAgree }, { "IdentifyChoose", IdentifyChoose }, { "PublishPreview", PublishPreview },
                { "Announce", Announce }, { "CommonShopIndex", CommonShopIndex }, { "SeniorShopIndex", SeniorShopIndex },
                { "ClassChoose", ClassChoose }, { "SaleProduct", SaleProduct }, { "EditProduct", EditProduct },
                { "IdentifyAlert", IdentifyAlert }, { "SearchShop", SearchShop }, { "ShopAllMessage", ShopAllMessage },
                { "RequestProduct", RequestProduct }, { "ShopingCar", ShopingCar }, { "AdminError", AdminError },
                { "AdminSuccess", AdminSuccess }, { "ShopError", ShopError }, { "ShopSuccess", ShopSuccess },
                { "MemberError", MemberError }, { "MemberSuccess", MemberSuccess }
            };
            XmlDocument xml = Load(true);
            string root = xml.DocumentElement.Name;
            for (int i = 0; i < nodes.GetLength(0); i++)
                SetNode(xml, root + "/TemplateSetList/" + nodes[i, 0], nodes[i, 1]);
            Save(xml);
            return true;
        }

        /// <summary>Nothing to release: every call opens and closes its own connection.</summary>
        public void Dispose()
        {
        }
    }
}
