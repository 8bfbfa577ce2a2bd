using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>
    /// Reads and writes a model whose public properties are named like its table's columns (the
    /// CRM models of MelneNex.Data.Model). bool properties are kept as 1/0; a NULL column reads as
    /// "" for text and the type's default otherwise. Each call opens and closes a connection.
    /// </summary>
    internal static class ModelTable
    {
        /// <summary>The first row as a model; null when there is none.</summary>
        public static T Read<T>(DataTable dt) where T : class, new()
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

        /// <summary>The first row of the table matching the where clause, as a model; null when there is none.</summary>
        public static T First<T>(string table, string where, params IDbDataParameter[] parameters) where T : class, new()
        {
            using (Conn conn = new Conn())
                return Read<T>(conn.GetDataTable("select top 1 * from " + table + " where " + where + " order by 1", parameters));
        }

        /// <summary>The row with that key, as a model; null when there is none.</summary>
        public static T Get<T>(string table, string key, int id) where T : class, new()
        {
            using (Conn conn = new Conn())
                return Read<T>(conn.GetDataTable("select * from " + table + " where " + key + "=@ID", conn.CreateParameter("@ID", DbType.Int32, id)));
        }

        /// <summary>Inserts every property but the key; returns the new key (0 when nothing was added).</summary>
        public static int Insert(object model, string table, string key)
        {
            using (Conn conn = new Conn())
            {
                List<IDbDataParameter> ps = Parameters(conn, model, key);
                List<string> names = new List<string>();
                foreach (IDbDataParameter p in ps) names.Add(p.ParameterName.Substring(1));
                object id = conn.GetScalar("insert into " + table + "(" + string.Join(",", names) + ") values(@" + string.Join(",@", names)
                    + "); select @@IDENTITY", ps.ToArray());
                return id == null ? 0 : Convert.ToInt32(id);
            }
        }

        /// <summary>Saves every property but the key and the names skipped into the row with the model's key.</summary>
        public static bool Update(object model, string table, string key, params string[] skip)
        {
            using (Conn conn = new Conn())
            {
                List<IDbDataParameter> ps = Parameters(conn, model, key, skip);
                List<string> sets = new List<string>();
                foreach (IDbDataParameter p in ps) sets.Add(p.ParameterName.Substring(1) + "=" + p.ParameterName);
                ps.Add(conn.CreateParameter("@" + key, DbType.Int32, model.GetType().GetProperty(key).GetValue(model, null)));
                return conn.Execute("update " + table + " set " + string.Join(",", sets) + " where " + key + "=@" + key, ps.ToArray()) > 0;
            }
        }

        /// <summary>Removes the row with that key; true when there was one.</summary>
        public static bool Delete(string table, string key, int id)
        {
            using (Conn conn = new Conn())
                return conn.Execute("delete from " + table + " where " + key + "=@ID", conn.CreateParameter("@ID", DbType.Int32, id)) > 0;
        }

        /// <summary>Removes the rows whose keys are in the comma-separated list; true when any was.</summary>
        public static bool DeleteList(string table, string key, string ids)
        {
            string list = Text.CheckNumList(ids);
            if (list == "") return false;
            using (Conn conn = new Conn())
                return conn.Execute("delete from " + table + " where " + key + " in (" + list + ")") > 0;
        }

        private static List<IDbDataParameter> Parameters(Conn conn, object model, string key, params string[] skip)
        {
            List<IDbDataParameter> ps = new List<IDbDataParameter>();
            foreach (PropertyInfo p in model.GetType().GetProperties())
            {
                if (p.Name == key || Array.IndexOf(skip, p.Name) >= 0) continue;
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
