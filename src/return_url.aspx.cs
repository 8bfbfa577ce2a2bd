/*
 * Page the buyer's browser returns to after paying, with the trade fields in the query string. The
 * query string is gathered into a sorted dictionary and verified with AlipayNotify, as the notice
 * page does with its form. The outcome is written into the response and into labels on the page.
 * When verification passes and the status is TRADE_FINISHED or TRADE_SUCCESS, the order is marked
 * paid through OrderAction; any other verified status is only written out.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Collections.Specialized;
using AlipayClass;
using MelneNex.Web;
using MelneNex.OnLinePay;
using MelneNex.Common;

public partial class User_Alipay_return_url : System.Web.UI.Page
{   
    protected void Page_Load(object sender, EventArgs e)
    {
        //获取支付宝GET过来反馈信息
        SortedDictionary<string, string> sPara = GetRequestGet();

        AlipayConfig alipayconfig = new AlipayConfig();
        string partner = alipayconfig.Partner;//合作身份者ID
        string key = alipayconfig.Key;//安全检验码
        string input_charset = alipayconfig.Input_charset;
        string sign_type = alipayconfig.Sign_type;
        string transport = alipayconfig.Transport;
        if (sPara.Count > 0)//判断是否有带返回参数
        {
            // notify_id comes from the query string here, where the notice page reads it from the
            // form.
            AlipayNotify aliNotify = new AlipayNotify(sPara, Request.QueryString["notify_id"], partner, key, input_charset, sign_type, transport);
            string responseTxt = aliNotify.ResponseTxt;

            //通知中的签名
            string sign = Request.QueryString["sign"];
            //生成的验证签名结果
            string mysign = aliNotify.Mysign;

            // The received signature and whether it matches are written into the page before the check.
            Response.Write("responseTxt：" + HttpUtility.HtmlEncode(responseTxt) + "<br/>");
            Response.Write("sign：" + HttpUtility.HtmlEncode(sign) + "<br/>");
            Response.Write("mysign：" + (sign == mysign) + "<br/>");
            // Same two conditions as the notice: the answer must be exactly true and the
            // signatures must match.
            if (responseTxt == "true" && sign == mysign)
            {
                //支付宝交易号
                string trade_no = Request.QueryString["trade_no"];
                //商户订单号
                string ordNosale = Request.QueryString["out_trade_no"];
                //交易金额
                string total_fee = Request.QueryString["total_fee"];
                //商品名称
                string subject = Request.QueryString["subject"];
                //商品描述
                string body = Request.QueryString["body"];
                //买家支付宝账号
                string buyer_email = Request.QueryString["buyer_email"];
                //交易状态
                string trade_status = Request.QueryString["trade_status"];


                Response.Write("trade_no：" + Request.QueryString["trade_no"] + "<br/>");//支付宝交易号
                Response.Write("order_no：" + Request.QueryString["out_trade_no"] + "<br/>");//获取订单号
                Response.Write("total_fee：" + Request.QueryString["total_fee"] + "<br/>");//获取总金额
                Response.Write("subject：" + Request.QueryString["subject"] + "<br/>");//商品名称
                Response.Write("body：" + Request.QueryString["body"] + "<br/>");//商品描述
                Response.Write("buyer_email：" + Request.QueryString["buyer_email"] + "<br/>");//买家支付宝账号
                Response.Write("trade_status：" + Request.QueryString["trade_status"] + "<br/>");//交易状态
                Response.Write("sign：" + Request.QueryString["sign"] + "<br/>");//签名



                //支付宝交易号

                lbTrade_no.Text = trade_no;

                //商户订单号

                lbOut_trade_no.Text = ordNosale;

                //交易金额

                lbTotal_fee.Text = total_fee;

                //商品名称

                lbSubject.Text = subject;

                //商品描述

                lbBody.Text = body;

                //购入者邮箱

                lbBuyer_email.Text = buyer_email;

                //交易状态

                lbTrade_status.Text = trade_status;

                //验证信息

                lbVerify.Text = "验证成功";

                // The page derives from plain Page rather than the site base class, so it creates
                // its own Conn for OrderAction.
                MelneNex.Common.Conn myConn = new Conn();
                MelneNex.Web.OrderAction actalipay = new OrderAction(myConn);
                if (Request.QueryString["trade_status"] == "TRADE_FINISHED" || Request.QueryString["trade_status"] == "TRADE_SUCCESS")
                {
                    // The notice page also calls PayReturn for the same out_trade_no, so an order
                    // can get this call from either page.
                    actalipay.PayReturn(ordNosale, "Pay");
                }
                else
                {
                    Response.Write("trade_status=" + Request.QueryString["trade_status"]);
                }
            }
            else
            {
                // The three label texts distinguish a passed check, a failed check and a request
                // with no query parameters.
                lbVerify.Text = "验证失败";
            }
        }
        else
        {
            lbVerify.Text = "无返回参数";
        }
    }

    /// <summary>
    /// Builds the same kind of dictionary as GetRequestPost on the notice page, from
    /// Request.QueryString instead of the form; a repeated key comes back as one comma-joined
    /// value.
    /// </summary>
    public SortedDictionary<string, string> GetRequestGet()
    {
        int i = 0;
        SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
        NameValueCollection coll;
        //Load QueryString variables into NameValueCollection variable.
        coll = Request.QueryString;


        // Get names of all query string keys into a string array.
       String[] requestItem = coll.AllKeys;

        for (i = 0; i < requestItem.Length; i++)
        {
            sArray.Add(requestItem[i], Request.QueryString[requestItem[i]]);
        }
        return sArray;
    }
}
