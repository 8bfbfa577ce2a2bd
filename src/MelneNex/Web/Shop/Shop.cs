using System.Web;
using System.Web.UI.WebControls;

namespace MelneNex.Web.Shop
{
    /// <summary>The base of the public shop pages.</summary>
    public class Shop : MelneNex_Root
    {
        /// <summary>
        /// The city area the visitor chose (cookie Melnenex_City, set on AllCity.aspx), "全国" when
        /// none; "" when the site's CityArea setting is off.
        /// </summary>
        public string CityAreaName = "";

        /// <summary>
        /// When the site works by city area, reads the visitor's city and shows it, with a link to
        /// choose another, in the page's Literal "ltrCityArea" (when the page has one).
        /// </summary>
        public void ShowCityArea()
        {
            if (new SiteConfigBll().GetSiteString("SiteConfigInfo/CityArea") == "0") return;
            HttpCookie city = Request.Cookies["Melnenex_City"];
            CityAreaName = city == null || string.IsNullOrEmpty(city.Values["_Name"]) ? "全国" : HttpUtility.UrlDecode(city.Values["_Name"]);
            Literal shown = FindControl("ltrCityArea") as Literal;
            if (shown != null)
                shown.Text = HttpUtility.HtmlEncode(CityAreaName) + " <a href=\"" + InstallDir + "AllCity.aspx?doGet="
                    + HttpUtility.UrlEncode(Request.RawUrl) + "\">[切换城市]</a>";
        }

        /// <summary>The code found nothing to show: the message page with a link on to the URL.</summary>
        public void WriteCodeErrMsg(string title, string msg, string url)
        {
            WriteErrMsg(title, msg, url);
        }
    }
}
