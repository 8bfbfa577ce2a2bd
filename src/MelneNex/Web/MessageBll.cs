using System;
using System.Collections.Generic;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The site's messages to members (HL_Message: one row per receiver, Receiver = the member's
    /// name; IsRead 0/1). Built with a page's Conn it works on that connection; otherwise each call
    /// opens a connection of its own.
    /// </summary>
    public class MessageBll
    {
        private readonly Conn conn;
        private readonly Paging paging = new Paging();

        public MessageBll()
        {
        }

        public MessageBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        /// <summary>
        /// Sends a message. receiverType "Users": to the members named in receivers (comma list);
        /// "Group": to every member of the groups in groupIDs (comma list of ids); "All": to every
        /// member. The flags are stored as given. False when nobody received it.
        /// </summary>
        public bool AddMessage(string sender, string receiverType, string title, string content, int isRead, int isDelReceive,
            int isSend, int isDelSend, string receivers, string groupIDs, int messageType)
        {
            return Use(c =>
            {
                List<string> names = new List<string>();
                if (receiverType == "Users")
                {
                    foreach (string name in (receivers ?? "").Split(','))
                        if (name.Trim() != "" && !names.Contains(name.Trim())) names.Add(name.Trim());
                }
                else if (receiverType == "Group" || receiverType == "All")
                {
                    string ids = Text.CheckNumList(groupIDs);
                    if (receiverType == "Group" && ids == "") return false;
                    DataTable dt = c.GetDataTable("select UserName from HL_User" + (receiverType == "Group" ? " where GroupID in (" + ids + ")" : ""));
                    foreach (DataRow row in dt.Rows) names.Add(StaticFun.IsNull(row["UserName"]));
                }
                foreach (string name in names)
                    c.Execute("insert into HL_Message(Sender,Receiver,Title,Content,SendTime,IsRead,IsDelReceive,IsSend,IsDelSend,MessageType)"
                        + " values(@Sender,@Receiver,@Title,@Content,getdate()," + isRead + "," + isDelReceive + "," + isSend + "," + isDelSend + "," + messageType + ")",
                        c.CreateParameter("@Sender", DbType.String, sender ?? ""),
                        c.CreateParameter("@Receiver", DbType.String, name),
                        c.CreateParameter("@Title", DbType.String, title ?? ""),
                        c.CreateParameter("@Content", DbType.String, content ?? ""));
                return names.Count > 0;
            });
        }

        /// <summary>
        /// One page (1-based) of the messages, newest first. whereStr is empty or starts with
        /// "Where"; orderStr ("" = newest first) is an ORDER BY list. Remembers the count for GetPagePAnel.
        /// </summary>
        public DataTable GetMessages(int pageIndex, int pageSize, string whereStr, string orderStr)
        {
            return Use(c => paging.Query(c, "HL_Message", whereStr ?? "", string.IsNullOrEmpty(orderStr) ? "MessageID desc" : orderStr, pageIndex, pageSize));
        }

        /// <summary>The page links for the last GetMessages; linkHead holds the list's filters.</summary>
        public string GetPagePAnel(string linkHead)
        {
            return paging.Links(linkHead, "消息", "条", true);
        }

        public bool DeleteMessage(int messageID)
        {
            return Use(c => c.Execute("delete from HL_Message where MessageID=" + messageID)) > 0;
        }

        /// <summary>Deletes the messages in the comma list of ids (items that are no number are dropped).</summary>
        public bool DeleteMessage(string messageIDs)
        {
            string ids = Text.CheckNumList(messageIDs);
            return ids != "" && Use(c => c.Execute("delete from HL_Message where MessageID in (" + ids + ")")) > 0;
        }
    }
}
