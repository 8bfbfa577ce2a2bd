using System;
using System.Data;
using System.Text;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A list shown a page at a time: Query fetches one page and remembers the count; Links gives
    /// the page links under it ("?Page=n" followed by the list's own filters).
    /// </summary>
    public class Paging
    {
        public int RecordCount;
        public int PageIndex = 1;
        public int PageSize = 15;

        /// <summary>
        /// One page (1-based, kept within the pages there are) of the table's rows, numbered by
        /// "row". where is empty or starts with "Where"; order is an ORDER BY list.
        /// </summary>
        public DataTable Query(Conn conn, string table, string where, string order, int pageIndex, int pageSize)
        {
            if (pageSize > 0) PageSize = pageSize;
            RecordCount = conn.ExecuteCount("select count(*) from " + table + " " + where);
            int pages = Math.Max(1, (RecordCount + PageSize - 1) / PageSize);
            PageIndex = Math.Min(Math.Max(1, pageIndex), pages);
            int first = (PageIndex - 1) * PageSize + 1, last = PageIndex * PageSize;
            return conn.GetDataTable("select * from (select ROW_NUMBER() OVER (order by " + order + ") as row, " + table + ".* from " + table + " "
                + where + ") as t where row between " + first + " and " + last + " order by row");
        }

        /// <summary>The links for the last Query.</summary>
        public string Links(string linkHead, string what, string unit, bool summary)
        {
            return Html(RecordCount, PageSize, PageIndex, linkHead, what, unit, summary);
        }

        /// <summary>
        /// "共 N {unit}{what} 每页 M {unit} 第 p/P 页" (left out when summary is false), then first,
        /// previous, up to nine page numbers, next and last. linkHead is appended to each link
        /// (the filters, each "&amp;Name=value").
        /// </summary>
        public static string Html(int recordCount, int pageSize, int pageIndex, string linkHead, string what, string unit, bool summary)
        {
            string head = linkHead ?? "";
            int pages = Math.Max(1, (recordCount + pageSize - 1) / pageSize);
            StringBuilder sb = new StringBuilder("<div class=\"pagePanel\">");
            if (summary)
                sb.Append("共 " + recordCount + " " + unit + what + " 每页 " + pageSize + " " + unit + " 第 " + pageIndex + "/" + pages + " 页 ");
            Func<int, string, string> link = (page, text) => "<a href=\"?Page=" + page + head + "\">" + text + "</a> ";
            if (pageIndex > 1)
                sb.Append(link(1, "首页")).Append(link(pageIndex - 1, "上一页"));
            else
                sb.Append("首页 上一页 ");
            int from = Math.Max(1, pageIndex - 4), to = Math.Min(pages, pageIndex + 4);
            for (int i = from; i <= to; i++)
                sb.Append(i == pageIndex ? "<b>" + i + "</b> " : link(i, i.ToString()));
            if (pageIndex < pages)
                sb.Append(link(pageIndex + 1, "下一页")).Append(link(pages, "尾页"));
            else
                sb.Append("下一页 尾页");
            sb.Append("</div>");
            return sb.ToString();
        }
    }
}
