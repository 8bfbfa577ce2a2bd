using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Passes a member's sign-in, sign-out, registration and changes on to the linked sites (the
    /// HL_Interface rows), when the setting HLIntegration is 1. Each linked site is called at its
    /// InterfaceUrl with action, username, password, email, question, answer, cookietime,
    /// oldpassword, other and SecurityKey = MD5(username + password + key + action + yyyyMMddHH),
    /// key being the setting SecurityKey (AdminSecurityKey for an administrator).
    /// </summary>
    public class Integrate
    {
        /// <summary>Where the visitor goes afterwards ({#GoUrl#} in sendEnd).</summary>
        public string ComeUrl = "";
        /// <summary>What the page ends with: a script (with or without its script tags); by default one that goes to ComeUrl.</summary>
        public string sendEnd = "";
        /// <summary>The members the action is about, when Send is given no name.</summary>
        public string UserName = "";
        public string AdminSecurityKey = "";
        /// <summary>"admin": SendSingle signs the administrator in to the linked site's back office.</summary>
        public string InterfaceType = "";
        /// <summary>Why SendSingle could not go on; null when it could.</summary>
        public string ErrMsg;

        private readonly Conn conn;

        public Integrate(Conn conn)
        {
            this.conn = conn;
        }

        private static string Query(string action, string userName, string password, string key, string more)
        {
            string sign = Text.Md5(userName + password + key + action + DateTime.Now.ToString("yyyyMMddHH", CultureInfo.InvariantCulture));
            return "?action=" + HttpUtility.UrlEncode(action) + "&username=" + HttpUtility.UrlEncode(userName)
                + "&password=" + HttpUtility.UrlEncode(password) + more + "&SecurityKey=" + sign;
        }

        /// <summary>
        /// Writes a page that calls every linked site (one script tag each, so that they run before
        /// the end) and then sendEnd, and ends the response.
        /// </summary>
        public void Send(string action, string userName, string password, string email, string question, string answer,
            int cookieTime, string oldPassword, string other)
        {
            string name = string.IsNullOrEmpty(userName) ? UserName : userName;
            string more = "&email=" + HttpUtility.UrlEncode(email) + "&question=" + HttpUtility.UrlEncode(question)
                + "&answer=" + HttpUtility.UrlEncode(answer) + "&cookietime=" + cookieTime
                + "&oldpassword=" + HttpUtility.UrlEncode(oldPassword) + "&other=" + HttpUtility.UrlEncode(other);
            string query = Query(action, name, password, StaticFun.IsNull(StaticFunApp.SiteConfig["SecurityKey"]), more);
            StringBuilder page = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /></head><body>");
            foreach (DataRow row in conn.GetDataTable("select * from HL_Interface order by InterfaceID").Rows)
                if (StaticFun.IsNull(row["InterfaceUrl"]) != "")
                    page.Append("<script type=\"text/javascript\" src=\"" + HttpUtility.HtmlAttributeEncode(StaticFun.IsNull(row["InterfaceUrl"]) + query) + "\"></script>");
            string end = sendEnd == "" ? "location.href='{#GoUrl#}';" : sendEnd;
            if (end.IndexOf("<script", StringComparison.OrdinalIgnoreCase) < 0) end = "<script type=\"text/javascript\">" + end + "</script>";
            page.Append(end.Replace("{#GoUrl#}", ComeUrl ?? "")).Append("</body></html>");
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "text/html";
            response.Write(page.ToString());
            response.End();
        }

        /// <summary>
        /// Sends the signed-in administrator to the back office of the linked site with that id
        /// (its AdminInterfaceUrl, action "Login"); ErrMsg says why not.
        /// </summary>
        public void SendSingle(int interfaceID)
        {
            DataTable site = conn.GetDataTable("select * from HL_Interface where InterfaceID=" + interfaceID);
            OnlineAdmin admin = new OnlineAdmin();
            if (site.Rows.Count == 0 || StaticFun.IsNull(site.Rows[0]["AdminInterfaceUrl"]) == "")
            {
                ErrMsg = Language.GetAdminMsg("Integrate/NoInterface");
                return;
            }
            if (InterfaceType != "admin" || !admin.CheckAdminLogin())
            {
                ErrMsg = Language.Get("Common/NoRight");
                return;
            }
            string password = StaticFun.IsNull(conn.GetScalar("select Password from HL_Admin where AdminID=" + admin.AdminID));
            HttpContext.Current.Response.Redirect(StaticFun.IsNull(site.Rows[0]["AdminInterfaceUrl"])
                + Query("Login", admin.AdminName, password, AdminSecurityKey, ""), true);
        }
    }
}
