using System;
using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The base of the business classes of the buying pages. Built with a page's Conn they work on
    /// that connection; built without one each call opens and closes a connection of its own.
    /// The SQL names its values @p0, @p1, ... in the order given (int, decimal, DateTime, bool as
    /// 1/0, anything else as text).
    /// </summary>
    public abstract class BllBase
    {
        private readonly Conn conn;

        protected BllBase()
        {
        }

        protected BllBase(Conn conn)
        {
            this.conn = conn;
        }

        protected T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        protected static IDbDataParameter[] Parameters(Conn c, object[] values)
        {
            IDbDataParameter[] ps = new IDbDataParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                object v = values[i] is bool ? ((bool)values[i] ? 1 : 0) : values[i];
                DbType type = v is int ? DbType.Int32 : v is decimal ? DbType.Decimal : v is DateTime ? DbType.DateTime : DbType.String;
                ps[i] = c.CreateParameter("@p" + i, type, v);
            }
            return ps;
        }

        protected DataTable Table(string sql, params object[] values)
        {
            return Use(c => c.GetDataTable(sql, Parameters(c, values)));
        }

        /// <summary>The rows, the values as @p0, @p1, ... and the caller's own parameters (named otherwise) too.</summary>
        protected DataTable TableWith(string sql, IDbDataParameter[] ps, params object[] values)
        {
            return Use(c =>
            {
                List<IDbDataParameter> all = new List<IDbDataParameter>(Parameters(c, values));
                if (ps != null) all.AddRange(ps);
                return c.GetDataTable(sql, all.ToArray());
            });
        }

        /// <summary>The rows changed.</summary>
        protected int Execute(string sql, params object[] values)
        {
            return Use(c => c.Execute(sql, Parameters(c, values)));
        }

        /// <summary>The first cell as a number (0 when there is none).</summary>
        protected int Count(string sql, params object[] values)
        {
            return Use(c => c.ExecuteCount(sql, Parameters(c, values)));
        }

        /// <summary>The first cell (null when there is none).</summary>
        protected object Scalar(string sql, params object[] values)
        {
            return Use(c => c.GetScalar(sql, Parameters(c, values)));
        }
    }
}
