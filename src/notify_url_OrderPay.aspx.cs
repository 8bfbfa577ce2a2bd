/*
 * Handles Alipay's server-side payment notices. Every posted form field is gathered into a
 * key-sorted dictionary and checked by Notify.Verify with the posted notify_id and sign. A
 * verified notice with status TRADE_FINISHED or TRADE_SUCCESS marks the order paid through
 * PayReturn in "Pay" mode. The page replies "success" to any verified notice, "fail" when
 * verification fails, and a message when no fields were posted.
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
using MelneNex.Alipay;
using MelneNex.Common;
using MelneNex.Web;

/// <summary>
/// 功能：支付宝通知处理页面
/// </summary>


public partial class notify_url_OrderPay : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //获取支付宝POST过来反馈信息
        SortedDictionary<string, string> sPara = GetRequestPost();
        if (sPara.Count > 0)//判断是否有带返回参数
        {
            Notify aliNotify = new Notify();
            // Verification uses the full sorted parameter set plus the notify_id and sign taken
            // straight from the form.
            bool verifyResult = aliNotify.Verify(sPara, Request.Form["notify_id"], Request.Form["sign"]);
            if (verifyResult == true)//验证成功
            {
                //////////////////////////////////////////////////////////////////////////////////////////

                ////获取支付宝的通知返回参数，可参考技术文档中服务器异步通知参数列表

                //商户订单号

                string out_trade_no = Request.Form["out_trade_no"];

                //支付宝交易号

                string trade_no = Request.Form["trade_no"];

                //交易状态
                string trade_status = Request.Form["trade_status"];

                //金额
                string total_fee = Request.Form["total_fee"];

                //标题
                string subject = Request.Form["subject"];

                //描述
                string body = Request.Form["body"];

                string buyer_email = Request.Form["buyer_email"];

                OrderAction order = new OrderAction();

                // Both success statuses call the same PayReturn. Any other status is left
                // unprocessed but still gets the success reply.
                if (Request.Form["trade_status"] == "TRADE_FINISHED")
                {
                    //注意：
                    //该种交易状态只在两种情况下出现
                    //1、开通了普通即时到账，买家付款成功后。
                    //2、开通了高级即时到账，从该笔交易成功时间算起，过了签约时的可退款时限（如：三个月以内可退款、一年以内可退款等）后。

                    order.PayReturn(out_trade_no, "Pay");

                }
                else if (Request.Form["trade_status"] == "TRADE_SUCCESS")
                {
                    //注意：
                    //该种交易状态只在一种情况下出现——开通了高级即时到账，买家付款成功后。

                    order.PayReturn(out_trade_no, "Pay");
                }
                else
                {
                    //其他状态不做处理
                }

                // Written for every verified notice, including statuses that were not processed
                // above.
                Response.Write("success");  //请不要修改或删除

                //////////////////////////////////////////////////////////////////////////////////////////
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
    #region 获取支付宝POST过来反馈信息
    /// <summary>
    /// 获取支付宝POST过来反馈信息
    /// </summary>
    /// <returns>request回来的信息组成的数组</returns>
    public SortedDictionary<string, string> GetRequestPost()
    {
        int i = 0;
        // Sorting by key gives Verify the parameters in a consistent order.
        SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
        NameValueCollection coll;
        //Load Form variables into NameValueCollection variable.
        coll = Request.Form;

        // Get names of all forms into a string array.
        String[] requestItem = coll.AllKeys;

        for (i = 0; i < requestItem.Length; i++)
        {
            // AllKeys lists each form key once, so Add meets no repeated key. A key posted twice
            // comes back from the indexer as one comma-joined value.
            sArray.Add(requestItem[i], Request.Form[requestItem[i]]);
        }

        return sArray;
    }
    #endregion
}
