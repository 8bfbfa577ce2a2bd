using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// A back-office list shown a page at a time, optionally with columns of a second table joined
    /// on: "T left join SQL_LeftJoinTable on T.SQL_JoinField = SQL_LeftJoinTable.SQL_JoinField2",
    /// adding the SQL_LeftJoinField columns. GetDataTable fetches one page and remembers the count;
    /// ShowPagePanel gives the page links ("?Page=n" followed by P_LinkHead, the list's filters).
    /// </summary>
    public class Pagination
    {
        /// <summary>What the list counts, with its unit ("位会员", "记录").</summary>
        public string P_Object = "";
        /// <summary>The filters appended to each page link, each "&amp;Name=value".</summary>
        public string P_LinkHead = "";
        /// <summary>The number of rows the last GetDataTable matched.</summary>
        public int P_allNum;
        public int P_PageIndex = 1;
        public int P_PageSize = 15;

        public string SQL_LeftJoinTable = "";
        public string SQL_LeftJoinField = "";
        public string SQL_JoinField = "";
        public string SQL_JoinField2 = "";
        /// <summary>The table's columns to read (comma list; "" = all).</summary>
        public string SQL_Fields = "";
        /// <summary>Each of SQL_Fields gets the table's name before it; false: the fields are taken as written.</summary>
        public bool SQL_CloseTablePre = true;

        private static string Prefix(string table, string fields)
        {
            string[] items = fields.Split(',');
            for (int i = 0; i < items.Length; i++) items[i] = table + "." + items[i].Trim();
            return string.Join(",", items);
        }

        /// <summary>
        /// One page (1-based, kept within the pages there are) of the table's rows. where is empty or
        /// starts with "where"; order is an ORDER BY list ("" = the key column, newest first).
        /// </summary>
        public DataTable GetDataTable(string table, int pageIndex, int pageSize, string keyField, string where, string order,
            Conn conn, params IDbDataParameter[] param)
        {
            string fields = SQL_Fields == "" ? "*" : SQL_Fields;
            if (SQL_CloseTablePre) fields = Prefix(table, fields);
            string from = table;
            if (SQL_LeftJoinTable != "")
            {
                from += " left join " + SQL_LeftJoinTable + " on " + table + "." + SQL_JoinField + "=" + SQL_LeftJoinTable + "." + SQL_JoinField2;
                if (SQL_LeftJoinField != "") fields += "," + Prefix(SQL_LeftJoinTable, SQL_LeftJoinField);
            }
            from += " " + (where ?? "");
            if (string.IsNullOrEmpty(order)) order = table + "." + keyField + " desc";
            if (pageSize > 0) P_PageSize = pageSize;
            P_allNum = conn.ExecuteCount("select count(*) from " + from, param);
            int pages = Math.Max(1, (P_allNum + P_PageSize - 1) / P_PageSize);
            P_PageIndex = Math.Min(Math.Max(1, pageIndex), pages);
            int first = (P_PageIndex - 1) * P_PageSize + 1, last = P_PageIndex * P_PageSize;
            return conn.GetDataTable("select * from (select ROW_NUMBER() OVER (order by " + order + ") as row, " + fields + " from " + from
                + ") as t where row between " + first + " and " + last + " order by row", param);
        }

        /// <summary>The links for the last GetDataTable.</summary>
        public string ShowPagePanel()
        {
            return Paging.Html(P_allNum, P_PageSize, P_PageIndex, P_LinkHead, P_Object, "", true);
        }
    }
}
