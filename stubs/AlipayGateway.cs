// Stands in for Alipay's payment gateway (the address in web.config's appSetting AlipayGateway,
// /AlipayGateway.ashx on this site), to which the site's payment forms send the visitor's browser
// (MelneNex.Alipay.Service). It takes no money and calls nobody back: it shows the trade it was
// sent (service, out_trade_no, subject, total_fee, seller_email) as not paid. The site's own calls
// (AlipayClass.AlipayFunction.Get) are answered too: service notify_verify answers "true" for any
// notify_id that is not empty (a notice's sign, made with the key in the site's settings, is what
// the site checks beyond that).
using System.Web;

namespace PaymentStandIn
{
    public class AlipayGateway : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest req = context.Request;
            if (req.Params["service"] == "notify_verify")
            {
                context.Response.ContentType = "text/plain";
                context.Response.Write(string.IsNullOrEmpty(req.Params["notify_id"]) ? "false" : "true");
                return;
            }
            context.Response.ContentType = "text/html";
            context.Response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>支付宝（替身）</title></head><body>"
                + "<h3>支付宝网关（替身）</h3><p id=\"trade\">" + Field(req, "service") + " 交易号 " + Field(req, "out_trade_no")
                + "：" + Field(req, "subject") + " " + Field(req, "total_fee") + " 元，收款方 " + Field(req, "seller_email")
                + "</p><p id=\"status\">WAIT_BUYER_PAY 未付款</p></body></html>");
        }

        static string Field(HttpRequest req, string name)
        {
            return HttpUtility.HtmlEncode(req.Params[name] ?? "");
        }
    }
}
