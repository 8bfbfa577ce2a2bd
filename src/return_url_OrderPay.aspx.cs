/*
 * Handles the browser's return from Alipay after payment, reading the result from the query
 * string. The parameters are sorted into a dictionary and checked by Notify.Verify with the
 * query's notify_id and sign. On TRADE_FINISHED or TRADE_SUCCESS it calls PayReturn in
 * "NotPaySaler" mode and redirects to the member's order management page under SiteUrl. Otherwise
 * it writes a failure message containing the HTML-encoded status. Failed verification and an empty
 * query each get their own message.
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

public partial class return_url_OrderPay : MelneNex.Web.Shop.Member.Member
{
    private Shop_Order _order = null;

    /// <summary>
    /// Created on first access and reused for the rest of this page instance.
    /// </summary>
    protected Shop_Order m_order
    {
        get { if (_order == null)
            {
                _order = new MelneNex.Web.Shop_Order(conn);
                return _order;
            }
            else return _order;
        }
        
    }
	protected void Page_Load(object sender, EventArgs e)
	{   
        //获取支付宝GET过来反馈信息
        SortedDictionary<string, string> sPara = GetRequestGet();
        if (sPara.Count > 0)//判断是否有带返回参数
        {
            Notify aliNotify = new Notify();
            // Same check as the server notice, but with parameters read from the query string.
            bool verifyResult = aliNotify.Verify(sPara, Request.QueryString["notify_id"], Request.QueryString["sign"]);

            if (verifyResult == true)//验证成功
            {
                //////////////////////////////////////////////////////////////////////////////////////////

                ////获取支付宝的通知返回参数，可参考技术文档中页面跳转同步通知参数列表

                //商户订单号

                string out_trade_no = Request.QueryString["out_trade_no"];

                //支付宝交易号

                string trade_no = Request.QueryString["trade_no"];

                //交易状态
                string trade_status = Request.QueryString["trade_status"];

                //金额
                string total_fee = Request.QueryString["total_fee"];

                //标题
                string subject = Request.QueryString["subject"];

                //描述
                string body = Request.QueryString["body"];

                string buyer_email = Request.QueryString["buyer_email"];

                // The OrderAction here works on its own new Conn, which hides the inherited conn
                // inside this block.
                Conn conn=new Conn();
                OrderAction order = new OrderAction(conn);

                if (Request.QueryString["trade_status"] == "TRADE_FINISHED" || Request.QueryString["trade_status"] == "TRADE_SUCCESS")
                {
                    // "NotPaySaler" mode, unlike the "Pay" mode the server notice page uses.
                    order.PayReturn(out_trade_no, "NotPaySaler");
                    
                    // Response.Redirect ends the response here, so nothing after it runs on the
                    // success path.
                    HttpContext.Current.Response.Redirect(config["SiteUrl"].ToString().Trim()+"Member/Shop_BuyManageOrder.aspx");
                }
                else
                {
                    // HtmlEncode makes the echoed status appear as text rather than markup.
                    Response.Write("trade_status=" + HttpUtility.HtmlEncode(Request.QueryString["trade_status"]) + "支付失败！");
                }
                //////////////////////////////////////////////////////////////////////////////////////////
            }
            else//验证失败
            {
                Response.Write("验证失败！");
            }
        }
        else
        {
            Response.Write("无返回参数");
        }
	}
    #region 获取支付宝GET过来反馈信息
    /// <summary>
    /// 获取支付宝GET过来反馈信息
    /// </summary>
    /// <returns>request回来的信息组成的数组</returns>
    public SortedDictionary<string, string> GetRequestGet()
    {
        int i = 0;
        SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
        NameValueCollection coll;
        //Load QueryString variables into NameValueCollection variable.
        coll = Request.QueryString;

        // Get names of all query string items into a string array.
        String[] requestItem = coll.AllKeys;

        for (i = 0; i < requestItem.Length; i++)
        {
            // Keys come from AllKeys once each. A repeated query key gives one comma-joined value.
            sArray.Add(requestItem[i], Request.QueryString[requestItem[i]]);
        }

        return sArray;
    }
    #endregion
}
