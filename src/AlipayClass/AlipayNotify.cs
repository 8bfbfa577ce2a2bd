using System.Collections.Generic;

namespace AlipayClass
{
    /// <summary>
    /// Checks a notice from Alipay (the notify page's form, or the return page's query): ResponseTxt is
    /// the gateway's answer to "was notify_id sent by you?" ("true" when it was), Mysign the signature
    /// the notice's parameters should carry with this key. A notice is genuine when ResponseTxt is
    /// "true" and Mysign equals its sign.
    /// </summary>
    public class AlipayNotify
    {
        /// <param name="sign_type">MD5, in UTF-8 (AlipayConfig), as the requests are signed (MelneNex.Alipay.Service.Sign).</param>
        /// <param name="transport">How the real service is reached ("https" or "http"); either way the gateway's notify_verify answers.</param>
        public AlipayNotify(SortedDictionary<string, string> inputPara, string notify_id, string partner, string key, string input_charset,
            string sign_type, string transport)
        {
            PreSignStr = AlipayFunction.Create_linkstring(inputPara);
            Mysign = MelneNex.Alipay.Service.Sign(inputPara, key);
            ResponseTxt = AlipayFunction.Get("notify_verify", partner, "notify_id", notify_id);
        }

        /// <summary>The text that was signed: the notice's parameters without sign and sign_type, sorted.</summary>
        public string PreSignStr { get; private set; }

        public string Mysign { get; private set; }

        public string ResponseTxt { get; private set; }
    }
}
