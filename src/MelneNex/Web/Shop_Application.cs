using System;
using System.Data;
using System.Text;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Members' identity applications (HLShop_Application): IdentifyType 1 a person's ID card, 2 a
    /// company's licence. IdentifyDetail holds the fields as "Name#value" items joined by '$'
    /// (read back with GetContentByName). Status 9 = waiting for the check, 1 = passed, -1 =
    /// refused, 0 = not sent; the member's HL_User.IdVerifiy (type 1) or CompanyVerifiy (type 2)
    /// follows it. Built with a page's Conn it works on that connection; built without one (or
    /// used through <see cref="instance"/>) each call opens and closes a connection of its own.
    /// </summary>
    public class Shop_Application
    {
        private static readonly Shop_Application _instance = new Shop_Application();

        public static Shop_Application instance
        {
            get { return _instance; }
        }

        private readonly Conn conn;

        public Shop_Application()
        {
        }

        public Shop_Application(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        /// <summary>The value of the item named in the '$'-split IdentifyDetail; "" when there is none.</summary>
        public static string GetContentByName(string name, string[] items)
        {
            return StaticFun.GetContentByName(name, items);
        }

        /// <summary>The IdentifyDetail of a person's application.</summary>
        public string AddPersonIdentifyDetail(string trueName, string idCardNum, string idCardUploadUrl, string idCardUploadUrlBack, string homePhone, string mobile)
        {
            return Detail("TrueName", trueName, "IDCardNum", idCardNum, "IDCardUploadUrl", idCardUploadUrl, "IDCardUploadUrlBack", idCardUploadUrlBack,
                "HomePhone", homePhone, "Mobile", mobile);
        }

        /// <summary>The IdentifyDetail of a company's application.</summary>
        public string AddCompanyIdentifyDetail(string companyName, string companylicenseName, string companylicenseNum, string contacterName,
            string companyAddress, string contacterPhone, string contacterMobile, string contacterFax, string contacterAddress,
            string companyProvince, string companyCity, string contacterIDCardNum, string compayType, string companyRange,
            string companylicenseUpload, string contacterEmail, string companyArea)
        {
            return Detail("CompanyName", companyName, "CompanylicenseName", companylicenseName, "CompanylicenseNum", companylicenseNum,
                "ContacterName", contacterName, "CompanyAddress", companyAddress, "ContacterPhone", contacterPhone, "ContacterMobile", contacterMobile,
                "ContacterFax", contacterFax, "ContacterAddress", contacterAddress, "CompanyProvince", companyProvince, "CompanyCity", companyCity,
                "ContacterIDCardNum", contacterIDCardNum, "CompayType", compayType, "CompanyRange", companyRange,
                "CompanylicenseUpload", companylicenseUpload, "ContacterEmail", contacterEmail, "CompanyArea", companyArea);
        }

        private static string Detail(params string[] nameValues)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nameValues.Length; i += 2)
                sb.Append(i == 0 ? "" : "$").Append(nameValues[i]).Append('#').Append((nameValues[i + 1] ?? "").Replace("$", "").Replace("#", ""));
            return sb.ToString();
        }

        /// <summary>The member's applications of that type, newest first.</summary>
        public DataTable GetApplicationByUserIDType(int userID, int identifyType)
        {
            return Use(c => c.GetDataTable("select * from HLShop_Application where UserID=" + userID + " and IdentifyType=" + identifyType + " order by IdentifyID desc"));
        }

        /// <summary>The member's applications (type, times, status), newest first.</summary>
        public DataTable GetApplicationTimeStatusByUserID(int userID)
        {
            return Use(c => c.GetDataTable("select IdentifyID,IdentifyType,AddTime,UpdateTime,Status,Remark from HLShop_Application where UserID=" + userID + " order by IdentifyID desc"));
        }

        public bool AddApplication(int userID, string userName, int identifyType, string identifyDetail, string remark, string identifyImg)
        {
            return AddApplication(userID, userName, identifyType, identifyDetail, remark, identifyImg, "", "");
        }

        /// <summary>
        /// Sends a new application (Status 9) and runs the caller's own updates of the member's
        /// rows with it (sqlUser, sqlUserInfo; "" for none), all or nothing.
        /// </summary>
        public bool AddApplication(int userID, string userName, int identifyType, string identifyDetail, string remark, string identifyImg, string sqlUser, string sqlUserInfo)
        {
            return Save("insert into HLShop_Application(UserID,UserName,IdentifyType,IdentifyDetail,Remark,IdentifyImg,Status,AddTime,UpdateTime)"
                + " values(@UserID,@UserName,@IdentifyType,@IdentifyDetail,@Remark,@IdentifyImg,9,getdate(),getdate())",
                0, userID, userName, identifyType, identifyDetail, remark, identifyImg, sqlUser, sqlUserInfo);
        }

        public bool ModifyApplication(int identifyID, int userID, string userName, int identifyType, string identifyDetail, string remark, string identifyImg)
        {
            return ModifyApplication(identifyID, userID, userName, identifyType, identifyDetail, remark, identifyImg, "", "");
        }

        /// <summary>Sends the member's application again with the new details (Status 9), as AddApplication.</summary>
        public bool ModifyApplication(int identifyID, int userID, string userName, int identifyType, string identifyDetail, string remark, string identifyImg, string sqlUser, string sqlUserInfo)
        {
            return Save("update HLShop_Application set UserName=@UserName,IdentifyType=@IdentifyType,IdentifyDetail=@IdentifyDetail,Remark=@Remark,"
                + "IdentifyImg=@IdentifyImg,Status=9,UpdateTime=getdate() where IdentifyID=@IdentifyID and UserID=@UserID",
                identifyID, userID, userName, identifyType, identifyDetail, remark, identifyImg, sqlUser, sqlUserInfo);
        }

        private bool Save(string sql, int identifyID, int userID, string userName, int identifyType, string identifyDetail, string remark, string identifyImg, string sqlUser, string sqlUserInfo)
        {
            return Use(c =>
            {
                c.BeginTransaction();
                try
                {
                    bool done = c.ExecuteTransaction(sql, identifyID == 0 ? null : c.CreateParameter("@IdentifyID", DbType.Int32, identifyID), c.CreateParameter("@UserID", DbType.Int32, userID),
                        c.CreateParameter("@UserName", DbType.String, userName ?? ""), c.CreateParameter("@IdentifyType", DbType.Int32, identifyType),
                        c.CreateParameter("@IdentifyDetail", DbType.String, identifyDetail ?? ""), c.CreateParameter("@Remark", DbType.String, remark ?? ""),
                        c.CreateParameter("@IdentifyImg", DbType.String, identifyImg ?? "")) > 0;
                    if (done)
                    {
                        if (!string.IsNullOrEmpty(sqlUser)) c.ExecuteTransaction(sqlUser);
                        if (!string.IsNullOrEmpty(sqlUserInfo)) c.ExecuteTransaction(sqlUserInfo);
                        c.ExecuteTransaction(SetVerify(userID, identifyType, 9));
                    }
                    c.Commit();
                    return done;
                }
                catch (Exception ex)
                {
                    c.Rollback();
                    StaticFun.WriteErrorLog(ex, "Shop_Application.Save");
                    return false;
                }
            });
        }

        /// <summary>An administrator's verdict on the member's application: its status, remark and checker, and the member's verified mark.</summary>
        public bool CheckUpdateApplication(int userID, int identifyID, int identifyType, string remark, string checker, int status)
        {
            return Use(c =>
            {
                bool done = c.Execute("update HLShop_Application set Status=@Status,Remark=@Remark,Checker=@Checker,UpdateTime=getdate() where IdentifyID=@IdentifyID and UserID=@UserID",
                    c.CreateParameter("@Status", DbType.Int32, status), c.CreateParameter("@Remark", DbType.String, remark ?? ""),
                    c.CreateParameter("@Checker", DbType.String, checker ?? ""), c.CreateParameter("@IdentifyID", DbType.Int32, identifyID),
                    c.CreateParameter("@UserID", DbType.Int32, userID)) > 0;
                if (done) c.Execute(SetVerify(userID, identifyType, status));
                return done;
            });
        }

        private static string SetVerify(int userID, int identifyType, int status)
        {
            return "update HL_User set " + (identifyType == 2 ? "CompanyVerifiy" : "IdVerifiy") + "=" + status + " where UserID=" + userID;
        }
    }
}
