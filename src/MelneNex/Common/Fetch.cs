using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;

namespace MelneNex.Common
{
    /// <summary>
    /// Reads the current request (HttpContext.Current). Values come back trimmed, and "" when they
    /// are missing or when there is no request.
    /// </summary>
    public static class Fetch
    {
        private static HttpRequest Request
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                if (ctx == null) return null;
                try { return ctx.Request; } catch (HttpException) { return null; }
            }
        }

        private static string Clean(string value)
        {
            return value == null ? "" : value.Trim();
        }

        /// <summary>The query string value.</summary>
        public static string Get(string name)
        {
            HttpRequest req = Request;
            return req == null ? "" : Clean(req.QueryString[name]);
        }

        /// <summary>The query string value read as the given type: "int" keeps only a whole
        /// number (else ""); "string" and any other type give the text as it is.</summary>
        public static string Get(string name, string type)
        {
            string value = Get(name);
            if (type == "int")
            {
                int i;
                return int.TryParse(value, out i) ? value : "";
            }
            return value;
        }

        /// <summary>The posted form value.</summary>
        public static string Post(string name)
        {
            HttpRequest req = Request;
            return req == null ? "" : Clean(req.Form[name]);
        }

        /// <summary>The query string value, or else the posted form value.</summary>
        public static string GetOrPost(string name)
        {
            string value = Get(name);
            return value != "" ? value : Post(name);
        }

        /// <summary>
        /// As GetOrPost, but the raw query string (or, failing that, the raw url-encoded form body)
        /// is decoded with the given encoding, for callers that send e.g. GB2312.
        /// </summary>
        public static string GetOrPost(string name, Encoding encoding)
        {
            HttpRequest req = Request;
            if (req == null) return "";
            if (encoding == null) return GetOrPost(name);
            string raw = req.RawUrl ?? "";
            int q = raw.IndexOf('?');
            if (q >= 0)
            {
                NameValueCollection query = HttpUtility.ParseQueryString(raw.Substring(q + 1), encoding);
                string value = Clean(query[name]);
                if (value != "") return value;
            }
            try
            {
                if ((req.ContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                {
                    Stream input = req.InputStream;
                    if (input.CanSeek)
                    {
                        input.Position = 0;
                        byte[] body = new byte[input.Length];
                        int read = 0, n;
                        while (read < body.Length && (n = input.Read(body, read, body.Length - read)) > 0) read += n;
                        input.Position = 0;
                        NameValueCollection form = HttpUtility.ParseQueryString(encoding.GetString(body, 0, read), encoding);
                        return Clean(form[name]);
                    }
                }
            }
            catch (Exception)
            {
            }
            return Post(name);
        }

        /// <summary>The whole number in the query string (or else the form); 0 when missing or
        /// not a number.</summary>
        public static int GetID(string name)
        {
            int id;
            return int.TryParse(GetOrPost(name), out id) ? id : 0;
        }

        /// <summary>The request cookie's value as it was sent.</summary>
        public static string GetCookies(string name)
        {
            HttpRequest req = Request;
            if (req == null) return "";
            HttpCookie cookie = req.Cookies[name];
            return cookie == null || cookie.Value == null ? "" : cookie.Value;
        }

        /// <summary>
        /// The physical path of a site path: "~/x", "/x", "\x" and "x" are all taken from the site
        /// root ('\' counts as '/'); a path already under the site's folder is kept. A trailing
        /// separator is kept.
        /// </summary>
        public static string GetTruePath(string path)
        {
            string p = (path ?? "").Trim().Replace('\\', '/');
            string root = HttpRuntime.AppDomainAppPath;
            if (!string.IsNullOrEmpty(root))
            {
                string r = root.Replace('\\', '/').TrimEnd('/');
                if (r.Length > 0 && (p == r || p.StartsWith(r + "/", StringComparison.Ordinal)))
                    return p.Replace('/', Path.DirectorySeparatorChar);
            }
            bool trailing = p.EndsWith("/");
            if (p.StartsWith("~")) p = p.Substring(1);
            p = "~/" + p.TrimStart('/');
            string full;
            HttpContext ctx = HttpContext.Current;
            if (ctx != null)
            {
                full = ctx.Server.MapPath(p);
            }
            else
            {
                full = Path.Combine(root ?? AppDomain.CurrentDomain.BaseDirectory, p.Substring(2).Replace('/', Path.DirectorySeparatorChar));
            }
            if (trailing && !full.EndsWith(Path.DirectorySeparatorChar.ToString())) full += Path.DirectorySeparatorChar;
            return full;
        }

        /// <summary>The client's address.</summary>
        public static string UserIp
        {
            get
            {
                HttpRequest req = Request;
                return req == null ? "" : Clean(req.UserHostAddress);
            }
        }

        /// <summary>The full address of the current request.</summary>
        public static string CurrentUrl
        {
            get
            {
                HttpRequest req = Request;
                return req == null ? "" : req.Url.ToString();
            }
        }

        /// <summary>The address of the page that linked here.</summary>
        public static string Referrer
        {
            get
            {
                HttpRequest req = Request;
                if (req == null) return "";
                try { return req.UrlReferrer == null ? "" : req.UrlReferrer.ToString(); }
                catch (UriFormatException) { return ""; }
            }
        }

        /// <summary>The site's scheme, host and port, without a trailing '/' ("http://host:8080").</summary>
        public static string webDomain
        {
            get
            {
                HttpRequest req = Request;
                return req == null ? "" : req.Url.GetLeftPart(UriPartial.Authority);
            }
        }
    }
}
