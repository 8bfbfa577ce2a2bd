using System;
using System.Data;
using System.Text;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The paging bar of the lists: "共 N 条记录 ... 第 p/n 页" with first / previous / next / last
    /// links. The link address is the caller's, with "pageindex" (at its end or before a '&amp;')
    /// given the page number: "List.aspx?a=1&amp;pageindex" -> "List.aspx?a=1&amp;pageindex=2".
    /// </summary>
    public class CurrPageLinks
    {
        private static readonly CurrPageLinks _instance = new CurrPageLinks();

        public static CurrPageLinks instance
        {
            get { return _instance; }
        }

        public string CurrPageLink(int pageIndex, int pageSize, int recordCount, string text, string url)
        {
            return CurrPageLinkStr(pageIndex, pageSize, recordCount, text, url, false);
        }

        public string CurrPageLinkStr(int pageIndex, int pageSize, int recordCount, string text, string url)
        {
            return CurrPageLinkStr(pageIndex, pageSize, recordCount, text, url, false);
        }

        /// <summary>The paging bar; with showGoto a list of all pages lets the visitor jump to one.</summary>
        public string CurrPageLinkStr(int pageIndex, int pageSize, int recordCount, string text, string url, bool showGoto)
        {
            int pages = pageSize > 0 ? Math.Max(1, (recordCount + pageSize - 1) / pageSize) : 1;
            int page = Math.Min(Math.Max(pageIndex, 1), pages);
            StringBuilder sb = new StringBuilder("<div class=\"pagelinks\">共<b>" + recordCount + "</b>" + text
                + "&nbsp;&nbsp;第<b>" + page + "</b>/" + pages + "页&nbsp;&nbsp;");
            sb.Append(Link(url, 1, "首页", page > 1)).Append(" ").Append(Link(url, page - 1, "上一页", page > 1)).Append(" ")
                .Append(Link(url, page + 1, "下一页", page < pages)).Append(" ").Append(Link(url, pages, "尾页", page < pages));
            if (showGoto && pages > 1)
            {
                sb.Append("&nbsp;转到<select onchange=\"location.href=this.value\">");
                for (int i = 1; i <= pages; i++)
                    sb.Append("<option value=\"" + PageUrl(url, i) + "\"" + (i == page ? " selected=\"selected\"" : "") + ">" + i + "</option>");
                sb.Append("</select>页");
            }
            return sb.Append("</div>").ToString();
        }

        /// <summary>Rows pageIndex (1-based) of the table cut into pages of pageSize rows.</summary>
        public DataTable GetPagedTable(DataTable dt, int pageIndex, int pageSize)
        {
            return StaticFun.SubTable(dt, pageSize, (Math.Max(pageIndex, 1) - 1) * pageSize);
        }

        private static string Link(string url, int page, string text, bool enabled)
        {
            return enabled ? "<a href=\"" + PageUrl(url, page) + "\">" + text + "</a>" : text;
        }

        private static string PageUrl(string url, int page)
        {
            string u = url ?? "";
            int at = u.EndsWith("pageindex") ? u.Length - 9 : u.IndexOf("pageindex&", StringComparison.Ordinal);
            string link = at < 0 ? u + (u.Contains("?") ? "&" : "?") + "pageindex=" + page : u.Substring(0, at) + "pageindex=" + page + u.Substring(at + 9);
            return link.Replace("&", "&amp;").Replace("\"", "&quot;");
        }
    }
}
