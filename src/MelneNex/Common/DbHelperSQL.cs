using System.Data;

namespace MelneNex.Common
{
    /// <summary>One-off queries, each on a connection of its own.</summary>
    public static class DbHelperSQL
    {
        public static DataTable GetDataTable(string sql, params IDbDataParameter[] parameters)
        {
            using (Conn conn = new Conn()) return conn.GetDataTable(sql, parameters);
        }

        /// <summary>The first cell of the result (null when there is none).</summary>
        public static object GetSingle(string sql, params IDbDataParameter[] parameters)
        {
            return Conn.GetSingle(sql, parameters);
        }
    }
}
