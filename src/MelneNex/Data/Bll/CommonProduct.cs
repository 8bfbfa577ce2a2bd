using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The product boxes' own queries (the SQL is the caller's).</summary>
    public static class CommonProduct
    {
        /// <summary>The rows the query gives.</summary>
        public static DataTable GetSqlString(string sql)
        {
            using (Conn conn = new Conn()) return conn.GetDataTable(sql);
        }
    }
}
