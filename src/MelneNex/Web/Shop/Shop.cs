using System.Web;

namespace MelneNex.Web.Shop
{
    /// <summary>The base of the public shop pages.</summary>
    public class Shop : MelneNex_Root
    {
        /// <summary>
        /// The visitor's local area, for the page to show once ShowCityArea has run: the province
        /// or city chosen on AllCity.aspx (cookie Melnenex_City), "全国" (the whole country) when
        /// none was chosen, and "" while the site's CityArea setting is off.
        /// </summary>
        public string CurrentCityArea = "";

        /// <summary>Fills CurrentCityArea when the site runs local sub-sites (setting CityArea not "0").</summary>
        public void ShowCityArea()
        {
            if (new SiteConfigBll().GetSiteString("SiteConfigInfo/CityArea") == "0")
            {
                CurrentCityArea = "";
                return;
            }
            HttpCookie cookie = Request.Cookies["Melnenex_City"];
            string name = cookie == null ? "" : HttpUtility.UrlDecode(cookie.Values["_Name"] ?? "");
            CurrentCityArea = name == "" ? "全国" : name;
        }
    }
}
