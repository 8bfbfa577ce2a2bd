using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The product boxes' queries (the hot and new goods lists): each call opens and closes a connection of its own.</summary>
    public static class CommonProduct
    {
        /// <summary>The rows of the box's own query.</summary>
        public static DataTable GetSqlString(string sql)
        {
            using (Conn conn = new Conn()) return conn.GetDataTable(sql);
        }
    }
}
