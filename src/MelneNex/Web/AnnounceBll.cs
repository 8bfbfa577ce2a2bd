using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The site's announcements (HL_Announce): AnnounceID, AnnounceTitle, AnnounceContent,
    /// AnnounceOwner, AnnounceType, AnnounceImportant, AnnounceBegin, AnnounceEnd,
    /// AnnounceReadCount, AddTime.
    /// Built with a page's Conn it works on that connection; built without one (or used through
    /// <see cref="instance"/>) each call opens and closes a connection of its own.
    /// </summary>
    public class AnnounceBll
    {
        private static readonly AnnounceBll _instance = new AnnounceBll();

        /// <summary>A shared object that opens its own connection for every call.</summary>
        public static AnnounceBll instance
        {
            get { return _instance; }
        }

        private readonly Conn conn;

        public AnnounceBll()
        {
        }

        public AnnounceBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private const string Columns = "AnnounceID,AnnounceTitle,AnnounceContent,AnnounceOwner,AnnounceType,AnnounceImportant,AnnounceBegin,AnnounceEnd,AnnounceReadCount,AddTime";

        /// <summary>
        /// The announcements for the home page: those that have begun and not yet ended (a missing
        /// begin or end date is no limit), the important ones first, then the newest.
        /// args[0] is how many (0 or none: all); args[1], when given and not negative, keeps only
        /// that AnnounceType.
        /// </summary>
        public DataTable GetAnnounceList(params int[] args)
        {
            int top = args != null && args.Length > 0 ? args[0] : 0;
            int type = args != null && args.Length > 1 ? args[1] : -1;
            return Use(c =>
            {
                string sql = "select " + (top > 0 ? "top " + top + " " : "") + Columns
                    + " from HL_Announce where (AnnounceBegin is null or AnnounceBegin<=getdate())"
                    + " and (AnnounceEnd is null or DATEDIFF(day, getdate(), AnnounceEnd)>=0)"
                    + (type >= 0 ? " and AnnounceType=@AnnounceType" : "")
                    + " order by AnnounceImportant desc, AddTime desc, AnnounceID desc";
                return type >= 0
                    ? c.GetDataTable(sql, c.CreateParameter("@AnnounceType", DbType.Int32, type))
                    : c.GetDataTable(sql);
            });
        }

        /// <summary>Every announcement, newest first (the back office's list).</summary>
        public DataTable GetAllAnnounce()
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_Announce order by AnnounceID desc"));
        }

        /// <summary>The announcement's row (an empty table when there is none).</summary>
        public DataTable GetAnnounceByAnnounceID(int AnnounceID)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_Announce where AnnounceID=@AnnounceID",
                c.CreateParameter("@AnnounceID", DbType.Int32, AnnounceID)));
        }

        public bool AddAnnounce(string AnnounceTitle, int AnnounceType, int AnnounceImportant, string AnnounceContent,
            string AnnounceOwner, DateTime AnnounceBegin, DateTime AnnounceEnd)
        {
            return Use(c => c.Execute("insert into HL_Announce(AnnounceTitle,AnnounceType,AnnounceImportant,AnnounceContent,AnnounceOwner,AnnounceBegin,AnnounceEnd,AnnounceReadCount,AddTime)"
                + " values(@AnnounceTitle,@AnnounceType,@AnnounceImportant,@AnnounceContent,@AnnounceOwner,@AnnounceBegin,@AnnounceEnd,0,getdate())",
                c.CreateParameter("@AnnounceTitle", DbType.String, AnnounceTitle ?? ""),
                c.CreateParameter("@AnnounceType", DbType.Int32, AnnounceType),
                c.CreateParameter("@AnnounceImportant", DbType.Int32, AnnounceImportant),
                c.CreateParameter("@AnnounceContent", DbType.String, AnnounceContent ?? ""),
                c.CreateParameter("@AnnounceOwner", DbType.String, AnnounceOwner ?? ""),
                c.CreateParameter("@AnnounceBegin", DbType.DateTime, AnnounceBegin),
                c.CreateParameter("@AnnounceEnd", DbType.DateTime, AnnounceEnd)) > 0);
        }

        public bool UpdateAnnounce(int AnnounceID, string AnnounceTitle, int AnnounceType, int AnnounceImportant, string AnnounceContent,
            string AnnounceOwner, DateTime AnnounceBegin, DateTime AnnounceEnd)
        {
            return Use(c => c.Execute("update HL_Announce set AnnounceTitle=@AnnounceTitle,AnnounceType=@AnnounceType,AnnounceImportant=@AnnounceImportant,"
                + "AnnounceContent=@AnnounceContent,AnnounceOwner=@AnnounceOwner,AnnounceBegin=@AnnounceBegin,AnnounceEnd=@AnnounceEnd where AnnounceID=@AnnounceID",
                c.CreateParameter("@AnnounceTitle", DbType.String, AnnounceTitle ?? ""),
                c.CreateParameter("@AnnounceType", DbType.Int32, AnnounceType),
                c.CreateParameter("@AnnounceImportant", DbType.Int32, AnnounceImportant),
                c.CreateParameter("@AnnounceContent", DbType.String, AnnounceContent ?? ""),
                c.CreateParameter("@AnnounceOwner", DbType.String, AnnounceOwner ?? ""),
                c.CreateParameter("@AnnounceBegin", DbType.DateTime, AnnounceBegin),
                c.CreateParameter("@AnnounceEnd", DbType.DateTime, AnnounceEnd),
                c.CreateParameter("@AnnounceID", DbType.Int32, AnnounceID)) > 0);
        }

        public bool DeleteAnnounce(int AnnounceID)
        {
            return Use(c => c.Execute("delete from HL_Announce where AnnounceID=@AnnounceID",
                c.CreateParameter("@AnnounceID", DbType.Int32, AnnounceID)) > 0);
        }

        /// <summary>Counts one more reading of the announcement.</summary>
        public void UpdateAnnounceReaded(int AnnounceID)
        {
            Use(c => c.Execute("update HL_Announce set AnnounceReadCount=isnull(AnnounceReadCount,0)+1 where AnnounceID=@AnnounceID",
                c.CreateParameter("@AnnounceID", DbType.Int32, AnnounceID)));
        }

        /// <summary>
        /// Writes ~/UploadFile/announce.js: a script that writes the current announcements of that
        /// AnnounceType (a negative type: all) as a list of links to ShowAnnounce.aspx. The file is
        /// GB2312 as the script tag that includes it says (UTF-8 where that encoding is missing).
        /// False when the file can't be written.
        /// </summary>
        public bool CreateAnnounceJs(int AnnounceType)
        {
            DataTable dt = AnnounceType >= 0 ? GetAnnounceList(10, AnnounceType) : GetAnnounceList(10);
            string installDir = "/";
            try
            {
                object dir = Use(c => c.GetScalar("select top 1 InstallDir from HL_Config"));
                if (dir != null && dir.ToString() != "") installDir = dir.ToString().EndsWith("/") ? dir.ToString() : dir + "/";
            }
            catch
            {
            }
            StringBuilder html = new StringBuilder("<ul class=\"announce\">");
            foreach (DataRow row in dt.Rows)
            {
                html.Append("<li><a href=\"" + installDir + "ShowAnnounce.aspx?id=" + row["AnnounceID"] + "\" target=\"_blank\">"
                    + HttpUtility.HtmlEncode(row["AnnounceTitle"].ToString()) + "</a></li>");
            }
            html.Append("</ul>");
            string js = "document.write('" + HttpUtility.JavaScriptStringEncode(html.ToString()) + "');\r\n";

            Encoding encoding;
            try { encoding = Encoding.GetEncoding("gb2312"); }
            catch { encoding = new UTF8Encoding(false); }
            try
            {
                string folder = HttpContext.Current != null
                    ? HttpContext.Current.Server.MapPath("~/UploadFile")
                    : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadFile");
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "announce.js"), js, encoding);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
