using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;

namespace tenpay
{
    /// <summary>
    /// A payment request to Tenpay's gateway (instant payment, cmdno 1): the link that sends the
    /// buyer there, its parameters signed with the merchant's key. The gateway is web.config's
    /// appSetting TenpayGateway (an address starting with "/" is on this site: the stand-in
    /// stubs/TenpayGateway.cs).
    /// </summary>
    public class PayRequestHandler
    {
        /// <summary>The charset of the signed text and of the link's encoding.</summary>
        public const string Charset = "utf-8";

        private readonly HttpContext httpContext;
        private readonly SortedDictionary<string, string> parameters = new SortedDictionary<string, string>(StringComparer.Ordinal);
        private string key = "";
        private string gateUrl = "";

        public PayRequestHandler(HttpContext httpContext)
        {
            this.httpContext = httpContext;
        }

        public void setKey(string key)
        {
            this.key = key ?? "";
        }

        /// <summary>Starts a new request: the gateway's address and the fixed parameters (today's date, RMB, any bank).</summary>
        public void init()
        {
            gateUrl = ConfigurationManager.AppSettings["TenpayGateway"] ?? "";
            parameters.Clear();
            setParameter("cmdno", "1");
            setParameter("date", DateTime.Now.ToString("yyyyMMdd"));
            setParameter("bank_type", "0");
            setParameter("fee_type", "1");
            setParameter("spbill_create_ip", httpContext == null ? "" : httpContext.Request.UserHostAddress);
        }

        public void setParameter(string name, string value)
        {
            parameters[name] = value ?? "";
        }

        public string getParameter(string name)
        {
            string value;
            return parameters.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>The signature of the parameters with the key (see Sign).</summary>
        public string createSign()
        {
            return Sign(parameters, key);
        }

        /// <summary>The gateway's address with the parameters and their sign.</summary>
        public string getRequestURL()
        {
            StringBuilder url = new StringBuilder(gateUrl);
            foreach (KeyValuePair<string, string> p in parameters)
                if (p.Value != "") url.Append(url.Length == gateUrl.Length ? "?" : "&").Append(p.Key).Append('=').Append(TenpayUtil.UrlEncode(p.Value, Charset));
            return url.Append(url.Length == gateUrl.Length ? "?" : "&").Append("sign=").Append(createSign()).ToString();
        }

        /// <summary>
        /// Tenpay's signature: the non-empty parameters but sign, sorted by name, as "a=1&amp;b=2",
        /// then "&amp;key=" and the key; the upper-case MD5 of that text.
        /// </summary>
        public static string Sign(IDictionary<string, string> parameters, string key)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> p in new SortedDictionary<string, string>(parameters, StringComparer.Ordinal))
                if (p.Key != "sign" && !string.IsNullOrEmpty(p.Value)) text.Append(p.Key).Append('=').Append(p.Value).Append('&');
            return MD5Util.GetMD5(text.Append("key=").Append(key).ToString(), Charset);
        }
    }
}
