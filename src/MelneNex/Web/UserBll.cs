using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Members (HL_User, with HL_UserInfo beside it). Passwords and answers are kept as the pages
    /// give them (their MD5). Built with a page's Conn it works on that connection; otherwise each
    /// call opens a connection of its own.
    /// </summary>
    public class UserBll
    {
        private readonly Conn conn;
        private readonly Paging paging = new Paging();

        public UserBll()
        {
        }

        public UserBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private DataTable Users(string where, string name, object value)
        {
            return Use(c => c.GetDataTable("select * from HL_User where " + where,
                c.CreateParameter(name, value is int ? DbType.Int32 : DbType.String, value)));
        }

        public DataTable GetUserByUserID(int userID)
        {
            return Users("UserID=@UserID", "@UserID", userID);
        }

        public DataTable GetUserByUserName(string userName)
        {
            return Users("UserName=@UserName", "@UserName", userName ?? "");
        }

        public DataTable GetUserByEmail(string email)
        {
            return Users("Email=@Email", "@Email", email ?? "");
        }

        public DataTable GetUserByGroupID(int groupID)
        {
            return Users("GroupID=@GroupID", "@GroupID", groupID);
        }

        public DataTable GetAllUsers()
        {
            return Use(c => c.GetDataTable("select * from HL_User order by UserID"));
        }

        /// <summary>The member's UserID; 0 when there is no such member.</summary>
        public int GetUserIDByUserName(string userName)
        {
            DataTable dt = GetUserByUserName(userName);
            return dt.Rows.Count == 0 ? 0 : Convert.ToInt32(dt.Rows[0]["UserID"]);
        }

        /// <summary>The member's name; "" when there is no such member.</summary>
        public string GetUserNameByID(int userID)
        {
            DataTable dt = GetUserByUserID(userID);
            return dt.Rows.Count == 0 ? "" : StaticFun.IsNull(dt.Rows[0]["UserName"]);
        }

        /// <summary>A member has that value in that column (the column is one of the code's own names).</summary>
        public bool CheckUserExist(string field, string value)
        {
            return Use(c => c.ExecuteCount("select count(*) from HL_User where " + field + "=@Value",
                c.CreateParameter("@Value", DbType.String, value ?? ""))) > 0;
        }

        /// <summary>
        /// Uses the check number mailed to the member: it must match HL_User.CheckNum, which is then
        /// cleared. checkType "ActiveAccount" also unlocks the account; "ConfirmEmail" (the new
        /// e-mail is confirmed) and "" (a password link) only use the number up.
        /// </summary>
        public bool ActiveAccount(string userName, string checkNum, string checkType)
        {
            DataTable dt = GetUserByUserName(userName);
            if (dt.Rows.Count == 0 || string.IsNullOrEmpty(checkNum) || StaticFun.IsNull(dt.Rows[0]["CheckNum"]) != checkNum) return false;
            string unlock = checkType == "ActiveAccount" ? ", IsLocked=0" : "";
            return Use(c => c.Execute("update HL_User set CheckNum=''" + unlock + " where UserID=" + dt.Rows[0]["UserID"])) > 0;
        }

        /// <summary>Adds a member with the given UserID (no serial number, no extra columns).</summary>
        public bool AddUser(int userID, string userName, string password, string email, string question, string answer,
            int sex, int groupID, int userEP, int isLocked, decimal balance, string regIP)
        {
            return AddUser("", userID, userName, password, email, question, answer, sex, groupID, userEP, isLocked, balance, regIP, "", "", null, null);
        }

        /// <summary>
        /// Adds a member with the given UserID. fields / infoFields are comma lists of "@Column"
        /// names whose values are the parameters of the same names: extra HL_User columns, and the
        /// columns of an HL_UserInfo row (written only when infoFields is not empty).
        /// </summary>
        public bool AddUser(string serialNumber, int userID, string userName, string password, string email, string question,
            string answer, int sex, int groupID, int userEP, int isLocked, decimal balance, string regIP,
            string fields, string infoFields, IDbDataParameter[] parameters, IDbDataParameter[] infoParameters)
        {
            return Use(c =>
            {
                List<IDbDataParameter> ps = new List<IDbDataParameter>
                {
                    c.CreateParameter("@SerialNumber", DbType.String, string.IsNullOrEmpty(serialNumber) ? null : serialNumber),
                    c.CreateParameter("@UserName", DbType.String, userName ?? ""),
                    c.CreateParameter("@Password", DbType.String, password ?? ""),
                    c.CreateParameter("@Email", DbType.String, email ?? ""),
                    c.CreateParameter("@Question", DbType.String, question ?? ""),
                    c.CreateParameter("@Answer", DbType.String, answer ?? ""),
                    c.CreateParameter("@Balance", DbType.Decimal, balance),
                    c.CreateParameter("@EncryptMoney", DbType.String, Text.GetUserBalanceKey(userID, balance)),
                    c.CreateParameter("@RegIP", DbType.String, regIP ?? "")
                };
                if (parameters != null) ps.AddRange(parameters);
                string extra = string.IsNullOrEmpty(fields) ? "" : "," + fields;
                int added = c.Execute("insert into HL_User(UserID,SerialNumber,UserName,Password,Email,Question,Answer,Sex,GroupID,UserEP,IsLocked,Balance,EncryptMoney,RegIP,RegTime"
                    + extra.Replace("@", "") + ") values(" + userID + ",@SerialNumber,@UserName,@Password,@Email,@Question,@Answer,"
                    + sex + "," + groupID + "," + userEP + "," + isLocked + ",@Balance,@EncryptMoney,@RegIP,getdate()" + extra + ")", ps.ToArray());
                if (added > 0 && !string.IsNullOrEmpty(infoFields))
                    c.Execute("insert into HL_UserInfo(UserID," + infoFields.Replace("@", "") + ") values(" + userID + "," + infoFields + ")", infoParameters);
                return added > 0;
            });
        }

        /// <summary>Changes the password, e-mail, question and answer; an empty value is left as it is.</summary>
        public bool UpdatePassport(int userID, string password, string email, string question, string answer)
        {
            return Use(c =>
            {
                List<string> sets = new List<string>();
                List<IDbDataParameter> ps = new List<IDbDataParameter>();
                string[,] values = { { "Password", password }, { "Email", email }, { "Question", question }, { "Answer", answer } };
                for (int i = 0; i < values.GetLength(0); i++)
                {
                    if (string.IsNullOrEmpty(values[i, 1])) continue;
                    sets.Add(values[i, 0] + "=@" + values[i, 0]);
                    ps.Add(c.CreateParameter("@" + values[i, 0], DbType.String, values[i, 1]));
                }
                return sets.Count > 0 && c.Execute("update HL_User set " + string.Join(",", sets.ToArray()) + " where UserID=" + userID, ps.ToArray()) > 0;
            });
        }

        /// <summary>Changes everything the back office edits; the balance gets its check value.</summary>
        public bool UpdateUser(int userID, string password, string email, string question, string answer, int sex, int groupID,
            int userEP, int isLocked, decimal balance)
        {
            return Use(c => c.Execute("update HL_User set Password=@Password,Email=@Email,Question=@Question,Answer=@Answer,Sex=" + sex
                + ",GroupID=" + groupID + ",UserEP=" + userEP + ",IsLocked=" + isLocked + ",Balance=@Balance,EncryptMoney=@EncryptMoney where UserID=" + userID,
                c.CreateParameter("@Password", DbType.String, password ?? ""),
                c.CreateParameter("@Email", DbType.String, email ?? ""),
                c.CreateParameter("@Question", DbType.String, question ?? ""),
                c.CreateParameter("@Answer", DbType.String, answer ?? ""),
                c.CreateParameter("@Balance", DbType.Decimal, balance),
                c.CreateParameter("@EncryptMoney", DbType.String, Text.GetUserBalanceKey(userID, balance)))) > 0;
        }

        /// <summary>Sets the balance (with its check value).</summary>
        public bool UpdateAccountDetails(int userID, decimal balance)
        {
            return UpdateUserScope(userID, balance, -1);
        }

        /// <summary>Sets the balance (with its check value) and, unless it is negative, the points.</summary>
        public bool UpdateUserScope(int userID, decimal balance, int userEP)
        {
            return Use(c => c.Execute("update HL_User set Balance=@Balance,EncryptMoney=@EncryptMoney" + (userEP < 0 ? "" : ",UserEP=" + userEP) + " where UserID=" + userID,
                c.CreateParameter("@Balance", DbType.Decimal, balance),
                c.CreateParameter("@EncryptMoney", DbType.String, Text.GetUserBalanceKey(userID, balance)))) > 0;
        }

        /// <summary>Deletes the member and their HL_UserInfo row.</summary>
        public bool Delete(int userID)
        {
            return AdminUser(userID.ToString(), "Delete");
        }

        /// <summary>The back office's action on the members in the comma list of ids: "Delete", "Lock" or "UnLock".</summary>
        public bool AdminUser(string userIDs, string action)
        {
            string ids = Text.CheckNumList(userIDs);
            if (ids == "") return false;
            return Use(c =>
            {
                switch (action)
                {
                    case "Delete":
                        c.Execute("delete from HL_UserInfo where UserID in (" + ids + ")");
                        return c.Execute("delete from HL_User where UserID in (" + ids + ")") > 0;
                    case "Lock":
                    case "UnLock":
                        return c.Execute("update HL_User set IsLocked=" + (action == "Lock" ? 1 : 0) + " where UserID in (" + ids + ")") > 0;
                    default:
                        return false;
                }
            });
        }

        /// <summary>
        /// One page (1-based) of the members. whereStr is empty or starts with "Where"; orderStr
        /// ("" = newest first) is an ORDER BY list. Remembers the count for ShowPagePanelJs.
        /// </summary>
        public DataTable GetAllUsersOnPage(int pageIndex, string whereStr, string orderStr, int pageSize)
        {
            return Use(c => paging.Query(c, "HL_User", whereStr ?? "", string.IsNullOrEmpty(orderStr) ? "UserID desc" : orderStr, pageIndex, pageSize));
        }

        /// <summary>The page links for the last GetAllUsersOnPage, keeping the request's other query values.</summary>
        public string ShowPagePanelJs(bool summary)
        {
            string head = "";
            HttpContext ctx = HttpContext.Current;
            if (ctx != null)
                foreach (string key in ctx.Request.QueryString.AllKeys)
                    if (key != null && !string.Equals(key, "page", StringComparison.OrdinalIgnoreCase))
                        head += "&" + HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(ctx.Request.QueryString[key]);
            return paging.Links(head, "会员", "位", summary);
        }

        /// <summary>The members of the groups of the comma list of GroupIDs (none when it holds no number).</summary>
        public DataTable GetUserByGroupID(string groupIDs)
        {
            string ids = Text.CheckNumList(groupIDs);
            return Use(c => c.GetDataTable("select * from HL_User where GroupID in (" + (ids == "" ? "0" : ids) + ") order by UserID"));
        }
    }
}
