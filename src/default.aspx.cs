/*
 * Page that reads Show_url and Mainname from the Alipay config into fields the markup can use,
 * then echoes the trade fields from the query string. Each value is written after its label, or
 * nothing when that key is absent.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AlipayClass;

public partial class User_Alipay_default : System.Web.UI.Page
{
    protected string show_url = "";
    protected string mainname = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        AlipayConfig config = new AlipayConfig();  

        show_url = config.Show_url;
        mainname = config.Mainname;

        //消息这里只供参考
        Response.Write("trade_no：" + Request.QueryString["trade_no"] + "<br/>");//支付宝交易号
        Response.Write("order_no：" + Request.QueryString["out_trade_no"] + "<br/>");//获取订单号
        Response.Write("total_fee：" + Request.QueryString["total_fee"] + "<br/>");//获取总金额
        Response.Write("subject：" + Request.QueryString["subject"] + "<br/>");//商品名称
        Response.Write("body：" + Request.QueryString["body"] + "<br/>");//商品描述
        Response.Write("buyer_email：" + Request.QueryString["buyer_email"] + "<br/>");//买家支付宝账号
        Response.Write("trade_status：" + Request.QueryString["trade_status"] + "<br/>");//交易状态
        Response.Write("sign：" + Request.QueryString["sign"] + "<br/>");//签名
    }
}
