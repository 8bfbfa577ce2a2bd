using System.Web;

namespace MelneNex.OnLinePay
{
    /// <summary>The Alipay notice the current request carries (its posted trade_status).</summary>
    public class AliPay
    {
        /// <summary>The buyer has paid and the trade waits for the seller to send the goods.</summary>
        public bool is_WAIT_SELLER_SEND_GOODS
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                return ctx != null && ctx.Request.Form["trade_status"] == "WAIT_SELLER_SEND_GOODS";
            }
        }
    }
}
