using System.Web;

namespace MelneNex.Common
{
    /// <summary>
    /// Cookies of the current request and response (path "/", until the browser closes). Set keeps
    /// the value URL-encoded, so any text fits in a cookie; Get gives it back decoded (also a value
    /// that the page's script wrote with escape()).
    /// </summary>
    public static class SetGetCookies
    {
        /// <summary>The cookie the browser sent (or that Set wrote in this request); null when none.</summary>
        public static HttpCookie Get(string name)
        {
            HttpCookie sent = HttpContext.Current.Request.Cookies[name];
            return sent == null ? null : new HttpCookie(name, HttpUtility.UrlDecode(sent.Value ?? ""));
        }

        public static void Set(string name, string value)
        {
            HttpCookie cookie = new HttpCookie(name, HttpUtility.UrlEncode(value ?? ""));
            cookie.Path = "/";
            HttpContext.Current.Response.Cookies.Set(cookie);
            HttpContext.Current.Request.Cookies.Set(new HttpCookie(name, cookie.Value));
        }
    }
}
