using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>
    /// Paging over the pages' own queries: a "select count(*) from ..." for the total, and a select
    /// whose rows are numbered by ROW_NUMBER() OVER (...) in a column (usually "row").
    /// </summary>
    public class ClientByPage
    {
        /// <summary>The number the count query gives.</summary>
        public int GetListCount(string strSql)
        {
            using (Conn conn = new Conn())
                return conn.ExecuteCount(strSql);
        }

        /// <summary>The rows of the query numbered startIndex to endIndex (1-based, both included), in that order.</summary>
        public DataTable GetListPage(string strSql, string rowName, int startIndex, int endIndex)
        {
            using (Conn conn = new Conn())
                return conn.GetDataTable("select * from (" + strSql + ") as T where T." + rowName + " between " + startIndex + " and " + endIndex
                    + " order by T." + rowName);
        }
    }
}
