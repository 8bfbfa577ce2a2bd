using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>
    /// The business class of a table whose columns are named like the public properties of its
    /// model T (the CRM models of MelneNex.Data.Model): read, add, save and remove rows by their
    /// int key. bool properties are kept as 1/0; a NULL column reads as "" for text and the type's
    /// default otherwise. Each call opens and closes a connection of its own.
    /// </summary>
    public abstract class ModelTable<T> where T : class, new()
    {
        private readonly string table, key;
        private readonly string[] keep;

        /// <param name="keep">Columns that Update leaves as they are (e.g. CreateTime).</param>
        protected ModelTable(string table, string key, params string[] keep)
        {
            this.table = table;
            this.key = key;
            this.keep = keep;
        }

        /// <summary>The row with that key, null when there is none.</summary>
        public T GetModel(int id)
        {
            using (Conn conn = new Conn())
                return Read(conn.GetDataTable("select * from " + table + " where " + key + "=@ID", conn.CreateParameter("@ID", DbType.Int32, id)));
        }

        /// <summary>The rows matching the pages' own condition (blank: all), which may end with its own "order by" (else by key).</summary>
        public DataSet GetList(string strWhere)
        {
            string where = string.IsNullOrWhiteSpace(strWhere) ? "1=1" : strWhere;
            if (!Regex.IsMatch(where, @"\border\s+by\b", RegexOptions.IgnoreCase)) where += " order by " + key;
            return Conn.Query("select * from " + table + " where " + where);
        }

        /// <summary>The first row (by key) matching the where clause, null when there is none.</summary>
        protected T First(string where, params IDbDataParameter[] parameters)
        {
            using (Conn conn = new Conn())
                return Read(conn.GetDataTable("select top 1 * from " + table + " where " + where + " order by " + key, parameters));
        }

        /// <summary>Adds the row (every property but the key); returns its new key (0 when nothing was added).</summary>
        public int Add(T model)
        {
            using (Conn conn = new Conn())
            {
                List<IDbDataParameter> ps = Parameters(conn, model);
                List<string> names = new List<string>();
                foreach (IDbDataParameter p in ps) names.Add(p.ParameterName.Substring(1));
                object id = conn.GetScalar("insert into " + table + "(" + string.Join(",", names) + ") values(@" + string.Join(",@", names)
                    + "); select @@IDENTITY", ps.ToArray());
                return id == null ? 0 : Convert.ToInt32(id);
            }
        }

        /// <summary>Saves the row with the model's key (all but the columns kept); true when there was one.</summary>
        public bool Update(T model)
        {
            using (Conn conn = new Conn())
            {
                List<IDbDataParameter> ps = Parameters(conn, model);
                List<string> sets = new List<string>();
                foreach (IDbDataParameter p in ps) sets.Add(p.ParameterName.Substring(1) + "=" + p.ParameterName);
                ps.Add(conn.CreateParameter("@" + key, DbType.Int32, typeof(T).GetProperty(key).GetValue(model, null)));
                return conn.Execute("update " + table + " set " + string.Join(",", sets) + " where " + key + "=@" + key, ps.ToArray()) > 0;
            }
        }

        /// <summary>Removes the row with that key; true when there was one.</summary>
        public bool Delete(int id)
        {
            using (Conn conn = new Conn())
                return conn.Execute("delete from " + table + " where " + key + "=@ID", conn.CreateParameter("@ID", DbType.Int32, id)) > 0;
        }

        /// <summary>Removes the rows whose keys are in the comma-separated list; true when any was.</summary>
        public bool DeleteList(string ids)
        {
            string list = Text.CheckNumList(ids);
            if (list == "") return false;
            using (Conn conn = new Conn())
                return conn.Execute("delete from " + table + " where " + key + " in (" + list + ")") > 0;
        }

        private static T Read(DataTable dt)
        {
            if (dt.Rows.Count == 0) return null;
            DataRow row = dt.Rows[0];
            T model = new T();
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                if (!dt.Columns.Contains(p.Name)) continue;
                object value = row[p.Name];
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (value != DBNull.Value)
                    p.SetValue(model, type == typeof(string) ? value.ToString() : Convert.ChangeType(value, type), null);
                else if (type == typeof(string))
                    p.SetValue(model, "", null);
            }
            return model;
        }

        private List<IDbDataParameter> Parameters(Conn conn, T model)
        {
            List<IDbDataParameter> ps = new List<IDbDataParameter>();
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                if (p.Name == key || Array.IndexOf(keep, p.Name) >= 0) continue;
                object value = p.GetValue(model, null);
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                DbType dbType = type == typeof(int) ? DbType.Int32 : type == typeof(DateTime) ? DbType.DateTime
                    : type == typeof(bool) ? DbType.Int16 : type == typeof(decimal) ? DbType.Decimal : DbType.String;
                if (value is bool) value = (bool)value ? (short)1 : (short)0;
                ps.Add(conn.CreateParameter("@" + p.Name, dbType, value));
            }
            return ps;
        }
    }
}
