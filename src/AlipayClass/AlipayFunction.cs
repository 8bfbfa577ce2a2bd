using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using MelneNex.Common;

namespace AlipayClass
{
    /// <summary>Alipay's signed text and the calls to its gateway (AlipayConfig.Gateway).</summary>
    public static class AlipayFunction
    {
        /// <summary>The text that is signed: the non-empty parameters but sign and sign_type, sorted by name, as "a=1&amp;b=2".</summary>
        public static string Create_linkstring(IDictionary<string, string> para)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> p in new SortedDictionary<string, string>(para, StringComparer.Ordinal))
                if (p.Key != "sign" && p.Key != "sign_type" && !string.IsNullOrEmpty(p.Value))
                    text.Append(text.Length == 0 ? "" : "&").Append(p.Key).Append('=').Append(p.Value);
            return text.ToString();
        }

        /// <summary>What the gateway answers to a service call for the partner (GET, one more parameter when name is given), trimmed; the error's text when it can't be reached.</summary>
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
