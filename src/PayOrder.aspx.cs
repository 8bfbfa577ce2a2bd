/*
 * A member page for recording a payment against one shop order, reached with an OrderFormNum query
 * value. Page_Load loads the order and its payment records and totals what has been paid. It also
 * loads the buyer's and seller's accounts and reports an error unless the signed-in member is one
 * of them. On first load it fills the amount labels, the pay type list and the fee fields.
 * Button1_Click validates the entry, then pays from balance, hands off to a pay type, or records a
 * seller-side receipt, and notifies the other party through SendMsg. The other methods read the
 * IDs, names, emails, DTOrder and IsBuyer/IsSaler that Page_Load sets earlier in the same request.
 */
using MelneNex.Common;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MelneNex.Web;
using MelneNex.Data;
public partial class Member_Shop_PayOrder : MelneNex.Web.Shop.Member.Member
{
    #region 定义变量

    /// <summary>
    /// Set in Page_Load by comparing the order's UserID with the signed-in member; IsSaler compares
    /// SalerID the same way, so both are true when one member is on both sides.
    /// </summary>
    public bool IsBuyer = false;//买家
    public bool IsSaler = false;//卖家
    public string UserName = "";//买家
    public string SalerName = "";//卖家
    /// <summary>
    /// Filled from the buyer's profile TrueName, or a fixed placeholder text when there is no
    /// profile row or the name is empty.
    /// </summary>
    public string UserTureName = "";//买家真实姓名
    public string SalerTureName = "";//卖家真实姓名
    public int OrderFormID = 0;
    public string OrderFormNum = "";
    public int UserID = 0;//客户
    public int SalerID = 0;//卖家
    public string Email = "";//买家email
    public string UserEmail = "";//买家email
    public string SalerEmail = "";//卖家email
    public int ProductID = 0;
    /// <summary>
    /// Result of GetOrderByOrderFormNum; every method here reads only row 0.
    /// </summary>
    public DataTable DTOrder;
    /// <summary>
    /// Collects the result text that WriteSuccessMsg shows; SendMsg appends one line per
    /// notification channel that succeeds.
    /// </summary>
    private string Msg = string.Empty;
    /// <summary>
    /// Sum of MoneyTrue over payment records whose Status is "pay" or "NotPaySaler"; records with
    /// any other status go into NotPayMoney instead.
    /// </summary>
    private decimal TruePayMoney = new decimal(0);
    private decimal NotPayMoney = new decimal(0);
    /// <summary>
    /// The order's MoneyTotal, set only on first load, where it drives the total and outstanding
    /// labels.
    /// </summary>
    private decimal totalmoney = new decimal(0);
    #endregion

    /// <summary>
    /// Typed view of the request's profile, cast from Context.Profile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    /// <summary>
    /// Typed view of the running application object, cast from Context.ApplicationInstance.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        OrderFormNum = Fetch.Get("OrderFormNum");
        // The order number is required; every later query and the success link are keyed on it.
        if (OrderFormNum == string.Empty) this.WriteErrMsg("", Language.Get("Common/LostParam", "OrderFormNum"), "");

        Shop_Order order = new Shop_Order(conn);

        DTOrder = order.GetOrderByOrderFormNum(OrderFormNum);//获取订单详细

        //获取当前定单的实付款总金额
        DataTable ss = conn.GetDataTable("select MoneyTrue,Status from HLShop_PayInfo where OrderFormNum='" + OrderFormNum.Replace("'", "''") + "'");
        // Splits the payment records by status. For example, rows of 100 "pay", 50 "NotPaySaler"
        // and 30 "wait" give TruePayMoney 150 and NotPayMoney 30. Rows with an empty MoneyTrue are
        // skipped.
        if (ss != null && ss.Rows.Count > 0)
        {
            for (int i = 0; i < ss.Rows.Count; i++)
            {
                string state = ss.Rows[i]["Status"].ToString();
                if (state == "pay" || state == "NotPaySaler")
                {
                    if (ss.Rows[i]["MoneyTrue"] != null && ss.Rows[i]["MoneyTrue"].ToString() != "")
                    {
                        TruePayMoney += decimal.Parse(ss.Rows[i]["MoneyTrue"].ToString());
                    }
                }
                else
                {
                    if (ss.Rows[i]["MoneyTrue"] != null && ss.Rows[i]["MoneyTrue"].ToString() != "")
                    {
                        NotPayMoney += decimal.Parse(ss.Rows[i]["MoneyTrue"].ToString());
                    }
                }
            }
        }
        ss.Dispose();

        if (DTOrder.Rows.Count <= 0 || DTOrder == null || DTOrder.ToString() == "")
        {
            this.WriteErrMsg("", Language.Get("Common/NotData"), "");
        }
        else
        {
            // Labels are filled only on first load and keep their values through view state.
            // Button1_Click later reads LabTotalMoney and LabPayedMoney back to work out the
            // outstanding amount.
            if (!IsPostBack)
            {
                LabOrderNum.Text = DTOrder.Rows[0]["OrderFormNum"].ToString();
                ReceiptDate.Text = DateTime.Now.ToShortDateString();
                LabPayedMoney.Text = TruePayMoney.ToString();
                totalmoney = StaticFun.ToDecimal2(DTOrder.Rows[0]["MoneyTotal"]);
                LabTotalMoney.Text = totalmoney.ToString();
                // Pre-fills the amount with the outstanding balance: total 1000 with 300 paid
                // gives 700.
                Money.Text = (totalmoney - TruePayMoney).ToString();
                // ShowEanest also writes the deposit into LbEanest; the deposit panel is shown
                // only when that deposit is above zero.
                if(ShowEanest(int.Parse(DTOrder.Rows[0]["ProductID"].ToString()), decimal.Parse(DTOrder.Rows[0]["MoneyGoods"].ToString())))
                {
                    Eanest.Visible = true;
                }
            }
            //获取各种参数
            OrderFormID = int.Parse(DTOrder.Rows[0]["OrderFormID"].ToString());
            // These IDs are read on every request, postbacks included, because the click handler
            // and SendMsg depend on them.
            UserID = int.Parse(DTOrder.Rows[0]["UserID"].ToString());
            SalerID = int.Parse(DTOrder.Rows[0]["SalerID"].ToString());
            ProductID = int.Parse(DTOrder.Rows[0]["ProductID"].ToString());
            Email = DTOrder.Rows[0]["Email"].ToString();

            // Both parties' account and profile rows are looked up by ID. Row 0 of the account
            // tables and of the seller's profile is read directly; only the buyer's true name has
            // a fallback.
            UserBll _UserBll = new UserBll(conn);
            UserInfoBll _UserInfoBll = new UserInfoBll(conn);

            DataTable dtUser = _UserBll.GetUserByUserID(UserID);
            DataTable dtSaler = _UserBll.GetUserByUserID(SalerID);
            DataTable dtUserInfo = _UserInfoBll.GetUserInfoByUserID(UserID);
            DataTable dtSalerInfo = _UserInfoBll.GetUserInfoByUserID(SalerID);

            UserEmail = dtUser.Rows[0]["Email"].ToString();
            if (dtUserInfo.Rows.Count > 0 && dtUserInfo.Rows[0]["TrueName"] != null && !string.IsNullOrEmpty(dtUserInfo.Rows[0]["TrueName"].ToString()))
            {
                UserTureName = dtUserInfo.Rows[0]["TrueName"].ToString();
            }
            else
            {
                UserTureName = "未知";
            }
            SalerTureName = dtSalerInfo.Rows[0]["TrueName"].ToString();
            
            UserName = dtUser.Rows[0]["UserName"].ToString();
            SalerName = dtSaler.Rows[0]["UserName"].ToString();
            SalerEmail = dtSaler.Rows[0]["Email"].ToString();
            
            // Role is decided by comparing the order's party IDs with the signed-in member.
            if (UserID == user.UserID) IsBuyer = true;
            if (SalerID == user.UserID) IsSaler = true;

            if (!IsSaler && !IsBuyer) this.WriteErrMsg("", Language.Get("Common/NotData"), "");

            if (!IsPostBack)
            {
                // BindPayType must run first, because CountRate reads the selection that
                // BindPayType sets.
                BindPayType();//绑定付款类型
                CountRate();//计算费率

                if (IsSaler)//判断卖家
                {
                    // Only the seller may change the receipt date; a client-side date picker is
                    // attached to the box's focus event.
                    ReceiptDate.Enabled = true;
                    ReceiptDate.Attributes.Add("onfocus", "show_cele_date(" + ReceiptDate.UniqueID + ",'','',"+ReceiptDate.UniqueID+");");
                }
            }
        }
    }
    //计算诚意金并判断是否显示
        public bool ShowEanest(int ProductID, decimal MoneyGoods)
        {
            // Deposit = MoneyGoods × TempSubScriptionRate / 100, rounded to 2 places. For example,
            // goods 2000 at rate 5 give 100.00. With no product row the deposit stays 0 and the
            // method returns false.
            decimal eanest = 0;
            DataTable dtPro = conn.GetDataTable("select * from HLShop_Product where ProductID=" + ProductID);
            if (dtPro != null && dtPro.Rows.Count > 0)
            {
                eanest = Math.Round(MoneyGoods * decimal.Parse(dtPro.Rows[0]["TempSubScriptionRate"].ToString()) / 100,2);
            }
            LbEanest.Text = eanest.ToString();
            if (eanest > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    #region 绑定支付类型
    //绑定支付类型
    protected void BindPayType()
    {
        Shop_PayType _PayType = new Shop_PayType(conn);
        // Fee settings (paytip, a percentage) for both parties are loaded up front; which of them
        // is shown depends on the PayWay shop setting.
        DataTable dtuser = _PayType.GetShousuPay(UserID);//读取写死手续费设置
        DataTable dtper = _PayType.GetShousuPay(SalerID);
        // A buyer sees the seller's enabled pay types, with the order's stored SelectedPayType
        // preselected.
        if (IsBuyer)
        {
            DataTable dt = _PayType.GetUnDisabledPayTypeByUserID(SalerID);

            PayTypeList.DataSource = dt;
            PayTypeList.DataBind();
            dt.Dispose();
            PayTypeList.SelectedValue = DTOrder.Rows[0]["SelectedPayType"].ToString();

            string PayWay = base.shopconfig["PayWay"].ToString();
            // PayWay "0" shows the buyer's fee rate in TxtPoundage, "1" puts the seller's rate
            // only in the hidden field, and "2" does both. Any other value leaves both fields as
            // they are.
            if (PayWay.Equals("0"))//设置为买家承担时
            {
                TxtPoundage.Text = dtuser.Rows[0]["paytip"].ToString();
                hfPoundage.Value = "0";
            }
            else if (PayWay.Equals("1"))//设置为卖家承担时
            {
                TxtPoundage.Text = "0";
                hfPoundage.Value = dtper.Rows[0]["paytip"].ToString();
            }
            else if (PayWay.Equals("2"))//设置为买卖家都承担时
            {
                TxtPoundage.Text = dtuser.Rows[0]["paytip"].ToString();
                hfPoundage.Value = dtper.Rows[0]["paytip"].ToString();
            }
        }
        else if (IsSaler)
        {
            // A seller sees only the seller's offline pay types and gets the seller fee rate in
            // the hidden field.
            hfPoundage.Value = dtper.Rows[0]["paytip"].ToString();
            PayTypeList.Items.Clear();
            PayTypeList.DataSource = _PayType.GetOffLinePayTypeByUserID(SalerID);
            PayTypeList.DataBind();
            if (PayTypeList.Items.Count > 0) PayTypeList.Items[0].Selected = true;//默认选中第一个
            else butSubmit.Enabled = false;//不存在支付方式则卖家不能进行操作。
        }
    }
    #endregion

    #region 计算手续费率
    // 计算手续费率
    protected void CountRate()
    {
       // Any selected type other than "0" clears both fee fields, so a fee rate stays on screen
       // only for type "0", the balance payment. An empty selection changes nothing.
       String id =  PayTypeList.SelectedValue;
        if (!string.IsNullOrEmpty(id))
        {
            if (id.Trim() != "0")
            {
                TxtPoundage.Text = "0";
                hfPoundage.Value = "0";
            }
        }
    }

    #endregion
    #region 点击提交
    protected void Button1_Click(object sender, EventArgs e)
    {
        // The typed amount must be positive, and a remark may be at most 300 characters.
        decimal Pay = StaticFun.ToDecimal2(Money.Text);
        string Remark1 = Remark.Text;
        if (Pay <= 0) this.WriteErrMsg("", Language.GetMemberMsg("Order/PayOrder/PayMoneyErr"), "");
        if (Remark1 != string.Empty)
        {
            if (Remark1.Length > 300) this.WriteErrMsg("", Language.Get("Common/TooLong"), "");
        }

        int PayType = 0;
        // A selection that is not a number is reported as no pay type chosen.
        try { PayType = Convert.ToInt32(PayTypeList.SelectedValue); }//选择的付款方式
        catch
        {
            this.WriteErrMsg("", Language.GetMemberMsg("Order/PayOrder/NotSelectPayType"), "");
        }
        // This local value recomputes the outstanding balance from the first-load labels, for
        // example 1000 − 300 = 700. It does not use the NotPayMoney field built from payment
        // statuses.
        decimal NotPayMoney = StaticFun.ToDecimal2(LabTotalMoney.Text) - StaticFun.ToDecimal2(LabPayedMoney.Text);//未支付金额        
        decimal pay = Pay;
        #region 处理诚意金
        bool IfFirstTime = false;
        //诚意金处理
        if (StaticFun.IsNull(DTOrder.Rows[0]["TradeType"]) == "2" || StaticFun.IsNull(DTOrder.Rows[0]["TradeType"]) == "3")
        {
            if (StaticFun.ToDecimal2(DTOrder.Rows[0]["MoneyReceipt"]) == 0)
            {
                IfFirstTime = true;
                DataTable dtProduct = conn.GetDataTable("Select TempSubScriptionRate From [HLShop_Product] Where ProductID=" + DTOrder.Rows[0]["ProductID"]);//查看是否需要诚意金
                if (dtProduct.Rows.Count > 0)
                {
                    if (StaticFun.ToDecimal2(dtProduct.Rows[0]["TempSubScriptionRate"]) > 0)
                    {
                        if (Pay < StaticFun.ToDecimal2(dtProduct.Rows[0]["TempSubScriptionRate"]) * StaticFun.ToDecimal2(DTOrder.Rows[0]["MoneyGoods"]) / 100) this.WriteErrMsg("", Language.GetMemberMsg("Order/PayOrder/FirstSubscriptionNotEnough"), "");
                    }
                }
            }
        }
        #endregion
        // The buyer's choice of pay type is saved on the order before the amount is checked
        // against the outstanding balance.
        if (IsBuyer)//现场支付/在线支付
        {
            //修改订单支付方式
            string sql = "UPDATE [HLShop_Order] SET [SelectedPayType] =" + PayType + " WHERE OrderFormNum='" + LabOrderNum.Text.Replace("'", "''") + "'";
            conn.Execute(sql);

            if (pay > NotPayMoney)
            {
                this.WriteErrMsg("", Language.GetMemberMsg("Order/PayOrder/PayToMuch"), "");
            }
            decimal FeeRate = 0;
            decimal ReceiveRate = 0;
            // Fees apply only to balance payments (type 0). PayWay "0" or "2" charges the buyer's
            // rate and "1" or "2" the seller's rate, so with "2" both are set.
            if (PayType == 0)//余额支付时按手续费设置计算
            {
                Shop_PayType _FeeType = new Shop_PayType(conn);
                string PayWay = base.shopconfig["PayWay"].ToString();
                if (PayWay.Equals("0") || PayWay.Equals("2"))//买家承担
                {
                    FeeRate = StaticFun.ToDecimal2(_FeeType.GetShousuPay(UserID).Rows[0]["paytip"]);
                }
                if (PayWay.Equals("1") || PayWay.Equals("2"))//卖家承担
                {
                    ReceiveRate = StaticFun.ToDecimal2(_FeeType.GetShousuPay(SalerID).Rows[0]["paytip"]);
                }
            }
            // Rates are percentages: a payment of 200 at a buyer rate of 1.5 gives FeeMoney 3, so
            // the balance must cover 203.
            decimal FeeMoney = FeeRate * Pay / 100;
            decimal ReceiveMoney = ReceiveRate * Pay / 100;
            OrderAction _OrderAction = new OrderAction(conn);
            if (PayType == 0)//余额支付
            {
                if (user.Balance < Pay + FeeMoney)
                    this.WriteErrMsg("", Language.GetMemberMsg("Order/PayOrder/NotBalance"), "");
                // ShopBankPayOrder receives the amount, both fees and the PayWay setting. When it
                // succeeds, the success text is added and the other party is notified, then
                // AfterPayment handles group-buy deposit bookkeeping.
                if (_OrderAction.ShopBankPayOrder(UserID, OrderFormID, Pay, Remark1, FeeMoney, true, base.shopconfig["PayWay"].ToString(), ReceiveMoney))
                {
                    Msg += Language.GetMemberMsg("Order/PayOrder/PaySuccess");
                    SendMsg();
                }
                else
                {
                    this.WriteErrMsg("", Language.Get("Common/Fail", ""), "");
                }
                AfterPayment(_OrderAction, IfFirstTime);
            }
            else if (PayType > 0)//在线支付
            {
                // A positive pay type first requires that the seller has at least one enabled
                // type, then looks up the chosen type's row.
                Shop_PayType _PayType = new Shop_PayType(conn);
                DataTable dtPay = _PayType.GetUnDisabledPayTypeByUserID(SalerID);
                if (dtPay.Rows.Count <= 0)
                {
                    this.WriteErrMsg("", Language.Get("Common/NotData"), "");
                }
                else
                {
                    DataTable dtType = _PayType.GetPayTypeByUserIDTypeID(SalerID, PayType);
                    // A PayType column other than "2" goes through PayOrderOnline with a product
                    // page URL template. A value of "2" records the payment through
                    // OffLinePayOrder and redirects to the payments list.
                    bool IsOnLine = dtType.Rows[0]["PayType"].ToString().Equals("2");//是否线上
                    dtType.Dispose();
                    if (!IsOnLine)
                    {
                        string CallBackShowUrl = config["SiteUrl"].ToString() + "ShowProduct.aspx?ProductID={0}";
                        _OrderAction.PayOrderOnline(UserID, OrderFormNum, OrderFormID, PayType, pay, Remark1, CallBackShowUrl, IsOnLine);
                    }
                    else
                    {
                        _OrderAction.OffLinePayOrder(OrderFormID, UserID, pay, DateTime.Now, PayType, Remark1);
                        Response.Redirect("Shop_PayMents.aspx");
                    }
                    // Response.End ends the request here, so the success message below is not
                    // reached on this path.
                    Response.End();
                }
            }
        }
        else if (IsSaler)//卖家现场登记
        {
            // The seller path records a receipt with a seller-entered date; a date that cannot be
            // parsed is reported as a format error.
            if (PayType < 0) this.WriteErrMsg("", Language.Get("Common/Fail", ""), "");
            DateTime _ReceiptDate = DateTime.Now;
            try { _ReceiptDate = Convert.ToDateTime(ReceiptDate.Text); }
            catch
            {
                this.WriteErrMsg("", Language.Get("Common/DateTimeFormatErr", ""), "");
            }
            OrderAction _OrderAction = new OrderAction(conn);
            // The receipt is booked under the buyer's UserID. Every payment record of this order
            // is then set to 'pay', so on the next load all of them count toward TruePayMoney.
            _OrderAction.OffLinePayOrder(OrderFormID, UserID, pay, _ReceiptDate, PayType, Remark1);
            this.conn.Execute("update HLShop_PayInfo set Status='pay' where OrderFormNum='" + OrderFormNum.Replace("'", "''") + "'");
            Msg += Language.Get("Common/Success");
            SendMsg();
        }

        // The success page links back to the buyer order view for this order number.
        this.WriteSuccessMsg("", Msg, "Shop_BuyOrder.aspx?OrderFormNum=" + OrderFormNum);

    }
    #endregion

    #region 修改填单项
    //修改填单项
    private void EditInfoItem()
    {
        // Walks the order's already-paid rows and derives an extra amount FencMoney = MoneyReceipt
        // − alMoneyReceipt when that is positive. ReceiptMoney is MoneyTotal plus that amount. For
        // example, total 1000, receipt 600 and alMoneyReceipt 450 give Fee 150 and ReceiptMoney
        // 1150.
        if (OrderFormID > 0)
        {
            MelneNex.Web.Shop_Order _Order = new MelneNex.Web.Shop_Order();
            DataTable dtAll = _Order.GetOrderAreadyByOrderID(OrderFormID);
            for (int i = 0; i < dtAll.Rows.Count; i++)
            {
                string PayTime = "";
                if (dtAll.Rows[i]["PayTime"] != DBNull.Value)
                {
                    PayTime = StaticFun.IsNull(dtAll.Rows[i]["PayTime"]);
                }
                decimal MoneyTotal = 0;
                if (dtAll.Rows[i]["MoneyTotal"] != DBNull.Value)
                {
                    MoneyTotal = StaticFun.ToDecimal2(dtAll.Rows[i]["MoneyTotal"]);
                }
                decimal MoneyReceipt = 0;
                if (dtAll.Rows[i]["MoneyReceipt"] != DBNull.Value)
                {
                    MoneyReceipt = StaticFun.ToDecimal2(dtAll.Rows[i]["MoneyReceipt"]);
                }
                decimal FencMoney = 0;
                decimal alMoneyReceipt = 0;
                if (dtAll.Rows[i]["alMoneyReceipt"] != DBNull.Value)
                {
                    alMoneyReceipt = StaticFun.ToDecimal2(dtAll.Rows[i]["alMoneyReceipt"]);
                    if (MoneyReceipt > alMoneyReceipt)
                    {
                        FencMoney = MoneyReceipt - alMoneyReceipt;
                    }
                }
                decimal ReceiptMoney = MoneyTotal + FencMoney;
                // The stock records are selected by the whole order ID, not by the current row, so
                // each row writes to the same records and the last row's values remain.
                DataTable dt = MelneNex.Data.Bll.BLLInstance.BllStockInfoOrder.GetList("OrderID=" + OrderFormID).Tables[0];
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    int InfoOrderID = StaticFun.ToInt32(dt.Rows[j]["InfoOrderID"]);
                    MelneNex.Data.Model.StockInfoOrder _StockInfoOrder = MelneNex.Data.Bll.BLLInstance.BllStockInfoOrder.GetModel(InfoOrderID);
                    if (_StockInfoOrder != null)
                    {
                        _StockInfoOrder.InfoOrderID = InfoOrderID;
                        _StockInfoOrder.Fee = FencMoney;
                        if (!string.IsNullOrEmpty(PayTime))
                        {
                            _StockInfoOrder.ReceiptDate = Convert.ToDateTime(PayTime);
                        }
                        _StockInfoOrder.ReceiptMoney = ReceiptMoney;
                        _StockInfoOrder.AlreadyReceiptMoney = MoneyReceipt;
                        MelneNex.Data.Bll.BLLInstance.BllStockInfoOrder.Update(_StockInfoOrder);
                    }
                }
            }
        }

    }
    #endregion
    protected void SendMsg()
    {

        // Notifies the other party. A seller acting sends to the buyer with the
        // MessageOfReceiveMoney template; otherwise the buyer's payment goes to the seller with
        // MessageOfPayMoney.
        string MessageSubject = "支付提醒";
        string MessageBody = "";
        string receiver = "";
        string sender = "";
        string Email1 = "";
        //发送给另外一方
        if (IsSaler)
        {
            receiver = UserName;
            sender = SalerName;
            Email1 = UserEmail;
            MessageBody = this.config["MessageOfReceiveMoney"].ToString();
        }
        else
        {
            receiver = SalerName;
            sender = UserName;
            Email1 = SalerEmail;
            MessageBody = this.config["MessageOfPayMoney"].ToString();
        }

        // The template placeholders are filled with the receiver's user name, the current time and
        // the order number.
        MessageBody = MessageBody.Replace("{$UserName$}", receiver);
        MessageBody = MessageBody.Replace("{$InputTime$}", DateTime.Now.ToString());
        MessageBody = MessageBody.Replace("{$OrderFormNum$}", OrderFormNum);


        // Each channel (site message, email, mobile text) runs only when its checkbox is ticked,
        // and each success adds one line to Msg.
        if (CheckSendMesMesToCus.Checked)
        {
            MessageBll _MessageBll = new MessageBll(conn);
            if (_MessageBll.AddMessage(sender, "Users", MessageSubject, MessageBody, 0, 0, 1, 0, receiver, "", 1))
            {
                Msg += "<br/>" + Language.GetMemberMsg("Order/Notice/MessageSuccess");
            }
        }

        if (CheckSendEmailMesToCus.Checked)
        {
            string Site_Name = this.config["SiteName"].ToString();
            string MailSmtpServer = this.config["MailSmtpServer"].ToString();
            string MailServerUserName = this.config["MailServerUserName"].ToString();
            string MailServerPassWord = this.config["MailServerPassWord"].ToString();
            string MailServerFrom = this.config["MailServerFrom"].ToString();

            Email MyEmail = new Email();
            if (MyEmail.SendEmail(MailSmtpServer, MailServerUserName, MailServerPassWord, MailServerFrom, MessageBody, Email1, MessageSubject)) Msg += "<br/>" + MelneNex.Common.Language.GetMemberMsg("Order/Notice/EmailSuccess");
        }

        if (CheckSendMobileMesToCus.Checked)
        {
            if (DTOrder.Rows[0]["Mobile"] != null)
            {

                string mobile = DTOrder.Rows[0]["Mobile"].ToString();

                // An empty mobile number shows a browser alert and returns at once, which skips
                // any later work in this method.
                if (mobile == "" || mobile == null)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Test", "<script>alert('手机号不存在,无法发送!');</script>");
                    return;
                }
                MobileMessage Mes = new MobileMessage();
                if (Mes.Send(mobile, MessageBody, receiver))
                {
                    Msg += "<br/>" + MelneNex.Common.Language.GetMemberMsg("Order/Notice/MobileSuccess");
                }
            }
        }

    }
    private void CheckLead()
    {
        // Compares this order's AuctionEndPrice with the highest competing bid for the same
        // product and cycle. With no competing row the highest is the product's CurrentPrice and
        // MaxOrderid stays 0.
        decimal EndPrice = Convert.ToDecimal(DTOrder.Rows[0]["AuctionEndPrice"]);
        DataTable dtPro = conn.GetDataTable("Select CurrentPrice,ImcrementPrice,TempSubScriptionRate From [HLShop_Product] Where ProductID in(select top 1 ProductID From [HLShop_OrderItem] Where OrderFormID=" + OrderFormID + ")");
        decimal Price = Convert.ToDecimal(dtPro.Rows[0]["CurrentPrice"]);
        decimal Imcrement = Convert.ToDecimal(dtPro.Rows[0]["ImcrementPrice"]);
        decimal MaxPrice = Price;

        int MaxOrderid = 0;

        Shop_Order _Order = new Shop_Order(conn);
        DataTable dtMax = _Order.GetMaxAuctionPriceByProductID(Convert.ToInt32(DTOrder.Rows[0]["ProductID"]), Convert.ToInt32(DTOrder.Rows[0]["Cycle"]), Convert.ToDecimal(dtPro.Rows[0]["TempSubScriptionRate"]) == 0);
        if (dtMax.Rows.Count > 0)
        {
            MaxOrderid = Convert.ToInt32(dtMax.Rows[0]["OrderFormID"]);
            MaxPrice = Convert.ToDecimal(dtMax.Rows[0]["AuctionEndPrice"]);
        }
        // When this bid is higher, the order becomes the lead at the old highest plus one
        // increment. For example, max 100, increment 5 and end price 130 give 105. The previous
        // leader's price is recorded only when it exceeds that order's MoneyGoods.
        if (EndPrice > MaxPrice)
        {
            Price = MaxPrice + Imcrement;
            if (_Order.SetOrderLead(OrderFormID, Price))
            {
                if (MaxOrderid > 0)//第二次新扣出价
                {
                    if (MaxPrice > Convert.ToDecimal(dtMax.Rows[0]["MoneyGoods"]))
                        _Order.AddAuctionOrderByAgent(MaxPrice, MaxOrderid, 0);
                }
            }
        }
        else if (EndPrice < MaxPrice)
        {
            if (EndPrice > Convert.ToDecimal(DTOrder.Rows[0]["MoneyGoods"]))//新扣代理
                _Order.AddAuctionOrderByAgent(EndPrice, OrderFormID, 0);
            Price = EndPrice + Imcrement;// 代理价格
            _Order.AddAuctionOrderByAgent(Price, MaxOrderid, 1);
        }
        else if (EndPrice == MaxPrice)
        {
            conn.Execute("Update [HLShop_Order] Set Status=0 Where OrderFormID=" + OrderFormID);
            if (EndPrice > Convert.ToDecimal(DTOrder.Rows[0]["MoneyGoods"]))//新扣代理
                _Order.AddAuctionOrderByAgent(EndPrice, OrderFormID, 0);
            _Order.AddAuctionOrderByAgent(EndPrice, MaxOrderid, 1);
           
        }
    }
    //支付成功后
    public void AfterPayment(OrderAction accdeta, bool IfFirstTime)
    {
        // Applies only to TradeType "3" orders. It reads the order's Cycle plus the product's
        // deposit rate and TeamNum sales target.
        decimal SubScriptionRate = 0;
        int Cycle = 0;
        int TeamNum = 0;
        //查询订单
        if (DTOrder.Rows[0]["TradeType"].ToString() == "3")//团购
        {
            DataTable dtCy = conn.GetDataTable("select Cycle from HLShop_Order where OrderFormNum='" + OrderFormNum.Replace("'", "''") + "'");//查询周期
            Cycle = int.Parse(dtCy.Rows[0]["Cycle"].ToString());
            dtCy.Dispose();
            //查看商品是否缴纳诚意金
            DataTable dt = conn.GetDataTable("select * from HLShop_Product where ProductID=" + ProductID);
            if (dt != null && dt.Rows.Count > 0)
            {
                SubScriptionRate = decimal.Parse(dt.Rows[0]["TempSubScriptionRate"].ToString());//按总价比例
                TeamNum = int.Parse(dt.Rows[0]["TeamNum"].ToString());//销售目标
            }
            dt.Dispose();
            // Team registration runs only for a product with a deposit rate and on the order's
            // first payment. The member's existing team level for this product is used, or 0 when
            // there is none.
            if (SubScriptionRate > 0 && IfFirstTime)//如果有诚意金且是第一次缴纳
            {
                //判定之前是否有团
                int Teamleavel = 0;
                DataTable dt1 = conn.GetDataTable("select TeamLeaVel from HLUser_RecordTeam where ProductID=" + ProductID + " and UserID=" + UserID);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    Teamleavel = int.Parse(dt1.Rows[0]["TeamLeavel"].ToString());
                }
                accdeta.ProcessingTeamData(UserID, ProductID,Teamleavel,TeamNum);//登记参加团
                
                accdeta.UpdataTeamRemembereffectOrder(ProductID, Cycle);//查看有没有择日登记
                // When JustPaysMoneyAndquantity returns true, unpaid orders for this product in
                // the current cycle move to the next one; cycle 4 becomes 5. Paid orders in the
                // cycle get Teameffect=1 and Remembereffect=0, then the deferred-registration
                // records for the cycle are cleared.
                if (accdeta.JustPaysMoneyAndquantity(ProductID, Cycle, SubScriptionRate))//如果是第一个缴纳诚意金的，团就成立了
                {
                    conn.Execute("Update HLShop_Order set Cycle=" + Cycle + "+1 where Cycle=" + Cycle + " and MoneyReceipt<=0 and OrderFormID in (select OrderFormID from HLShop_OrderItem where ProductID=" + ProductID + ")");//回填周期数
                    conn.Execute("Update HLShop_Order set Teameffect=1,Remembereffect=0 where MoneyReceipt>0 and Cycle=" + Cycle + " and OrderFormID in (select OrderFormID from HLShop_OrderItem where ProductID=" + ProductID + ")");//团购成立了 置为有效
                    accdeta.ClearRecord(ProductID, Cycle);//清除择日缓冲区
                }

            }
        }
    }
}
