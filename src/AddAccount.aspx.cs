/*
 * Starts a member's online top-up. On the first load the amount comes from the Money query value;
 * it must be positive, is rounded to two decimals and is shown in TxtMoney. On click, the amount
 * and the chosen PayType are checked again, and a PayOnline row is written under a generated trade
 * number. The same number and the config values then go into a sorted parameter set.
 * Service.Create_direct_pay_by_user turns that set into HTML, which is written straight to the
 * response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;
using MelneNex;
using MelneNex.Alipay;
using System.Collections.Generic;

public partial class Member_AddAccount : MelneNex.Web.Shop.Member.Member
{
    #region  Web 窗体设计器生成的代码
    /// <summary>
    /// Hides the base Profile and ApplicationInstance with typed versions that cast the current
    /// context's objects.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {

        // The amount is filled only on the first request, so an amount the member edits survives
        // the postback that Button1_Click handles.
        if (!this.IsPostBack)
        {
            decimal TotalPrice = 0;
            TotalPrice = Text.ToDecimal(Fetch.Get("Money"));

            if (TotalPrice <= 0)
                this.WriteErrMsg("", Language.GetMemberMsg("Voucher/MoneyErr"));

            // decimal.Round defaults to banker's rounding, so Money=12.345 becomes 12.34 and
            // Money=12.355 becomes 12.36.
            TotalPrice = decimal.Round(TotalPrice, 2);

            TxtMoney.Text = TotalPrice.ToString();
        }
    }
    protected void BindPayType()
    {
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        //支付宝 功能设置
        string AlipayPartnerID = config["AlipayPartnerID"].ToString().Trim();

        // A SelectedIndex of -1 means nothing is chosen, and an empty value or "0" is also
        // rejected before the Convert.ToInt32 below, which would throw on non-numeric text.
        if (PayType.SelectedIndex == -1 || PayType.SelectedValue == "" || PayType.SelectedValue == "0")
            this.WriteErrMsg("", "请选择通道！");

        int intPayType = Convert.ToInt32(PayType.SelectedValue);

        decimal TotalPrice = 0;
        // The amount is parsed again from the textbox rather than the query string, because on
        // postback only TxtMoney holds it.
        TotalPrice = Text.ToDecimal(TxtMoney.Text);

        if (TotalPrice <= 0)
            this.WriteErrMsg("", Language.GetMemberMsg("Voucher/MoneyErr"));

        TotalPrice = decimal.Round(TotalPrice, 2);


        if (!(intPayType > 0))
            this.WriteErrMsg("", Language.Get("Common/NotData"));


        OnlinePaySeting OnlinePaySetingEntity = new OnlinePaySeting(this.conn);


        //判定充值支付方式！
        string strController = "";
        if (intPayType == 1)
        {
            strController = "alipay";
        }



        DateTime TimeNow = DateTime.Now;
        // The trade number is the current time as 14 digits followed by the result of
        // Text.MakePassword(2).
        string OutTradeNo = TimeNow.ToString("yyyyMMddhhmmss") + Text.MakePassword(2);


        #region 支付宝第三个版本

        PayOnline payonline = new PayOnline(this.conn);

        // The order row is stored before any gateway HTML is produced, under the same OutTradeNo
        // that is sent below as out_trade_no.
        if (!payonline.Add(user.UserID, user.UserName, 0, OutTradeNo, intPayType, TotalPrice, TotalPrice, "", ""))
        {
            // 写入订单失败
            this.WriteErrMsg("", Language.Get("Common/Fail", ""));
        }

        TimeNow = System.DateTime.Now;
        string out_trade_no = OutTradeNo;//商户订单号,不能重复 (the number the HL_PayOnline row keeps)
        string subject = "在线充值";//订单名称
        string body = "在线充值";
        string total_fee = TxtMoney.Text.Trim();//付款金额       
        string paymethod = "";//指定支付方式(创建交易并支付)
        string defaultbank = "";//卡通道,当取directPay值时需设置该值
        string anti_phishing_key = "";
        string exter_invoke_ip = "";
        string show_url = "";
        string extra_common_param = "";//公用回传参数
        string buyer_email = "";//买家支付宝账户
        string royalty_type = "";//提成类型
        string royalty_parameters = "";//设置拆分规则,格式：alipayAccount1^amount1^memo1|alipayAccount2^amount2^memo2
        string partner = AlipayPartnerID;//合作身份者ID,签约的支付宝账号对应的支付宝唯一用户号
        string seller_email = this.config["AlipayEmail"].ToString().Trim();
        string key = this.config["AlipayKey"].ToString().Trim(); //交易安全校验码,MD5密钥,安全检验码,以数字和字母组成的32位字符
        // SiteUrl is joined with no separator, so it must end in "/" for the return and notify
        // paths to form.
        string call_back_url = this.config["SiteUrl"].ToString().Trim() + "PayReturn/AliPay/Recharge/recharge_return_url.aspx";//页面跳转同步通知页面文件路径

        string notify_url = this.config["SiteUrl"].ToString().Trim() + "PayReturn/AliPay/Recharge/recharge_notify_url.aspx";//服务器异步通知页面文件路径

        // A SortedDictionary keeps the entries ordered by key whatever order they are added in, so
        // Service receives them sorted. Empty strings are still added as keys.
        SortedDictionary<string, string> sParaTemp = new SortedDictionary<string, string>();
        sParaTemp.Add("partner", partner);
        sParaTemp.Add("key", key);
        sParaTemp.Add("seller_email", seller_email);
        sParaTemp.Add("return_url", call_back_url);
        sParaTemp.Add("notify_url", notify_url);
        sParaTemp.Add("payment_type", "1");
        sParaTemp.Add("show_url", show_url);
        sParaTemp.Add("out_trade_no", out_trade_no);
        sParaTemp.Add("subject", subject);
        sParaTemp.Add("body", body);
        sParaTemp.Add("total_fee", total_fee);
        sParaTemp.Add("paymethod", paymethod);
        sParaTemp.Add("defaultbank", defaultbank);
        sParaTemp.Add("anti_phishing_key", anti_phishing_key);
        sParaTemp.Add("exter_invoke_ip", exter_invoke_ip);
        sParaTemp.Add("extra_common_param", extra_common_param);
        sParaTemp.Add("buyer_email", buyer_email);
        sParaTemp.Add("royalty_type", royalty_type);
        sParaTemp.Add("royalty_parameters", royalty_parameters);
        Service service = new Service();
        string sHtmlText = service.Create_direct_pay_by_user(sParaTemp);

        // The HTML from Service is written as the page's whole output.
        Response.Write(sHtmlText);
        #endregion
    }
}
