using System;
using System.Collections;
using MelneNex.Common;

namespace MelneNex.Data
{
    /// <summary>
    /// One page of a query given by parts in a Hashtable: tblName (FROM), seleName (the columns),
    /// strWhere (the condition, "" for all), fldName (the column to sort by), OrderType (1
    /// descending, 0 ascending), PageSize and PageIndex (from 1).
    /// </summary>
    public class Pager
    {
        private static string Part(Hashtable ht, string key, string fallback)
        {
            string value = ht[key] == null ? "" : ht[key].ToString().Trim();
            return value == "" ? fallback : value;
        }

        private static string From(Hashtable ht)
        {
            string where = Part(ht, "strWhere", "");
            return " from " + Part(ht, "tblName", "") + (where == "" ? "" : " where " + where);
        }

        /// <summary>The page's rows.</summary>
        public System.Data.DataTable Query(Hashtable ht)
        {
            int size = Math.Max(1, StaticFun.ToInt32(ht["PageSize"], 10)), index = Math.Max(1, StaticFun.ToInt32(ht["PageIndex"], 1));
            string order = Part(ht, "fldName", "1") + (Part(ht, "OrderType", "1") == "0" ? " asc" : " desc");
            using (Conn conn = new Conn())
                return conn.GetDataTable("select * from (select ROW_NUMBER() OVER (order by " + order + ") as PagerRow," + Part(ht, "seleName", "*") + From(ht)
                    + ") as t where PagerRow between " + ((index - 1) * size + 1) + " and " + (index * size) + " order by PagerRow");
        }

        /// <summary>How many rows the query has in all.</summary>
        public int QueryRecordCount(Hashtable ht)
        {
            using (Conn conn = new Conn()) return conn.ExecuteCount("select count(*)" + From(ht));
        }
    }
}
