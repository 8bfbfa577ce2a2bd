using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The site's activity log (HL_Log): what was done (Action), to what (Content), in which part
    /// (Module), by whom (AdminName), from where (IP, Url, Domain), of what kind (LogType; the back
    /// office's own entries are 0).
    /// </summary>
    public class LogBll
    {
        private readonly Conn conn;

        public LogBll(Conn conn)
        {
            this.conn = conn;
        }

        public bool AddLog(string action, string url, string content, DateTime createTime, string adminName, string ip, string domain,
            int logType, string module)
        {
            return conn.Execute("insert into HL_Log(Action,Url,Content,CreateTime,AdminName,IP,Domain,LogType,Module)"
                + " values(@Action,@Url,@Content,@CreateTime,@AdminName,@IP,@Domain," + logType + ",@Module)",
                conn.CreateParameter("@Action", DbType.String, action ?? ""),
                conn.CreateParameter("@Url", DbType.String, url ?? ""),
                conn.CreateParameter("@Content", DbType.String, content ?? ""),
                conn.CreateParameter("@CreateTime", DbType.DateTime, createTime),
                conn.CreateParameter("@AdminName", DbType.String, adminName ?? ""),
                conn.CreateParameter("@IP", DbType.String, ip ?? ""),
                conn.CreateParameter("@Domain", DbType.String, domain ?? ""),
                conn.CreateParameter("@Module", DbType.String, module ?? "")) > 0;
        }

        public bool DeleteLog(int logID)
        {
            return conn.Execute("delete from HL_Log where LogID=" + logID) > 0;
        }

        /// <summary>Deletes the entries of the comma list of LogIDs; nothing when it holds no number.</summary>
        public bool DeleteLog(string logIDs)
        {
            string ids = Text.CheckNumList(logIDs);
            return ids != "" && conn.Execute("delete from HL_Log where LogID in (" + ids + ")") > 0;
        }

        /// <summary>Deletes the entries written before that time.</summary>
        public bool DeleteLogBf(DateTime before)
        {
            return conn.Execute("delete from HL_Log where CreateTime<@Before", conn.CreateParameter("@Before", DbType.DateTime, before)) > 0;
        }
    }
}
