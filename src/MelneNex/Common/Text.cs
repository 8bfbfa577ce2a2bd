using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace MelneNex.Common
{
    /// <summary>Text checks, conversions and hashes.</summary>
    public class Text
    {
        private static readonly System.Random random = new System.Random();
        private const string Digits = "0123456789";
        private const string Lower = "abcdefghijklmnopqrstuvwxyz";
        private const string Upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>The MD5 of the text's UTF-8 bytes as 32 lower-case hex digits.</summary>
        public static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Whether two MD5 hex texts are the same hash: case is ignored, and a 16-digit hash matches
        /// the middle 16 digits of a 32-digit one. Empty texts never match.
        /// </summary>
        public static bool CheckMd5Text(string md5a, string md5b)
        {
            string a = (md5a ?? "").Trim().ToLowerInvariant();
            string b = (md5b ?? "").Trim().ToLowerInvariant();
            if (a == "" || b == "") return false;
            if (a.Length == 32 && b.Length == 16) a = a.Substring(8, 16);
            else if (a.Length == 16 && b.Length == 32) b = b.Substring(8, 16);
            return a == b;
        }

        /// <summary>
        /// The return address if it stays on this site: a relative path, or an http(s) address on
        /// the current host. Anything else (another host, "//host", "javascript:", line breaks)
        /// gives "".
        /// </summary>
        public static string GetComeUrl(string url)
        {
            string u = (url ?? "").Trim();
            if (u == "" || u.IndexOfAny(new char[] { '\r', '\n', '<', '>', '"' }) >= 0) return "";
            if (u.StartsWith("//") || u.StartsWith("\\") || u.StartsWith("/\\")) return "";
            int colon = u.IndexOf(':');
            int stop = u.IndexOfAny(new char[] { '/', '?', '#' });
            if (colon >= 0 && (stop < 0 || colon < stop))
            {
                Uri uri;
                if (!Uri.TryCreate(u, UriKind.Absolute, out uri)) return "";
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return "";
                HttpContext ctx = HttpContext.Current;
                if (ctx == null) return "";
                string host;
                try { host = ctx.Request.Url.Host; } catch (Exception) { return ""; }
                return string.Equals(uri.Host, host, StringComparison.OrdinalIgnoreCase) ? u : "";
            }
            return u;
        }

        /// <summary>Whether the text is a whole number of digits only (no sign) that fits an int.</summary>
        public static bool IsNumber(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            foreach (char c in text) if (c < '0' || c > '9') return false;
            int i;
            return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out i);
        }

        /// <summary>Whether the text is a date (or date and time).</summary>
        public static bool IsDate(string text)
        {
            DateTime dt;
            return !string.IsNullOrEmpty(text) && DateTime.TryParse(text.Trim(), out dt);
        }

        /// <summary>The value as an int; 0 when it is no number.</summary>
        public static int ToInt32(object value)
        {
            return StaticFun.ToInt32(value);
        }

        /// <summary>The value as a decimal; 0 when it is no number.</summary>
        public static decimal ToDecimal(object value)
        {
            return StaticFun.ToDecimal(value);
        }

        /// <summary>
        /// The whole numbers of a comma-separated list (e.g. ticked check boxes), joined by ",";
        /// items that are no whole number are dropped, "" when none is left. Safe for IN (...).
        /// </summary>
        public static string CheckNumList(string list)
        {
            if (string.IsNullOrEmpty(list)) return "";
            List<string> ids = new List<string>();
            foreach (string item in list.Split(','))
            {
                string s = item.Trim();
                if (IsNumber(s)) ids.Add(int.Parse(s, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", ids.ToArray());
        }

        /// <summary>Whether every item of the list, split at separator, is a whole number
        /// (spaces around an item allowed); false for an empty list or an empty item.</summary>
        public static bool CheckNumList(string list, char separator)
        {
            if (string.IsNullOrEmpty(list)) return false;
            foreach (string item in list.Split(separator))
                if (!IsNumber(item.Trim())) return false;
            return true;
        }

        /// <summary>The text without the characters that break SQL strings and HTML: ' " &lt; &gt; ; \</summary>
        public static string ReplaceBadChar(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
                if ("'\"<>;\\".IndexOf(c) < 0) sb.Append(c);
            return sb.ToString().Trim();
        }

        /// <summary>The HTML without script: script/iframe/object/embed elements, on... event
        /// attributes and javascript:/vbscript: addresses are removed.</summary>
        public static string wipeScript(string html)
        {
            if (string.IsNullOrEmpty(html)) return "";
            RegexOptions o = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            string s = Regex.Replace(html, @"<(script|iframe|frameset|object|embed)\b.*?</\1\s*>", "", o);
            s = Regex.Replace(s, @"</?(script|iframe|frameset|frame|object|embed|applet)\b[^>]*>", "", o);
            s = Regex.Replace(s, @"\s+on[a-z]+\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", "", o);
            s = Regex.Replace(s, @"(java|vb)script\s*:", "", o);
            return s;
        }

        /// <summary>Whether the text is an e-mail address.</summary>
        public static bool CheckEmail(string email)
        {
            return !string.IsNullOrEmpty(email)
                && Regex.IsMatch(email.Trim(), @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)+$");
        }

        /// <summary>Whether the text is a mainland China mobile number (11 digits from 13x to 19x).</summary>
        public static bool CheckMobilePhone(string mobile)
        {
            return !string.IsNullOrEmpty(mobile) && Regex.IsMatch(mobile.Trim(), @"^1[3-9][0-9]{9}$");
        }

        /// <summary>Whether the text is made of Chinese characters only.</summary>
        public static bool CheckChineaseName(string name)
        {
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[\u4e00-\u9fa5]+$");
        }

        /// <summary>A random code of 8 letters and digits.</summary>
        public static string MakePassword()
        {
            return MakePassword(8);
        }

        /// <summary>A random code of the given length, from letters and digits.</summary>
        public static string MakePassword(int length)
        {
            return Random(length, -1);
        }

        /// <summary>
        /// A random text of the given length. type 0: digits; 1: lower-case letters; 2: upper-case
        /// letters; any other: digits and letters of both cases.
        /// </summary>
        public static string Random(int length, int type)
        {
            string chars;
            switch (type)
            {
                case 0: chars = Digits; break;
                case 1: chars = Lower; break;
                case 2: chars = Upper; break;
                default: chars = Digits + Lower + Upper; break;
            }
            StringBuilder sb = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < length; i++) sb.Append(chars[random.Next(chars.Length)]);
            }
            return sb.ToString();
        }

        /// <summary>The check value stored beside a member's balance (HL_User.EncryptMoney): the MD5
        /// of the user id and the balance with two decimals.</summary>
        public static string GetUserBalanceKey(int userId, decimal balance)
        {
            return Md5(userId.ToString(CultureInfo.InvariantCulture) + "|" + balance.ToString("0.00", CultureInfo.InvariantCulture));
        }
    }
}
