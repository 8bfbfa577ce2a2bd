/*
 * Runs queries, scalars and non-queries on one connection from the provider factory, which is
 * created on first use and reopened as needed. Each public call builds its command through
 * Command, which also attaches any open transaction, then hands the connection back through
 * Release. BeginTransaction keeps that connection open across calls until Commit or Rollback
 * clears the transaction. GetReader instead leaves closing to the reader. Query and GetSingle each
 * run on a throwaway Conn.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace MelneNex.Common
{
    /// <summary>
    /// Data access through the provider that web.config names for MelnenexConnectionString.
    /// A command text without white space is a stored procedure's name. Outside a transaction each
    /// call gives its connection back to the pool when it is done, so a Conn never disposed holds none.
    /// </summary>
    public class Conn : IDisposable
    {
        /// <summary>
        /// Both are read once, when the type is first used; without a MelnenexConnectionString
        /// entry settings is null and that first use throws.
        /// </summary>
        private static readonly ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["MelnenexConnectionString"];
        private static readonly DbProviderFactory factory = DbProviderFactories.GetFactory(settings.ProviderName);

        private DbConnection connection;
        private DbTransaction transaction;

        /// <summary>
        /// Reopens the same connection object after Release has closed it, so one Conn can serve
        /// many calls in turn.
        /// </summary>
        private DbConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    connection = factory.CreateConnection();
                    connection.ConnectionString = settings.ConnectionString;
                }
                if (connection.State != ConnectionState.Open) connection.Open();
                return connection;
            }
        }

        private DbCommand Command(string sql, IDbDataParameter[] parameters)
        {
            DbCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            cmd.Transaction = transaction;
            // Trimmed first, so only inner white space counts: "HL_GetList" runs as a stored
            // procedure, "select 1" as text.
            if (sql.Trim().IndexOfAny(new char[] { ' ', '\t', '\r', '\n' }) < 0) cmd.CommandType = CommandType.StoredProcedure;
            // Null entries in the array are skipped rather than added.
            if (parameters != null)
                foreach (IDbDataParameter p in parameters)
                    if (p != null) cmd.Parameters.Add(p);
            return cmd;
        }

        private void Release()
        {
            // A transaction is bound to its connection, so closing here while one is open would
            // end it.
            if (transaction == null && connection != null) connection.Close();
        }

        public DataSet GetDataSet(string sql, params IDbDataParameter[] parameters)
        {
            DataSet ds = new DataSet();
            try
            {
                using (DbCommand cmd = Command(sql, parameters))
                {
                    DbDataAdapter adapter = factory.CreateDataAdapter();
                    adapter.SelectCommand = cmd;
                    adapter.Fill(ds);
                }
            }
            finally { Release(); }
            // Guarantees a table at index 0 for GetDataTable even when the command returns no
            // result set, such as a plain delete; that table is empty.
            if (ds.Tables.Count == 0) ds.Tables.Add();
            return ds;
        }

        public DataTable GetDataTable(string sql, params IDbDataParameter[] parameters)
        {
            return GetDataSet(sql, parameters).Tables[0];
        }

        public IDataReader GetReader(string sql, params IDbDataParameter[] parameters)
        {
            // No Release here, because the reader still needs the connection: outside a
            // transaction, closing the reader closes the connection; inside one it stays open for
            // later commands.
            return Command(sql, parameters).ExecuteReader(transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
        }

        public object GetScalar(string sql, params IDbDataParameter[] parameters)
        {
            try
            {
                using (DbCommand cmd = Command(sql, parameters))
                {
                    object value = cmd.ExecuteScalar();
                    // DBNull becomes null, so "select max(x)" on an empty table gives null here
                    // and 0 from ExecuteCount.
                    return value == DBNull.Value ? null : value;
                }
            }
            finally { Release(); }
        }

        /// <summary>Runs the text as the given CommandType (1 = Text, 4 = StoredProcedure).</summary>
        public object GetScalar(string sql, int commandType)
        {
            try
            {
                using (DbCommand cmd = Command(sql, null))
                {
                    // Overrides the type that Command picked from the white space test.
                    cmd.CommandType = (CommandType)commandType;
                    object value = cmd.ExecuteScalar();
                    return value == DBNull.Value ? null : value;
                }
            }
            finally { Release(); }
        }

        /// <summary>Returns the number of rows affected.</summary>
        public int Execute(string sql, params IDbDataParameter[] parameters)
        {
            try
            {
                using (DbCommand cmd = Command(sql, parameters))
                    return cmd.ExecuteNonQuery();
            }
            finally { Release(); }
        }

        /// <summary>The first cell of the result as a number (0 when there is none).</summary>
        public int ExecuteCount(string sql, params IDbDataParameter[] parameters)
        {
            object value = GetScalar(sql, parameters);
            return value == null ? 0 : Convert.ToInt32(value);
        }

        public void BeginTransaction()
        {
            // Every command built until Commit or Rollback picks up this transaction in Command.
            transaction = Connection.BeginTransaction();
        }

        /// <summary>Runs a statement inside the transaction that BeginTransaction opened.</summary>
        public int ExecuteTransaction(string sql, params IDbDataParameter[] parameters)
        {
            // Enlists only because Command attaches the open transaction; with none open it runs
            // and releases like Execute.
            return Execute(sql, parameters);
        }

        public void Commit()
        {
            if (transaction != null) transaction.Commit();
            // Cleared before Release, so Release now closes the connection; the same order holds
            // in Rollback.
            transaction = null;
            Release();
        }

        public void Rollback()
        {
            if (transaction != null) transaction.Rollback();
            transaction = null;
            Release();
        }

        public IDbDataParameter CreateParameter(string name, DbType type, object value)
        {
            IDbDataParameter p = factory.CreateParameter();
            p.ParameterName = name;
            p.DbType = type;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        public SqlParameter CreateSQlParameter(string name, SqlDbType type, object value, ParameterDirection direction)
        {
            // Built directly for SqlClient, not through the provider factory.
            SqlParameter p = new SqlParameter(name, type);
            p.Value = value ?? DBNull.Value;
            p.Direction = direction;
            return p;
        }

        public void CloseConn()
        {
            if (connection != null) connection.Close();
        }

        public void Dispose()
        {
            if (connection != null) connection.Dispose();
            // A later call through Connection creates a fresh connection.
            connection = null;
        }

        public static DataSet Query(string sql, params IDbDataParameter[] parameters)
        {
            // The DataSet does not depend on the connection, so it stays usable after this Conn is
            // disposed.
            using (Conn conn = new Conn()) return conn.GetDataSet(sql, parameters);
        }

        public static object GetSingle(string sql, params IDbDataParameter[] parameters)
        {
            using (Conn conn = new Conn()) return conn.GetScalar(sql, parameters);
        }
    }
}
