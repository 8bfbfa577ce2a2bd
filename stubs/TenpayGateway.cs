// Stands in for Tenpay's payment gateway (the address in web.config's appSetting TenpayGateway,
// /TenpayGateway.ashx on this site), to which the Tenpay payment page (/PayReturn/TenpayApp/index.aspx,
// tenpay.PayRequestHandler) links the buyer. It takes no money and calls nobody back: it shows the
// request it was sent (sp_billno, total_fee in fen, bargainor_id) as not paid.
using System.Web;

namespace PaymentStandIn
{
    public class TenpayGateway : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest req = context.Request;
            context.Response.ContentType = "text/html";
            context.Response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>财付通（替身）</title></head><body>"
                + "<h3>财付通网关（替身）</h3><p id=\"trade\">商户 " + Field(req, "bargainor_id") + " 订单 " + Field(req, "sp_billno")
                + "：" + Field(req, "total_fee") + " 分，" + Field(req, "desc") + "</p><p id=\"status\">pay_result=1 未支付</p></body></html>");
        }

        static string Field(HttpRequest req, string name)
        {
            return HttpUtility.HtmlEncode(req.Params[name] ?? "");
        }
    }
}
