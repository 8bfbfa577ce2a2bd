using System;
using MelneNex.Common;

namespace MelneNex.Web.Admin
{
    /// <summary>
    /// The base of the back office's pages: only a signed-in administrator gets in; others are sent
    /// to Admin_Login.aspx.
    /// </summary>
    public class Admin : MelneNex_Root
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (!admin.CheckAdminLogin())
                Response.Redirect(InstallDir + "SeltaRa/Admin_Login.aspx", true);
            base.OnPreInit(e);
        }

        /// <summary>Writes a row of the back office's log (HL_Log): what was done, to what, by whom.</summary>
        public void WriteLog(string action, string content, string module)
        {
            conn.Execute("insert into HL_Log(AdminName,Action,Content,Module,IP,CreateTime) values(@AdminName,@Action,@Content,@Module,@IP,getdate())",
                conn.CreateParameter("@AdminName", System.Data.DbType.String, admin.AdminName),
                conn.CreateParameter("@Action", System.Data.DbType.String, action),
                conn.CreateParameter("@Content", System.Data.DbType.String, content),
                conn.CreateParameter("@Module", System.Data.DbType.String, module),
                conn.CreateParameter("@IP", System.Data.DbType.String, Fetch.UserIp));
        }

        /// <summary>The whole numbers of the comma list (e.g. ticked boxes), joined by ","; "" when none is left.</summary>
        public string CheckNumList(string list)
        {
            return Text.CheckNumList(list);
        }

        /// <summary>The text of some HTML: tags dropped, &amp;nbsp; as a space, runs of white space as one.</summary>
        public string HtmlReplace(string html)
        {
            string text = System.Text.RegularExpressions.Regex.Replace(html ?? "", "<[^>]*>", "");
            text = System.Web.HttpUtility.HtmlDecode(text.Replace("&nbsp;", " "));
            return System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ").Trim();
        }

        public string HTMLEncode(string text)
        {
            return System.Web.HttpUtility.HtmlEncode(text ?? "");
        }
    }
}
