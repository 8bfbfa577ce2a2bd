using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using MelneNex.Common;

namespace AlipayClass
{
    /// <summary>Alipay's signing and the calls to its gateway (AlipayConfig.Gateway).</summary>
    public static class AlipayFunction
    {
        /// <summary>The parameters that are signed and sent: sign, sign_type and empty values left out, sorted by name.</summary>
        public static SortedDictionary<string, string> Para_filter(IDictionary<string, string> para)
        {
            SortedDictionary<string, string> result = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, string> p in para)
                if (p.Key != "sign" && p.Key != "sign_type" && !string.IsNullOrEmpty(p.Value)) result[p.Key] = p.Value;
            return result;
        }

        /// <summary>The parameters joined as "a=1&amp;b=2", in their order, not encoded.</summary>
        public static string Create_linkstring(IDictionary<string, string> para)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> p in para)
                text.Append(text.Length == 0 ? "" : "&").Append(p.Key).Append('=').Append(p.Value);
            return text.ToString();
        }

        /// <summary>The signature of the text: lower-case hex MD5 of the text followed by the key, in that charset (sign_type MD5).</summary>
        public static string Sign(string text, string key, string input_charset)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.GetEncoding(input_charset).GetBytes(text + key));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>The signature of the parameters (filtered and sorted by Para_filter) with the key.</summary>
        public static string Build_mysign(IDictionary<string, string> para, string key, string input_charset)
        {
            return Sign(Create_linkstring(Para_filter(para)), key, input_charset);
        }

        /// <summary>What the gateway answers to a service call (GET with these parameters), trimmed; the error's text when it can't be reached.</summary>
        public static string Get(string service, string partner, string name, string value)
        {
            string url = AlipayConfig.Gateway + "?service=" + service + "&partner=" + HttpUtility.UrlEncode(partner ?? "")
                + (name == null ? "" : "&" + name + "=" + HttpUtility.UrlEncode(value ?? ""));
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return client.DownloadString(url).Trim();
                }
            }
            catch (WebException ex)
            {
                StaticFun.WriteErrorLog(ex, "Alipay " + service);
                return ex.Message;
            }
        }

        /// <summary>The anti-phishing timestamp (encrypt_key) the gateway gives the partner; "" when it gives none.</summary>
        public static string Query_timestamp(string partner)
        {
            Match m = Regex.Match(Get("query_timestamp", partner, null, null), "<encrypt_key>([^<]*)</encrypt_key>");
            return m.Success ? m.Groups[1].Value : "";
        }
    }
}
