using System;
using System.Web;

namespace MelneNex.Common
{
    /// <summary>The site's own cookies (path "/"), their values URL-encoded.</summary>
    public static class Cookie
    {
        /// <summary>The cookie's value as it was saved; "" when there is none.</summary>
        public static string GetCookie(string name)
        {
            return HttpUtility.UrlDecode(Fetch.GetCookies(name));
        }

        /// <summary>Saves the cookie for that many days; 0 keeps it until the browser closes.</summary>
        public static void SaveCookie(string name, string value, int days)
        {
            SaveCookie(name, value, days, "");
        }

        /// <summary>As SaveCookie(name, value, days), for the domain given ("" for this host only).</summary>
        public static void SaveCookie(string name, string value, int days, string domain)
        {
            HttpCookie cookie = new HttpCookie(name, HttpUtility.UrlEncode(value ?? ""));
            cookie.Path = "/";
            if (days > 0) cookie.Expires = DateTime.Now.AddDays(days);
            if (!string.IsNullOrEmpty(domain)) cookie.Domain = domain;
            HttpContext.Current.Response.Cookies.Set(cookie);
        }
    }
}
