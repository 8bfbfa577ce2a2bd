/*
 * Lets the seller of an order record a refund to the buyer. Page_Load runs on every request: it
 * requires OrderFormNum, loads the order and both parties' user records into public fields, fills
 * the display only on first load, and stops the response unless the signed-in user is the order's
 * seller. Button1_Click checks that refund plus fee does not exceed the amount paid, sets the
 * order status to "-1", writes a bankroll entry, then calls SendMsgEmail. SendMsgEmail sends the
 * chosen message and emails and ends with an alert and a redirect. Button2_Click returns to the
 * referring page saved in ViewState.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Web.Shop.Member;

public partial class Shop_Member_Shop_RePayOrder : Member
{
    /// <summary>
    /// These fields are filled by Page_Load on every request, postbacks included, so the click
    /// handlers and SendMsgEmail can read them.
    /// </summary>
    public string UserName = "";
    public string SalerName = "";
    public string UserTureName = "";
    public string SalerTureName = "";
    public int OrderFormID = 0;
    public string OrderFormNum = "";
    public int UserID = 0;
    public int SalerID = 0;
    public decimal MoneyTotal = 0;
    public string Email = "";
    public string UserEmail = "";
    public string SalerEmail = "";
    //退款
    // UserName 买家用户名;SalerName 商家用户名;Email 订单填写的Email地址;UserEmail 用户的Email地址;
    // SalerEmail 商家的Email地址;OrderFormID 订单的ID

    public decimal MoneyReceipt = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing OrderFormNum ends the response before any lookup.
        if (Request["OrderFormNum"] == null)
        {
            Response.Write("没有应答的订单或者订单已经出局");
            Response.End();
        }
        else
        {
            OrderFormNum = Request["OrderFormNum"].ToString();
        }
        if (!IsPostBack)
        {
            // The referrer is saved only on first load, so it keeps the page the user came from
            // across later postbacks.
            if (Request.UrlReferrer != null) ViewState["UrlReferrer"] = Request.UrlReferrer.ToString();//保存当前页的UrlReferrer，底部的返回用的
            ReceiptDate.Text = System.DateTime.Now.ToShortDateString();
        }
        {
            // This block runs on postbacks too, so OrderFormID, UserID and SalerID are set before
            // any click handler runs.
            Shop_Order order = new Shop_Order();
            DataTable dtOrder = order.GetOrderByOrderFormNum(OrderFormNum);
            if (dtOrder.Rows.Count > 0)
            {
                OrderFormID = int.Parse(dtOrder.Rows[0]["OrderFormID"].ToString());
                UserID = int.Parse(dtOrder.Rows[0]["UserID"].ToString());
                SalerID = int.Parse(dtOrder.Rows[0]["SalerID"].ToString());
                // The labels are set only on first load and keep their values through view state;
                // Money starts at the paid amount, so the default is a full refund.
                if (!IsPostBack)
                {
                    LabOrderNum.Text = dtOrder.Rows[0]["OrderFormNum"].ToString();
                    LabPayedMoney.Text = dtOrder.Rows[0]["MoneyReceipt"].ToString();
                    LabTotalMoney.Text = dtOrder.Rows[0]["MoneyTotal"].ToString();
                    Money.Text = LabPayedMoney.Text;
                }
                Email = dtOrder.Rows[0]["Email"].ToString();

                UserBll userBLL = new UserBll(conn);
                UserInfoBll userInfoBLL = new UserInfoBll(conn);
                System.Data.DataTable dtUser = userBLL.GetUserByUserID(UserID);
                System.Data.DataTable dtSaler = userBLL.GetUserByUserID(SalerID);
                System.Data.DataTable dtUserInfo = userInfoBLL.GetUserInfoByUserID(UserID);
                System.Data.DataTable dtSalerInfo = userInfoBLL.GetUserInfoByUserID(SalerID);
                // If any lookup returns no rows, the exception is swallowed; fields assigned
                // before the failing line keep their new values and the rest stay empty.
                try
                {
                LabCusName.Text = dtUserInfo.Rows[0]["TrueName"].ToString();
                    UserEmail = dtUser.Rows[0]["Email"].ToString();
                    UserTureName = dtUserInfo.Rows[0]["TrueName"].ToString();
                    SalerTureName = dtSalerInfo.Rows[0]["TrueName"].ToString();
                    UserName = dtUser.Rows[0]["UserName"].ToString();
                    SalerName = dtSaler.Rows[0]["UserName"].ToString();
                    SalerEmail = dtSaler.Rows[0]["Email"].ToString();
                }
                catch
                {
                }
                if (!IsPostBack)
                {
                    Remark.Value = "订单退款金额，订单号：" + OrderFormNum.ToString();
                }

                // Only the order's seller gets past this check; everyone else has the response
                // ended here.
                if (SalerID.ToString().Trim() != user.UserID.ToString().Trim())
                {
                    Response.Write("你没权限操作此数据");
                    Response.End();
                }
            }
            else
            {
                Response.Write("没有应答的订单或者订单已经出局");
                Response.End();
            }

        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (this.IsValid)
        {
            // Refund plus fee may not exceed the paid amount: with 100 paid, a refund of 95 and a
            // fee of 5 passes (100 < 100 is false), while a fee of 6 is refused.
            decimal moneyChange = decimal.Parse(Money.Text);
            if (decimal.Parse(LabPayedMoney.Text) < decimal.Parse(TxtPoundage.Text)+moneyChange)
            {
                
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "alert", "<script>alert('退款不能大于已付款！')</script>");
            }
            else
            {
                UserBll bll = new UserBll(conn);
                Shop_BankrollItem bankrollBLL = new Shop_BankrollItem();
                // The first radio option records type 3, any other selection type 4.
                int bankrollType = 3;
                if (RadioButtonList1.SelectedIndex == 0)
                {
                }
                else
                {
                    bankrollType = 4;
                }
                Shop_Order order = new Shop_Order();
                // The order status changes first; if the bankroll entry then fails, the order
                // keeps status -1 and an alert reports it.
                if (order.updateStatus(OrderFormNum, "-1", "", ""))
                {
                    // The arguments include only the refund amount moneyChange, not the fee.
                    if (bankrollBLL.AddBankrollItem(UserID, SalerID, moneyChange, bankrollType, 0, 0, 0, 1, OrderFormID, 0, Remark.Value, "卖家已经确认"))
                    {
                        SendMsgEmail();
                    }
                    else
                    {
                        Page.ClientScript.RegisterStartupScript(Page.GetType(), "alert", "<script>alert('退款成功，退款记录添加失败！请联系管理员')</script>",false);
                    }
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "alert", "<script>alert('退款成功，订单修改失败！请联系管理员')</script>", false);
                }
            }
        }


    }


    protected void Button2_Click(object sender, EventArgs e)
    {
        // Redirects only when both the current referrer and the saved one exist; otherwise the
        // click does nothing.
        if (Request.UrlReferrer != null && ViewState["UrlReferrer"] != null) Response.Redirect(ViewState["UrlReferrer"].ToString());
    }
    protected void TxtPoundage_TextChanged(object sender, EventArgs e)
    {
    }

    protected void SendMsgEmail()
    {
        // Collects notes for the final alert; it stays empty if nothing is sent.
        string message = "";
        Text t = new Text();
        if (CheckSendMesMesToCus.Checked)
        {
            MessageBll messageBll = new MessageBll(conn);
            // The in-site message goes from SalerName to UserName and states the refund and fee as
            // typed.
            if (
                messageBll.AddMessage(
                SalerName,
                "Users",
                "你的订单已经退款",
                "尊敬的" + UserTureName + ":\n你的订单:" + OrderFormNum + "已经退款" + Money.Text + "元，扣除手续费" + TxtPoundage.Text + "元，敬请及时关注\n这是是系统信息，请勿回复",
                0, 0,
                1,
                0, UserName,
                "",
                1
                  ))
            {
                message = " 已向用户发送站内信通知订单已经退款";
            }
        }
        // Mail settings are read only when at least one email box is checked.
        if (CheckSendEmailMesToCus.Checked || CheckSendEmailMesToRe.Checked)
        {
            string siteName = config["SiteName"].ToString();
            string sendEmailSMTPServer = config["MailSmtpServer"].ToString();
            string sendEmailUserName = config["MailServerUserName"].ToString();
            string sendEmailPassWord = config["MailServerPassWord"].ToString();
            string sendEmailEmailAddress = config["MailServerFrom"].ToString(); ;
            string sendEmailBody = "";
            string sendEmailSubject = "";
            // The customer email goes to the account address UserEmail, with the OrderInfo
            // placeholder emptied.
            if (CheckSendEmailMesToCus.Checked)
            {
                //发邮件
                try
                {
                    sendEmailSubject = siteName + "退款邮件";
                    sendEmailBody = config["MessageOfRefund"].ToString();
                    //替换看到的内容
                    sendEmailBody = sendEmailBody.Replace("{$UserName$}", UserTureName);
                    sendEmailBody = sendEmailBody.Replace("{$InputTime$}", System.DateTime.Now.ToString());
                    sendEmailBody = sendEmailBody.Replace("{$OrderFormNum$}", OrderFormNum);
                    sendEmailBody = sendEmailBody.Replace("{$OrderInfo$}", "");
                    Email email = new Email();
                    email.SendEmail(sendEmailSMTPServer,
                        sendEmailUserName,
                        sendEmailPassWord,
                        sendEmailEmailAddress,
                        sendEmailBody,
                        UserEmail,
                        sendEmailSubject);
                    // A note is added only when SendEmail does not throw; any exception is
                    // swallowed, so a failed send just leaves the note out.
                    message += " 已向用户发送Email通知订单已经退款";
                }
                catch
                {
                }
            }

            // The recipient email goes to the address stored on the order, and its OrderInfo holds
            // the refund and fee text.
            if (CheckSendEmailMesToRe.Checked)
            {
                //发邮件
                try
                {
                    sendEmailSubject = siteName + "退款邮件";
                    sendEmailBody = config["MessageOfRefund"].ToString();
                    //替换看到的内容
                    sendEmailBody = sendEmailBody.Replace("{$UserName$}", UserTureName);
                    sendEmailBody = sendEmailBody.Replace("{$InputTime$}", System.DateTime.Now.ToString());
                    sendEmailBody = sendEmailBody.Replace("{$OrderFormNum$}", OrderFormNum);
                    sendEmailBody = sendEmailBody.Replace("{$OrderInfo$}", "已经退款" + Money.Text + "元，扣除手续费" + TxtPoundage.Text + "元，敬请及时关注\n这是是系统信息，请勿回复");
                    Email email = new Email();
                    email.SendEmail(sendEmailSMTPServer,
                        sendEmailUserName,
                        sendEmailPassWord,
                        sendEmailEmailAddress,
                        sendEmailBody,
                        Email,
                        sendEmailSubject);
                    message += " 已向收货人发送Email通知订单已经退款";
                }
                catch
                {
                }
            }
        }
        // Always runs, showing whatever notes were gathered, then goes to Shop_BuyOrder with the
        // URL-encoded order number.
        Page.ClientScript.RegisterStartupScript(Page.GetType(), "alert", "<script>alert('" + message + "');location.href='Shop_BuyOrder.aspx?OrderFormNum=" + Server.UrlEncode(OrderFormNum) + "';</script>");
    }


}
