using System;
using System.Data;
using System.Web;
using System.Web.UI;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The base of the site's pages: data access, settings, the signed-in member and administrator,
    /// and the message page that ends a request.
    /// </summary>
    public class MelneNex_Root : Page
    {
        protected Conn conn = new Conn();
        /// <summary>The signed-in member (public: the site header reads it from a page it builds).</summary>
        public OnlineUser user = new OnlineUser();
        protected OnlineAdmin admin = new OnlineAdmin();

        /// <summary>The site settings (HL_Config).</summary>
        protected DataRow config
        {
            get { return StaticFunApp.SiteConfig; }
        }

        /// <summary>The site's root path, ending with "/".</summary>
        public string InstallDir
        {
            get
            {
                string dir = StaticFun.IsNull(config["InstallDir"]);
                if (dir == "") dir = "/";
                return dir.EndsWith("/") ? dir : dir + "/";
            }
        }

        /// <summary>Which view of a page is asked for: the query's "action" (checkinfo, editinfo, ...), "" when none.</summary>
        public string ActionTabInfo
        {
            get { return Fetch.Get("action"); }
        }

        public void WriteErrMsg(string title, string msg)
        {
            WriteErrMsg(title, msg, "");
        }

        public void WriteErrMsg(string title, string msg, string url)
        {
            WriteMessage(title == "" ? Language.Get("Common/ErrTitle") : title, msg, url, "error");
        }

        public void WriteSuccessMsg(string title, string msg, string url)
        {
            WriteMessage(title == "" ? Language.Get("Common/SuccessTitle") : title, msg, url, "success");
        }

        /// <summary>The signed-in user has no right to the page.</summary>
        public void WriteRightErrMsg()
        {
            WriteErrMsg("", Language.Get("Common/NoRight"));
        }

        /// <summary>A template or page could not be shown.</summary>
        public void WriteTemErrMsg(string msg)
        {
            WriteErrMsg(Language.Get("Common/TemErrTitle"), msg);
        }

        /// <summary>
        /// Shows the message page and ends the request. Without a URL the link goes back in the
        /// browser's history.
        /// </summary>
        protected void WriteMessage(string title, string msg, string url, string kind)
        {
            string back = url == "" ? "javascript:history.back();" : HttpUtility.HtmlAttributeEncode(url);
            Response.Clear();
            Response.ContentType = "text/html";
            Response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>" + HttpUtility.HtmlEncode(title)
                + "</title></head><body><div class=\"message " + kind + "\"><h3>" + HttpUtility.HtmlEncode(title)
                + "</h3><p id=\"message\">" + msg + "</p><p><a href=\"" + back + "\">" + Language.Get("Common/Return")
                + "</a></p></div></body></html>");
            Response.End();
        }

        public string Md5(string text)
        {
            return Text.Md5(text);
        }

        /// <summary>MD5 hex of the text: 32 characters, or the middle 16 for length 16.</summary>
        public string Md5(string text, int length)
        {
            string md5 = Text.Md5(text);
            return length == 16 ? md5.Substring(8, 16) : md5;
        }

        /// <summary>A value made safe for a quoted SQL string.</summary>
        public string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public string SqlSafe(string value)
        {
            return SqlText(value);
        }

        public string SqlEscape(string value)
        {
            return SqlText(value);
        }

        /// <summary>The check code typed matches the one that ValidateCode.aspx kept in the session.</summary>
        public bool CheckValidateCode(string code)
        {
            object kept = Session["CheckCode"];
            return kept != null && code != "" && string.Equals(kept.ToString(), code, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A random check number of 8 letters and digits (activation, e-mail and password links).</summary>
        public string MakePassword()
        {
            return Text.MakePassword();
        }

        /// <summary>A random code of that many letters and digits.</summary>
        public string MakePassword(int length)
        {
            return Text.MakePassword(length);
        }

        /// <summary>A trade number of digits only: the time of day (HHmmss) and four random digits.</summary>
        public string MakeOutTradeNo()
        {
            return DateTime.Now.ToString("HHmmss") + Text.Random(4, 0);
        }

        /// <summary>Closes the page's connection before the page stops early.</summary>
        public void Finish()
        {
            conn.CloseConn();
        }

        /// <summary>The security questions a member picks from (PassPort/QuestionList, split at '|').</summary>
        public string[] GetQuestionList()
        {
            return Language.Get("PassPort/QuestionList").Split('|');
        }

        /// <summary>The name's length lies between min and max, a Chinese (non-ASCII) character counting 2.</summary>
        public bool CheckNameLength(string name, int min, int max)
        {
            int length = 0;
            foreach (char c in name ?? "") length += c > 127 ? 2 : 1;
            return length >= min && length <= max;
        }

        protected override void OnUnload(EventArgs e)
        {
            conn.Dispose();
            base.OnUnload(e);
        }
    }
}
