using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Alipay
{
    /// <summary>
    /// Alipay's instant payment (service create_direct_pay_by_user): builds the signed request as a
    /// form that sends the visitor's browser to the gateway. The gateway's address is the
    /// appSetting AlipayGateway (web.config; it points at this site's stand-in, /AlipayGateway.ashx).
    /// </summary>
    public class Service
    {
        /// <summary>
        /// The form for the parameters (partner, seller_email, out_trade_no, total_fee, return_url,
        /// notify_url, ...): "key" is the partner's MD5 key and is not sent. Empty parameters are left
        /// out; the rest, sorted by name and joined as "a=1&amp;b=2", are signed with MD5(text + key)
        /// (sign_type MD5, UTF-8). The form posts itself when the page loads.
        /// </summary>
        public string Create_direct_pay_by_user(SortedDictionary<string, string> sParaTemp)
        {
            string key;
            sParaTemp.TryGetValue("key", out key);
            SortedDictionary<string, string> para = new SortedDictionary<string, string>(System.StringComparer.Ordinal);
            foreach (KeyValuePair<string, string> p in sParaTemp)
                if (p.Key != "key" && p.Key != "sign" && p.Key != "sign_type" && !string.IsNullOrEmpty(p.Value)) para[p.Key] = p.Value;
            para["service"] = "create_direct_pay_by_user";
            para["_input_charset"] = "utf-8";
            para["sign"] = Sign(para, key);
            para["sign_type"] = "MD5";

            StringBuilder form = new StringBuilder();
            form.Append("<form id=\"alipaysubmit\" name=\"alipaysubmit\" action=\"")
                .Append(HttpUtility.HtmlAttributeEncode(ConfigurationManager.AppSettings["AlipayGateway"] + "?_input_charset=utf-8"))
                .Append("\" method=\"post\">");
            foreach (KeyValuePair<string, string> p in para)
                form.Append("<input type=\"hidden\" name=\"").Append(HttpUtility.HtmlAttributeEncode(p.Key)).Append("\" value=\"")
                    .Append(HttpUtility.HtmlAttributeEncode(p.Value)).Append("\"/>");
            form.Append("<input type=\"submit\" value=\"确认付款\"/></form><script>document.forms['alipaysubmit'].submit();</script>");
            return form.ToString();
        }

        /// <summary>The MD5 signature of the parameters (sorted by name, empty ones and sign/sign_type left out) with the key.</summary>
        public static string Sign(IDictionary<string, string> para, string key)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> p in new SortedDictionary<string, string>(para, System.StringComparer.Ordinal))
                if (p.Key != "sign" && p.Key != "sign_type" && !string.IsNullOrEmpty(p.Value))
                    text.Append(text.Length == 0 ? "" : "&").Append(p.Key).Append('=').Append(p.Value);
            return Text.Md5(text + (key ?? ""));
        }
    }
}
