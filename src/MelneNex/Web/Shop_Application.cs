using System;
using System.Data;
using System.Linq;
using System.Text;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Members' verification requests (HLShop_Application): IdentifyType 1 personal identity,
    /// 2 company, 3 brand shop. IdentifyDetail holds the request's fields as "Name#value" items
    /// joined by '$' (GetContentByName reads one back). Status: 9 waiting, 1 passed, 0 cancelled,
    /// -1 refused; the member's flag of that kind (HL_UserInfo, HL_User) follows the check,
    /// and his HL_UserInfo flag waits (9) with a request.
    /// Built with a page's Conn it works on that connection; otherwise (and through
    /// <see cref="instance"/>) each call opens a connection of its own.
    /// </summary>
    public class Shop_Application
    {
        public static readonly Shop_Application instance = new Shop_Application();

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

        /// <summary>The value of the named field among the detail's items; "" when it is not there.</summary>
        public static string GetContentByName(string name, string[] items)
        {
            return StaticFun.GetContentByName(name, items);
        }

        private static string Detail(params string[] namesAndValues)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
                sb.Append(i == 0 ? "" : "$").Append(namesAndValues[i]).Append('#').Append((namesAndValues[i + 1] ?? "").Replace("$", ""));
            return sb.ToString();
        }

        /// <summary>The detail of a personal identity request.</summary>
        public string AddPersonIdentifyDetail(string trueName, string idCardNum, string idCardUploadUrl, string idCardUploadUrlBack,
            string homePhone, string mobile)
        {
            return Detail("TrueName", trueName, "IDCardNum", idCardNum, "IDCardUploadUrl", idCardUploadUrl,
                "IDCardUploadUrlBack", idCardUploadUrlBack, "HomePhone", homePhone, "Mobile", mobile);
        }

        /// <summary>The detail of a company request.</summary>
        public string AddCompanyIdentifyDetail(string companyName, string licenseName, string licenseNum, string contacterName,
            string contacterAddress, string contacterPhone, string contacterMobile, string contacterFax, string companyAddress,
            string companyProvince, string companyCity, string contacterIDCardNum, string companyType, string companyRange,
            string licenseUpload, string contacterEmail, string companyArea)
        {
            return Detail("CompanyName", companyName, "CompanylicenseName", licenseName, "CompanylicenseNum", licenseNum,
                "ContacterName", contacterName, "ContacterAddress", contacterAddress, "ContacterPhone", contacterPhone,
                "ContacterMobile", contacterMobile, "ContacterFax", contacterFax, "CompanyAddress", companyAddress,
                "CompanyProvince", companyProvince, "CompanyCity", companyCity, "ContacterIDCardNum", contacterIDCardNum,
                "CompayType", companyType, "CompanyRange", companyRange, "CompanylicenseUpload", licenseUpload,
                "ContacterEmail", contacterEmail, "CompanyArea", companyArea);
        }

        /// <summary>The member's request of that kind (newest first).</summary>
        public DataTable GetApplicationByUserIDType(int userID, int identifyType)
        {
            return Use(c => c.GetDataTable("select * from HLShop_Application where UserID=" + userID + " and IdentifyType=" + identifyType
                + " order by IdentifyID desc"));
        }

        /// <summary>The member's requests with their kind, status and times.</summary>
        public DataTable GetApplicationTimeStatusByUserID(int userID)
        {
            return Use(c => c.GetDataTable("select IdentifyID, IdentifyType, Status, Remark, Editor, CreateTime, UpdateTime from HLShop_Application"
                + " where UserID=" + userID + " order by IdentifyType, IdentifyID desc"));
        }

        /// <summary>Runs the statement and, when it changed a row, the caller's own SQL (e.g. the member's profile), all or nothing.</summary>
        private bool Save(string sql, IDbDataParameter[] parameters, string[] moreSql)
        {
            return Use(c =>
            {
                c.BeginTransaction();
                try
                {
                    bool done = c.ExecuteTransaction(sql, parameters) > 0;
                    if (done)
                        foreach (string more in moreSql ?? new string[0])
                            if (!string.IsNullOrEmpty(more)) c.ExecuteTransaction(more);
                    c.Commit();
                    return done;
                }
                catch
                {
                    c.Rollback();
                    throw;
                }
            });
        }

        private IDbDataParameter[] Parameters(Conn c, string userName, string detail, string remark, string uploadUrl)
        {
            return new IDbDataParameter[]
            {
                c.CreateParameter("@UserName", DbType.String, userName ?? ""),
                c.CreateParameter("@IdentifyDetail", DbType.String, detail ?? ""),
                c.CreateParameter("@Remark", DbType.String, remark ?? ""),
                c.CreateParameter("@UploadUrl", DbType.String, uploadUrl ?? "")
            };
        }

        /// <summary>A new request, waiting (status 9).</summary>
        public bool AddApplication(int userID, string userName, int identifyType, string detail, string remark, string uploadUrl, params string[] moreSql)
        {
            return Save("insert into HLShop_Application(UserID,UserName,IdentifyType,IdentifyDetail,Remark,UploadUrl,Status,CreateTime,UpdateTime)"
                + " values(" + userID + ",@UserName," + identifyType + ",@IdentifyDetail,@Remark,@UploadUrl,9,getdate(),getdate())",
                Use(c => Parameters(c, userName, detail, remark, uploadUrl)), Waiting(userID, identifyType, moreSql));
        }

        /// <summary>The request changed by its member: waiting (status 9) again.</summary>
        public bool ModifyApplication(int identifyID, int userID, string userName, int identifyType, string detail, string remark, string uploadUrl,
            params string[] moreSql)
        {
            return Save("update HLShop_Application set UserName=@UserName,IdentifyDetail=@IdentifyDetail,Remark=@Remark,UploadUrl=@UploadUrl,"
                + "Status=9,UpdateTime=getdate() where IdentifyID=" + identifyID + " and UserID=" + userID + " and IdentifyType=" + identifyType,
                Use(c => Parameters(c, userName, detail, remark, uploadUrl)), Waiting(userID, identifyType, moreSql));
        }

        /// <summary>The caller's SQL and the member's HL_UserInfo flag of the request's kind set waiting (9).</summary>
        private static string[] Waiting(int userID, int identifyType, string[] moreSql)
        {
            string column = identifyType == 2 ? "CompanyIdentify" : identifyType == 3 ? "BandShopIdentify" : "AuthenticationType";
            return (moreSql ?? new string[0]).Concat(new[] { "update HL_UserInfo set " + column + "=9 where UserID=" + userID }).ToArray();
        }

        /// <summary>
        /// An administrator's decision on the request: its status, remark and checker; the member's
        /// flag of that kind takes the status too.
        /// </summary>
        public bool CheckUpdateApplication(int userID, int identifyID, int identifyType, string remark, string checker, int status)
        {
            string[] columns = identifyType == 1 ? new[] { "AuthenticationType", "IdVerifiy" }
                : identifyType == 2 ? new[] { "CompanyIdentify", "CompanyVerifiy" }
                : identifyType == 3 ? new[] { "BandShopIdentify", "BandShopVerifiy" } : null;
            return Save("update HLShop_Application set Status=" + status + ",Remark=@Remark,Editor=@Editor,UpdateTime=getdate()"
                + " where IdentifyID=" + identifyID + " and UserID=" + userID,
                Use(c => new IDbDataParameter[] { c.CreateParameter("@Remark", DbType.String, remark ?? ""), c.CreateParameter("@Editor", DbType.String, checker ?? "") }),
                columns == null ? null : new[]
                {
                    "update HL_UserInfo set " + columns[0] + "=" + status + " where UserID=" + userID,
                    "update HL_User set " + columns[1] + "=" + status + " where UserID=" + userID
                });
        }
    }
}
