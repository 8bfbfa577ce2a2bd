/*
 * Shows one shop order, picked by the OrderFormNum query value, to its buyer or seller and handles
 * their actions on it. On every request Page_Load loads the order, its items and its payments into
 * fields, works out the user's role and sets the buttons for that role. On first load InitPage
 * fills the labels, OrderMoney computes the totals and the amount owed, and SetButtonVisible
 * adjusts the buttons again by status before the payment, invoice and delivery lists are bound.
 * Click handlers run after Page_Load and use its fields; most redirect with the order number, and
 * the rest change the order through business classes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.IO;
using MelneNex.Data.Model;
using MelneNex.Web;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;
using MelneNex.Data.Bll;
using MelneNex.Common;

public partial class Member_Shop_BuyOrder : Member, System.Web.SessionState.IRequiresSessionState
{
    //当前用户ID
    public int m_UserID;
    //订单信息
    private DataTable DTOrder;
    //订单商品信息
    private DataTable DTOrderItem;
    //订单类型标题
    public string OrderTitleName = "";
    //订单编号
    public string OrderFormNum = "";
    //订单ID
    public int OrderFormID = 0 ;
    //买家ID
    public int m_BuyerID = 0 ;
    //卖家ID
    public int m_SalerID = 0;
    //卖家真实姓名
    public string m_SalerName = "";
    //买家真实姓名
    public string m_BuyerName = "";
    //买家邮箱
    public string m_BuyerEmail = "";
    //发票费用
    public decimal m_Invoice_TotalPrice =0 ;
    //是否需要发票
    public bool NeedInvoice =false ;
    //是否开发票
    public bool Invoiced =false ;
    /// <summary>
    /// Page_Load sets IsBuyer and IsSaler by comparing the signed-in user with the order's buyer
    /// and seller IDs. The buyer test runs first, so a user who is both counts only as buyer. The
    /// handlers below read IsSaler to decide whether seller actions are allowed.
    /// </summary>
    public bool IsBuyer =false ;
    public bool IsSaler =false ;
    /// <summary>
    /// Starts as "POST", but Page_Load replaces it with the order row's DeliverTypeName.
    /// </summary>
    public string m_DeliverTypeName ="POST";
    public decimal m_Deliver_TotalPrice =0 ;
    //我已支付金额
    public decimal MoneyReceipt =0;
    //订单总金额
    public decimal MoneyTotal=0;
    //商品总金额
    public decimal MoneyGoods =0;
    //商品价格
    public decimal StandPrice = 0;
    //商品ID
    public int ProductID = 0;

    /// <summary>
    /// Parsed from the order's PayStatus. A value of 0 or less makes Page_Load run the
    /// locked-account checks on first load, and only 0 lets EditPriceCondition allow a price
    /// change.
    /// </summary>
    public int IntPayStatus = 0;//支付状态

    /// <summary>
    /// The order's TradeType as text. "2" and "3" trigger the service-period checks in
    /// SetButtonVisible, "5" selects the points-exchange display and refund, and "2" also makes
    /// JustAuction query the order table.
    /// </summary>
    public string m_productType = "";//订单类型

    /// <summary>
    /// Order status as text. It is compared as a string in most places but parsed with int.Parse in
    /// Page_Load, so it must hold an integer.
    /// </summary>
    public string m_orderStatus = "";//订单状态

    /// <summary>
    /// Delivery status as text. Several places parse it with int.Parse, so a non-integer value
    /// throws FormatException.
    /// </summary>
    public string m_DeliverStatus = "";//发货状态

    /// <summary>
    /// Created on first read with the page's conn and then reused for the rest of the request, so
    /// Page_Load and btnEditPrice_Click share one instance.
    /// </summary>
    private Shop_OrderItem objShop_OrderItem = null;
    public Shop_OrderItem ObjShop_OrderItem
    {
        get
        {
            if (objShop_OrderItem == null)
            {
                objShop_OrderItem = new Shop_OrderItem(conn);
            }
            return objShop_OrderItem;
        }
    }

    /// <summary>
    /// Uses the same create-on-first-read pattern as ObjShop_OrderItem, here for the order data
    /// object.
    /// </summary>
    private Shop_Order _order =null;
    public Shop_Order ObjShop_Order
    {
        get
        {
            if (_order == null)
            {
                _order = new Shop_Order(conn);
            }
            return _order;
        }
    }

    /// <summary>
    /// Once OwnerStockPower returns true the field stays true for the request, and a later false
    /// result never clears it. The check uses m_SalerID, so read this only after Page_Load has set
    /// that ID.
    /// </summary>
    private bool ownerpower = false;
    public bool Ownerpower
    {
        get
        {
            if (base.OwnerStockPower(m_SalerID))
            {
                ownerpower = true;
            }
            return ownerpower;
        }
    }

    /// <summary>
    /// 转义SQL字符串中的单引号
    /// </summary>
    private static string SqlSafe(string value)
    {
        // Doubles every single quote so the text can sit inside a quoted SQL literal, and turns
        // null into an empty string; for example O'Brien becomes O''Brien.
        return value == null ? "" : value.Replace("'", "''");
    }
        
   protected void Page_Load(object sender, EventArgs e)
    {
        // Every query on this page is driven by this order number. An empty value or an unknown
        // number gets the generic no-data message.
        OrderFormNum=Fetch.Get("OrderFormNum");
        if(OrderFormNum == string.Empty) this.WriteErrMsg("",Language.Get("Common/NotData"),"");
        DTOrder =  ObjShop_Order.GetOrderByOrderFormNum(OrderFormNum);
        if(!(DTOrder.Rows.Count >0))  this.WriteErrMsg("",Language.Get("Common/NotData"),"");
        // DTOrderItem is read at row 0 further down to get the product price, so the order is
        // expected to have at least one item.
        DTOrderItem = ObjShop_OrderItem.GetByOrderNum(OrderFormNum);

        //已付款
        DataTable dt_pay = this.conn.GetDataTable("select MoneyTrue from HLShop_PayInfo where (Status='pay' or Status='NotPaySaler') and OrderFormNum='" + SqlSafe(OrderFormNum) + "'");
        // Adds up MoneyTrue over payment records whose status is 'pay' or 'NotPaySaler'; records
        // of 30 and 20 give MoneyReceipt 50. InitPage copies this total into Pd_ReceiveMoney, and
        // OrderMoney subtracts it from the order total.
        if (dt_pay != null && dt_pay.Rows.Count > 0)
        {
            for (int i = 0; i < dt_pay.Rows.Count; i++)
            {
                if (dt_pay.Rows[i]["MoneyTrue"] != null)
                {
                    //实际付款金额
                    MoneyReceipt += Decimal.Parse(dt_pay.Rows[i]["MoneyTrue"].ToString());
                }
            }
        }
        dt_pay.Dispose();

        // The fields filled from here to the end of Page_Load are recomputed on every request,
        // postbacks included, because the click handlers run after Page_Load and depend on them.
        m_UserID = base.user.UserID;
        m_BuyerID =Convert.ToInt32(DTOrder.Rows[0]["UserID"]);
        m_SalerID =Convert.ToInt32(DTOrder.Rows[0]["SalerID"]);

        m_SalerName=DTOrder.Rows[0]["SalerName"].ToString();
        m_BuyerName=DTOrder.Rows[0]["BuyerName"].ToString();
        m_BuyerEmail=DTOrder.Rows[0]["Email"].ToString();
        OrderFormID=Convert.ToInt32(DTOrder.Rows[0]["OrderFormID"]);

        MoneyGoods=Text.ToDecimal(DTOrder.Rows[0]["MoneyGoods"].ToString());
        MoneyTotal = Text.ToDecimal(DTOrder.Rows[0]["MoneyTotal"].ToString());

        m_Invoice_TotalPrice =Text.ToDecimal(DTOrder.Rows[0]["InvoiceRate"].ToString());

        NeedInvoice=Convert.ToBoolean(DTOrder.Rows[0]["NeedInvoice"]);
        // Any nonzero Invoiced value counts as invoiced.
        if (Convert.ToInt32(DTOrder.Rows[0]["Invoiced"]) == 0)
        {
            Invoiced = false;
        }
        else
        {
            Invoiced = true;
        }

        m_Deliver_TotalPrice=Text.ToDecimal(DTOrder.Rows[0]["Deliver_TotalPrice"].ToString());
        m_DeliverTypeName  = DTOrder.Rows[0]["DeliverTypeName"].ToString();
        m_productType = DTOrder.Rows[0]["TradeType"].ToString();
        m_orderStatus = DTOrder.Rows[0]["Status"].ToString();
        m_DeliverStatus = DTOrder.Rows[0]["DeliverStatus"].ToString();
        IntPayStatus =Convert.ToInt32(DTOrder.Rows[0]["PayStatus"].ToString());//支付状态
        
        //获取配置信息
        ShopConfigBll shopConfigBll = new ShopConfigBll();
        DataTable dtFaCfg = shopConfigBll.GetConfig();
        // FahuoTiem is the number of days used for the confirm-receipt deadline. If the shop
        // config cannot be read, the error is logged and the value becomes 0.
        int FahuoTiem = 1;
        try
        {
            FahuoTiem = Convert.ToInt32(dtFaCfg.Rows[0]["FahuoTiem"]);
        }
        catch (Exception ex) { 
            Exception mye = ex;
            StaticFun.WriteErrorLog(mye, "正常操作");
            FahuoTiem = 0; 
        }
        //订单现金支付和未付款下，不能确认收货
        //信用额度支付，不能确认收货
        if (DTOrder.Rows[0]["PayStatus"].ToString().Equals("0") || m_DeliverStatus!="0" || DTOrder.Rows[0]["SelectedPayType"].ToString()!="0")
        {
            // The deadline days are forced to 0 in three cases: the order is unpaid (PayStatus
            // "0"), DeliverStatus is anything other than "0", or the chosen pay type is not 0.
            FahuoTiem = 0;
        }

        //判断订单是否超过指定的订单确认收货时间
        this.Hidden1.Value = FahuoTiem.ToString();
        // The deadline shown is UpdateTime plus FahuoTiem plus one day. An update on the 10th with
        // 3 days gives the 14th; with 0 days it gives the 11th. Hidden1 carries the raw day count
        // into the rendered page.
        DateTime UpdateTime = Convert.ToDateTime(DTOrder.Rows[0]["UpdateTime"]);
        DateTime EndTime = UpdateTime.AddDays(FahuoTiem + 1);
        this.lblTime.Value = EndTime.ToShortDateString();
        //返回商品价格
        object price = conn.GetScalar("Select StandPrice From [HLShop_Product] Where ProductID=" + DTOrderItem.Rows[0]["ProductID"]);
        // The price comes from the product of the first order item only. If the scalar is null,
        // Convert.ToDecimal gives 0.
        StandPrice = Convert.ToDecimal(price);
        
        // In the buyer view, the receive and return buttons appear only at delivery status 1. If a
        // delivery record exists, the receive button is hidden at status 2 when the first record
        // is marked Received. If there is no record, the receive button is hidden while the order
        // status is 0.
        if (m_UserID == m_BuyerID)
        {
            IsBuyer= true;
            this.BuyerControl.Visible=true;
            this.SalerControl.Visible=false;
            this.ButReturn.Visible=false;
            this.ButCusReceive.Visible=false;
            if (int.Parse(this.m_DeliverStatus) == 1)
            {
                this.ButCusReceive.Visible = true;
                this.ButReturn.Visible = true;
            }
            DataSet ds = conn.GetDataSet("select * from HLShop_DeliverItem where OrderID=" + OrderFormID);
            if (ds.Tables[0].Rows.Count > 0 && ds != null)
            {
                //发货和收货过程状态更新
                if (int.Parse(this.m_DeliverStatus) == 2 && Convert.ToBoolean(ds.Tables[0].Rows[0]["Received"]))
                {
                    this.ButCusReceive.Visible = false;
                }
            }else{
                if (int.Parse(this.m_orderStatus) == 0)
                {
                    this.ButCusReceive.Visible = false;
                }
            }

        }
        else if (m_UserID == m_SalerID)
        {
            // In the seller view, the confirm button is hidden once the order status is 1 or more
            // or the delivery status is "4". Delivery status "-1" swaps the send button for the
            // agree-return button, and "-2" hides both.
            this.IsSaler= true;
            this.BuyerControl.Visible=false;
            this.SalerControl.Visible=true;
            if (m_DeliverStatus == "4")
            {
                this.ButConfirm.Visible = false;
            }
            //订单已确认，不能点击该按钮
            if (!(int.Parse(this.m_orderStatus) < 1))
            {
                this.ButConfirm.Visible = false;
            }
            if (this.m_DeliverStatus=="-1")
            {
                this.ButSend.Visible=false;
                this.ButAgreedReturn.Visible =true;
            }else if(this.m_DeliverStatus=="-2"){
                this.ButAgreedReturn.Visible=false;
                this.ButSend.Visible=false;
            }else{
                this.ButAgreedReturn.Visible=false;
                this.ButSend.Visible=true;
            }

            DataSet dsPayInfo = conn.GetDataSet("select * from HLShop_PayInfo where OrderFormNum='"+SqlSafe(OrderFormNum)+"'");
            if (dsPayInfo == null && dsPayInfo.Tables.Count == 0 && string.IsNullOrEmpty(dsPayInfo.ToString())) {
                if (dsPayInfo.Tables[0].Rows[0]["Status"].ToString() == "Pay") {
                    this.Re_Money.Visible = false;
                }
            }
            //卖家发货后，则不能开发票
            if (int.Parse(m_DeliverStatus) == 2 || int.Parse(DTOrder.Rows[0]["Invoiced"].ToString()) == 1)
            {
                // The invoice button disappears once the delivery status is 2 or the order is
                // already invoiced.
                this.ButOpenInvoice.Visible = false;
            }
            //待支付和订单确认后，不能删除
            if (m_orderStatus == "0" )
            {   //只能删除现金支付的未支付的订单，
                // While the order status is "0", delete stays available only for orders whose
                // PayStatus is "0". The next check also hides it for any status of 1 or more.
                if (DTOrder.Rows[0]["PayStatus"].ToString() != "0")
                {
                    Butdel.Visible = false;
                }
            }
            //订单已确认，不能点击该按钮
            if (!(int.Parse(this.m_orderStatus) < 1))
            {
                this.Butdel.Visible = false;
            }
            //支付完成，订单已确认后，不能操作退款
            if (DTOrder.Rows[0]["PayStatus"].ToString() == "1" && m_orderStatus =="2")
            {
                this.Re_Money.Visible = false;
            }
            //买家选择了哪一种付款方式，如果信用额度，不让卖家操作退款
            if (Convert.ToInt32(DTOrder.Rows[0]["SelectedPayType"]) == 0) {
                // Pay type 0 is the one InitPage labels 商城帐户支付, and it is the only type
                // ButAgreedReturn_Click refunds through.
                this.Re_Money.Visible = false;
            }
            //显示发货
            if (this.m_DeliverStatus == "1")
            {
                // Delivery status "1" hides send, and "2" hides every seller action button. These
                // checks come last in this branch, so they override the choices above.
                this.ButSend.Visible = false;
            }
            else if (this.m_DeliverStatus == "2")//卖家已经发货
            {
                this.ButConfirm.Visible = false;
                this.Butdel.Visible = false;
                this.Re_Money.Visible = false;
                this.ButOpenInvoice.Visible = false;
                this.ButSend.Visible = false;
            }
        }
        if(!IsBuyer && !IsSaler)  this.WriteErrMsg("",Language.Get("Common/NotData"),"");//当买家和卖家都不是当前用户的时候返回无此数据
        // On first load only, InitPage must run before the Pd_OwnMoney check below, because
        // OrderMoney, called from InitPage, fills that label.
        if(!Page.IsPostBack)
        {
            //初始化订单
            InitPage();
            //显示付款情况
            BindPayInfo();
            //绑定发票情况
            BindInvoiceItem();
            //绑定发货情况
            BindDeliverItem();

            //在没有使用网银支付订单的时候
            //待支付款都是0,供不支持代付款的时候，该功能隐藏
            if (decimal.Parse(Pd_OwnMoney.Text) == 0 || !JustAuction(OrderFormNum, int.Parse(m_productType)))
            {
                // Payment is hidden when nothing is owed or when JustAuction rejects the order.
                // This runs after SetButtonVisible, so it overrides any visible setting made
                // there.
                this.Pay_Money.Visible = false;
            }

            //检验订单权限信息
            if (IntPayStatus < 1)
            {
                //检测订单账号是否可用
                CkeckSalerIsLocked();
            }
            
            
        } 
      
    }

    /// <summary>
    /// 财务更改
    /// </summary>
    /// <param name="Strpay"></param>
    /// <returns></returns>
    public string PayOutStatus(string Strpay)
    {
        // Maps a payment record status to display text, comparing case-insensitively: "Pay" gives
        // 支付完成, "NotPaySaler" gives 支付到平台, and any other value gives 未支付成功. Strpay must not be
        // null, because ToLower is called on it.
        string payStatus = "";
        if (Strpay.ToLower() == "pay" || Strpay == "pay")
        {
            payStatus = "支付完成";
        }
        else if (Strpay.ToLower() == "notpaysaler")
        {
            payStatus = "支付到平台";
        }
        else
        {
            payStatus = "未支付成功";
        }

        return payStatus;
    }

    /// <summary>
    /// 卖家或买家不可用
    /// </summary>
    private void CkeckSalerIsLocked()
    {
        //检测卖家是否可以
        int k2 = this.conn.ExecuteCount("select count(*) from  [HL_User]  where IsLocked=1 and UserID=" + this.m_SalerID.ToString());
        // A locked seller disables the seller link, hides both action panels and shows an alert. A
        // locked buyer is sent to the login page instead. Either party without a shop (GetShopID
        // below 1) gets a disabled name link.
        if (k2 > 0)
        {
            this.LbtSaler.Enabled = false;
            this.BuyerControl.Visible = false;
            this.SalerControl.Visible = false;
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "alert",
                               "<script>alert('"+"卖家账号被锁定，必须经过解锁才能正常交易！"+"');</script>");
        }
        //检测买家是否可用
        k2 = 0;
        k2 = this.conn.ExecuteCount("select count(*) from  [HL_User]  where IsLocked=1 and UserID=" + this.m_BuyerID.ToString());
        if (k2 > 0) {
            base.Response.Redirect("~/Passport/Login.aspx");
        }

        //检查店铺是否可以使用
        int shopID=this.GetShopID(this.m_BuyerID);
        if (shopID<1) {
            this.LbtBuyer.Enabled = false;
        }
        shopID=GetShopID(this.m_SalerID);
        if (shopID < 1) {
            this.LbtSaler.Enabled = false;
        }
    }

    /// <summary>
    /// 判断是否竟拍订单
    /// </summary>
    /// <param name="OrderFormNum"></param>
    /// <param name="TradeType"></param>
    /// <returns></returns>
    public bool JustAuction(string OrderFormNum, int TradeType)
    {
        // Any TradeType other than 2 passes at once. For type 2 the order must exist with
        // TradeType 2 and an UpdateTime no later than the database's current time, checked with a
        // seconds-level DateDiff of at least 0.
        if (TradeType == 2)
        {
            DataTable dt = conn.GetDataTable("select * from HLShop_Order where TradeType=2 and DateDiff(s,UpdateTime,getdate())>=0 and OrderFormNum='" + SqlSafe(OrderFormNum) + "'");
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }


    //产品支付信息
    protected void BindPayInfo()
    {
        //获取所有已经支付和后台支付的金额
        DataTable HLShop_PayInfo = conn.GetDataTable("select * from HLShop_PayInfo where OrderFormNum='" + SqlSafe(OrderFormNum) + "' order by PayTime Desc");
        // Rows are ordered newest payment first. With no payments the repeater is left unbound.
        if (HLShop_PayInfo.Rows.Count > 0)
        {
            this.PayInfo.DataSource = HLShop_PayInfo;
            this.PayInfo.DataBind();
        }
    }
    //发票信息
    protected void BindInvoiceItem()
    {
        Shop_InvoiceItem objShopInvoiceItem = new Shop_InvoiceItem(conn);
        DataTable dtInvoice = objShopInvoiceItem.GetInvoiceByOrderFormID(OrderFormID);
        // Page_Load calls this after InitPage, so the 有 or 无 set here replaces the InvoiceContent
        // text that InitPage put in the same label.
        if (dtInvoice.Rows.Count > 0)
        {
            this.InvoiceItem.DataSource = dtInvoice;
            this.InvoiceItem.DataBind();
            Need_Invoiced.Text = "有";
        }else{
            Need_Invoiced.Text = "无";
        }
    }
    //发货信息
    protected void BindDeliverItem()
    {
        Shop_DeliverItem objDeliverItem = new Shop_DeliverItem(conn);
        DataTable dtDeliver = objDeliverItem.GetDeliverItemByOrderFormID(OrderFormID);
        // As with the payment list, the repeater stays unbound when the order has no delivery
        // records.
        if (dtDeliver.Rows.Count > 0)
        {
            this.DeliverItem.DataSource = dtDeliver;
            this.DeliverItem.DataBind();
        }
    }

    /// <summary>
    /// 显示商家退换发货信息
    /// </summary>
    /// <param name="DeliverType"></param>
    /// <returns></returns>
    public string ShowFatreturnStatus(string DeliverType) {
        //如果已经退货，显示已退货，否则显示已发货
        string desc = "";
        // Only "1" means returned; any other value, null included, shows 已发货.
        if (DeliverType == "1")
        {
            desc = "已退货";
        }
        else { 
            desc = "已发货";
        }
        return desc;

    }
    #region 加载页面信息
    /// <summary>
    /// 加载页面信息
    /// </summary>
    protected void InitPage()
    {
        // Runs only on first load, called from Page_Load, and reads the fields Page_Load filled.
        // It ends by calling OrderMoney and then SetButtonVisible, in that order, so button
        // visibility can use the owed amount.
        OrderTitleName = MelneNex.Web.Shop.TextFormat.GetProductType(this.m_productType);
        this.TxtOrderFormNum.Text = OrderFormNum;		//订单号
        //买家真实姓名
        this.LbtBuyer.Text = m_BuyerName;
        this.LbtSaler.Text = m_SalerName;

        this.Order_InputTime.Text = DTOrder.Rows[0]["InputTime"].ToString();//下单时间

        this.CheckInvoied.Checked = Invoiced;

        //是否要发票
        for (int i = 0; i < DTOrderItem.Rows.Count; i++)
        {
            // The box is ticked as soon as any one item asks for an invoice. Int32.Parse throws if
            // an item's NeedInvoice is not an integer.
            if (Int32.Parse(DTOrderItem.Rows[i]["NeedInvoice"].ToString()) == 1)
            {
                this.CheckNeedInvoice.Checked = true;
                break;
            }
        }

        DataSet ds = conn.GetDataSet("select * from HLShop_InvoiceItem where OrderFormID=" + OrderFormID);

        if (ds != null && !string.IsNullOrEmpty(ds.ToString()) && ds.Tables[0].Rows.Count > 0)
        {
            // Only the first invoice record's type is shown. Types 0, 1 and 2 map to the three
            // invoice kinds; any other value, or no record at all, shows 暂无.
            int invoicetype = Int32.Parse(ds.Tables[0].Rows[0]["InvoiceType"].ToString());
            if (invoicetype == 0)
            {
                InvoiceType.Text = "地税普通发票";
            }
            else if (invoicetype == 1)
            {
                InvoiceType.Text = "国税普通发票";
            }
            else if (invoicetype == 2)
            {
                InvoiceType.Text = "增值税发票";
            }
            else
            {
                InvoiceType.Text = "暂无";
            }
        }
        else
        {
            InvoiceType.Text = "暂无";
        }
        this.OrderStatus.Text = MelneNex.Web.Shop.TextFormat.GetOrderStatus(this.m_orderStatus, MelneNex.Web.Shop.TextFormat.GetReceived(OrderFormID.ToString()));
        this.PayStatus.Text = MelneNex.Web.Shop.TextFormat.GetPayStatus(DTOrder.Rows[0]["PayStatus"].ToString());
        this.DeliverStatus.Text = MelneNex.Web.Shop.TextFormat.GetDeliverStatus(this.m_DeliverStatus);
        LilSaler.Text = this.m_SalerName;
        LilSalers.Text = this.m_SalerName;

        Contacter_Name.Text = DTOrder.Rows[0]["ContacterName"].ToString();
        Contacter_Phone.Text = DTOrder.Rows[0]["Phone"].ToString();
        //地址
        string Province = DTOrder.Rows[0]["Province"].ToString();
        string City = DTOrder.Rows[0]["City"].ToString();
        string Area = "";
        // Area is optional: it is read only when the column exists and is not DBNull. Province,
        // city, area and street are joined with no separator between them.
        if (DTOrder.Columns.Contains("Area"))
        {
            if (DTOrder.Rows[0]["Area"] != DBNull.Value)
            {
                Area = DTOrder.Rows[0]["Area"].ToString();
            }
        }
        string Address = DTOrder.Rows[0]["Address"].ToString();
        Contacter_Address.Text = Province + City + Area + Address;

        Contacter_ZipCode.Text = DTOrder.Rows[0]["ZipCode"].ToString();
        Contacter_Email.Text = DTOrder.Rows[0]["Email"].ToString();
        Contacter_Mobile.Text = DTOrder.Rows[0]["Mobile"].ToString();
        Order_Remark.Text = DTOrder.Rows[0]["Remark"].ToString();
        // A remark of exactly "/" is shown as 无备注.
        if (Order_Remark.Text.Equals("/"))
        {
            Order_Remark.Text = "无备注";
        }
        Need_Invoiced.Text = DTOrder.Rows[0]["InvoiceContent"].ToString();
        string sPayType = DTOrder.Rows[0]["DeliverTypeName"].ToString();
        // An empty delivery type name falls back to the localized Type0 text.
        if (string.IsNullOrEmpty(sPayType))
        {
            sPayType = Language.Get("Shop/Deliver/DeliverPayType/Type0");
        }
        this.Deliver_ChargePaymentType.Text = sPayType;
        int SelectedPayType = 0;
        // A missing or unconvertible SelectedPayType is swallowed and stays 0, which shows the
        // shop-account label.
        try
        {
            SelectedPayType = Convert.ToInt32(DTOrder.Rows[0]["SelectedPayType"]);
        }
        catch
        {
        }
        if (SelectedPayType == 0)//赊销
        {
            this.lbPayName.Text = "商城帐户支付";
        }
        else
        {
            Shop_PayType paytype_bll = new Shop_PayType(this.conn);
            DataTable payType = paytype_bll.GetPayTypeByUserIDTypeID(Convert.ToInt32(DTOrder.Rows[0]["SalerID"]), SelectedPayType);
            // Other pay types are looked up by the seller's ID and the type ID. If nothing
            // matches, lbPayName keeps its markup text.
            if (payType != null)
            {
                if (payType.Rows.Count > 0) this.lbPayName.Text = payType.Rows[0]["TypeName"].ToString();
                payType.Dispose();
            }
        }
        
        this.Repeater1.DataSource = DTOrderItem;
        this.Repeater1.DataBind();
        // Points-exchange orders (type 5) rename the second list column. For each row, the hidden
        // NeedPresentExp value is shown when it is not empty.
        if (m_productType == "5")
        {
            ltrListTitle2.Text = "换购积分";     
            for (int i = 0; i < Repeater1.Items.Count; i++)
            {
                Literal Pd_ListContent2 = (Literal)Repeater1.Items[i].FindControl("Pd_ListContent2");
                System.Web.UI.WebControls.HiddenField hfNeedPresentExp = (System.Web.UI.WebControls.HiddenField)Repeater1.Items[i].FindControl("hfNeedPresentExp");
                if (hfNeedPresentExp != null)
                {
                    if (!string.IsNullOrEmpty(hfNeedPresentExp.Value))
                    {
                        Pd_ListContent2.Text = hfNeedPresentExp.Value;
                    }
                }
            }
        }
        
        // The price-edit header and row panels stay visible only when EditPriceCondition holds and
        // the seller also has Ownerpower. Otherwise every row's panel is hidden.
        if (!EditPriceCondition())
        {
            pnlRptHead.Visible = false;
            for (int i = 0; i < Repeater1.Items.Count; i++)
            {
                Panel pnlRptItem = (Panel)Repeater1.Items[i].FindControl("pnlRptItem");
                if (pnlRptItem != null)
                {
                    pnlRptItem.Visible = false;
                }
            }
        }
        else 
        {
            if (!Ownerpower)
            {
                pnlRptHead.Visible = false;
                for (int i = 0; i < Repeater1.Items.Count; i++)
                {
                    Panel pnlRptItem = (Panel)Repeater1.Items[i].FindControl("pnlRptItem");
                    if (pnlRptItem != null)
                    {
                        pnlRptItem.Visible = false;
                    }
                }
            }
        }

        // This must be set before OrderMoney runs below, because OrderMoney parses this label to
        // compute the owed amount.
        this.Pd_ReceiveMoney.Text = MoneyReceipt.ToString();

        //自动确认收货时间设置
        if (this.m_DeliverStatus == "1")
        {
            // At delivery status "1" this calls UpdateReceivedStatusAfterDays with 15 as the day
            // count. When it reports true, receipt is confirmed through OrderAction.CusReceive and
            // the status label shows the localized DeliverStatus2 text.
            Shop_DeliverItem objDeliverItem = new Shop_DeliverItem(conn);
            if (objDeliverItem.UpdateReceivedStatusAfterDays(OrderFormID,15))
            {
                OrderAction orderActionBll = new OrderAction(conn);
                orderActionBll.CusReceive(OrderFormID);
                //显示最新发货状态
                this.DeliverStatus.Text = Language.GetMemberMsg("Order/DeliverStatus2");
            }
        }
       
        
        OrderMoney();//订单中的运费和发票支付
        SetButtonVisible();//根据订单状态设置相应的显示按钮
    }
    /// <summary>
    /// 订单中的运费和发票支付
    /// </summary>
    private void OrderMoney()
    {
        string sql = "Select sum(TotalPrice) From [HLShop_OrderItem] Where OrderFormNum='" + SqlSafe(this.OrderFormNum) + "'";
        // Convert.ToString gives an empty string for a null scalar, so an order with no items
        // shows a blank item total.
        this.LabTotalPrice.Text = Convert.ToString(conn.GetScalar(sql));

        string Invoice_TotalPrice = "0.00";
        string Deliver_TotalPrice = "0.00";
        // This local string hides the decimal field of the same name; the field itself is not
        // changed here.
        string MoneyGoods = "0.00";
        // An aggregate query without GROUP BY yields one row. The sums cover every order row that
        // shares this order number.
        string sql2 = "select SUM(Invoice_TotalPrice) as Invoice_TotalPrice,SUM(Deliver_TotalPrice) as Deliver_TotalPrice,SUM(MoneyGoods) as MoneyGoods from HLShop_Order where OrderFormNum='" + SqlSafe(OrderFormNum) + "'";
        DataTable dt = conn.GetDataTable(sql2);
        if (dt.Rows.Count > 0)
        {
            Deliver_TotalPrice = dt.Rows[0]["Deliver_TotalPrice"].ToString();         //物流价格 包邮等
            Invoice_TotalPrice = dt.Rows[0]["Invoice_TotalPrice"].ToString();         //发票价格
            MoneyGoods=dt.Rows[0]["MoneyGoods"].ToString();         //商品总价
        }
        LabDeliver_TotalPrice.Text = Deliver_TotalPrice;
        LabMoneyGoods.Text = MoneyGoods;

              //优惠券
        Decimal CouponParvalue = 0;
        MelneNex.Data.Bll.CouponItem couponBll = new MelneNex.Data.Bll.CouponItem();
        // The coupon value is subtracted only when CouponItemID is not DBNull, is above 0 and
        // matches a coupon row.
        if (DTOrder.Rows[0]["CouponItemID"] != DBNull.Value)
        {
            int CouponItemID = Convert.ToInt32(DTOrder.Rows[0]["CouponItemID"].ToString());
            if (CouponItemID > 0)
            {
                DataTable dt_P = couponBll.GetListByItemID(CouponItemID.ToString());
                if (dt_P.Rows.Count > 0)
                {
                    CouponParvalue = Convert.ToDecimal(dt_P.Rows[0]["CouponParvalue"].ToString());
                    string CouponName = dt_P.Rows[0]["CouponName"].ToString();
                    //使用的优惠券
                    this.ltrCoupon.Text = "使用优惠券为" + CouponName + "，面值为" + CouponParvalue + "元";
                }
            }
        }

        this.LabInvoice_TotalPrice.Text = Invoice_TotalPrice;
        // Total is delivery plus invoice plus goods minus coupon; for example, 20 + 5 + 100 - 10
        // gives 115. The owed amount is total minus Pd_ReceiveMoney, floored at 0: with 120
        // received it shows 0, with 100 received it shows 15.
        this.CountMoneyTotal.Text = (decimal.Parse(LabDeliver_TotalPrice.Text) + decimal.Parse(LabInvoice_TotalPrice.Text) + decimal.Parse(LabMoneyGoods.Text) - CouponParvalue).ToString();
        this.LabMoneyTotal.Text = CountMoneyTotal.Text;
        this.Pd_OwnMoney.Text = ( decimal.Parse(LabMoneyTotal.Text) - decimal.Parse(Pd_ReceiveMoney.Text)>=0 ? decimal.Parse(LabMoneyTotal.Text) - decimal.Parse(Pd_ReceiveMoney.Text) : 0 ).ToString();

    }
   
    /// <summary>
    /// 计算商品金额总和
    /// </summary>
    /// <returns></returns>
    public string CountTotalPrice()
    {
        decimal count = 0;
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            Literal vTotalPrice = (Literal)Repeater1.Items[i].FindControl("Pd_Total");
            // The first character of each Pd_Total text is dropped before parsing, so "X12.50"
            // adds 12.50. A text that still does not parse after that throws.
            decimal cost = decimal.Parse(vTotalPrice.Text.Substring(1));
            count = count + cost;
        }
        return count.ToString();
    }


    /// <summary>
    /// 根据订单状态设置相应的显示按钮
    /// </summary>
    protected void SetButtonVisible()
    {
        //当是服务订单的时候，如果已经到服务日期，则不让买家操作退换货等
        if (m_productType == "2" || m_productType == "3")
        {
            // Service orders (types 2 and 3) read the cycle, end date and temporary rate of the
            // ordered products. Only the first product row is used below.
            DataTable pdt = conn.GetDataTable("Select Cycle,EndDate,TempSubScriptionRate From HLShop_Product Where ProductID in(Select ProductID From HLShop_OrderItem Where OrderFormID=" + OrderFormID + ")");
            // With no product rows, every action button is hidden and the not-found message is
            // written.
            if (!(pdt.Rows.Count > 0))
            {
                //隐藏所有按钮
                ButReturn.Visible = false;
                ButCusReceive.Visible = false;
                ButSend.Visible = false;
                ButConfirm.Visible = false;
                ButOpenInvoice.Visible = false;
                Re_Money.Visible = false;
                Pay_Money.Visible = false;
                this.WriteErrMsg("", "商品不存在！", "");
            }
            //如果购买超时了，则隐藏支付按钮――针对当前性商品在服务期限内货物没有交付，到了下一服务周期的处理
            string Cycle = pdt.Rows[0]["Cycle"].ToString();
            DateTime EndDate = Convert.ToDateTime(pdt.Rows[0]["EndDate"]);
            // When the order's Cycle equals the product's and the current time is on or before
            // EndDate, all action buttons are hidden. Payment then shows only if
            // TempSubScriptionRate is above 0.
            if (DTOrder.Rows[0]["Cycle"].ToString() == Cycle)
            {
                if (DateTime.Now.CompareTo(EndDate) <= 0)
                {
                    //隐藏所有按钮
                    ButReturn.Visible = false;
                    ButCusReceive.Visible = false;
                    ButSend.Visible = false;
                    ButConfirm.Visible = false;
                    ButOpenInvoice.Visible = false;
                    Re_Money.Visible = false;
                    if (Convert.ToDecimal(pdt.Rows[0]["TempSubScriptionRate"]) > 0)
                        Pay_Money.Visible = true;
                    else
                        Pay_Money.Visible = false;
                }
            }
        }

        //订单状态 0 未订单确认  1-订单已经确认 -1订单关闭 4订单退还
        //0为初始状态，1为用户已经订单，-100系统强制关闭，2增值服收款完成，等待服务商确认后等操作
        if (m_orderStatus == "0")
        {
            // A new order (status "0") cannot be returned, received, invoiced or sent. A confirmed
            // one ("1") can no longer be confirmed or deleted.
            ButReturn.Visible = false;
            ButCusReceive.Visible = false;
            ButOpenInvoice.Visible = false;
            ButSend.Visible = false;

        }
        else if (m_orderStatus == "1")
        {
            ButConfirm.Visible = false;
            Butdel.Visible = false;
        }

        //如果已经付款，隐藏付款按钮
        if (Convert.ToDecimal(DTOrder.Rows[0]["MoneyReceipt"]) >= Convert.ToDecimal(DTOrder.Rows[0]["MoneyTotal"]))
        {
            // Pay and refund disappear once the stored MoneyReceipt reaches MoneyTotal. However,
            // the next check re-shows payment whenever Pd_OwnMoney, computed from payment records,
            // is above 0, so that check wins.
            this.Re_Money.Visible = false;
            this.Pay_Money.Visible = false;
        }
        if (Convert.ToDecimal(this.Pd_OwnMoney.Text) > 0)
        {
            //在没有支付的情况下设定成可以支付
            Pay_Money.Visible = true;
        }
        //卖家发货设置
        if (this.m_DeliverStatus == "1")
        {
            // Delivery status has the last word here: "1" hides send; "2" hides receive, return
            // and send; "4" hides confirm and send; any other value hides return and receive.
            this.ButSend.Visible = false;
        }
        else if (this.m_DeliverStatus == "2")//卖家已经发货,买家等收货
        {
            this.ButCusReceive.Visible = false;
            this.ButReturn.Visible = false;
            this.ButSend.Visible = false;
        }
        //同意退货则隐藏相应的功能按钮
        else if (this.m_DeliverStatus == "4")
        {
            this.ButConfirm.Visible = false;
            this.ButSend.Visible = false;
        }
        else {
            this.ButReturn.Visible = false;
            this.ButCusReceive.Visible = false;
        }
    }

    /// <summary>
    /// 订单确认通知买家
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ConfirmButton_Click(object sender, EventArgs e)
    {
        // A non-seller click returns without any message. For the seller, only an order whose
        // trimmed status is "0" is confirmed; any other status gets 订单已确认！.
        if (!IsSaler) return;
        if (m_orderStatus.Trim() == "0")//如果是新订单可确认
        {
            string SalerName = base.user.UserName;
            string MailSmtpServer = config["MailSmtpServer"].ToString();
            string MailServerUserName = config["MailServerUserName"].ToString();
            string MailServerPassWord = config["MailServerPassWord"].ToString();
            string MailServerFrom = config["MailServerFrom"].ToString();

            string StrResult = "";
            Shop_Order myOrder = new Shop_Order(conn);
            string NoticeTitle = "订单确认通知";
            // The confirmation template's {$UserName$}, {$InputTime$} and {$OrderFormNum$}
            // placeholders are filled with the buyer's name, the order time and the order number.
            // The same text goes to every channel ticked below.
            string MessageOfOrderConfirm = config["MessageOfOrderConfirm"].ToString();
            MessageOfOrderConfirm = MessageOfOrderConfirm.Replace("{$UserName$}", m_BuyerName);
            MessageOfOrderConfirm = MessageOfOrderConfirm.Replace("{$InputTime$}", DTOrder.Rows[0]["InputTime"].ToString());
            MessageOfOrderConfirm = MessageOfOrderConfirm.Replace("{$OrderFormNum$}", OrderFormNum);
            // Status "1" is written here; a true result adds the success text to StrResult.
            if (myOrder.updateStatus(OrderFormNum, "", "", "1"))
            {
                StrResult += Language.Get("Common/Success");
            }
            // Each notice channel runs only when its checkbox is ticked. SMS also needs a
            // non-empty mobile number, and an email failure is caught, which just leaves the email
            // line out of the result.
            if (this.CheckSendMobileMesToCus.Checked)
            {
                //发送客户手机短消息
                string TargetMobile = "";
                if (DTOrder.Rows[0]["Mobile"] != null)
                    TargetMobile = DTOrder.Rows[0]["Mobile"].ToString();
                if (!string.IsNullOrEmpty(TargetMobile))
                {
                    MobileMessage am = new MobileMessage();
                    if (am.Send(TargetMobile, MessageOfOrderConfirm, SalerName))
                    {
                        StrResult += "<br/>" + Language.GetMemberMsg("Order/Notice/MobileSuccess");
                    }
                }
            }
            if (this.CheckSendMesMesToCus.Checked)
            {
                //系统消息提示
                MessageBll myMessage = new MessageBll(conn);
                if (myMessage.AddMessage(this.m_SalerName, "Users", NoticeTitle,
                    MessageOfOrderConfirm, 0, 0, 1, 0, this.m_BuyerName, "", 1))
                    StrResult += "<br/>" + Language.GetMemberMsg("Order/Notice/MessageSuccess");
            }
            if (this.CheckSendEmailMesToCus.Checked)
            {
                try
                {
                    Email NewEmail = new Email();
                    NewEmail.SendEmail(MailSmtpServer, MailServerUserName, MailServerPassWord,
                        MailServerFrom, MessageOfOrderConfirm, this.m_BuyerEmail, NoticeTitle);
                    StrResult += "<br/>" + Language.GetMemberMsg("Order/Notice/EmailSuccess");
                }
                catch { }
            }
            //修改订单日志状态
            AddInfoItem(OrderFormID, "0", m_SalerID);

            // The success message links back to Shop_BuyOrder.aspx with the same order number.
            this.WriteSuccessMsg("", StrResult, "Shop_BuyOrder.aspx?OrderFormNum=" + OrderFormNum);
        }
        else
        {
            this.WriteErrMsg("", "订单已确认！", "");
        }
    }
    /// <summary>
    /// 删除订单
    /// </summary>
    protected void Butdel_Click(object sender, EventArgs e)
    {
        // Deletion is refused for status "1" or for a non-seller. Otherwise the result of
        // DeleteOrder decides between the success message linking to Shop_ManageOrder.aspx and the
        // failure message.
        if (m_orderStatus =="1"	)
        {
            this.WriteErrMsg("", Language.Get("Common/Fail",""), "");
        }
        else if(!IsSaler)
        {
            this.WriteErrMsg("", Language.Get("Common/Fail",""), "");
        }
        else
        {
            Shop_Order myOrder = new Shop_Order(conn);
            if (myOrder.DeleteOrder(OrderFormID.ToString()))
            {
                this.WriteSuccessMsg("", Language.GetMemberMsg("Common/DeleteSuccess"), "Shop_ManageOrder.aspx");
            }
            else
            {
                this.WriteErrMsg("", Language.Get("Common/Fail",""), "");
            }
        }
    }
    protected void ButAgreedReturn_Click(object sender, EventArgs e)
    {
        if (OrderFormID > 0)
        {   
            //卖家退款给买家
            OrderAction ac = new OrderAction(conn);
            // SelectedPayType stays -100 when the column is absent or null, so only pay type 0
            // reaches ShopBankReturnOrder. With any other type, ok stays false and the click does
            // nothing.
            int SelectedPayType = -100;
            if (DTOrder.Columns.Contains("SelectedPayType"))
            {
                if (DTOrder.Rows[0]["SelectedPayType"] != DBNull.Value)
                {
                    SelectedPayType = Convert.ToInt32(DTOrder.Rows[0]["SelectedPayType"].ToString());
                }
            }
            bool ok = false;
            //商城账户支付
            if (SelectedPayType == 0)
            {
                ok = ac.ShopBankReturnOrder(OrderFormID);
            }
            if (ok)
            {
                //积分换购退货
                if (m_productType == "5")
                {
                    // For points-exchange orders, the order's PresentExpTotal is given back to the
                    // buyer with "+" and taken from the seller with "-", the same number of points
                    // both ways.
                    if (DTOrder.Rows[0]["PresentExpTotal"] != null)
                    {
                        string PresentExpTotal = DTOrder.Rows[0]["PresentExpTotal"].ToString();
                        int TradeExp = Convert.ToInt32(PresentExpTotal);
                        //给买家返还积分
                        UserExpAction actionBll = new UserExpAction(conn);
                        actionBll.AddUserExpSql(m_BuyerID, TradeExp, UserExpAction.eExpChangeType.Product, "订单编号" + OrderFormNum + "退货商品的积分", "+");
                        //扣除卖家积分
                        actionBll.AddUserExpSql(m_SalerID, TradeExp, UserExpAction.eExpChangeType.LossProduct, "订单编号" + OrderFormNum + "退货商品的积分", "-");
                    }
                }
                //发送退款信息提示
                ReturnGoodsNotice();
            }
        }
    }
    private void ReturnGoodsNotice()
    {
        string NoticeTitle = "同意退货通知";
        // Uses the AgreeReturnGoods template with the same three placeholders as the confirm
        // notice. A success message is written only when the system message is stored; otherwise
        // nothing is shown.
        string MessageOfReturnGoods = config["AgreeReturnGoods"].ToString();
        MessageOfReturnGoods = MessageOfReturnGoods.Replace("{$UserName$}", m_BuyerName);
        MessageOfReturnGoods = MessageOfReturnGoods.Replace("{$InputTime$}", DTOrder.Rows[0]["InputTime"].ToString());
        MessageOfReturnGoods = MessageOfReturnGoods.Replace("{$OrderFormNum$}", OrderFormNum);

        //发送系统消息
        MessageBll myMessage = new MessageBll(conn);
        if (myMessage.AddMessage(m_SalerName, "Users", NoticeTitle,
                  MessageOfReturnGoods, 0, 0, 1, 0,m_BuyerName, "", 1))
        {
            string StrResult = "操作成功！<br>" + Language.GetMemberMsg("Order/Notice/MessageSuccess");
            WriteSuccessMsg("", StrResult, "Shop_BuyOrder.aspx?OrderFormNum=" + OrderFormNum);
        }
        
    }
    /// <summary>
    /// 增加发票
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ButOpenInvoice_Click(object sender, EventArgs e)
    {
        // ComeUrl carries the full current URL so the invoice page can return to this order.
        Response.Redirect("Shop_AddInvoice.aspx?OrderFormNum=" + OrderFormNum + "&ComeUrl=" + Page.Request.Url.ToString());
    }
    /// <summary>
    /// 正常发货
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ButSend_Click(object sender, EventArgs e)
    {
        // DeliverType=0 opens the send page for a normal shipment; ButReturn_Click uses the same
        // page with DeliverType=1 for a return shipment.
        Response.Redirect("Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + OrderFormNum + "&ComeUrl=" + Page.Request.Url.ToString());
    }
    /// <summary>
    /// 付款
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void PayMoney(Object sender, EventArgs e)
    {
        // Payment happens on Shop_PayOrder.aspx, which receives only the order number.
        Response.Redirect("Shop_PayOrder.aspx?OrderFormNum=" + OrderFormNum);
    }
    /// <summary>
    /// 退货发货
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ButReturn_Click(object sender, EventArgs e)
    {
        Response.Redirect("Shop_AddOrderSend.aspx?DeliverType=1&OrderFormNum=" + OrderFormNum + "&ComeUrl=" + Page.Request.Url.ToString());
    }
    /// <summary>
    /// 确认收货
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ButCusReceive_Click(object sender, EventArgs e)
    {
        OrderAction myOrder = new OrderAction(conn);
        // The receipt confirmation is done by OrderAction.CusReceive, the same call InitPage makes
        // when UpdateReceivedStatusAfterDays reports true.
        if (myOrder.CusReceive(OrderFormID))
        {
            this.WriteSuccessMsg("", Language.Get("Common/Success"), "Shop_BuyOrder.aspx?OrderFormNum=" + OrderFormNum);
        }
        else
        {
            this.WriteErrMsg("", Language.Get("Common/Fail",""), "");
        }
    }
    #endregion

    #region 修改商品日志中的收款信息

    /// <summary>
    /// 修改商品日志中的收款信息
    /// 修改收款日期、应收金额、已收款金额
    /// </summary>
    private void EditInfoItem()
    {
        if (OrderFormID > 0)
        {
            Shop_Order EditInfo = new Shop_Order();

            DataTable OrderDT = EditInfo.GetOrderAreadyByOrderID(OrderFormID);

            for (int i = 0; i < OrderDT.Rows.Count; i++)
            {
                //商品支付时间
                string PayTime = "";
                if (OrderDT.Rows[i]["PayTime"] != DBNull.Value)
                {
                    PayTime = StaticFun.IsNull(OrderDT.Rows[i]["PayTime"]);
                }
                //商品总金额
                Decimal MoneyTotal = 0;
                if (OrderDT.Rows[i]["MoneyTotal"] != DBNull.Value)
                {
                    MoneyTotal = StaticFun.ToDecimal2(OrderDT.Rows[i]["MoneyTotal"]);
                }
                //商品交易金额
                Decimal MoneyReceipt = 0;
                if (OrderDT.Rows[i]["MoneyReceipt"] != DBNull.Value)
                {
                    MoneyReceipt = StaticFun.ToDecimal2(OrderDT.Rows[i]["MoneyReceipt"]);
                }
                //应收款金额
                Decimal ReceiptMoney = 0;
                //已收款金额
                Decimal alMoneyTrue = 0;

                if (OrderDT.Rows[i]["alMoneyReceipt"] != DBNull.Value)
                {
                    alMoneyTrue = StaticFun.ToDecimal2(OrderDT.Rows[i]["alMoneyReceipt"]);
                    if (MoneyReceipt > alMoneyTrue)
                    {
                        ReceiptMoney = MoneyReceipt - alMoneyTrue;
                    }
                }

                Decimal Not_money = MoneyTotal + ReceiptMoney;

                //订单上应收款总额
                DataTable StockInfoOrderDT = BLLInstance.BllStockInfoOrder.GetList("OrderID=" + OrderFormID).Tables[0];
                for (int j = 0; j < StockInfoOrderDT.Rows.Count; j++)
                {
                    int StockInfoOrderID = StaticFun.ToInt32(StockInfoOrderDT.Rows[j]["InfoOrderID"]);
                    StockInfoOrder StockInfoOrderModel = BLLInstance.BllStockInfoOrder.GetModel(StockInfoOrderID);
                    if (StockInfoOrderModel != null)
                    {
                        StockInfoOrderModel.InfoOrderID = StockInfoOrderID;
                        StockInfoOrderModel.Fee = ReceiptMoney;
                        if (!string.IsNullOrEmpty(PayTime))
                        {
                            StockInfoOrderModel.ReceiptDate = Convert.ToDateTime(PayTime);
                        }
                        StockInfoOrderModel.ReceiptMoney = Not_money;
                        StockInfoOrderModel.AlreadyReceiptMoney = MoneyReceipt;
                        BLLInstance.BllStockInfoOrder.Update(StockInfoOrderModel);
                    }
                }
            }
        }
    }
    #endregion

    //修改订单
    protected void ButUpdate_Click(object sender, EventArgs e)
    {
        // Order edits happen on Shop_UpdateOrderByBuy.aspx; this page passes only the order
        // number.
        Response.Redirect("Shop_UpdateOrderByBuy.aspx?OrderFormNum=" + OrderFormNum);
    }

    /// <summary>
    /// 退款
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ButReturnMoney_Click(object sender, EventArgs e)
    {
        // As with the send and invoice pages, ComeUrl lets the refund page return to this order.
        Response.Redirect("Shop_RePayOrder.aspx?OrderFormNum=" + OrderFormNum + "&ComeUrl=" + Page.Request.Url.ToString());
    }

    #region 根据用户ID获取店铺ID

    /// <summary>
    /// 根据用户ID获取店铺ID
    /// </summary>
    /// <param name="UserID">用户ID</param>
    /// <returns>商铺ID</returns>
    public int GetShopID(int UserID)
    {
        // Returns the ShopID of the first shop owned by UserID, or 0 when the user owns none.
        // Callers treat anything below 1 as no shop.
        int ShopID = 0;
        DataSet dsShop = this.conn.GetDataSet("select * from HLShop_Shop where ShopOwnerID=" + UserID);
        if (dsShop != null && dsShop.Tables[0].Rows.Count > 0)
        {
            ShopID = int.Parse(dsShop.Tables[0].Rows[0]["ShopID"].ToString());
        }
        return ShopID;
    }

    /// <summary>
    /// 对于检测店铺是否存在
    /// </summary>
    /// <param name="ShopID"></param>
    /// <returns></returns>
    public bool ExeistShop(int ShopID)
    {
        // Checks whether a folder named after the shop ID exists under ../Shop, relative to this
        // page and mapped to a physical path.
        string path = "../Shop/" + ShopID.ToString();
        if (System.IO.Directory.Exists(Server.MapPath(path)))
        {
            return true;
        }
        else {
            return false;
        }
    }
    #endregion

    #region 点击买家与卖家名称时执行的方法

    /// <summary>
    /// 点击买家名称未执行方法
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void LbtBuyer_Click(object sender, EventArgs e)
    {
        Shop_Product PBLL = new Shop_Product();
        // The buyer's store opens in a new window ("_blank") through Shop_Product.Redirect. If the
        // buyer has no shop, a 该店铺不存在! alert is registered instead.
        int ShopID = GetShopID(m_BuyerID);
        if (ShopID > 0)
        {
            PBLL.Redirect("../Store/ShopIndex.aspx?ShopID=" + ShopID.ToString(), "_blank", string.Empty);
        }
        else {
            this.Page.ClientScript.RegisterStartupScript(GetType(), "Test",
                                   "<script>alert('"+"该店铺不存在!"+ "');</script>");
        }
    }

    /// <summary>
    /// 点击卖家名称执行的方法
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void LbtSaler_Click(object sender, EventArgs e)
    {
        Shop_Product PBLL = new Shop_Product();
        // Works like LbtBuyer_Click, but looks up the seller's shop.
        int ShopID = GetShopID(m_SalerID);
        if (ShopID > 0)
        {
            //对于店铺存在的情况
            PBLL.Redirect("../Store/ShopIndex.aspx?ShopID=" + ShopID.ToString(), "_blank", string.Empty);
        }
        else {
            this.Page.ClientScript.RegisterStartupScript(GetType(), "Test",
                                  "<script>alert('" + "该店铺不存在!" + "');</script>");
        }
    }
    #endregion

    //对于竟拍订单竞拍商品，升级价格备注
    protected void btnEditPrice_Click(object sender, EventArgs e)
    {
        CreateOrder create = new CreateOrder(conn);
        // The price-edit rule is checked again on the server, so a postback from a user who fails
        // EditPriceCondition changes nothing.
        if (EditPriceCondition())
        {
            int ItemID = 0;
            // Empty inputs become item 0 and price 0; non-numeric text makes Convert throw.
            if (!string.IsNullOrEmpty(hfEditItemID.Value))
            {
                ItemID = Convert.ToInt32(hfEditItemID.Value);
            }
            decimal Price = 0;
            if (!string.IsNullOrEmpty(txtEditPrice.Text))
            {
                Price = Convert.ToDecimal(txtEditPrice.Text);
            }
            string OrderItemExplain = txtExplain.Text;//备注

            create.SalerID = this.m_SalerID;
            create.SalerName = this.m_SalerName;

            // On a positive result, the order and items are reloaded, the list is rebound and
            // OrderMoney recalculates the money labels. The edit box is then hidden with
            // display:none.
            int ok = create.EditOrderItemPrice(ItemID, Price, OrderItemExplain);
            if (ok > 0)
            {
                //重绑定
                DTOrder = this.ObjShop_Order.GetOrderByOrderFormNum(OrderFormNum);
                DTOrderItem = this.ObjShop_OrderItem.GetByOrderNum(OrderFormNum);

                this.Repeater1.DataSource = DTOrderItem;
                this.Repeater1.DataBind();

                OrderMoney();

                //隐藏调价控件
                divEditPrice.Style["display"] = "none";
            }
        }
    }


    //调价条件判断

    private bool EditPriceCondition()
    {
        bool ok = false;

        // Only the seller may change item prices, and only on an order that is not points-exchange
        // (type other than "5"), unpaid (IntPayStatus 0) and unconfirmed (status "0").
        if (m_UserID == m_SalerID)
        {
            //对信用报价订单调价
            if (m_productType != "5")
            {
                if (IntPayStatus == 0 && m_orderStatus == "0")
                {
                    ok = true;
                }
            }
        }

        return ok;
    }
}
