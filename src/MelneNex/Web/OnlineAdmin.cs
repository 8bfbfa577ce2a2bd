/*
 * Works out which administrator sent the request and what that administrator may do.
 * CheckAdminLogin reads the two cookies once per instance and loads the matching unlocked HL_Admin
 * row into the public fields and the private row. AdminLogin checks a typed password, records the
 * login and writes the cookies; LogoutAdmin expires them. The rights and group methods read the
 * loaded row, so a sign-in through CheckAdminLogin or AdminLogin must have succeeded first.
 * checkedLogin and loggedIn keep the outcome, so later calls on the same object skip the database.
 */
using System;
using System.Data;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The administrator behind the request (HL_Admin), signed in through the cookies
    /// Melnenex_AdminID and Melnenex_AdminPassword (the password as stored: AdminBll.CreatePassWord of
    /// the password and the account's RandCode). The rights are those of the account's own Power and
    /// Access and those of its groups (HL_AdminGroup.AdminPower and Access), kept as AddAdmin.aspx.cs
    /// saves them: '|'-separated flags "1|0|1...", right n being flag n (from 0); Access 1 holds them all.
    /// </summary>
    public class OnlineAdmin
    {
        public int AdminID;
        public string AdminName = "";
        public string LastLoginIP = "";
        public DateTime LastLoginTime;
        public int LoginTimes;
        public string ErrMsg = "";
        /// <summary>
        /// The signed-in account's full HL_Admin row, null until a sign-in succeeds; IsSuperAdmin,
        /// Power, Access and GroupIDs are read from it.
        /// </summary>
        private DataRow row;
        /// <summary>
        /// checkedLogin says the cookies were already examined; loggedIn is then returned as is,
        /// even if the cookies change during the request.
        /// </summary>
        private bool checkedLogin, loggedIn;

        private void Load(DataRow r)
        {
            row = r;
            AdminID = Convert.ToInt32(r["AdminID"]);
            AdminName = StaticFun.IsNull(r["AdminName"]);
            LastLoginIP = StaticFun.IsNull(r["LastLoginIP"]);
            LastLoginTime = r["LastLoginTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(r["LastLoginTime"]);
            LoginTimes = StaticFun.ToInt32(r["LoginTimes"]);
        }

        public bool CheckAdminLogin()
        {
            if (checkedLogin) return loggedIn;
            // Set before the checks, so a failure is kept too: a missing cookie or no matching row
            // makes later calls return false without another query.
            checkedLogin = true;
            int id = StaticFun.ToInt32(Fetch.GetCookies("Melnenex_AdminID"));
            string password = Fetch.GetCookies("Melnenex_AdminPassword");
            if (id <= 0 || password == "") return false;
            Conn conn = new Conn();
            // The cookie must hold exactly the stored hash that AdminLogin wrote; locked accounts
            // never match.
            DataTable dt = conn.GetDataTable("select * from HL_Admin where AdminID=" + id + " and Password=@Password and IsLocked=0",
                conn.CreateParameter("@Password", DbType.String, password));
            if (dt.Rows.Count == 0) return false;
            Load(dt.Rows[0]);
            return loggedIn = true;
        }

        /// <summary>Signs in with the name and the password as typed; ErrMsg says why not.</summary>
        public bool AdminLogin(string name, string password)
        {
            Conn conn = new Conn();
            DataTable dt = conn.GetDataTable("select * from HL_Admin where AdminName=@AdminName",
                conn.CreateParameter("@AdminName", DbType.String, name));
            // The typed password is hashed with the account's own RandCode; with no such account
            // md5 stays "" and the test below rejects it.
            string md5 = dt.Rows.Count == 0 ? "" : new AdminBll(conn).CreatePassWord(password, StaticFun.IsNull(dt.Rows[0]["RandCode"]));
            // A wrong name, a wrong password and a locked account all get the same message.
            if (dt.Rows.Count == 0 || StaticFun.IsNull(dt.Rows[0]["Password"]) != md5 || StaticFun.IsNull(dt.Rows[0]["IsLocked"]) == "1")
            {
                ErrMsg = Language.Get("PassPort/LoginErr");
                return false;
            }
            Load(dt.Rows[0]);
            conn.Execute("update HL_Admin set LastLoginIP=@IP, LastLoginTime=getdate(), LoginTimes=isnull(LoginTimes,0)+1 where AdminID=" + AdminID,
                conn.CreateParameter("@IP", DbType.String, Fetch.UserIp));
            // No expiry, so they last for the browser session; path "/" lets every page read them.
            SetCookie("Melnenex_AdminID", AdminID.ToString(), false);
            SetCookie("Melnenex_AdminPassword", md5, false);
            checkedLogin = loggedIn = true;
            return true;
        }

        public void LogoutAdmin()
        {
            SetCookie("Melnenex_AdminID", "", true);
            SetCookie("Melnenex_AdminPassword", "", true);
            // Marking the check done stops CheckAdminLogin from re-reading cookies that this
            // request still carries, which would sign the administrator back in.
            checkedLogin = true;
            loggedIn = false;
        }

        private static void SetCookie(string name, string value, bool expire)
        {
            HttpCookie cookie = new HttpCookie(name, value);
            cookie.Path = "/";
            if (expire) cookie.Expires = DateTime.Now.AddDays(-1);
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        public bool CheckSuperAdmin()
        {
            return CheckAdminLogin() && StaticFun.IsNull(row["IsSuperAdmin"]) == "1";
        }

        private DataTable Groups()
        {
            // Wrapping both sides in commas matches whole ids only: for GroupIDs "2,15" the text
            // ",2,15," contains ",15," but not ",1,".
            return new Conn().GetDataTable("select * from HL_AdminGroup where ','+@GroupIDs+',' like '%,'+cast(GroupID as varchar)+',%'",
                new Conn().CreateParameter("@GroupIDs", DbType.String, StaticFun.IsNull(row["GroupIDs"])));
        }

        /// <summary>A super administrator has every right; others their own and those of their groups.</summary>
        public bool CheckAdminPower(int power)
        {
            if (!CheckAdminLogin()) return false;
            // A super administrator passes without the flags being read; the account's own flags
            // are tried before any group query.
            if (CheckSuperAdmin() || HasPower(row["Power"], row["Access"], power)) return true;
            foreach (DataRow g in Groups().Rows)
                if (HasPower(g["AdminPower"], g["Access"], power)) return true;
            return false;
        }

        private static bool HasPower(object flags, object access, int power)
        {
            string[] p = StaticFun.IsNull(flags).Split('|');
            // For flags "1|0|1", power 2 reads p[2] = "1" and passes; power 3 is out of range and
            // fails unless Access is "1".
            return StaticFun.IsNull(access) == "1" || (power >= 0 && power < p.Length && p[power].Trim() == "1");
        }

        public string GetAdminGroupName()
        {
            string names = "";
            foreach (DataRow g in Groups().Rows) names += (names == "" ? "" : ",") + StaticFun.IsNull(g["GroupName"]);
            return names;
        }

        /// <summary>What the administrator may do, in words.</summary>
        public string GetAccess()
        {
            return Language.GetAdminMsg(CheckSuperAdmin() ? "Admin/SuperAdmin" : "Admin/NormalAdmin");
        }
    }
}
