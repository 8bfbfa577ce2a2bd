using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace MelneNex.Common
{
    /// <summary>
    /// Conversions and small helpers the pages share. The conversions never throw: a value that
    /// can't be read gives the fallback (0, "", DateTime.MinValue).
    /// </summary>
    public static class StaticFun
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// The licence check of the back office (Admin_MenuRight) is always in force.
        /// </summary>
        public static bool IsNeedCheckIdentifyRegCode
        {
            get { return true; }
        }

        /// <summary>The admin left menu shows the company information block.</summary>
        public static bool IsShowAdminLeftMunuRightInfo
        {
            get { return true; }
        }

        /// <summary>The value as text; "" (or defaultValue) for null and DBNull.</summary>
        public static string IsNull(this object obj, string defaultValue = "")
        {
            if (obj == null || obj == DBNull.Value) return defaultValue;
            return obj.ToString();
        }

        /// <summary>The value as an int: whole numbers, numbers with decimals (truncated) and
        /// booleans are read; anything else gives defaultValue[0], or 0.</summary>
        public static int ToInt32(this object obj, params int[] defaultValue)
        {
            int fallback = defaultValue != null && defaultValue.Length > 0 ? defaultValue[0] : 0;
            if (obj == null || obj == DBNull.Value) return fallback;
            if (obj is bool) return (bool)obj ? 1 : 0;
            string s = obj.ToString().Trim();
            int i;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            decimal d;
            if (TryDecimal(s, out d) && d >= int.MinValue && d <= int.MaxValue) return (int)d;
            return fallback;
        }

        /// <summary>The value as a decimal rounded to 2 places (money); 0 when it is no number.</summary>
        public static decimal ToDecimal2(this object obj)
        {
            return Math.Round(ToDecimal(obj), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>The value as a decimal; 0 when it is no number.</summary>
        internal static decimal ToDecimal(object obj)
        {
            if (obj == null || obj == DBNull.Value) return 0m;
            if (obj is decimal) return (decimal)obj;
            if (obj is bool) return (bool)obj ? 1m : 0m;
            decimal d;
            return TryDecimal(obj.ToString().Trim(), out d) ? d : 0m;
        }

        private static bool TryDecimal(string s, out decimal d)
        {
            return decimal.TryParse(s, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out d)
                || decimal.TryParse(s, NumberStyles.Number, CultureInfo.CurrentCulture, out d);
        }

        /// <summary>The value as a date; DateTime.MinValue when it is no date.</summary>
        public static DateTime ToDateTime(object obj)
        {
            if (obj == null || obj == DBNull.Value) return DateTime.MinValue;
            if (obj is DateTime) return (DateTime)obj;
            DateTime dt;
            string s = obj.ToString().Trim();
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt)) return dt;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
            return DateTime.MinValue;
        }

        /// <summary>A number shown with two decimals ("12.50"); "" for null, other values as text.</summary>
        public static string ToString2(this object obj)
        {
            if (obj == null || obj == DBNull.Value) return "";
            if (obj is decimal || obj is double || obj is float || obj is int || obj is long)
                return ToDecimal(obj).ToString("0.00");
            decimal d;
            return TryDecimal(obj.ToString().Trim(), out d) ? d.ToString("0.00") : obj.ToString();
        }

        /// <summary>The time as digits down to the millisecond ("yyyyMMddHHmmssfff"), used to
        /// number vouchers, stock bills and clients.</summary>
        public static string TimeString(DateTime time)
        {
            return time.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
        }

        /// <summary>The text cut to n characters; when it is cut, EndString[0] (or "...") is
        /// appended.</summary>
        public static string GetShortString(object obj, int n, params string[] EndString)
        {
            string s = IsNull(obj);
            if (n < 0 || s.Length <= n) return s;
            string end = EndString != null && EndString.Length > 0 ? (EndString[0] ?? "") : "...";
            return s.Substring(0, n) + end;
        }

        /// <summary>
        /// From items like "picture#url" and "pictureText#words" (a comment's picture, split at
        /// '$'), the part after the '#' of the item whose name matches; "" when none does.
        /// </summary>
        public static string GetContentByName(string name, string[] items)
        {
            if (items == null) return "";
            foreach (string item in items)
            {
                if (item == null) continue;
                int i = item.IndexOf('#');
                if (i >= 0 && item.Substring(0, i) == name) return item.Substring(i + 1);
            }
            return "";
        }

        /// <summary>The selected value of the radio list; "" when nothing is selected.</summary>
        public static string GetRBLValue(RadioButtonList rbl)
        {
            if (rbl == null || rbl.SelectedIndex < 0) return "";
            return IsNull(rbl.SelectedValue);
        }

        /// <summary>The member's HL_User.UserName; "" when there is no such member.</summary>
        public static string GetUserNameByid(int? userid)
        {
            if (userid == null || userid.Value <= 0) return "";
            return IsNull(Conn.GetSingle("select top 1 UserName from HL_User where UserID=" + userid.Value));
        }

        /// <summary>
        /// Prepares HLShop_Product before thumbnails are made for all goods: a product with no
        /// ProductImageUrl takes its ProductSmallImageUrl (the uploaded picture) as the source, and
        /// an empty ProductImageUrl becomes NULL, so that the rows left without a picture are skipped.
        /// </summary>
        public static void UpdateProductImage()
        {
            try
            {
                using (Conn conn = new Conn())
                {
                    conn.Execute("update HLShop_Product set ProductImageUrl=ProductSmallImageUrl where (ProductImageUrl is null or ProductImageUrl='') and ProductSmallImageUrl is not null and ProductSmallImageUrl<>''");
                    conn.Execute("update HLShop_Product set ProductImageUrl=null where ProductImageUrl=''");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLog(ex, "StaticFun.UpdateProductImage");
            }
        }

        /// <summary>
        /// Takes count rows starting at row startIndex (0-based) into a new table; a count of 0 or
        /// less takes every row from startIndex on. The given table is not changed.
        /// </summary>
        public static DataTable SubTable(DataTable dt, int count, int startIndex)
        {
            if (dt == null) return null;
            DataTable result = dt.Clone();
            if (startIndex < 0) startIndex = 0;
            int end = count > 0 ? Math.Min(dt.Rows.Count, startIndex + count) : dt.Rows.Count;
            for (int i = startIndex; i < end; i++) result.ImportRow(dt.Rows[i]);
            return result;
        }

        /// <summary>
        /// A copy of the table padded with empty rows up to count rows (the cells a layout shows).
        /// With addRowId a "rowid" column numbers the rows 0, 1, 2, ... (row 0 is the one shown first).
        /// </summary>
        public static DataTable PlusTable(DataTable dt, int count, bool addRowId = false)
        {
            if (dt == null) return null;
            DataTable result = dt.Copy();
            while (result.Rows.Count < count) result.Rows.Add(result.NewRow());
            if (addRowId)
            {
                if (!result.Columns.Contains("rowid")) result.Columns.Add("rowid", typeof(int));
                for (int i = 0; i < result.Rows.Count; i++) result.Rows[i]["rowid"] = i;
            }
            return result;
        }

        /// <summary>
        /// The table with the named 0/1 columns (SQL Server's bit, kept as smallint here) turned into
        /// true/false columns, as the callers read them ("True"/"False", Convert.ToBoolean).
        /// Columns the table lacks are skipped; NULL stays NULL.
        /// </summary>
        public static DataTable BitsAsBool(DataTable dt, params string[] columns)
        {
            DataTable result = dt.Clone();
            foreach (string name in columns)
                if (result.Columns.Contains(name)) result.Columns[name].DataType = typeof(bool);
            foreach (DataRow row in dt.Rows)
            {
                DataRow copy = result.NewRow();
                foreach (DataColumn col in dt.Columns)
                {
                    object value = row[col];
                    copy[col.ColumnName] = value != DBNull.Value && result.Columns[col.ColumnName].DataType == typeof(bool) && !(value is bool)
                        ? (object)(ToInt32(value) != 0) : value;
                }
                result.Rows.Add(copy);
            }
            return result;
        }

        /// <summary>The rows as a JSON array of objects, one property a column ("[]" for none).</summary>
        public static string DataTableToJson(this DataTable dt)
        {
            var rows = new List<Dictionary<string, object>>();
            foreach (DataRow row in dt.Rows)
            {
                var item = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns) item[col.ColumnName] = row[col] == DBNull.Value ? null : row[col];
                rows.Add(item);
            }
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(rows);
        }

        /// <summary>The error as HTML-encoded text for the error page (inner exceptions included).</summary>
        public static string GetError(Exception ex)
        {
            if (ex == null) return HttpUtility.HtmlEncode("An unknown error occurred.");
            if (ex is HttpUnhandledException && ex.InnerException != null) ex = ex.InnerException;
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0) sb.Append("<br />");
                sb.Append(HttpUtility.HtmlEncode(e.GetType().Name + ": " + e.Message));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends the error, the request URL and the notes to App_Data/Log/error-yyyyMMdd.log under
        /// the site. Never throws.
        /// </summary>
        public static void WriteErrorLog(Exception ex, params string[] info)
        {
            try
            {
                string dir = Fetch.GetTruePath("~/App_Data/Log/");
                StringBuilder sb = new StringBuilder();
                sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                HttpContext ctx = HttpContext.Current;
                if (ctx != null)
                {
                    try { sb.Append(" ").Append(ctx.Request.RawUrl); } catch { }
                }
                sb.AppendLine();
                if (info != null && info.Length > 0) sb.AppendLine(string.Join(" | ", info));
                sb.AppendLine(ex == null ? "(no exception)" : ex.ToString());
                sb.AppendLine();
                lock (logLock)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, "error-" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log"), sb.ToString(), new UTF8Encoding(false));
                }
            }
            catch
            {
            }
        }
    }
}
