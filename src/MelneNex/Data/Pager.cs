using System;
using System.Collections;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Data
{
    /// <summary>
    /// A page of a query described by a Hashtable: tblName (the FROM list), seleName (the columns),
    /// fldName (the column to sort by), OrderType (0 ascending, 1 descending), strWhere (the
    /// conditions without "where", "" for none), PageSize and PageIndex (1-based), and IsCount
    /// (1: Query gives the count instead of the rows).
    /// </summary>
    public class Pager
    {
        private static string Where(Hashtable ht)
        {
            string where = Convert.ToString(ht["strWhere"]);
            return string.IsNullOrWhiteSpace(where) ? "" : " where " + where;
        }

        /// <summary>The rows of the page (or, with IsCount 1, one cell: the count).</summary>
        public DataTable Query(Hashtable ht)
        {
            using (Conn conn = new Conn())
            {
                if (StaticFun.ToInt32(ht["IsCount"]) == 1)
                    return conn.GetDataTable("select count(*) as Total from " + ht["tblName"] + Where(ht));
                int size = Math.Max(1, StaticFun.ToInt32(ht["PageSize"])), index = Math.Max(1, StaticFun.ToInt32(ht["PageIndex"]));
                string order = ht["fldName"] + (StaticFun.ToInt32(ht["OrderType"]) == 1 ? " desc" : " asc");
                return conn.GetDataTable("select * from (select ROW_NUMBER() OVER (order by " + order + ") as RowNum, t.* from (select " + ht["seleName"]
                    + " from " + ht["tblName"] + Where(ht) + ") as t) as p where RowNum between " + ((index - 1) * size + 1) + " and " + (index * size)
                    + " order by RowNum");
            }
        }

        /// <summary>How many rows the query has.</summary>
        public int QueryRecordCount(Hashtable ht)
        {
            using (Conn conn = new Conn())
                return conn.ExecuteCount("select count(*) from " + ht["tblName"] + Where(ht));
        }
    }
}
