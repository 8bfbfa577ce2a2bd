using System;
using System.Data;
using System.Text;

namespace MelneNex.Web
{
    /// <summary>
    /// The page links under a list. The URL ends with the page parameter's name
    /// ("list.aspx?tag=Now&amp;pageindex"): each link appends "=" and the page number.
    /// </summary>
    public class CurrPageLinks
    {
        public static readonly CurrPageLinks instance = new CurrPageLinks();

        /// <summary>"共 N unit 页次 p/P", first, previous, up to ten numbered pages, next, last.</summary>
        public string CurrPageLink(int currPage, int pageSize, int recordCount, string unit, string url)
        {
            int pages = PageCount(pageSize, recordCount);
            if (currPage < 1) currPage = 1;
            if (currPage > pages) currPage = pages;
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"pager\">共 " + recordCount + " " + unit + " 页次 " + currPage + "/" + pages + " ");
            sb.Append(Link(url, 1, "首页", currPage > 1) + " " + Link(url, currPage - 1, "上一页", currPage > 1) + " ");
            int first = Math.Max(1, currPage - 4), last = Math.Min(pages, first + 9);
            for (int i = first; i <= last; i++)
                sb.Append(i == currPage ? "<b>" + i + "</b> " : Link(url, i, i.ToString(), true) + " ");
            sb.Append(Link(url, currPage + 1, "下一页", currPage < pages) + " " + Link(url, pages, "尾页", currPage < pages));
            return sb.Append("</div>").ToString();
        }

        public string CurrPageLinkStr(int currPage, int pageSize, int recordCount, string unit, string url)
        {
            return CurrPageLink(currPage, pageSize, recordCount, unit, url);
        }

        /// <summary>With showJump, a list of the pages follows that goes to the page chosen.</summary>
        public string CurrPageLinkStr(int currPage, int pageSize, int recordCount, string unit, string url, bool showJump)
        {
            string links = CurrPageLink(currPage, pageSize, recordCount, unit, url);
            if (!showJump) return links;
            StringBuilder sb = new StringBuilder(" 转到 <select onchange=\"location.href=this.value\">");
            for (int i = 1; i <= PageCount(pageSize, recordCount); i++)
                sb.Append("<option value=\"" + url + "=" + i + "\"" + (i == currPage ? " selected=\"selected\"" : "") + ">" + i + "</option>");
            return links.Replace("</div>", sb.Append("</select></div>").ToString());
        }

        /// <summary>The rows of that page (1 = the first) of the table.</summary>
        public DataTable GetPagedTable(DataTable dt, int pageIndex, int pageSize)
        {
            DataTable page = dt.Clone();
            int start = (Math.Max(pageIndex, 1) - 1) * pageSize;
            for (int i = start; i < dt.Rows.Count && i < start + pageSize; i++)
                page.ImportRow(dt.Rows[i]);
            return page;
        }

        private static int PageCount(int pageSize, int recordCount)
        {
            return pageSize < 1 || recordCount < 1 ? 1 : (recordCount + pageSize - 1) / pageSize;
        }

        private static string Link(string url, int page, string text, bool enabled)
        {
            return enabled ? "<a href=\"" + url + "=" + page + "\">" + text + "</a>" : text;
        }
    }
}
