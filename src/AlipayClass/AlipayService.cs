using System.Collections.Generic;

namespace AlipayClass
{
    /// <summary>
    /// An instant payment request (service create_direct_pay_by_user) to the gateway, signed with the
    /// seller's key: MelneNex.Alipay.Service builds it as the form that sends the buyer's browser there.
    /// </summary>
    public class AlipayService
    {
        private readonly SortedDictionary<string, string> para;

        /// <summary>
        /// The five values after exter_invoke_ip are fields the direct-pay request does not have (the
        /// pages name them currency, trade_route, ... or logistics_*, and pass them empty): they are
        /// not sent. The request is UTF-8 and MD5-signed (AlipayConfig's Input_charset and Sign_type).
        /// </summary>
        public AlipayService(string partner, string seller_email, string return_url, string notify_url, string show_url,
            string out_trade_no, string subject, string body, string total_fee, string paymethod,
            string defaultbank, string anti_phishing_key, string exter_invoke_ip, string unused1, string unused2,
            string unused3, string unused4, string unused5, string key, string input_charset, string sign_type)
        {
            para = new SortedDictionary<string, string>
            {
                { "key", key }, { "payment_type", "1" }, { "partner", partner }, { "seller_email", seller_email },
                { "return_url", return_url }, { "notify_url", notify_url }, { "show_url", show_url },
                { "out_trade_no", out_trade_no }, { "subject", subject }, { "body", body }, { "total_fee", total_fee },
                { "paymethod", paymethod }, { "defaultbank", defaultbank }, { "anti_phishing_key", anti_phishing_key },
                { "exter_invoke_ip", exter_invoke_ip }
            };
        }

        /// <summary>The request as a form that posts itself to the gateway when the page loads.</summary>
        public string Build_Form()
        {
            return new MelneNex.Alipay.Service().Create_direct_pay_by_user(para);
        }
    }
}
