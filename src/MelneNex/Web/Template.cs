using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Xml;
using System.Xml.Xsl;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Page templates: HTML files (with server controls) under the setting TemplateDir. A page's
    /// template file is named by SiteConfigInfo/TemplateSetList/&lt;name&gt; in the site settings, else
    /// &lt;name&gt;.html. In a template, {HL.Config.X} is the setting X, {HL.Label ID="n" p="v" } the
    /// output of the label n (HL_Label) with its parameter p set to v, and {HL.PageLabel ID="n" } the
    /// text of the page label n (HL_PageLabel), whose own tags count as the template's.
    /// </summary>
    public static class Template
    {
        private static readonly Regex LabelTag = new Regex(@"\{HL\.Label\b[^}]*\}", RegexOptions.IgnoreCase);
        private static readonly Regex PageLabelTag = new Regex(@"\{HL\.PageLabel\b[^}]*\}", RegexOptions.IgnoreCase);
        private static readonly Regex ConfigTag = new Regex(@"\{HL\.Config\.(\w+)\}", RegexOptions.IgnoreCase);
        private static readonly Regex Attribute = new Regex(@"(\w+)\s*=\s*""([^""]*)""");
        private static readonly object CacheLock = new object();

        /// <summary>The site path of the page's template file.</summary>
        public static string GetTemplatePath(string name)
        {
            string file = new SiteConfigBll().GetSiteString("SiteConfigInfo/TemplateSetList/" + name);
            if (file == "") file = name + ".html";
            return StaticFun.IsNull(StaticFunApp.SiteConfig["TemplateDir"]).TrimEnd('/', '\\') + "/" + file;
        }

        /// <summary>The text of the template file at that site path ('\' counts as '/').</summary>
        public static string GetTemplate(string path)
        {
            return File.ReadAllText(Fetch.GetTruePath(path), Encoding.UTF8);
        }

        /// <summary>Shows the page's template (see GetTemplatePath) on the page: see BindTextToPage.</summary>
        public static void BindTemplateToPage(Page page, string name)
        {
            BindTextToPage(page, GetTemplate(GetTemplatePath(name)));
        }

        /// <summary>
        /// Turns the template's tags into their content, builds its controls and puts them into
        /// the page's PlaceHolder "TemplateHolder" (or, without one, at the end of the page), where
        /// Page.FindControl finds them. The text is built as a user control kept in
        /// ~/App_Data/TemplateCache/ under the MD5 of its content (Mono's ParseControl can't build
        /// text), so each version of a template is compiled once.
        /// </summary>
        public static void BindTextToPage(Page page, string text)
        {
            string content = "<%@ Control Language=\"C#\" %>" + Environment.NewLine + TransferLabelToHtml(text, false);
            string path = "~/App_Data/TemplateCache/" + Text.Md5(content) + ".ascx";
            string file = Fetch.GetTruePath(path);
            lock (CacheLock)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, content, new UTF8Encoding(false));
                }
            }
            Control controls = page.LoadControl(path);
            Control holder = page.FindControl("TemplateHolder") ?? page;
            while (controls.Controls.Count > 0) holder.Controls.Add(controls.Controls[0]);
        }

        /// <summary>
        /// The text with each {HL.PageLabel ...}, {HL.Config.X} and {HL.Label ...} tag replaced by its
        /// content; tags in that content are replaced in turn, five levels deep at most.
        /// </summary>
        public static string TransferLabelToHtml(string text, bool useCache)
        {
            DataRow config = StaticFunApp.SiteConfig;
            string result = text ?? "";
            for (int level = 0; level < 5; level++)
            {
                string next = PageLabelTag.Replace(result, m =>
                {
                    Match id = Attribute.Match(m.Value);
                    DataTable dt = id.Success ? new PageLabelBll().GetPageLabelByName(id.Groups[2].Value) : null;
                    return dt != null && dt.Rows.Count > 0 ? StaticFun.IsNull(dt.Rows[0]["Template"]) : "";
                });
                next = ConfigTag.Replace(next, m => config.Table.Columns.Contains(m.Groups[1].Value) ? StaticFun.IsNull(config[m.Groups[1].Value]) : m.Value);
                next = LabelTag.Replace(next, m => GetContentFormLabel(m.Value, "", "", useCache));
                if (next == result) break;
                result = next;
            }
            return result;
        }

        /// <summary>
        /// The output of the label tag {HL.Label ID="n" p="v" }. xmlDefine is the label's definition
        /// (root: LabelDataType, SqlStr, parms/name + parms/default) and template its template; empty
        /// ones are read from the HL_Label row named n. A "static" label (or one without SqlStr) gives
        /// its template; any other runs SqlStr (parameters as @name) and transforms the rows
        /// (/NewDataSet/Table) with the template as XSLT, the parameters passed as xsl:param; in a
        /// static label's template {$p} stands for the parameter p.
        /// Cached for the label's CacheTime seconds when useCache is true.
        /// </summary>
        public static string GetContentFormLabel(string labelTag, string xmlDefine, string template, bool useCache)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Attribute.Matches(labelTag ?? "")) values[m.Groups[1].Value] = m.Groups[2].Value;
            string id;
            values.TryGetValue("ID", out id);
            int cacheTime = 0;
            if (string.IsNullOrEmpty(xmlDefine) || string.IsNullOrEmpty(template))
            {
                DataTable dt;
                using (Conn conn = new Conn())
                    dt = conn.GetDataTable("select * from HL_Label where Name=@Name", conn.CreateParameter("@Name", DbType.String, id ?? ""));
                if (dt.Rows.Count == 0) return "";
                if (string.IsNullOrEmpty(xmlDefine)) xmlDefine = StaticFun.IsNull(dt.Rows[0]["Define"]);
                if (string.IsNullOrEmpty(template)) template = StaticFun.IsNull(dt.Rows[0]["Template"]);
                cacheTime = StaticFun.ToInt32(dt.Rows[0]["CacheTime"]);
            }
            string key = "Label:" + labelTag;
            if (useCache && DataCache.GetCache(key) != null) return (string)DataCache.GetCache(key);
            XmlDocument define = new XmlDocument();
            define.XmlResolver = null;
            define.LoadXml(string.IsNullOrEmpty(xmlDefine) ? "<root />" : xmlDefine);
            XsltArgumentList args = new XsltArgumentList();
            List<IDbDataParameter> parameters = new List<IDbDataParameter>();
            Dictionary<string, string> parmValues = new Dictionary<string, string>();
            string sql = Node(define, "root/SqlStr");
            string output;
            using (Conn conn = new Conn())
            {
                foreach (XmlNode parm in define.SelectNodes("root/parms"))
                {
                    string name = Node(parm, "name"), value;
                    if (name == "") continue;
                    if (!values.TryGetValue(name, out value)) value = Node(parm, "default");
                    args.AddParam(name, "", value);
                    parmValues[name] = value;
                    if (sql.Contains("@" + name)) parameters.Add(conn.CreateParameter("@" + name, DbType.String, value));
                }
                if (Node(define, "root/LabelDataType") == "static" || sql == "")
                {
                    output = template;
                    foreach (KeyValuePair<string, string> p in parmValues) output = output.Replace("{$" + p.Key + "}", p.Value);
                }
                else
                {
                    DataSet rows = conn.GetDataSet(sql, parameters.ToArray());
                    rows.DataSetName = "NewDataSet";
                    rows.Tables[0].TableName = "Table";
                    XslCompiledTransform xslt = new XslCompiledTransform();
                    using (XmlReader reader = XmlReader.Create(new StringReader(template.Trim())))
                        xslt.Load(reader);
                    XmlDocument data = new XmlDocument();
                    data.LoadXml(rows.GetXml());
                    using (StringWriter writer = new StringWriter())
                    {
                        xslt.Transform(data, args, writer);
                        output = writer.ToString();
                    }
                }
            }
            if (useCache && cacheTime > 0) DataCache.SetCacheSecond(key, output, cacheTime, DataCache.NoSlidingExpiration);
            return output;
        }

        private static string Node(XmlNode parent, string path)
        {
            XmlNode node = parent.SelectSingleNode(path);
            return node == null ? "" : node.InnerText.Trim();
        }
    }
}
