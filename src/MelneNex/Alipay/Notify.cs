using System.Collections.Generic;
using AlipayClass;

namespace MelneNex.Alipay
{
    /// <summary>Checks a notice from Alipay about a payment to the mall's own account (AlipayConfig).</summary>
    public class Notify
    {
        /// <summary>
        /// True when the gateway confirms notify_id and the notice's parameters, signed with the
        /// mall's key, give its sign.
        /// </summary>
        public bool Verify(SortedDictionary<string, string> inputPara, string notify_id, string sign)
        {
            AlipayConfig config = new AlipayConfig();
            AlipayNotify notify = new AlipayNotify(inputPara, notify_id, config.Partner, config.Key, config.Input_charset, config.Sign_type,
                config.Transport);
            return notify.ResponseTxt == "true" && notify.Mysign == sign;
        }
    }
}
