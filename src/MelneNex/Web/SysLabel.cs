using System.Data;
using System.Web;
using System.Web.UI;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The values of the templates' system labels ({HL.Config.X}): the site settings (HL_Config), the
    /// signed-in member, and the site project's template and skin folders.
    /// </summary>
    public class SysLabel
    {
        private readonly Conn conn;

        public SysLabel(Conn conn)
        {
            this.conn = conn;
        }

        private static string Config(string name)
        {
            DataRow config = StaticFunApp.SiteConfig;
            return config.Table.Columns.Contains(name) ? StaticFun.IsNull(config[name]) : "";
        }

        public string ShowInstallDir()
        {
            string dir = Config("InstallDir");
            return dir.EndsWith("/") ? dir : dir + "/";
        }

        /// <summary>The site's logo picture (setting Logo), "" when there is none.</summary>
        public string ShowLogo()
        {
            string logo = Config("Logo");
            return logo == "" ? "" : "<img src=\"" + HttpUtility.HtmlAttributeEncode(logo) + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(Config("SiteName")) + "\" border=\"0\" />";
        }

        /// <summary>The site's banner picture (setting Banner), "" when there is none.</summary>
        public string ShowBanner()
        {
            string banner = Config("Banner");
            return banner == "" ? "" : "<img src=\"" + HttpUtility.HtmlAttributeEncode(banner) + "\" border=\"0\" />";
        }

        public string ShowWebMaster()
        {
            return Config("WebMaster");
        }

        public string ShowWebMasterEmail()
        {
            return Config("WebMasterEmail");
        }

        public string ShowSiteUrl()
        {
            return Config("SiteUrl");
        }

        /// <summary>The title of the page being shown (the site's name when it has none).</summary>
        public string ShowPageTitle()
        {
            Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
            string title = page == null || page.Header == null ? "" : page.Title;
            return string.IsNullOrEmpty(title) ? Config("SiteName") : title;
        }

        /// <summary>The name of the member who signed in last on this browser (cookie Melnenex_UserName).</summary>
        public string ShowUserCookie()
        {
            return HttpUtility.HtmlEncode(Fetch.GetCookies("Melnenex_UserName"));
        }

        /// <summary>The signed-in member's name ("" for a visitor).</summary>
        public string ShowLogingName()
        {
            OnlineUser user = new OnlineUser();
            return user.CheckUserLogin() ? HttpUtility.HtmlEncode(user.UserName) : "";
        }

        /// <summary>The signed-in member's ID ("0" for a visitor).</summary>
        public string ShowLogingUserID()
        {
            OnlineUser user = new OnlineUser();
            return user.CheckUserLogin() ? user.UserID.ToString() : "0";
        }

        public string GetTemplateDir()
        {
            return Config("TemplateDir");
        }

        /// <summary>The site project's skin folder as a site path ("/Skin/Default/").</summary>
        public string ProjectSkinDir()
        {
            return ShowInstallDir() + "Skin/" + new TemProjectBll(conn).GetSkinDir() + "/";
        }

        /// <summary>The address of the site's default style sheet of that skin type ("Member", "Shop", ...), "" when it has none.</summary>
        public string GetDefaultIndexCss(string SkinType)
        {
            DataTable dt = new SkinBll(conn).GetDefaultBySkinType(SkinType);
            return dt.Rows.Count == 0 ? "" : ProjectSkinDir() + StaticFun.IsNull(dt.Rows[0]["SkinPath"]).TrimStart('/');
        }
    }
}
