using System.Collections.Generic;
using System.Text;
using System.Web;

namespace AlipayClass
{
    /// <summary>
    /// An instant payment request (service create_direct_pay_by_user) to the gateway: the form that
    /// sends the buyer's browser there, signed with the seller's key.
    /// </summary>
    public class AlipayService
    {
        private readonly SortedDictionary<string, string> para;
        private readonly string input_charset;

        /// <summary>
        /// The five values after exter_invoke_ip are fields the direct-pay request does not have (the
        /// pages name them currency, trade_route, ... or logistics_*, and pass them empty): they are
        /// not sent.
        /// </summary>
        public AlipayService(string partner, string seller_email, string return_url, string notify_url, string show_url,
            string out_trade_no, string subject, string body, string total_fee, string paymethod,
            string defaultbank, string anti_phishing_key, string exter_invoke_ip, string unused1, string unused2,
            string unused3, string unused4, string unused5, string key, string input_charset, string sign_type)
        {
            this.input_charset = input_charset;
            para = new SortedDictionary<string, string>
            {
                { "service", "create_direct_pay_by_user" }, { "payment_type", "1" }, { "partner", partner },
                { "seller_email", seller_email }, { "return_url", return_url }, { "notify_url", notify_url },
                { "show_url", show_url }, { "out_trade_no", out_trade_no }, { "subject", subject }, { "body", body },
                { "total_fee", total_fee }, { "paymethod", paymethod }, { "defaultbank", defaultbank },
                { "anti_phishing_key", anti_phishing_key }, { "exter_invoke_ip", exter_invoke_ip },
                { "_input_charset", input_charset }
            };
            para = AlipayFunction.Para_filter(para);
            para["sign"] = AlipayFunction.Build_mysign(para, key, input_charset);
            para["sign_type"] = sign_type;
        }

        /// <summary>The request as a form that posts itself to the gateway when the page loads.</summary>
        public string Build_Form()
        {
            StringBuilder form = new StringBuilder();
            form.Append("<form id=\"alipaysubmit\" name=\"alipaysubmit\" method=\"post\" action=\"")
                .Append(HttpUtility.HtmlAttributeEncode(AlipayConfig.Gateway + "?_input_charset=" + input_charset)).Append("\">");
            foreach (KeyValuePair<string, string> p in para)
                form.Append("<input type=\"hidden\" name=\"").Append(HttpUtility.HtmlAttributeEncode(p.Key)).Append("\" value=\"")
                    .Append(HttpUtility.HtmlAttributeEncode(p.Value)).Append("\"/>");
            form.Append("<input type=\"submit\" value=\"确认付款\"/></form><script>document.forms['alipaysubmit'].submit();</script>");
            return form.ToString();
        }
    }
}
