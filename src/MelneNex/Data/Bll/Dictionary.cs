using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>
    /// The data dictionary (HL_Dictionary: FieldID, TableName, FieldName, Title, FieldText,
    /// FieldValue): the choices a column offers in the pages' lists, and the text shown for a
    /// stored value. FieldValue is unique over the whole dictionary. Each call opens and closes a
    /// connection of its own.
    /// </summary>
    public class Dictionary
    {
        private static readonly Dictionary _instance = new Dictionary();

        public static Dictionary instance
        {
            get { return _instance; }
        }

        public Dictionary()
        {
        }

        private const string Columns = "FieldID,TableName,FieldName,Title,FieldText,FieldValue";

        /// <summary>
        /// The entries of that table's column (names in any case, as SQL Server compares them), in the
        /// order they were made; Tables[0] has the
        /// columns FieldID, TableName, FieldName, Title, FieldText, FieldValue.
        /// </summary>
        public DataSet GetDataByTable_Field(string tableName, string fieldName)
        {
            using (Conn conn = new Conn())
                return conn.GetDataSet("select " + Columns + " from HL_Dictionary where lower(TableName)=lower(@TableName) and lower(FieldName)=lower(@FieldName) order by FieldID asc",
                    conn.CreateParameter("@TableName", DbType.String, tableName ?? ""),
                    conn.CreateParameter("@FieldName", DbType.String, fieldName ?? ""));
        }

        /// <summary>The entry with that stored value, null when there is none.</summary>
        public MelneNex.Data.Model.Dictionary GetDictionary(string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) return null;
            using (Conn conn = new Conn())
                return ToModel(conn.GetDataTable("select top 1 " + Columns + " from HL_Dictionary where FieldValue=@FieldValue order by FieldID asc",
                    conn.CreateParameter("@FieldValue", DbType.String, fieldValue)));
        }

        /// <summary>The entry with that FieldID, null when there is none.</summary>
        public MelneNex.Data.Model.Dictionary GetModel(int fieldID)
        {
            using (Conn conn = new Conn())
                return ToModel(conn.GetDataTable("select " + Columns + " from HL_Dictionary where FieldID=@FieldID",
                    conn.CreateParameter("@FieldID", DbType.Int32, fieldID)));
        }

        /// <summary>The stored value of the first entry showing that text, "" when there is none.</summary>
        public string GetValueByText(string fieldText)
        {
            using (Conn conn = new Conn())
            {
                object value = conn.GetScalar("select top 1 FieldValue from HL_Dictionary where FieldText=@FieldText order by FieldID asc",
                    conn.CreateParameter("@FieldText", DbType.String, fieldText ?? ""));
                return value == null ? "" : value.ToString();
            }
        }

        /// <summary>Adds the entry; returns its new FieldID (0 when nothing was added).</summary>
        public int Add(MelneNex.Data.Model.Dictionary model)
        {
            if (model == null) return 0;
            using (Conn conn = new Conn())
            {
                object id = conn.GetScalar("insert into HL_Dictionary(TableName,FieldName,Title,FieldText,FieldValue)"
                    + " values(@TableName,@FieldName,@Title,@FieldText,@FieldValue); select @@IDENTITY",
                    conn.CreateParameter("@TableName", DbType.String, model.TableName ?? ""),
                    conn.CreateParameter("@FieldName", DbType.String, model.FieldName ?? ""),
                    conn.CreateParameter("@Title", DbType.String, model.Title ?? ""),
                    conn.CreateParameter("@FieldText", DbType.String, model.FieldText ?? ""),
                    conn.CreateParameter("@FieldValue", DbType.String, model.FieldValue ?? ""));
                return id == null ? 0 : Convert.ToInt32(id);
            }
        }

        /// <summary>Saves the entry with model.FieldID; true when there was one.</summary>
        public bool Update(MelneNex.Data.Model.Dictionary model)
        {
            if (model == null) return false;
            using (Conn conn = new Conn())
                return conn.Execute("update HL_Dictionary set TableName=@TableName,FieldName=@FieldName,Title=@Title,FieldText=@FieldText,FieldValue=@FieldValue where FieldID=@FieldID",
                    conn.CreateParameter("@TableName", DbType.String, model.TableName ?? ""),
                    conn.CreateParameter("@FieldName", DbType.String, model.FieldName ?? ""),
                    conn.CreateParameter("@Title", DbType.String, model.Title ?? ""),
                    conn.CreateParameter("@FieldText", DbType.String, model.FieldText ?? ""),
                    conn.CreateParameter("@FieldValue", DbType.String, model.FieldValue ?? ""),
                    conn.CreateParameter("@FieldID", DbType.Int32, model.FieldID)) > 0;
        }

        /// <summary>Removes the entry; true when there was one.</summary>
        public bool Delete(int fieldID)
        {
            using (Conn conn = new Conn())
                return conn.Execute("delete from HL_Dictionary where FieldID=@FieldID",
                    conn.CreateParameter("@FieldID", DbType.Int32, fieldID)) > 0;
        }

        private static MelneNex.Data.Model.Dictionary ToModel(DataTable dt)
        {
            if (dt.Rows.Count == 0) return null;
            DataRow row = dt.Rows[0];
            return new MelneNex.Data.Model.Dictionary
            {
                FieldID = Convert.ToInt32(row["FieldID"]),
                TableName = Text(row["TableName"]),
                FieldName = Text(row["FieldName"]),
                Title = Text(row["Title"]),
                FieldText = Text(row["FieldText"]),
                FieldValue = Text(row["FieldValue"])
            };
        }

        private static string Text(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
    }
}
