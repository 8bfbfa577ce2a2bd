/*
 * Handles Alipay's server-to-server payment notice, posted as a form. All posted fields go into a
 * sorted dictionary, which is passed to AlipayNotify with the configured partner, key, charset,
 * sign type and transport. AlipayNotify yields a verification answer and a locally computed
 * signature. The order is marked paid only when the answer is true, the posted sign equals that
 * signature, and the status is TRADE_FINISHED or TRADE_SUCCESS. The text written, success, fail or
 * a no-parameters message, is the reply to the notice.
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

public partial class User_Alipay_notify_url : MelneNex.Web.MelneNex_Root
{
    protected void Page_Load(object sender, EventArgs e)
    {        
        //获取支付宝POST过来反馈信息
        SortedDictionary<string, string> sPara = GetRequestPost();

        AlipayConfig alipayconfig = new AlipayConfig();
        string partner = alipayconfig.Partner;//合作身份者ID
        string key = alipayconfig.Key;//安全检验码
        string input_charset = alipayconfig.Input_charset;
        string sign_type = alipayconfig.Sign_type;
        string transport = alipayconfig.Transport;

        // The log entry is written on each request, before the parameters are checked.
        LogBll LogBll = new LogBll(conn);
        //写支付日志
        LogBll.AddLog("Alipay", MelneNex.Common.Fetch.CurrentUrl, "支付不成功！", DateTime.Now, "支付宝", MelneNex.Common.Fetch.UserIp, MelneNex.Common.Fetch.webDomain, 1, "支付宝");

        if (sPara.Count > 0)//判断是否有带返回参数
        {
            // notify_id is passed on its own beside the full parameter set; ResponseTxt carries
            // the answer compared with true below.
            AlipayNotify aliNotify = new AlipayNotify(sPara, Request.Form["notify_id"], partner, key, input_charset, sign_type, transport);
            string responseTxt = aliNotify.ResponseTxt;

            //通知中的签名
            string sign = Request.Form["sign"];
            //生成的验证签名结果
            string mysign = aliNotify.Mysign;

            string parm = "responseTxt=" + responseTxt + "\n notify_url_log:sign=" + Request.Form["sign"] + "&mysign=" + mysign + "\n notify回来的参数：" + aliNotify.PreSignStr;

            // Both checks must pass: the answer must be exactly true and the posted signature must
            // equal the one computed from the same parameters.
            if (responseTxt == "true" && sign == mysign)//验证成功
            {
                //支付宝交易号
                string trade_no = Request.Form["trade_no"];

                //商户订单号
                string out_trade_no = Request.Form["out_trade_no"];

                //交易金额
                string total_fee = Request.Form["total_fee"];

                //商品名称
                string subject = Request.Form["subject"];

                //商品描述
                string body = Request.Form["body"];

                //买家支付宝账号
                string buyer_email = Request.Form["buyer_email"];

                //交易状态
                string trade_status = Request.Form["trade_status"];

                MelneNex.Web.OrderAction  Action = new OrderAction(conn);
                // Any other status passes verification but writes no reply and changes no order.
                if (Request.Form["trade_status"] == "TRADE_FINISHED" || Request.Form["trade_status"] == "TRADE_SUCCESS")
                {
                    Response.Write("success");
                    // The order is found by the merchant order number that alipayto sent as
                    // out_trade_no.
                    Action.PayReturn(out_trade_no, "Pay");
                }

                MelneNex.OnLinePay.AliPay aliPay = new MelneNex.OnLinePay.AliPay();
                if (aliPay.is_WAIT_SELLER_SEND_GOODS)
                {
                }
            }
            else//验证失败
            {
                Response.Write("fail");
            }
        }
        else
        {
            Response.Write("无通知参数");
        }
    }

    /// <summary>
    /// Copies every posted field, the sign fields included, into a dictionary kept in key order. A
    /// field sent several times arrives from the indexer as one comma-joined value.
    /// </summary>
    public SortedDictionary<string, string> GetRequestPost()
    {
        int i = 0;
        SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
        NameValueCollection coll;
        //Load Form variables into NameValueCollection variable.
        coll = Request.Form;

        // Get names of all forms into a string array.
        String[] requestItem = coll.AllKeys;

        for (i = 0; i < requestItem.Length; i++)
        {
            sArray.Add(requestItem[i], Request.Form[requestItem[i]]);
        }
        return sArray;
    }
}
