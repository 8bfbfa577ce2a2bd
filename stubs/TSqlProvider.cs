// Stands in for Microsoft SQL Server and its ADO.NET provider (System.Data.SqlClient): an ADO.NET
// provider that takes the T-SQL the site writes, turns it into PostgreSQL's dialect (TSql.Translate)
// and runs it on PostgreSQL 15 through Npgsql 4.1.3.1. Registered in web.config under the invariant
// name "MelneNex.TSql" as "TSqlStandIn.TSqlClientFactory, Stubs". stubs/setup.sql creates the SQL
// Server functions PostgreSQL lacks (getdate, isnull, len, datediff, ...) and a text + text operator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace TSqlStandIn
{
    public sealed class TSqlClientFactory : DbProviderFactory
    {
        public static readonly TSqlClientFactory Instance = new TSqlClientFactory();
        public override DbConnection CreateConnection() { return new TSqlConnection(); }
        public override DbCommand CreateCommand() { return new TSqlCommand(); }
        public override DbParameter CreateParameter() { return new TSqlParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new TSqlDataAdapter(); }
    }

    public sealed class TSqlConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();
        string connectionString = "";

        public TSqlConnection() { }
        public TSqlConnection(string connectionString) { ConnectionString = connectionString; }

        // MELNENEX_DB_HOST / MELNENEX_DB_PORT override the host and port of the configured string.
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                var b = new NpgsqlConnectionStringBuilder(connectionString);
                string host = Environment.GetEnvironmentVariable("MELNENEX_DB_HOST");
                string port = Environment.GetEnvironmentVariable("MELNENEX_DB_PORT");
                if (!string.IsNullOrEmpty(host)) b.Host = host;
                if (!string.IsNullOrEmpty(port)) b.Port = int.Parse(port, CultureInfo.InvariantCulture);
                Inner.ConnectionString = b.ConnectionString;
            }
        }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        /// <summary>
        /// Gives PostgreSQL's version string, not a SQL Server version as SqlConnection does.
        /// </summary>
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        protected override DbProviderFactory DbProviderFactory { get { return TSqlClientFactory.Instance; } }
        protected override DbCommand CreateDbCommand() { return new TSqlCommand { Connection = this }; }
        protected override DbTransaction BeginDbTransaction(IsolationLevel level)
        {
            return new TSqlTransaction(this, level == IsolationLevel.Unspecified ? Inner.BeginTransaction() : Inner.BeginTransaction(level));
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class TSqlTransaction : DbTransaction
    {
        internal readonly NpgsqlTransaction Inner;
        readonly TSqlConnection connection;
        internal TSqlTransaction(TSqlConnection connection, NpgsqlTransaction inner) { this.connection = connection; Inner = inner; }
        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class TSqlCommand : DbCommand
    {
        TSqlConnection connection;
        TSqlTransaction transaction;
        readonly TSqlParameterCollection parameters = new TSqlParameterCollection();

        public TSqlCommand() { CommandTimeout = 30; CommandType = CommandType.Text; }
        public TSqlCommand(string text, TSqlConnection connection) : this() { CommandText = text; this.connection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return connection; } set { connection = (TSqlConnection)value; } }
        protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (TSqlTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbParameter CreateDbParameter() { return new TSqlParameter(); }
        /// <summary>
        /// Does nothing, where SqlCommand.Cancel asks the server to stop the running command;
        /// Prepare below also skips the server-side preparation that SqlCommand does.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }

        bool IsProcedure { get { return CommandType == CommandType.StoredProcedure; } }

        public override int ExecuteNonQuery()
        {
            // A stored procedure always gives -1 here, whereas SqlCommand gives the number of rows
            // it affected unless the procedure sets NOCOUNT ON.
            if (IsProcedure) { using (ExecuteDbDataReader(CommandBehavior.Default)) return -1; }
            using (var c = Build()) return c.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            if (!IsProcedure) using (var c = Build()) return c.ExecuteScalar();
            using (var r = ExecuteDbDataReader(CommandBehavior.Default))
                return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
        }

        // A stored procedure runs as "select * from name(@in, ...)": its rows are read into memory,
        // and output/return-value parameters take the first row's columns of the same name.
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var c = Build();
            if (!IsProcedure) return new SpelledReader(c.ExecuteReader(behavior), TSql.Spellings(CommandText));
            var tables = new List<DataTable>();
            using (c)
            using (var r = c.ExecuteReader())
            {
                do
                {
                    var t = new DataTable();
                    // A DataTable can't hold two columns of one name, so a repeat gets its ordinal
                    // appended: columns id, name, id become id, name, id2, where SqlDataReader
                    // keeps both as id.
                    for (int i = 0; i < r.FieldCount; i++) t.Columns.Add(t.Columns.Contains(r.GetName(i)) ? r.GetName(i) + i : r.GetName(i), r.GetFieldType(i));
                    var values = new object[r.FieldCount];
                    while (r.Read()) { r.GetValues(values); t.Rows.Add(values); }
                    tables.Add(t);
                } while (r.NextResult());
            }
            // With CloseConnection the connection closes here, before the caller reads anything;
            // that works because the rows are already in memory. SqlDataReader closes it only when
            // the reader is closed.
            if ((behavior & CommandBehavior.CloseConnection) != 0) connection.Close();
            DataTable first = tables.Count > 0 ? tables[0] : new DataTable();
            if (tables.Count == 0) tables.Add(first);
            foreach (DbParameter p in parameters)
            {
                if (p.Direction == ParameterDirection.Input) continue;
                string name = TSqlParameterCollection.Bare(p.ParameterName);
                object v = DBNull.Value;
                if (first.Rows.Count > 0)
                {
                    // Columns.Contains ignores case, so @UserID takes a column userid. A
                    // ReturnValue parameter takes a lone result column here, not SQL Server's
                    // RETURN status, and it stays DBNull when the procedure gives no row.
                    if (first.Columns.Contains(name)) v = first.Rows[0][name];
                    else if (p.Direction == ParameterDirection.ReturnValue && first.Columns.Count == 1) v = first.Rows[0][0];
                    else if (p.Direction == ParameterDirection.InputOutput) continue;
                }
                p.Value = v;
            }
            // These rows skip SpelledReader, so their column names keep PostgreSQL's spelling,
            // mostly lower case, unlike SqlDataReader, which gives the procedure's own spelling.
            return new DataTableReader(tables.ToArray());
        }

        NpgsqlCommand Build()
        {
            if (connection == null) throw new InvalidOperationException("The command has no connection.");
            var c = new NpgsqlCommand { Connection = connection.Inner, CommandTimeout = CommandTimeout };
            // A finished transaction is left off. PostgreSQL runs each command on the connection
            // inside its open transaction, so a command with no Transaction set runs in it here,
            // where SqlCommand throws InvalidOperationException.
            if (transaction != null && transaction.Inner.Connection != null) c.Transaction = transaction.Inner;
            var args = new List<string>();
            foreach (DbParameter p in parameters)
            {
                if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.ReturnValue) continue;
                var np = ToNpgsql(p);
                c.Parameters.Add(np);
                args.Add("@" + np.ParameterName);
            }
            c.CommandText = IsProcedure
                ? "select * from " + TSql.Translate(CommandText.Trim()) + "(" + string.Join(", ", args) + ")"
                : TSql.Translate(CommandText);
            return c;
        }

        // Strings (and anything without a clear type) go as PostgreSQL "unknown", so the server
        // infers their type from the context, as SQL Server converts implicitly. bit -> smallint.
        static NpgsqlParameter ToNpgsql(DbParameter p)
        {
            var np = new NpgsqlParameter { ParameterName = TSqlParameterCollection.Bare(p.ParameterName) };
            object v = p.Value ?? DBNull.Value;
            NpgsqlDbType type;
            Type clr;
            switch (p.DbType)
            {
                case DbType.Boolean: case DbType.Byte: case DbType.SByte: case DbType.Int16: type = NpgsqlDbType.Smallint; clr = typeof(short); break;
                case DbType.Int32: case DbType.UInt16: type = NpgsqlDbType.Integer; clr = typeof(int); break;
                case DbType.Int64: case DbType.UInt32: case DbType.UInt64: type = NpgsqlDbType.Bigint; clr = typeof(long); break;
                case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: type = NpgsqlDbType.Numeric; clr = typeof(decimal); break;
                case DbType.Double: type = NpgsqlDbType.Double; clr = typeof(double); break;
                case DbType.Single: type = NpgsqlDbType.Real; clr = typeof(float); break;
                case DbType.Date: case DbType.DateTime: case DbType.DateTime2: case DbType.DateTimeOffset: type = NpgsqlDbType.Timestamp; clr = typeof(DateTime); break;
                case DbType.Binary: type = NpgsqlDbType.Bytea; clr = typeof(byte[]); break;
                default: type = NpgsqlDbType.Unknown; clr = typeof(string); break;
            }
            // A value that won't convert, such as "abc" with DbType.Int32, goes as untyped text,
            // and any error comes from PostgreSQL; SqlCommand throws on the client before sending.
            if (v != DBNull.Value && v.GetType() != clr)
            {
                try { v = clr == typeof(string) ? Convert.ToString(v, CultureInfo.InvariantCulture) : Convert.ChangeType(v, clr, CultureInfo.InvariantCulture); }
                catch (Exception) { v = Convert.ToString(v, CultureInfo.InvariantCulture); type = NpgsqlDbType.Unknown; }
            }
            np.NpgsqlDbType = type;
            np.Value = v;
            if (p.Size > 0 && v is string) np.Size = p.Size;
            return np;
        }
    }

    // PostgreSQL folds the names of the result columns to lower case; SQL Server keeps the spelling of the
    // query's text. Each result column named (in lower case) like a name in the text takes the text's spelling.
    public sealed class SpelledReader : DbDataReader
    {
        readonly DbDataReader inner;
        readonly Dictionary<string, string> spellings;

        public SpelledReader(DbDataReader inner, Dictionary<string, string> spellings) { this.inner = inner; this.spellings = spellings; }

        public override string GetName(int i) { string n = inner.GetName(i), s; return spellings.TryGetValue(n, out s) ? s : n; }
        public override DataTable GetSchemaTable()
        {
            DataTable t = inner.GetSchemaTable();
            if (t != null) foreach (DataRow r in t.Rows) r["ColumnName"] = GetName(Convert.ToInt32(r["ColumnOrdinal"]));
            return t;
        }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override object this[int i] { get { return inner[i]; } }
        public override object this[string name] { get { return inner[name]; } }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override bool Read() { return inner.Read(); }
        public override bool NextResult() { return inner.NextResult(); }
        public override void Close() { inner.Close(); }
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }
        public override string GetDataTypeName(int i) { return inner.GetDataTypeName(i); }
        public override Type GetFieldType(int i) { return inner.GetFieldType(i); }
        public override object GetValue(int i) { return inner.GetValue(i); }
        public override int GetValues(object[] values) { return inner.GetValues(values); }
        public override bool IsDBNull(int i) { return inner.IsDBNull(i); }
        public override bool GetBoolean(int i) { return inner.GetBoolean(i); }
        public override byte GetByte(int i) { return inner.GetByte(i); }
        public override long GetBytes(int i, long offset, byte[] buffer, int at, int length) { return inner.GetBytes(i, offset, buffer, at, length); }
        public override char GetChar(int i) { return inner.GetChar(i); }
        public override long GetChars(int i, long offset, char[] buffer, int at, int length) { return inner.GetChars(i, offset, buffer, at, length); }
        public override DateTime GetDateTime(int i) { return inner.GetDateTime(i); }
        public override decimal GetDecimal(int i) { return inner.GetDecimal(i); }
        public override double GetDouble(int i) { return inner.GetDouble(i); }
        public override float GetFloat(int i) { return inner.GetFloat(i); }
        public override Guid GetGuid(int i) { return inner.GetGuid(i); }
        public override short GetInt16(int i) { return inner.GetInt16(i); }
        public override int GetInt32(int i) { return inner.GetInt32(i); }
        public override long GetInt64(int i) { return inner.GetInt64(i); }
        public override string GetString(int i) { return inner.GetString(i); }
    }

    public sealed class TSqlParameter : DbParameter
    {
        DbType? dbType;
        object value;
        public TSqlParameter() { Direction = ParameterDirection.Input; ParameterName = ""; SourceColumn = ""; SourceVersion = DataRowVersion.Current; }
        public TSqlParameter(string name, object value) : this() { ParameterName = name; Value = value; }

        public override DbType DbType
        {
            get
            {
                if (dbType.HasValue) return dbType.Value;
                switch (Type.GetTypeCode(value == null ? typeof(DBNull) : value.GetType()))
                {
                    case TypeCode.Boolean: return DbType.Boolean;
                    case TypeCode.Byte: return DbType.Byte;
                    case TypeCode.Int16: return DbType.Int16;
                    case TypeCode.Int32: return DbType.Int32;
                    case TypeCode.Int64: return DbType.Int64;
                    case TypeCode.Decimal: return DbType.Decimal;
                    case TypeCode.Double: return DbType.Double;
                    case TypeCode.Single: return DbType.Single;
                    case TypeCode.DateTime: return DbType.DateTime;
                    // Any other value, a Guid or a char among them, counts as String here, where
                    // SqlParameter infers DbType.Guid for a Guid.
                    default: return value is byte[] ? DbType.Binary : DbType.String;
                }
            }
            set { dbType = value; }
        }
        public override void ResetDbType() { dbType = null; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get { return value; } set { this.value = value; } }
    }

    // Holds the caller's own parameter objects (SqlParameter or any other), so output values land in them.
    public sealed class TSqlParameterCollection : DbParameterCollection
    {
        readonly List<DbParameter> items = new List<DbParameter>();

        internal static string Bare(string name) { return (name ?? "").TrimStart('@', ':', '?'); }

        static DbParameter Own(object o)
        {
            var p = o as DbParameter;
            if (p != null) return p;
            var d = (IDataParameter)o;
            var sized = o as IDbDataParameter;
            return new TSqlParameter(d.ParameterName, d.Value) { DbType = d.DbType, Direction = d.Direction, Size = sized == null ? 0 : sized.Size };
        }

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        /// <summary>
        /// There is no check that the parameter already sits in another collection.
        /// SqlParameterCollection throws ArgumentException for that, so one parameter object shared
        /// by two commands works only here.
        /// </summary>
        public override int Add(object value) { items.Add(Own(value)); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains(value as DbParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf(value as DbParameter); }
        public override int IndexOf(string name)
        {
            return items.FindIndex(p => string.Equals(Bare(p.ParameterName), Bare(name), StringComparison.OrdinalIgnoreCase));
        }
        public override void Insert(int index, object value) { items.Insert(index, Own(value)); }
        public override void Remove(object value) { items.Remove(value as DbParameter); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string name) { items.RemoveAt(IndexOf(name)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string name)
        {
            int i = IndexOf(name);
            if (i < 0) throw new IndexOutOfRangeException("No parameter named " + name);
            return items[i];
        }
        protected override void SetParameter(int index, DbParameter value) { items[index] = Own(value); }
        protected override void SetParameter(string name, DbParameter value) { items[IndexOf(name)] = Own(value); }
    }

    public sealed class TSqlDataAdapter : DbDataAdapter
    {
        public TSqlDataAdapter() { }
        public TSqlDataAdapter(TSqlCommand selectCommand) { SelectCommand = selectCommand; }
    }

    // T-SQL -> PostgreSQL. String literals are masked first (no rule touches their content) and
    // comments dropped; each rule is a small regex or a scan for the matching parenthesis.
    public static class TSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase;

        static readonly HashSet<string> Reserved = new HashSet<string>(("all analyse analyze and any array as asc asymmetric authorization binary both case cast check "
            + "collate collation column concurrently constraint create cross current_catalog current_date current_role current_schema current_time "
            + "current_timestamp current_user default deferrable desc distinct do else end except false fetch for foreign freeze from full grant group "
            + "having ilike in initially inner intersect into is isnull join lateral leading left like limit localtime localtimestamp natural not notnull "
            + "null offset on only or order outer overlaps placing primary references returning right select session_user similar some symmetric table "
            + "tablesample then to trailing true union unique user using variadic verbose when where window with").Split(' '));

        static readonly Dictionary<string, string> Units = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "year", "year" }, { "yy", "year" }, { "yyyy", "year" }, { "quarter", "quarter" }, { "qq", "quarter" }, { "q", "quarter" },
            { "month", "month" }, { "mm", "month" }, { "m", "month" }, { "dayofyear", "dayofyear" }, { "dy", "dayofyear" }, { "y", "dayofyear" },
            { "day", "day" }, { "dd", "day" }, { "d", "day" }, { "week", "week" }, { "wk", "week" }, { "ww", "week" },
            { "weekday", "weekday" }, { "dw", "weekday" }, { "w", "weekday" }, { "hour", "hour" }, { "hh", "hour" },
            { "minute", "minute" }, { "mi", "minute" }, { "n", "minute" }, { "second", "second" }, { "ss", "second" }, { "s", "second" },
            { "millisecond", "millisecond" }, { "ms", "millisecond" }
        };

        /// <summary>
        /// SqlClient sends the text as written, but here it is rewritten by the steps below, and
        /// T-SQL that they don't match reaches PostgreSQL unchanged.
        /// </summary>
        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var literals = new List<string>();
            string s = Mask(sql, literals);
            s = Regex.Replace(s, @"\bset\s+nocount\s+(on|off)\s*;?\s*", "", I);
            s = Regex.Replace(s, @"(?<!\w)N(?=\x01)", "", I);
            s = Regex.Replace(s, @"\[([^\[\]]+)\]", m => Name(m.Groups[1].Value));
            // lastval() is the value the session last drew from any sequence, not the identity of
            // this scope's last insert as scope_identity() gives, so a trigger that draws from
            // another sequence changes it.
            s = Regex.Replace(s, @"@@identity\b|\bscope_identity\s*\(\s*\)", "lastval()", I);
            s = Regex.Replace(s, @"\b(datediff|dateadd|datepart)(\s*\(\s*)(\w+)(?=\s*,)",
                m => Units.ContainsKey(m.Groups[3].Value) ? m.Groups[1].Value + m.Groups[2].Value + "'" + Units[m.Groups[3].Value] + "'" : m.Value, I);
            s = Regex.Replace(s, @"(?<!\bon\s+)\bdelete\s+(?!from\b)(?=[\w""])", "delete from ", I);
            // SQL Server's count(*) is an int (the code casts it with (int)); PostgreSQL's a bigint.
            s = Regex.Replace(s, @"\bcount\s*\(\s*\*\s*\)(?!\s*over\b)", "count(*)::int", I);
            // A number glued to a keyword, which T-SQL accepts, is split: where id=5and x=1
            // becomes where id=5 and x=1.
            s = Regex.Replace(s, @"(?<![\w.@$\x01])(\d+(?:\.\d+)?)(?=(?:and|or|order|group|union|desc|asc|then|else|end|where|from|having|when|is|not|in|like|between|inner|left|right|join|on|select)\b)", "$1 ", I);
            // bit = 'true' / 'false' (SQL Server converts the text) -> = 1 / = 0
            s = Regex.Replace(s, @"=\s*\x01(\d+)\x02", m => Regex.IsMatch(literals[int.Parse(m.Groups[1].Value)], "^'(true|false)'$", I)
                ? (literals[int.Parse(m.Groups[1].Value)].ToLowerInvariant() == "'true'" ? "=1" : "=0") : m.Value);
            // For example, select top 5 * from t where a=1 becomes select * from t where a=1 LIMIT
            // 5, and select top (@n) id from t becomes select id from t LIMIT @n.
            s = Top(s);
            s = Casts(s);
            return Regex.Replace(s, @"\x01(\d+)\x02", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        // Each name in the T-SQL text (outside literals and comments; not @parameters) by its lower case, spelled as
        // the text first spells it: "select a.UserName as Buyer" gives username -> UserName, buyer -> Buyer.
        public static Dictionary<string, string> Spellings(string sql)
        {
            var names = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Mask(sql ?? "", new List<string>()), @"(?<![\w@$#])[A-Za-z_]\w*"))
                if (!names.ContainsKey(m.Value.ToLowerInvariant())) names.Add(m.Value.ToLowerInvariant(), m.Value);
            return names;
        }

        // 'literals' become \x01index\x02; -- and /* */ comments are dropped.
        static string Mask(string sql, List<string> literals)
        {
            var sb = new StringBuilder(sql.Length);
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int j = i + 1;
                    while (j < sql.Length && !(sql[j] == '\'' && (j + 1 >= sql.Length || sql[j + 1] != '\''))) j += sql[j] == '\'' ? 2 : 1;
                    literals.Add(sql.Substring(i, Math.Min(j + 1, sql.Length) - i));
                    sb.Append('\x01').Append(literals.Count - 1).Append('\x02');
                    i = j;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i + 1 < sql.Length && sql[i + 1] != '\n') i++;
                    sb.Append(' ');
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 1;
                    sb.Append(' ');
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // [name] -> name; PostgreSQL reserved words and names with other characters -> "name" (lower case).
        static string Name(string n)
        {
            return Regex.IsMatch(n, @"^[A-Za-z_]\w*$") && !Reserved.Contains(n.ToLowerInvariant()) ? n : "\"" + n.ToLowerInvariant() + "\"";
        }

        static readonly Regex TopRx = new Regex(@"\bselect(\s+distinct)?\s+top\s*(?:\(\s*(\d+|@\w+)\s*\)|(\d+|@\w+))(\s+percent)?\s*", I);
        static readonly Regex BoundaryRx = new Regex(@"\G(select|insert|update|delete|declare|exec|execute|union|except|intersect)\b", I);

        // select [distinct] top n ... -> select [distinct] ... LIMIT n, at the end of that select (before the
        // ')' closing its sub-query, a ';', the next statement, or a union); top 100 percent is dropped.
        static string Top(string s)
        {
            Match m;
            while ((m = TopRx.Match(s)).Success)
            {
                string head = "select" + m.Groups[1].Value + " ";
                string n = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                int from = m.Index + m.Length, end = s.Length, depth = 0;
                bool union = false;
                for (int i = from; i < s.Length; i++)
                {
                    char c = s[i];
                    if (c == '(') depth++;
                    else if (c == ')' && depth-- == 0) { end = i; break; }
                    else if (c == ';' && depth == 0) { end = i; break; }
                    else if (depth == 0 && (i == 0 || !(char.IsLetterOrDigit(s[i - 1]) || s[i - 1] == '_' || s[i - 1] == '@')))
                    {
                        Match b = BoundaryRx.Match(s, i);
                        if (b.Success) { end = i; union = Regex.IsMatch(b.Value, "^(union|except|intersect)$", I); break; }
                    }
                }
                union |= Regex.IsMatch(s.Substring(0, m.Index), @"\b(union(\s+all)?|except|intersect)\s*$", I);
                while (end > from && char.IsWhiteSpace(s[end - 1])) end--;
                string body = s.Substring(from, end - from);
                // With percent, no LIMIT is added for any n, so top 10 percent returns every row
                // here rather than a tenth of them as in SQL Server.
                string select = m.Groups[4].Success ? head + body : head + body + " LIMIT " + n;
                // A limited select inside a union is wrapped: select top 1 a from t union select b
                // from u becomes (select a from t LIMIT 1) union select b from u.
                if (union && !m.Groups[4].Success) select = "(" + select + ")";
                s = s.Substring(0, m.Index) + select + s.Substring(end);
            }
            return s;
        }

        // convert(type, x[, style]) -> cast(x as type) (style 120, 23, 112, ... through to_char);
        // SQL Server type names inside cast(... as type) -> PostgreSQL's.
        static readonly Dictionary<string, string> Styles = new Dictionary<string, string>
        {
            { "120", "YYYY-MM-DD HH24:MI:SS" }, { "20", "YYYY-MM-DD HH24:MI:SS" }, { "121", "YYYY-MM-DD HH24:MI:SS.MS" }, { "21", "YYYY-MM-DD HH24:MI:SS.MS" },
            { "23", "YYYY-MM-DD" }, { "102", "YYYY.MM.DD" }, { "111", "YYYY/MM/DD" }, { "112", "YYYYMMDD" }, { "108", "HH24:MI:SS" }, { "8", "HH24:MI:SS" }
        };

        static string Casts(string s)
        {
            var rx = new Regex(@"\b(convert|cast)\s*\(", I);
            for (Match m = rx.Match(s); m.Success; m = rx.Match(s, m.Index + 4))
            {
                List<string> args;
                int close = Args(s, m.Index + m.Length, out args);
                if (close < 0) continue;
                string rep;
                if (m.Groups[1].Value.ToLowerInvariant() == "convert")
                {
                    if (args.Count < 2) continue;
                    string type = Type(args[0].Trim()), x = args[1].Trim(), fmt;
                    // For example, convert(varchar(19), d, 120) becomes cast(to_char(d,
                    // 'YYYY-MM-DD HH24:MI:SS') as varchar(19)). A style not in the table, or one
                    // on a non-text type, is dropped, and PostgreSQL's own formatting applies.
                    if (args.Count > 2 && Styles.TryGetValue(args[2].Trim(), out fmt) && Regex.IsMatch(type, "char|text", I)) x = "to_char(" + x + ", '" + fmt + "')";
                    rep = "cast(" + x + " as " + type + ")";
                }
                else
                {
                    string inner = string.Join(",", args);
                    Match a = Regex.Match(inner, @"\sas\s+([^()]*(\([^()]*\))?)\s*$", I);
                    if (!a.Success) continue;
                    rep = "cast(" + inner.Substring(0, a.Index) + " as " + Type(a.Groups[1].Value.Trim()) + ")";
                }
                s = s.Substring(0, m.Index) + rep + s.Substring(close + 1);
            }
            return s;
        }

        // Splits the arguments after an opening parenthesis at top-level commas; returns the index of the closing ')'.
        static int Args(string s, int start, out List<string> args)
        {
            args = new List<string>();
            int depth = 0, last = start;
            for (int i = start; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ',' && depth == 0) { args.Add(s.Substring(last, i - last)); last = i + 1; }
                else if (s[i] == ')' && depth-- == 0) { args.Add(s.Substring(last, i - last)); return i; }
            }
            return -1;
        }

        static string Type(string t)
        {
            t = Regex.Replace(t, @"^n?varchar\s*\(\s*max\s*\)$|^n?char$", "varchar", I);
            t = Regex.Replace(t, @"^nvarchar\b", "varchar", I);
            t = Regex.Replace(t, @"^nchar\b", "char", I);
            t = Regex.Replace(t, @"^ntext$", "text", I);
            t = Regex.Replace(t, @"^(datetime2?|smalldatetime)$", "timestamp", I);
            t = Regex.Replace(t, @"^(small)?money$", "numeric(18,2)", I);
            t = Regex.Replace(t, @"^(bit|tinyint)$", "smallint", I);
            return Regex.Replace(t, @"^uniqueidentifier$", "uuid", I);
        }
    }
}
