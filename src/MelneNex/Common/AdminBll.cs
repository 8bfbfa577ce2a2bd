using System;
using System.Data;
using System.Web;

namespace MelneNex.Common
{
    /// <summary>
    /// The back office's accounts (HL_Admin), read with the names the administrator pages use:
    /// Admin_ID, UserName, GroupID (the comma list of the account's HL_AdminGroup ids), disable
    /// ("True"/"False", as a bit column reads), LastLogin, and the columns as they are (Power, Access,
    /// AcceptIP, EndDate, LoginDate, LoginIP, ...). The password is kept as CreatePassWord of the
    /// password and the account's RandCode.
    /// </summary>
    public class AdminBll
    {
        private readonly Conn conn;

        public AdminBll(Conn conn)
        {
            this.conn = conn;
        }

        private const string Columns = "AdminID as Admin_ID, AdminName as UserName, GroupIDs as GroupID, IsSuperAdmin,"
            + " case when IsLocked=1 then 'True' else 'False' end as disable, Power, Access, AcceptIP, EndDate, Remark,"
            + " ProvinceArea, CityArea, LastLoginTime as LastLogin, LastLoginIP, LoginDate, LoginIP, LoginTimes, CreateTime";

        /// <summary>The condition that the account is in the group with that id (a whole number).</summary>
        internal static string InGroup(int groupID)
        {
            return "','+GroupIDs+',' like '%," + groupID + ",%'";
        }

        /// <summary>The stored form of a password: the MD5 of the password followed by the account's random code.</summary>
        public string CreatePassWord(string password, string randCode)
        {
            return Text.Md5((password ?? "") + (randCode ?? ""));
        }

        public DataTable GetAllAdmin()
        {
            return conn.GetDataTable("select " + Columns + " from HL_Admin order by AdminID");
        }

        public DataTable GetAdminByAdminID(int adminID)
        {
            return conn.GetDataTable("select " + Columns + " from HL_Admin where AdminID=" + adminID);
        }

        public DataTable GetAdminByAdminName(string name)
        {
            return conn.GetDataTable("select " + Columns + " from HL_Admin where AdminName=@AdminName",
                conn.CreateParameter("@AdminName", DbType.String, name ?? ""));
        }

        /// <summary>The accounts in that group.</summary>
        public DataTable GetAdminByGroupID(int groupID)
        {
            return conn.GetDataTable("select " + Columns + " from HL_Admin where " + InGroup(groupID) + " order by AdminID");
        }

        /// <summary>The account's link to the sub-site administrators' group (group 1): a row with GroupID 1, or none.</summary>
        public DataTable GetAdminUserGroupByAdminID(int adminID)
        {
            return conn.GetDataTable("select AdminID, 1 as GroupID from HL_Admin where AdminID=" + adminID + " and " + InGroup(1));
        }

        /// <summary>The comma list of group ids with that group put in (member) or taken out.</summary>
        internal static string WithGroup(string groupIDs, int groupID, bool member)
        {
            string kept = "";
            foreach (string id in Text.CheckNumList(groupIDs).Split(','))
                if (id != "" && id != groupID.ToString()) kept += (kept == "" ? "" : ",") + id;
            return member ? (kept == "" ? "" : kept + ",") + groupID : kept;
        }

        /// <summary>Puts the account in that group or takes it out.</summary>
        internal void SetGroup(int adminID, int groupID, bool member)
        {
            string ids = StaticFun.IsNull(conn.GetScalar("select GroupIDs from HL_Admin where AdminID=" + adminID));
            conn.Execute("update HL_Admin set GroupIDs=@GroupIDs where AdminID=" + adminID,
                conn.CreateParameter("@GroupIDs", DbType.String, WithGroup(ids, groupID, member)));
        }

        /// <summary>Takes the account out of the sub-site administrators' group (group 1).</summary>
        public void DeleteAdminUserGroupByAdminID(int adminID)
        {
            SetGroup(adminID, 1, false);
        }

        public bool DeleteAdmin(int adminID)
        {
            return conn.Execute("delete from HL_Admin where AdminID=" + adminID) > 0;
        }

        private static object Date(DateTime date)
        {
            return date == DateTime.MinValue ? (object)DBNull.Value : date;
        }

        private IDbDataParameter[] Parameters(string userName, string acceptIP, bool disable, DateTime endDate, int loginTimes,
            DateTime lastLogin, string lastLoginIP, DateTime loginDate, string loginIP, int access, string remark, string groupID,
            string power, string provinceArea, string cityArea)
        {
            return new IDbDataParameter[]
            {
                conn.CreateParameter("@AdminName", DbType.String, userName ?? ""),
                conn.CreateParameter("@AcceptIP", DbType.String, acceptIP ?? ""),
                conn.CreateParameter("@IsLocked", DbType.Int16, disable ? 1 : 0),
                conn.CreateParameter("@EndDate", DbType.DateTime, Date(endDate)),
                conn.CreateParameter("@LoginTimes", DbType.Int32, loginTimes),
                conn.CreateParameter("@LastLoginTime", DbType.DateTime, Date(lastLogin)),
                conn.CreateParameter("@LastLoginIP", DbType.String, lastLoginIP ?? ""),
                conn.CreateParameter("@LoginDate", DbType.DateTime, Date(loginDate)),
                conn.CreateParameter("@LoginIP", DbType.String, loginIP ?? ""),
                conn.CreateParameter("@Access", DbType.Int16, access),
                conn.CreateParameter("@Remark", DbType.String, remark ?? ""),
                conn.CreateParameter("@GroupIDs", DbType.String, Text.CheckNumList(groupID)),
                conn.CreateParameter("@Power", DbType.String, power ?? ""),
                conn.CreateParameter("@ProvinceArea", DbType.String, provinceArea ?? ""),
                conn.CreateParameter("@CityArea", DbType.String, cityArea ?? "")
            };
        }

        /// <summary>Adds an account; password is already CreatePassWord(password, randCode).</summary>
        public bool AddAdmin(string userName, string password, int access, string acceptIP, int loginTimes, DateTime lastLogin,
            string lastLoginIP, DateTime loginDate, string loginIP, string randCode, bool disable, DateTime endDate, string remark,
            string groupID, string power, string provinceArea, string cityArea)
        {
            IDbDataParameter[] p = Parameters(userName, acceptIP, disable, endDate, loginTimes, lastLogin, lastLoginIP, loginDate,
                loginIP, access, remark, groupID, power, provinceArea, cityArea);
            Array.Resize(ref p, p.Length + 2);
            p[p.Length - 2] = conn.CreateParameter("@Password", DbType.String, password ?? "");
            p[p.Length - 1] = conn.CreateParameter("@RandCode", DbType.String, randCode ?? "");
            return conn.Execute("insert into HL_Admin(AdminName,Password,RandCode,AcceptIP,IsLocked,EndDate,LoginTimes,LastLoginTime,"
                + "LastLoginIP,LoginDate,LoginIP,Access,Remark,GroupIDs,Power,ProvinceArea,CityArea) values(@AdminName,@Password,"
                + "@RandCode,@AcceptIP,@IsLocked,@EndDate,@LoginTimes,@LastLoginTime,@LastLoginIP,@LoginDate,@LoginIP,@Access,@Remark,"
                + "@GroupIDs,@Power,@ProvinceArea,@CityArea)", p) > 0;
        }

        /// <summary>Saves the account; an empty password keeps the password and random code it had.</summary>
        public bool UpdateAdmin(int adminID, string userName, string password, string lastLoginIP, string randCode, string acceptIP,
            bool disable, DateTime endDate, int loginTimes, DateTime lastLogin, DateTime loginDate, string loginIP, int access,
            string remark, string groupID, string power, string provinceArea, string cityArea)
        {
            IDbDataParameter[] p = Parameters(userName, acceptIP, disable, endDate, loginTimes, lastLogin, lastLoginIP, loginDate,
                loginIP, access, remark, groupID, power, provinceArea, cityArea);
            string sql = "update HL_Admin set AdminName=@AdminName,AcceptIP=@AcceptIP,IsLocked=@IsLocked,EndDate=@EndDate,"
                + "LoginTimes=@LoginTimes,LastLoginTime=@LastLoginTime,LastLoginIP=@LastLoginIP,LoginDate=@LoginDate,LoginIP=@LoginIP,"
                + "Access=@Access,Remark=@Remark,GroupIDs=@GroupIDs,Power=@Power,ProvinceArea=@ProvinceArea,CityArea=@CityArea";
            if (!string.IsNullOrEmpty(password))
            {
                sql += ",Password=@Password,RandCode=@RandCode";
                Array.Resize(ref p, p.Length + 2);
                p[p.Length - 2] = conn.CreateParameter("@Password", DbType.String, password);
                p[p.Length - 1] = conn.CreateParameter("@RandCode", DbType.String, randCode ?? "");
            }
            return conn.Execute(sql + " where AdminID=" + adminID, p) > 0;
        }

        /// <summary>
        /// Sets a new password when the old one is right: 0 done, 1 no such account, 2 the old
        /// password is wrong. An administrator changing their own password stays signed in.
        /// </summary>
        public int ChangePassword(int adminID, string oldPassword, string newPassword)
        {
            DataTable dt = conn.GetDataTable("select Password, RandCode from HL_Admin where AdminID=" + adminID);
            if (dt.Rows.Count == 0) return 1;
            if (StaticFun.IsNull(dt.Rows[0]["Password"]) != CreatePassWord(oldPassword, StaticFun.IsNull(dt.Rows[0]["RandCode"]))) return 2;
            string randCode = Text.MakePassword();
            string hash = CreatePassWord(newPassword, randCode);
            if (conn.Execute("update HL_Admin set Password=@Password, RandCode=@RandCode where AdminID=" + adminID,
                conn.CreateParameter("@Password", DbType.String, hash),
                conn.CreateParameter("@RandCode", DbType.String, randCode)) == 0) return 3;
            if (Fetch.GetCookies("Melnenex_AdminID") == adminID.ToString())
            {
                HttpCookie cookie = new HttpCookie("Melnenex_AdminPassword", hash);
                cookie.Path = "/";
                HttpContext.Current.Response.Cookies.Set(cookie);
            }
            return 0;
        }
    }
}
