/*
 * Member page that starts an Alipay payment for one order. It loads the order named by the
 * OrderFormNum request value and takes the partner ID, signing key and seller account from that
 * order's row. Return and notify URLs are built from the configured site URL, and the amount is
 * the unpaid balance. AlipayService turns these values into an HTML form, which is written
 * straight into the response.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AlipayClass;
using MelneNex.Web;
using MelneNex.OnLinePay;
using MelneNex.Common;

public partial class User_Alipay_alipayto : MelneNex.Web.Shop.Member.Member
{
    public string OrderFormNum = "";
    public DataTable DTOrder;
    /// <summary>
    /// Static, so the config row is read once when the class is first used and is shared by every
    /// later request.
    /// </summary>
    protected static DataRow Payconfig = new MelneNex.Common.Config().config; 
    protected void Page_Load(object sender, EventArgs e)
    {
        OrderFormNum = Fetch.Get("OrderFormNum");
        if (OrderFormNum == string.Empty)
            this.WriteErrMsg("", Language.Get("Common/LostParam", "OrderFormNum"), "");
        MelneNex.Web.Shop_Order Order = new MelneNex.Web.Shop_Order(conn);
        DTOrder = Order.GetAllByOrderFormNum(OrderFormNum);
        if (!(DTOrder.Rows.Count > 0))
            this.WriteErrMsg("", Language.Get("Common/NotData"), "");
        AlipayConfig alipayconfig = new AlipayConfig();
        // The merchant credentials come from the first order row, so each order carries the
        // account it is paid into.
        string partner = DTOrder.Rows[0]["BussinessCount"].ToString();
        string key = DTOrder.Rows[0]["BussinesMD5Key"].ToString();
        string seller_email = DTOrder.Rows[0]["PayAccount"].ToString();
        string _input_charset = alipayconfig.Input_charset;

        string return_url2 = (Payconfig["SiteUrl"].ToString().Contains("http://") || Payconfig["SiteUrl"].ToString().Contains("https://")) ? Payconfig["SiteUrl"].ToString() : "http://" + Payconfig["SiteUrl"].ToString();
        string notify_url = return_url2 + "PayReturn/User/Alipay/notify_url.aspx";
        string return_url = return_url2 + "PayReturn/User/Alipay/return_url.aspx";
        string show_url = alipayconfig.Show_url;
        string sign_type = alipayconfig.Sign_type;
        string antiphishing = alipayconfig.Antiphishing;
        string out_trade_no = DTOrder.Rows[0]["OrderFormNum"].ToString();//请与贵网站订单系统中的唯一订单号匹配
        string subject = "在线充值";//订单名称，显示在支付宝收银台里的“商品名称”里，显示在支付宝的交易管理的“商品名称”的列表里。
        string body = "在线充值";//订单描述、订单详细、订单备注，显示在支付宝收银台里的“商品描述”里
        // The amount is what the order still owes (MoneyTotal less MoneyReceipt), the rest that a paid notice books.
        string total_fee = (StaticFun.ToDecimal2(DTOrder.Rows[0]["MoneyTotal"]) - StaticFun.ToDecimal2(DTOrder.Rows[0]["MoneyReceipt"])).ToString("0.00");//订单总金额，显示在支付宝收银台里的“应付总额”里
        //开始装配业务参数
        string paymethod = "directPay";
        string defaultbank = "";
        string pay_mode = "Alipay";
        // pay_mode is fixed to Alipay, so the directPay branch runs and defaultbank stays empty;
        // bankPay would pass the mode as the bank code.
        if (pay_mode == "Alipay")
        {
            paymethod = "directPay";
        }
        else
        {
            paymethod = "bankPay";
            defaultbank = pay_mode;
        }

        // Both stay empty unless the config sets anti-phishing to 1, in which case the key comes
        // from AlipayFunction.Query_timestamp for this partner.
        string anti_phishing_key = "";
        string exter_invoke_ip = "";
        //防钓鱼开启时，获取时间戳，否则留空
        if (antiphishing == "1")
        {
            //获取时间戳函数
            anti_phishing_key = AlipayFunction.Query_timestamp(partner); //获取防钓鱼时间戳函数
            exter_invoke_ip = ""; //客户端IP
        }

        //其他可选业务参数
        string currency = "";
        string trade_route = "";
        string deliver_time_out = "";
        string trade_route_no = "";
        string is_need_deliver = "";

        // Argument order must match the AlipayService constructor; every value is passed as a
        // string.
        AlipayService aliService = new AlipayService(
                partner, seller_email, return_url, notify_url, show_url,
                out_trade_no, subject, body, total_fee, paymethod,
                defaultbank, anti_phishing_key, exter_invoke_ip, currency,
                trade_route, deliver_time_out, trade_route_no,
                is_need_deliver, key, _input_charset, sign_type
                );
        string sHtmlText = aliService.Build_Form();

        Response.Write(sHtmlText);
    }
}
