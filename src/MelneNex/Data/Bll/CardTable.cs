using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>
    /// The lists of a card table. A where text is the pages' own SQL condition (blank: all rows);
    /// "rowid" numbers the rows in the order of the table's key.
    /// </summary>
    public abstract class CardTable
    {
        protected readonly string Table;
        private readonly string key;

        protected CardTable(string table, string key)
        {
            Table = table;
            this.key = key;
        }

        private static string Where(string where)
        {
            return string.IsNullOrWhiteSpace(where) ? "" : " where " + where;
        }

        /// <summary>The rows in the order of the key.</summary>
        public DataSet GetList(string where)
        {
            return GetList("*", where);
        }

        public DataSet GetList(string fields, string where)
        {
            return Conn.Query("select " + fields + " from " + Table + Where(where) + " order by " + key);
        }

        /// <summary>The first top rows with their rowid, in the order given (e.g. "rowid asc").</summary>
        public DataSet GetListRowid(int top, string where, string order)
        {
            return Conn.Query("select top " + top + " row_number() over(order by " + key + ") as rowid, * from " + Table + Where(where) + " order by " + order);
        }

        /// <summary>
        /// One page (1-based) of the rows sorted by orderField (SortType.Asc / Desc) in Tables[0], and
        /// the number of all matching rows in Tables[1].
        /// </summary>
        public DataSet PageOrderList(int pageSize, int pageIndex, string orderField, int sortType, string where)
        {
            string order = orderField + (sortType == SortType.Desc ? " desc" : " asc");
            return Conn.Query("select * from (select row_number() over(order by " + key + ") as rowid, * from " + Table + Where(where) + ") t"
                + " order by " + order + " offset " + (pageIndex - 1) * pageSize + " rows fetch next " + pageSize + " rows only;"
                + " select count(*) from " + Table + Where(where));
        }
    }
}
