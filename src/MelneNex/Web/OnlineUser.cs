using System;
using System.Data;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The member behind the request. Signing in writes the cookies Melnenex_UserID,
    /// Melnenex_UserName and Melnenex_Password (the password's MD5); CheckUserLogin reads them back
    /// and checks them against HL_User.
    /// </summary>
    public class OnlineUser
    {
        private int userID;

        /// <summary>The signed-in member's UserID (0 when none): read before any check, it checks the cookies first.</summary>
        public int UserID
        {
            get
            {
                if (!checkedLogin && userID == 0) CheckUserLogin();
                return userID;
            }
        }
        public string UserName = "";
        /// <summary>The password's MD5, as HL_User keeps it.</summary>
        public string Password = "";
        private string userEmail = "";

        /// <summary>The signed-in member's e-mail ("" when none): like UserID, read first it checks the cookies.</summary>
        public string UserEmail
        {
            get
            {
                if (!checkedLogin && userID == 0) CheckUserLogin();
                return userEmail;
            }
        }
        public int GroupID;
        public int ShopID;
        public decimal Balance;
        public int UserEP;
        /// <summary>The identity and company checks as applying and passing write them (HL_UserInfo AuthenticationType, CompanyIdentify, BandShopIdentify): 1 passed, 9 under review.</summary>
        public int IdVerifiy { get { return UserInforRes == null ? 0 : StaticFun.ToInt32(UserInforRes["AuthenticationType"]); } }
        public int CompanyVerifiy { get { return UserInforRes == null ? 0 : StaticFun.ToInt32(UserInforRes["CompanyIdentify"]); } }
        public int BandShopVerifiy { get { return UserInforRes == null ? 0 : StaticFun.ToInt32(UserInforRes["BandShopIdentify"]); } }
        /// <summary>The seller's and the buyer's credit (HL_User), as text.</summary>
        public string SaleCrediet = "0";
        public string BuyCrediet = "0";
        public string LastLoginIP = "";
        public DateTime LastLoginTime;
        public string ErrMsg = "";
        /// <summary>The member's HL_User row.</summary>
        public DataRow UserRes;
        private DataRow userInforRes;
        private DataRow group;
        private bool checkedLogin, loggedIn;

        /// <summary>Reads the member named by the request's sign-in cookies, so that all his fields are there from the start.</summary>
        public OnlineUser()
        {
            if (HttpContext.Current != null) CheckUserLogin();
        }

        private static HttpCookieCollection RequestCookies
        {
            get { return HttpContext.Current.Request.Cookies; }
        }

        /// <summary>The member's HL_UserInfo row (null when there is none).</summary>
        public DataRow UserInforRes
        {
            get
            {
                if (userInforRes == null) GetUserInfor();
                return userInforRes;
            }
        }

        public void GetUserInfor()
        {
            DataTable dt = new Conn().GetDataTable("select * from HL_UserInfo where UserID=" + UserID);
            userInforRes = dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        private void Load(DataRow row)
        {
            UserRes = row;
            userID = Convert.ToInt32(row["UserID"]);
            UserName = StaticFun.IsNull(row["UserName"]);
            Password = StaticFun.IsNull(row["Password"]);
            userEmail = StaticFun.IsNull(row["Email"]);
            GroupID = StaticFun.ToInt32(row["GroupID"]);
            ShopID = StaticFun.ToInt32(row["ShopID"]);
            Balance = StaticFun.ToDecimal2(row["Balance"]);
            UserEP = StaticFun.ToInt32(row["UserEP"]);
            SaleCrediet = StaticFun.ToInt32(row["SaleCrediet"]).ToString();
            BuyCrediet = StaticFun.ToInt32(row["BuyCrediet"]).ToString();
            LastLoginIP = StaticFun.IsNull(row["LastLoginIP"]);
            LastLoginTime = row["LastLoginTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["LastLoginTime"]);
        }

        /// <summary>The cookies name a member whose password still matches and who is not locked.</summary>
        public bool CheckUserLogin()
        {
            if (checkedLogin) return loggedIn;
            checkedLogin = true;
            int id = StaticFun.ToInt32(Fetch.GetCookies("Melnenex_UserID"));
            string password = Fetch.GetCookies("Melnenex_Password");
            if (id <= 0 || password == "") return false;
            Conn conn = new Conn();
            DataTable dt = conn.GetDataTable("select * from HL_User where UserID=" + id + " and Password=@Password and IsLocked=0",
                conn.CreateParameter("@Password", DbType.String, password));
            if (dt.Rows.Count == 0) return false;
            Load(dt.Rows[0]);
            return loggedIn = true;
        }

        /// <summary>
        /// Signs in with UserName and Password (its MD5): on success the cookies are written and the
        /// sign-in is counted; otherwise ErrMsg says why.
        /// </summary>
        public bool UserLogin()
        {
            Conn conn = new Conn();
            DataTable dt = conn.GetDataTable("select * from HL_User where UserName=@UserName",
                conn.CreateParameter("@UserName", DbType.String, UserName));
            if (dt.Rows.Count == 0 || StaticFun.IsNull(dt.Rows[0]["Password"]) != Password)
            {
                ErrMsg = Language.Get("PassPort/LoginErr");
                return false;
            }
            if (StaticFun.IsNull(dt.Rows[0]["IsLocked"]) == "1")
            {
                ErrMsg = Language.Get("PassPort/UserLocked");
                return false;
            }
            Load(dt.Rows[0]);
            conn.Execute("update HL_User set LastLoginIP=@IP, LastLoginTime=getdate(), LoginTimes=isnull(LoginTimes,0)+1 where UserID=" + UserID,
                conn.CreateParameter("@IP", DbType.String, Fetch.UserIp));
            SetCookie("Melnenex_UserID", UserID.ToString());
            SetCookie("Melnenex_UserName", HttpUtility.UrlEncode(UserName));
            SetCookie("Melnenex_Password", Password);
            checkedLogin = loggedIn = true;
            return true;
        }

        public void Logout()
        {
            foreach (string name in new string[] { "Melnenex_UserID", "Melnenex_UserName", "Melnenex_Password" })
            {
                HttpCookie cookie = new HttpCookie(name, "");
                cookie.Path = "/";
                cookie.Expires = DateTime.Now.AddDays(-1);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
            checkedLogin = true;
            loggedIn = false;
        }

        private static void SetCookie(string name, string value)
        {
            HttpCookie cookie = new HttpCookie(name, value);
            cookie.Path = "/";
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        /// <summary>A HL_User row has that value in that column (the column is one of the code's own names).</summary>
        public bool CheckUserExist(string field, string value)
        {
            Conn conn = new Conn();
            return conn.ExecuteCount("select count(*) from HL_User where " + field + "=@Value", conn.CreateParameter("@Value", DbType.String, value)) > 0;
        }

        private DataRow Group
        {
            get
            {
                if (group == null)
                {
                    DataTable dt = new Conn().GetDataTable("select * from HL_Group where GroupID=" + GroupID);
                    if (dt.Rows.Count > 0) group = dt.Rows[0];
                }
                return group;
            }
        }

        /// <summary>A setting of the member's group (a column of HL_Group), "" when there is none.</summary>
        public string GetGroupPower(string name)
        {
            return Group == null || !Group.Table.Columns.Contains(name) ? "" : StaticFun.IsNull(Group[name]);
        }

        /// <summary>The member's group has the power named in its GroupPower list.</summary>
        public bool CheckGroupPower(string power)
        {
            return Group != null && GroupHasPower(Group.Table, power);
        }

        /// <summary>The first HL_Group row's comma-separated GroupPower holds the power (any case).</summary>
        public static bool GroupHasPower(DataTable groups, string power)
        {
            if (groups.Rows.Count == 0) return false;
            foreach (string p in StaticFun.IsNull(groups.Rows[0]["GroupPower"]).Split(','))
                if (string.Equals(p.Trim(), power, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
    }
}
