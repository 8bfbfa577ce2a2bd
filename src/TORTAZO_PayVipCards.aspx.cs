/*
 * Runs the member page for buying VIP cards from a card store. On first load it reads the count,
 * face value and card store ID from the query string and checks them against the stored card
 * store. It then shows a notice, fixes the total, and packs the order into a hidden
 * "storeID-count_face" string. On submit it records an online pay order, then pays either from the
 * user's balance (type 0) or through an Alipay direct-pay form (type above 0). Both paths re-parse
 * and recheck the hidden string first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Alipay;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;

public partial class Member_TORTAZO_PayVipCards : Member
{
    #region 变量定义

    /// <summary>
    /// Exposes Context.Profile cast to the default profile type.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)this.Context.Profile); }
    }

    /// <summary>
    /// Exposes the running application instance cast to the site's global application class.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)this.Context.ApplicationInstance); }
    }
    #endregion 变量定义

    #region 页面初始化

    /// <summary>
    /// 页面加载
    /// </summary>
    /// <param name="sender">事件处理程序</param>
    /// <param name="e">EventArgs</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Setup runs only on the first request; postbacks keep the control values from view state.
        if (!IsPostBack)
        {
            // 检查进入本页面的合法性
            int count = Fetch.GetID("count");
            // The face value arrives as text and is converted with Text.ToDecimal.
            decimal faceValue = Text.ToDecimal(Fetch.Get("FaceValue"));
            int cardStoreID = Fetch.GetID("CardStoreID");
            // Requires at least one card and a non-negative face value.
            if (!(count >= 1 && faceValue >= 0)) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/DataIllegal"), "");
            var cardStore = Blls.bllUserCardStore.GetModel(cardStoreID);
            // The face value from the query must equal the stored card store's face value, so a
            // changed query string is rejected.
            if (!(cardStore != null && cardStore.FaceValue == faceValue)) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/DataIllegal"), "");
            {
                // 初始化页面
                ltr_notice.Text = String.Format("{0}张面值为{1}的{2}", count, cardStore.FaceValue, Blls.bllUserCardCategory.GetNameByCategory(cardStore.CardCategory));
                // Encodes store, count and face value, e.g. store 5, 3 cards of 100 gives
                // "5-3_100"; Button1_Click splits it on '-' and '_'.
                h_extra_common_param.Value = String.Format("{0}-{1}_{2}", cardStoreID, count, faceValue);
                // The total is count times face value rounded to two places, e.g. 3 × 100 = 300.
                TxtMoney.Text = Math.Round(count * faceValue, 2).ToString();
                // The total is read-only because it is derived from the checked query values.
                TxtMoney.ReadOnly = true;
                BindPayType();
            }
        }
    }

    /// <summary>
    /// 绑定支付类型
    /// </summary>
    protected void BindPayType()
    {
        // The configured AlipayKey value is passed to GetActivePaySeting as its selector.
        string Sel = config["AlipayKey"].ToString().Trim();
        OnlinePaySeting seting = new OnlinePaySeting(conn);
        this.PayType.DataSource = seting.GetActivePaySeting(Sel);
        this.PayType.DataBind();
    }

    #endregion 页面初始化

    #region 充值

    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="sender">事件处理程序</param>
    /// <param name="e">EventArgs</param>
    protected void Button1_Click(object sender, System.EventArgs e)
    {
        string PartnerID = config["AlipayPartnerID"].ToString().Trim();
        //判断支付方式
        if (this.PayType.SelectedIndex == -1 || this.PayType.SelectedValue == "") this.WriteErrMsg("", "请选择通道！", "");
        // The selected value is the pay setting ID; 0 means prepaid balance and positive IDs mean
        // a gateway.
        int PayTypeID = Convert.ToInt32(this.PayType.SelectedValue);
        decimal Mymoney = 0;
        Mymoney = Text.ToDecimal(this.TxtMoney.Text);
        if (Mymoney <= 0) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/MoneyErr"), "");
        Mymoney = decimal.Round(Mymoney, 2);
        PayOnline onlineBll = new PayOnline(conn);
        // The order number is the current time followed by two characters from
        // Text.MakePassword(2).
        string PaynNum = DateTime.Now.ToString("yyyyMMddhhmmss") + Text.MakePassword(2);
        //开始生成订单記錄
        if (PayTypeID < 0) this.WriteErrMsg("", Language.Get("Common/NotData"), "");//检测充值銀行類型
        if (!(PayTypeID < 0))
        {
            // The pay order is recorded before either payment path, with the same amount passed
            // for both money arguments.
            if (!onlineBll.Add(user.UserID, user.UserName, 0, PaynNum, PayTypeID, Mymoney, Mymoney, "", "")) this.WriteErrMsg("", Language.Get("Common/Fail", ""), "");
        }
        // Prepaid balance path: pays in the database and creates the cards immediately.
        if (PayTypeID == 0) //预存款充值类型
        {
            // Checks against the in-memory balance of the current user.
            if (user.Balance < Mymoney) this.WriteErrMsg("", Language.GetMemberMsg("Order/PayOrder/NotBalance"), "");
            // the cards are checked before the balance is paid
            string[] str = h_extra_common_param.Value.Split('-');
            // "5-3_100" splits into str = ["5","3_100"], then t1 = ["3","100"], so n = 3 and m =
            // 100.
            string[] t1 = str[1].Split('_');
            int n = Convert.ToInt32(t1[0]);
            Decimal m = Convert.ToDecimal(t1[1]);
            // The posted total must equal face value times count, e.g. 300 = 100 × 3.
            if (Mymoney != m*n) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/DataIllegal"), "");
            int CardStoreID = Convert.ToInt32(str[0]);
            var cardStore = Blls.bllUserCardStore.GetModel(CardStoreID);
            if (!(cardStore != null && cardStore.FaceValue == m)) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/DataIllegal"), "");
            IDbDataParameter p1 = conn.CreateParameter("@Remark", DbType.String, "商城币支付vip卡");
            // The balance update and the account-detail insert share one transaction.
            conn.BeginTransaction();
            try
            {
                // The current balance is read from the database, not from user.Balance, so the
                // stored remainder is e.g. 500 − 300 = 200.
                Decimal Money = (Decimal)conn.GetScalar("Select Balance From [HL_User] Where UserID=" + user.UserID);
                // The key is computed over the new balance and saved with it in the same update.
                string EncryptMoney1 = Text.GetUserBalanceKey(user.UserID, Money - Mymoney); //加密当前余额
                conn.ExecuteTransaction("Update [HL_User] Set Balance=Balance-" + Mymoney + ",EncryptMoney='" + EncryptMoney1 + "' Where UserID=" + user.UserID);
                // Logs the purchase as cType 0 with the remaining balance and the parameterised
                // remark.
                conn.ExecuteTransaction("Insert Into HL_AccountDetails(UserID,cMoney,cType,uBalance,CreateTime,Remark) values(" + user.UserID + "," + Mymoney + ",0," + (Money - Mymoney) + ",getdate(),@Remark)", p1);
            }
            catch (Exception err)
            {
                // On any failure the transaction is rolled back, the error is logged and a failure
                // message is shown.
                conn.Rollback();
                StaticFun.WriteErrorLog(err);
                this.WriteErrMsg("", Language.Get("Common/Fail", ""), "");
            }
            conn.Commit();
            //调用成功后减掉相应的余额
            user.Balance -= Mymoney;
            //更新状态
            onlineBll.SetPayOK(PaynNum);

            // 添加记录
            int UserID = (int)conn.GetScalar("Select UserID From HL_PayOnline WHERE PayNum= '" + PaynNum + "'");
            // Cards are created only after the balance payment is committed, using the count and
            // face value parsed from the hidden field.
            bool ok = AddUserVipBuyedCard(n, CardStoreID, m);
            if (!ok) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/AddVipError"), "");
            this.WriteSuccessMsg("", "VIP卡购买成功！", "TORTAZO_BuyVipCards.aspx");


        }
            //关于支付网关的订单记录
        else if (PayTypeID > 0)
        {
            OnlinePaySeting OnlinePaySeting = new OnlinePaySeting(conn);
            DataTable dt = OnlinePaySeting.GetPaySetingByID(PayTypeID);
            // An unknown pay setting ID reports no data.
            if (dt.Rows.Count <= 0) this.WriteErrMsg("", Language.Get("Common/NotData"), "");
            string SysStr = dt.Rows[0]["SysStr"].ToString();
            string subject = "购买VIP卡";	      //订单名称
            string body = this.ltr_notice.Text;                                     //订单描述
            string extra_common_param = this.h_extra_common_param.Value;     //额外参数
            string[] t2 = extra_common_param.Split('-')[1].Split('_');
            // Recomputes count × face value from the hidden string and compares it with the posted
            // total.
            decimal a= Convert.ToDecimal(t2[0]) *Convert.ToDecimal(t2[1] );
            decimal b =Convert.ToDecimal(this.TxtMoney.Text.Trim());
            if (a != b) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/DataIllegal"), "");
            var payCardStore = Blls.bllUserCardStore.GetModel(Convert.ToInt32(extra_common_param.Split('-')[0]));
            // The card store must still exist with the same face value as the hidden string.
            if (!(payCardStore != null && payCardStore.FaceValue == Convert.ToDecimal(t2[1]))) this.WriteErrMsg("", Language.GetMemberMsg("Voucher/DataIllegal"), "");
            string total_fee = TxtMoney.Text.Trim();
            string paymethod = "";                                   //支付方式
            string defaultbank = "";                                       //默认支付银行
            string anti_phishing_key = "";                                 //防钓鱼时间戳
            string exter_invoke_ip = "";                                   //客户端的IP地址
            string show_url = "";                                          //商品展示网址
            // This local holds the hidden order string and goes under the extra_common_param key,
            // while the out_trade_no key gets PaynNum.
            string out_trade_no = extra_common_param;                     //需要传递的参数
            string buyer_email = "";                                       //买家支付宝账号 
            string royalty_type = "";                                      //提成类型
            string royalty_parameters = "";                                //提成信息集

            // The partner ID goes under "partner" and the AlipayKey value goes under "key".
            string key = PartnerID;                                       //合作者身份ID
            string seller_email = config["AlipayEmail"].ToString().Trim();;             //卖家支付宝账号(邮箱)
            string cacert = config["AlipayKey"].ToString().Trim();;                     //安全校验码
            // The return and notify pages are built from the configured SiteUrl.
            string return_url = config["SiteUrl"].ToString().Trim() + "PayReturn/AliPay/Recharge/payvip_return_url.aspx";       //页面跳转网址
            string notify_url = config["SiteUrl"].ToString().Trim() + "PayReturn/AliPay/Recharge/payvip_notify_url.aspx";       //后台异步接收页面
            //设置支付宝配置
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("partner", key);
            dic.Add("key", cacert);
            dic.Add("seller_email", seller_email);
            dic.Add("return_url", return_url);
            dic.Add("notify_url", notify_url);
            dic.Add("payment_type", "1");
            dic.Add("show_url", show_url);
            dic.Add("out_trade_no", PaynNum);
            dic.Add("subject", subject);
            dic.Add("body", body);
            dic.Add("total_fee", total_fee);
            dic.Add("paymethod", paymethod);
            dic.Add("defaultbank", defaultbank);
            dic.Add("anti_phishing_key", anti_phishing_key);
            dic.Add("exter_invoke_ip", exter_invoke_ip);
            dic.Add("extra_common_param", out_trade_no);
            dic.Add("buyer_email", buyer_email);
            dic.Add("royalty_type", royalty_type);
            dic.Add("royalty_parameters", royalty_parameters);
            Service aliPay = new Service();
            // The Alipay service turns the parameters into HTML, which is written straight into
            // the response.
            string sHtmlText = aliPay.Create_direct_pay_by_user(dic);
            Response.Write(sHtmlText);
        }
    }

    /// <summary>
    /// Creates count VIP cards for the current user from a card store, crediting the coupon amount
    /// per card; it returns true once at least one card is added.
    /// </summary>
    private bool AddUserVipBuyedCard(int count, int CardStoreID, decimal FaceValue)
    {
        bool ok = false;
        // Rejects a zero count, a non-positive store ID or a negative face value without touching
        // the database.
        if (count < 1 || CardStoreID < 1 || FaceValue < 0) return false;
        var cardStore = Blls.bllUserCardStore.GetModel(CardStoreID);
        // The store is re-read so the cards are priced from stored data, not from the caller.
        if (cardStore == null || cardStore.FaceValue != FaceValue)
            ok = false;
        else
        {
            UserVipCard vipCard = new UserVipCard();
            UserCardRecordModel record = new UserCardRecordModel();
            record.Amount = cardStore.FaceValue;
            record.Remark = "购买VIP卡";
            // "-1" marks the record as a VIP card purchase.
            record.CardType = "-1"; // 类型：VIP卡
            record.UserID = user.UserID;

            vipCard.CardCategory = cardStore.CardCategory;
            vipCard.FaceValue = cardStore.FaceValue;
            // A new card starts with its full face value as balance.
            vipCard.Balance = cardStore.FaceValue;
            vipCard.PurchaseDate = DateTime.Now;
            vipCard.PurchaseUserID = user.UserID;
            // Coupon is face value × 1% × discount rate, e.g. 100 × 0.01 × 5 = 5.
            vipCard.CouponAmount = cardStore.FaceValue * (decimal)0.01 * Convert.ToDecimal(cardStore.DiscountRate);
            // The same vipCard and record objects are reused on each pass; each Add call stores a
            // new row.
            for (int i = 0; i < count; i++)
            {

                long id = Blls.bllUserVipCard.Add(vipCard);
                // Each card credits the coupon amount to the user's balance directly in the
                // database, outside the earlier transaction.
                conn.Execute("UPDATE [HL_User] SET [Balance] = [Balance]+" + vipCard.CouponAmount + " WHERE [UserID] = " + user.UserID);
                // The card number is read back by the new card's ID.
                record.CardNumber = StaticFun.IsNull(Conn.GetSingle("select Top 1 CardNumber from TORTAZO_UserVipCard where id=" + id)); // 编号
                // A purchase record is written only when a card number was found.
                if (record.CardNumber != "")
                {
                    Blls.bllUserCardRecord.Add(record);
                }
                // Success is set after each added card, whether or not its record was written.
                ok = true;
            }
        }
        return ok;
    }

    #endregion 充值
}
