/*
 * Drives a member page where the seller records a shipment or the buyer records a return against
 * one order, picked by the OrderFormNum and DeliverType query values. Page_Load runs on every
 * request and does three things: it reloads the order, buyer and seller rows, it checks that the
 * current user may act, and it copies the IDs, e-mail, phone, group and coupon values into hidden
 * fields. Button1_Click then reads those hidden fields back. On a shipment it checks stock, writes
 * the delivery record, lowers stock, may issue a coupon, marks stock documents and notifies the
 * buyer. On a return it writes a transactional delivery record and notifies the seller.
 */
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Member_Shop_AddOrderSend : MelneNex.Web.Shop.Member.Member, System.Web.SessionState.IRequiresSessionState
{
    private string userName = "";
    private string _SalerName = "";
    private string _OrderFormNum = "";
    private string _SalerEmail = "";
    /// <summary>
    /// Branches below treat 0 as shipping out by the seller and 1 as a return by the buyer. Any
    /// other value, including this default of -1, only lets the order's buyer or seller view the
    /// page.
    /// </summary>
    private int _deliverType = -1;//0出库，1入库
    /// <summary>
    /// Starts as null; SendMsg and SendReturnMsg append success lines, and Button1_Click appends
    /// the common success text last, so concatenating onto null simply yields the appended text.
    /// </summary>
    private string Msg;


    /// <summary>
    /// 获取或设置用户名称
    /// </summary>
    public string UserName
    {
        get { return userName; }
        set { userName = value; }
    }

    /// <summary>
    /// 卖家用户名
    /// </summary>
    public string SalerName
    {
        get { return _SalerName; }
        set { _SalerName = value; }
    }//R1.8

    /// <summary>
    /// 获取订单号
    /// </summary>
    public string OrderFormNum
    {
        get
        {
            // Re-reads the query value on every get, so a value assigned through the setter is
            // replaced whenever the request carries OrderFormNum.
            if (Fetch.Get("OrderFormNum") != null) { _OrderFormNum = Fetch.Get("OrderFormNum"); }
            return _OrderFormNum;
        }
        set { _OrderFormNum = value; }
    }

    /// <summary>
    /// 卖家Email
    /// </summary>
    public string SalerEmail
    {
        get { return _SalerEmail; }
        set { _SalerEmail = value; }
    }//R1.8

    /// <summary>
    /// 入库类型
    /// </summary>
    public int DeliverType
    {
        get
        {
            // Parsed on every get with int.Parse, so a non-numeric DeliverType in the request
            // throws FormatException; when the key is absent, the last stored value (initially -1)
            // is returned.
            if (Fetch.Get("DeliverType") != null) { _deliverType = int.Parse(Fetch.Get("DeliverType")); }
            return _deliverType;
        }
        set { _deliverType = value; }
    }

    /// <summary>
    /// Holds the order row set loaded in Page_Load; SendMsg later reads the Mobile column from row
    /// 0, so it depends on Page_Load having run in the same request.
    /// </summary>
    private DataTable _DTOrder;
    public DataTable DTOrder {
        get {
            return _DTOrder;
        }
        set {
            _DTOrder = value;
        }
    }

    /// <summary>
    /// Runs before Button1_Click on postbacks as well, so it refills SalerName, UserName, DTOrder
    /// and the hidden fields that the click handler and the notification methods rely on.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(OrderFormNum)) {//如果无订单号，不允许操作
                WriteErrMsg("", Language.GetMemberMsg("Common/NotData"), "");
            }

            //订单信息
            Shop_Order _Shop_order = new Shop_Order(conn);
            // Every later field read uses Rows[0], so the first row returned for this order number
            // is the one the whole page works from.
            DTOrder = _Shop_order.GetOrderInfo(OrderFormNum);

            if (!(DTOrder.Rows.Count > 0)) {
                WriteErrMsg("", Language.GetMemberMsg("Common/NotData"), "");
            }

            // SalerName and UserName are set here from the order row, then overwritten further
            // down with the UserName column from the user table for the seller and buyer IDs.
            SalerName = DTOrder.Rows[0]["SalerName"].ToString();
            HFSalerName.Value = DTOrder.Rows[0]["SalerName"].ToString();
            UserName = DTOrder.Rows[0]["BuyerName"].ToString();
            // Filled with today's date only on the first load, so a date the user typed survives
            // the postback and reaches CheckInput.
            if (!Page.IsPostBack) {
                DeliverDate.Value = DateTime.Now.ToShortDateString();
            }
            int _OrderFormID = 0;
            _OrderFormID = int.Parse(DTOrder.Rows[0]["OrderFormID"].ToString());
            // Hidden fields carry the order ID and the buyer and seller IDs into the postback;
            // Button1_Click parses them with int.Parse and Convert.ToInt32 instead of reloading
            // the order.
            H_OrderFormID.Value = _OrderFormID.ToString();

            int _BuyerID = 0;//买家会员编号
            _BuyerID = int.Parse(DTOrder.Rows[0]["UserID"].ToString());
            HiddenUserID.Value = _BuyerID.ToString();

            int _SalerID = 0;//卖家会员编号
            _SalerID = int.Parse(DTOrder.Rows[0]["SalerID"].ToString());
            HiddenSalerID.Value = _SalerID.ToString();

            LabOrderFormNum.Text = DTOrder.Rows[0]["OrderFormNum"].ToString();
            LabPayedMoney.Text = DTOrder.Rows[0]["MoneyReceipt"].ToString();
            LabTotalMoney.Text = DTOrder.Rows[0]["MoneyTotal"].ToString();//应付总额
            string _contacterName = DTOrder.Rows[0]["ContacterName"].ToString();
            string _buyerEmail = DTOrder.Rows[0]["Email"].ToString();
            string _deliverTypeName = DTOrder.Rows[0]["DeliverTypeName"].ToString();
            // CouponItemID is the coupon already attached to the order; Button1_Click uses its
            // face value to rebuild the pre-coupon total, and SendCouponMessage only runs when
            // this field is non-empty.
            HFCouponitemID.Value = DTOrder.Rows[0]["CouponItemID"].ToString();

            HFTradeType.Value = DTOrder.Rows[0]["TradeType"].ToString();
            HFPresentExpTotal.Value = DTOrder.Rows[0]["PresentExpTotal"].ToString();//赠品积分

            // Compared as a trimmed string below, where "0" blocks shipping.
            string _PayStatus = DTOrder.Rows[0]["PayStatus"].ToString();//付款状态

            UserBll _userBll = new UserBll(conn);
            UserInfoBll _userInfoBll = new UserInfoBll(conn);

            DataTable _dtUser = _userBll.GetUserByUserID(_BuyerID);
            DataTable _dtSaler = _userBll.GetUserByUserID(_SalerID);

            DataTable _dtUserInfo = _userInfoBll.GetUserInfoByUserID(_BuyerID);
            DataTable _dtSalerInfo = _userInfoBll.GetUserInfoByUserID(_SalerID);
            //买家
            string _userTrueName = _dtUserInfo.Rows[0]["TrueName"].ToString();
            string _buyerAccount = "";
            _buyerAccount = _dtUser.Rows[0]["Email"].ToString();
            HFUserEmail.Value = _buyerAccount;
            string _salerTrueName = _dtSalerInfo.Rows[0]["TrueName"].ToString();
            HFMobilePhone.Value = _dtUserInfo.Rows[0]["MobilePhone"].ToString();

            // HFUserGroupId holds the buyer's GroupID, which Button1_Click passes to
            // UserGetCouponInfoIDStr to pick the coupon groups for each product.
            UserName = _dtUser.Rows[0]["UserName"].ToString();
            HFUserGroupId.Value = _dtUser.Rows[0]["GroupID"].ToString();

            SalerName = _dtSaler.Rows[0]["UserName"].ToString();
            SalerEmail = _dtSaler.Rows[0]["Email"].ToString();
            
            //卖家ShopID
            int _salerShopId = 0;
            // The seller's ShopID stays 0 when the column is missing or holds DBNull; only a value
            // above 0 lets the return form prefill the seller's shop address.
            if (_dtSaler.Columns.Contains("ShopID")) {
                if (_dtSaler.Rows[0]["ShopID"] != DBNull.Value) {
                    _salerShopId = StaticFun.ToInt32(_dtSaler.Rows[0]["ShopID"]);
                }
            }

            // The four user tables are released once their values have been copied into locals and
            // hidden fields.
            _dtUser.Dispose();
            _dtSaler.Dispose();
            _dtUserInfo.Dispose();
            _dtSalerInfo.Dispose();

            //权限控制
            if (DeliverType == 0) {//出库 
                // Shipping is limited to the order's seller; IDs are compared as strings against
                // the logged-in user's UserID.
                if (_SalerID.ToString() != user.UserID.ToString()) {//是否为卖家,如果不是页面不允许操作，包括是否为自己的订单
                    WriteErrMsg("", Language.GetMemberMsg("Common/NotData"), "");
                }

                // A PayStatus of "0" counts as unpaid, and shipping is refused; every other value
                // passes.
                if (_PayStatus.Trim() == "0")//付款状态   
                {
                    WriteErrMsg("", "未付款不能发货！", "");
                }

            } else if (DeliverType == 1) {//入库类型，允许买家操作
                // Returns are limited to the order's buyer.
                if (_BuyerID.ToString() != user.UserID.ToString()) {//如果提交的用户和订单买家用户不一致
                    WriteErrMsg("", Language.GetMemberMsg("Common/NotData"), "");
                }
            } else {//其他类型，仅允许订单买家或卖家查看
                // For any DeliverType other than 0 or 1, the user must be either the buyer or the
                // seller.
                if (_BuyerID.ToString() != user.UserID.ToString() && _SalerID.ToString() != user.UserID.ToString()) {
                    WriteErrMsg("", Language.GetMemberMsg("Common/NotData"), "");
                }
            }


        // Labels, titles and row visibility are set only on the first load; on postbacks the
        // controls keep the state set here.
        if (!Page.IsPostBack) {
            if (DeliverType == 0)//出库单
            {
                SendGoodTitle.Text = "录 入 发 货 信 息";
                tr_CusName.Visible = true;
                tr_Receiver.Visible = true;

                trReturn_UserName.Visible = false;
                trReturn_Receiver.Visible = false;
                trReturn_ProvinceCityArea.Visible = false;
                trReturn_Address.Visible = false;

                // In the shipping form, the customer name, contact and delivery-type label come
                // from the order, and the handler defaults to the seller's real name.
                LabCusName.Text = _userTrueName;
                LabConnetionName.Text = _contacterName;
                LabDeliverType.Text = _deliverTypeName;
                DeliverSent_TiShi.Text = "(客户指定的送货方式)";
                ddlReturn_DeliverSentType.Visible = false;

                ltrDeliverDate.Text = "发货日期：";
                HandlerName.Value = _salerTrueName;


            } else if (DeliverType == 1)//入库单
            {
                // The return form hides the customer rows and shows the return address rows, with
                // the seller's real name as receiver and the buyer's real name as handler.
                SendGoodTitle.Text = "录 入 退 货 信 息";
                tr_CusName.Visible = false;
                tr_Receiver.Visible = false;

                trReturn_UserName.Visible = true;
                trReturn_Receiver.Visible = true;
                trReturn_ProvinceCityArea.Visible = true;
                trReturn_Address.Visible = true;

                ltrReturn_UserName.Text = _userTrueName;
                txtReturn_Receiver.Text = _salerTrueName;
                DeliverSent_TiShi.Text = "(选择退货的送货方式)";
                LabDeliverType.Visible = false;

                ltrDeliverDate.Text = "退货日期：";
                HandlerName.Value = _userTrueName;

                if (_salerShopId > 0) {//如果卖家的ShopID > 0
                    // The ShopID is an int from the seller row, so the query text holds only
                    // digits.
                    string sql = "select * from HLShop_Shop where ShopID=" + _salerShopId;
                    DataTable _dtSalerShop = conn.GetDataTable(sql);
                    if (_dtSalerShop != null) {
                        if (_dtSalerShop.Rows.Count > 0) {
                            DataRow _biaoSaler = _dtSalerShop.Rows[0];
                            string province = "";
                            string city = "";
                            string area = "";
                            string shopaddress = "";

                            if (_biaoSaler["Province"] != DBNull.Value) {
                                province = _biaoSaler["Province"].ToString();
                            }
                            if (_biaoSaler["City"] != DBNull.Value) {
                                city = _biaoSaler["City"].ToString();
                            }
                            if (_biaoSaler["Area"] != DBNull.Value) {
                                area = _biaoSaler["Area"].ToString();
                            }
                            if (_biaoSaler["ShopAddress"] != DBNull.Value) {
                                shopaddress = _biaoSaler["ShopAddress"].ToString();
                            }
                            // Province, city, area and street default to empty strings when the
                            // shop row holds DBNull, and CheckInput later requires province and
                            // street for a return.
                            ddlReturn_ProvinceCityArea.SelectedProvince = province;
                            ddlReturn_ProvinceCityArea.SelectedCity = city;
                            ddlReturn_ProvinceCityArea.SelectedArea = area;
                            txtReturn_Address.Text = shopaddress;

                        }
                    }
                }

            }


        }
    }

    /// <summary>
    /// Runs every check instead of stopping at the first failure, showing a message box for each
    /// one; any failure makes it return false, and the click handler then does nothing.
    /// </summary>
    private bool CheckInput() {
        bool flag = true;
        if (!string.IsNullOrEmpty(DeliverDate.Value)) {
            DateTime dt = DateTime.Now;
            // Convert.ToDateTime throws on text it cannot parse, because only emptiness is checked
            // before this call.
            DateTime Date = Convert.ToDateTime(DeliverDate.Value.Trim());
            TimeSpan tss = Date - dt;
            // Days truncates toward zero, so an earlier time on the current day still passes. For
            // example, at 15:00 today a date of today gives -15 hours, Days 0, accepted; yesterday
            // gives -39 hours, Days -1, rejected.
            int iDays = tss.Days;
            if (iDays < 0) {
                MelneNex.Data.MessageBox.Show(this, "时间不能小于当前时间！");
                DeliverDate.Focus();
                flag = false;
            }

        } else {
            MelneNex.Data.MessageBox.Show(this, "时间不能为空！");
            DeliverDate.Focus();
            flag = false;
        }


        // Only returns need a receiver, a province and a street address; shipping checks the date
        // alone.
        if (DeliverType == 1) {
            string _returnReceiver = txtReturn_Receiver.Text;
            if (string.IsNullOrEmpty(_returnReceiver)) {
                MelneNex.Data.MessageBox.Show(this, "收件人不能为空！");
                flag = false;
            }

            string returnProvince = ddlReturn_ProvinceCityArea.SelectedProvince;
            if (string.IsNullOrEmpty(returnProvince)) {
                MelneNex.Data.MessageBox.Show(this, "地址不能为空！");
                flag = false;
            }

            string returnAddress = txtReturn_Address.Text;
            if (string.IsNullOrEmpty(returnAddress)) {
                MelneNex.Data.MessageBox.Show(this, "详细地址不能为空！");
                flag = false;
            }
        }


        return flag;
    }

    /// <summary>
    /// Writes nothing when CheckInput fails. On success the branch taken depends on DeliverType,
    /// flag records whether the delivery record was saved, and that flag alone picks the final
    /// success or failure page.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e) {
        Shop_DeliverItem _Shop_DeliverItem = new Shop_DeliverItem(conn);
        Shop_Order _Shop_order = new Shop_Order(conn);
        //判断数量是否已经超过库存量--start--

        if (CheckInput()) {
            int _StocksNum;
            int _BuyNum;
            string _ProductName = "";
            int _productType = 0;

            // The stock check applies only to shipping and runs for every order line before any
            // data is written.
            if (DeliverType == 0) {//出售订单需验证库存(出货是出售订单的)
                _StocksNum = 0;
                _BuyNum = 0;
                _ProductName = "";
                _productType = 0;

                // Single quotes in the order number are doubled before the value goes into the SQL
                // literal.
                DataTable dtOrderItem = conn.GetDataTable("select * from HLShop_OrderItem where OrderFormNum='" + OrderFormNum.Replace("'", "''") + "'");
                if (dtOrderItem != null) {
                    if (dtOrderItem.Rows.Count > 0) {
                        for (int i = 0; i < dtOrderItem.Rows.Count; i++) {
                            int _productID = int.Parse(dtOrderItem.Rows[i]["ProductID"].ToString());
                            DataTable dtSaler = conn.GetDataTable("select Stocks,ProductName,ProductType from HLShop_Product where ProductID=" + _productID);
                            // Reads stock, name and type from Rows[0] of the product lookup, so
                            // each order line's ProductID must match a product row.
                            _StocksNum = int.Parse(dtSaler.Rows[0]["Stocks"].ToString());
                            _ProductName = dtSaler.Rows[0]["ProductName"].ToString();
                            _productType = MelneNex.Common.StaticFun.ToInt32(dtSaler.Rows[0]["ProductType"].ToString());
                            dtSaler.Dispose();
                            // Sums Quantity over every line of this order with the same product.
                            // For example, two lines of 3 and 4 give 7, and that sum is compared
                            // against Stocks.
                            DataTable dtBuyer = conn.GetDataTable("select sum(Quantity) as Quantity from HLShop_OrderItem where OrderFormNum='" + OrderFormNum.Replace("'", "''") + "' and ProductID=" + _productID);
                            _BuyNum = int.Parse(dtBuyer.Rows[0]["Quantity"].ToString());
                            dtBuyer.Dispose();

                            // Product types 4 and 5 skip the stock comparison; the stock update
                            // below excludes the same two types.
                            if (_productType != 4 && _productType != 5) {
                                if (_BuyNum > _StocksNum) {

                                    // The first product whose ordered quantity exceeds its stock
                                    // triggers a browser alert and ends the handler, so nothing is
                                    // recorded.
                                    Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('" + _ProductName + "商品已超过库存量!');</script>");
                                    return;
                                }
                            }

                        }
                    }
                }
            }
            //判断数量是否已经超过库存量--end--



            bool flag = false;
            // These values come from the posted form and hidden fields rather than from DTOrder.
            int orderFormID = int.Parse(H_OrderFormID.Value);//订单编号
            DateTime _DeliverDate = DateTime.Parse(DeliverDate.Value);
            string expressCompany = ExpressCompany.Value;
            string expressNum = ExpressNum.Value;
            string deliverName = HandlerName.Value;
            string remark = Remark.Text;
            int deliverUserID = 0;

            if (DeliverType == 0) {//出货
                // An existing DeliverType 0 record for this order ID means the order has already
                // shipped; the error page points back to the order view.
                string _sql = " select * from HLShop_DeliverItem " +
                              " where OrderID=" + orderFormID + " and DeliverType=0";
                DataTable _dtdeli = conn.GetDataTable(_sql);
                if (_dtdeli != null) {
                    if (_dtdeli.Rows.Count > 0) {
                        WriteErrMsg("", "商品已发货！", "Shop_BuyOrder.aspx?OrderFormNum=" + OrderFormNum);
                    }
                }

                deliverUserID = Convert.ToInt32(HiddenSalerID.Value);
                // Records the shipment with the buyer ID first and the seller as delivering user;
                // the delivery-type text is the label that Page_Load filled from the order.
                flag = _Shop_DeliverItem.AddDeliverItem(Convert.ToInt32(HiddenUserID.Value), deliverUserID, orderFormID,
                                                       DeliverType, LabDeliverType.Text, _DeliverDate, expressNum,
                                                       expressCompany, deliverName, remark);

                // Stock, coupons, order status, stock documents and notifications are all handled
                // only after the delivery record was saved.
                if (flag) {//管理员可添加(有发货记录后，再做计算)
                    string _OwnerPromotionGroupID = "";
                    //修改商品库存
                    DataTable dtOrderItem = conn.GetDataTable("select * from HLShop_OrderItem where OrderFormNum='" + OrderFormNum.Replace("'", "''") + "'");
                    if (dtOrderItem != null) {
                        if (dtOrderItem.Rows.Count > 0) {
                            for (int i = 0; i < dtOrderItem.Rows.Count; i++) {
                                string _productID = dtOrderItem.Rows[i]["ProductID"].ToString();
                                int BuyProductID = int.Parse(_productID);
                                // Each order line lowers stock by its own Quantity, so duplicate
                                // lines for one product each subtract their share.
                                int BuyQuantity = int.Parse(dtOrderItem.Rows[i]["Quantity"].ToString());

                                string _bidTimeSql = "";
                                string temp_bidTimeSql = "select BidTimes from HLShop_Product where ProductID=" + BuyProductID;
                                DataTable _dtProduct = Shop_Product.instance.GetProductByProductID(BuyProductID);
                                // BidTimes is incremented when the product row has a value, set to
                                // 1 when it holds DBNull, and left out of the update when the
                                // column is absent.
                                if (_dtProduct.Rows.Count > 0) {
                                    if (_dtProduct.Columns.Contains("BidTimes")) {
                                        if (_dtProduct.Rows[0]["BidTimes"] != DBNull.Value) {
                                            _bidTimeSql = ",BidTimes=BidTimes+1";
                                        } else {
                                            _bidTimeSql = ",BidTimes=1";
                                        }
                                    }
                                }

                                string wheresaldtype = "ProductType<>4 and ProductType<>5 ";
                                // Every order line adds 1 to BuyTimes and subtracts its quantity
                                // from Stocks; the WHERE clause leaves type 4 and 5 products
                                // unchanged.
                                conn.Execute("update HLShop_Product set BuyTimes=BuyTimes+1,Stocks=Stocks-" + BuyQuantity + _bidTimeSql + " where " + wheresaldtype + " and ProductID=" + BuyProductID);

                                // Collects the coupon IDs that each product gives to the buyer's
                                // group, each followed by a comma. For example, "3" and "7,8"
                                // build "3,7,8,".
                                string _sendProductCouponInfoIDStr = UserGetCouponInfoIDStr(BuyProductID, "get", HFUserGroupId.Value);
                                if (!string.IsNullOrEmpty(_sendProductCouponInfoIDStr)) {
                                    _OwnerPromotionGroupID = _OwnerPromotionGroupID + _sendProductCouponInfoIDStr + ",";
                                }

                            }
                        }
                    }
                    //判断此卖家是否具有发送优惠劵的权限，如果有
                    //发送优惠劵---start---
                    if (!string.IsNullOrEmpty(HiddenSalerID.Value)) {
                        // Coupons are issued only when the seller has promotion power and at least
                        // one product produced coupon IDs.
                        if (OwnerPromotionPower(Convert.ToInt32(HiddenSalerID.Value))) {
                            if (_OwnerPromotionGroupID != "") {
                                // Drops the trailing comma, so "3,7,8," becomes "3,7,8".
                                _OwnerPromotionGroupID = _OwnerPromotionGroupID.Substring(0, _OwnerPromotionGroupID.Length - 1);
                                decimal _CouponParvalue = new decimal(0);
                                if (!string.IsNullOrEmpty(HFCouponitemID.Value)) {
                                    DataTable dt = BLLInstance.BllCouponItem.GetListByItemID(HFCouponitemID.Value);
                                    if (dt.Rows.Count > 0) {
                                        _CouponParvalue = Convert.ToDecimal(dt.Rows[0]["CouponParvalue"].ToString());//优惠券面值
                                    }
                                }
                                // Adds back the face value of the coupon used on the order, so
                                // eligibility is judged on the pre-discount amount. For example, a
                                // MoneyTotal of 90 and a coupon of 10 give 100.
                                decimal _TotalMoney = Convert.ToDecimal(LabTotalMoney.Text) + _CouponParvalue;
                                // A positive return is treated as the ID of the coupon item just
                                // issued, and only then is the buyer notified.
                                int couponitemid = UserGetCouponMethod(Convert.ToInt32(H_OrderFormID.Value), UserName, "get", _TotalMoney, _OwnerPromotionGroupID);

                                if (couponitemid > 0)
                                {
                                     SendCouponMessage(couponitemid, "得到优惠券通知", "得到", OrderFormNum);
                                }

                            }
                        }
                    }
                    //发送优惠劵---end---

                     _Shop_order.updateStatus(OrderFormNum, "", "1", "");


                    // UpdateStockStatus and SendMsg run after the order status update; the success
                    // lines SendMsg appends to Msg appear ahead of the common success text.
                    UpdateStockStatus();
                    SendMsg();
                }
            } else if (DeliverType == 1)//退货
            {
                // For a return the buyer is the delivering user and the seller is the receiver;
                // the ZipCode, Mobile, Tel and Email fields are passed as empty strings.
                deliverUserID = MelneNex.Common.StaticFun.ToInt32(HiddenUserID.Value);
                int recerUserID = Convert.ToInt32(HiddenSalerID.Value);

                string DeliverySentTypeText = "";
                if (ddlReturn_DeliverSentType.Items.Count > 0) {
                    // Delivery-method text is read only when the dropdown has items; otherwise an
                    // empty string is stored.
                    DeliverySentTypeText = StaticFunApp.GetSelectValue(ddlReturn_DeliverSentType);
                }//配送方式

                string Receiver = txtReturn_Receiver.Text;
                string ProvinceCityArea_Province = ddlReturn_ProvinceCityArea.SelectedProvince;
                string ProvinceCityArea_City = ddlReturn_ProvinceCityArea.SelectedCity;
                string ProvinceCityArea_Area = ddlReturn_ProvinceCityArea.SelectedArea;
                string Address = txtReturn_Address.Text;
                string ZipCode = "";
                string Mobile = "";
                string Tel = "";
                string Email = "";
                string user_fieldName = "saler";
                // The return is saved through a single transactional call that takes the receiver
                // address from the form together with the "saler" field name.
                flag = _Shop_DeliverItem.AddDeliverItemTransaction(recerUserID, deliverUserID, orderFormID,
                                                                   DeliverType, DeliverySentTypeText, _DeliverDate, expressNum, expressCompany, deliverName, remark,
                                                                   Receiver, ProvinceCityArea_Province, ProvinceCityArea_City, ProvinceCityArea_Area, Address, ZipCode,
                                                                   Mobile, Tel, Email, user_fieldName);

                // The seller is notified of the return only when it was recorded.
                if (flag) {
                    SendReturnMsg();
                }
            }

            // Shows success with a link back to the order when the branch's write succeeded. It
            // shows failure for a failed write and also when DeliverType was neither 0 nor 1,
            // because flag is still false then.
            if (flag) {
                Msg += Language.Get("Common/Success");
                WriteSuccessMsg("", Msg, "Shop_BuyOrder.aspx?OrderFormNum=" + OrderFormNum);
            } else {
                WriteErrMsg("", Language.Get("Common/Fail", ""), "");
            }
        }
    }

    /// <summary>
    /// 改变款到出库单证
    /// </summary>
    private void UpdateStockStatus() {
        // Does nothing when the hidden order ID is empty.
        if (!string.IsNullOrEmpty(H_OrderFormID.Value)) {
            // The order ID from the hidden field is placed straight into the filter text, and each
            // matching stock document is then loaded again by its InfoOrderID.
            DataTable _dtInfoOrder = BLLInstance.BllStockInfoOrder.GetList("OrderID=" + H_OrderFormID.Value).Tables[0];
            for (int i = 0; i < _dtInfoOrder.Rows.Count; i++) {
                int _infoOrderID = Convert.ToInt32(_dtInfoOrder.Rows[i]["InfoOrderID"].ToString());

                StockInfoOrder stockInfoOrder = BLLInstance.BllStockInfoOrder.GetModel(_infoOrderID);
                if (stockInfoOrder != null) {
                    stockInfoOrder.InfoOrderID = _infoOrderID;
                    // Every stock document of the order is marked as successful and stamped with
                    // the current time.
                    stockInfoOrder.StockStatus = (int)StockStatus.StockSucccess;
                    stockInfoOrder.StockDate = DateTime.Now;
                    BLLInstance.BllStockInfoOrder.Update(stockInfoOrder);
                }
            }
        }
    }


    /// <summary>
    /// 发送优惠劵信息（零售商发货后，买家会收到优惠劵）
    /// </summary>
    /// <param name="getCouponItemID">获取的优惠劵编号</param>
    /// <param name="sendTitle">优惠劵发送的标题</param>
    /// <param name="msgContent">消息内容</param>
    /// <param name="ordernumber">订单号</param>
    private void SendCouponMessage(int getCouponItemID, string sendTitle, string msgContent, string ordernumber)
    {
         // Runs only when the order used a coupon, although the notice is about the newly issued
         // coupon, getCouponItemID.
         if (!string.IsNullOrEmpty(HFCouponitemID.Value))
         {
                MelneNex.Data.Model.CouponItem couponitem = BLLInstance.BllCouponItem.GetModel(getCouponItemID);
                if (couponitem != null)
                {
                    //往优惠内部短信(通知买家优惠券信息)
                    string _emailRoute = this.config["MailSmtpServer"].ToString();
                    string _emailAccount = this.config["MailServerUserName"].ToString();
                    string _emailPassword = this.config["MailServerPassWord"].ToString();
                    string _from = this.config["MailServerFrom"].ToString();

                    string msgDeliverMail =UserName + "您好：您已经在订单号为" + ordernumber + "，" + msgContent +
                                                        "编号为" + couponitem.CouponNum + "的优惠劵。";

                    // The status flags are set as each channel is tried, regardless of its send
                    // result, and are saved together by the Update at the end.
                    couponitem.MessageStatus = true;
                    
                    // The internal message goes from the seller (HFSalerName) to the buyer's
                    // UserName, with the same text used for mail and SMS.
                    string MsgSenderName = HFSalerName.Value;
                    MessageBll P_Message = new MessageBll(conn);
                    bool resultM = P_Message.AddMessage(MsgSenderName, "Users", sendTitle, msgDeliverMail, 0, 0, 1, 0, UserName, "", 1);
                    //结束内部短信模板
                    
                    //个人优惠券邮件模板
                    string _userEmail = HFUserEmail.Value;
                    // E-mail is sent only when the logged-in user has an address; the recipient is
                    // the buyer address kept in HFUserEmail.
                    if (!string.IsNullOrEmpty(user.UserEmail))
                    {
                        string _mailuserEmail = user.UserEmail;
                        
                        couponitem.EmailStatus = true;
                        Email Email = new Email();
                        bool emailRes = Email.SendEmail(_emailRoute, _emailAccount, _emailPassword, _from, msgDeliverMail, _userEmail, sendTitle);
                    }
                   
                    //短信模板
                    string _Mobile = HFMobilePhone.Value;
                    // SMS goes to the buyer's MobilePhone from the user-info table, and is skipped
                    // when that value is empty.
                    if (!string.IsNullOrEmpty(_Mobile))
                    {
                        couponitem.MobileStatus = true;

                        MobileMessage MobileMessage = new MobileMessage();
                        bool MobileRes = MobileMessage.Send(_Mobile, msgDeliverMail, UserName);
                    }
                    
                    // Sets the item ID again before saving, so the update targets the coupon that
                    // was loaded.
                    couponitem.CouponItemID = getCouponItemID;
                    BLLInstance.BllCouponItem.Update(couponitem);


                    
                   
                }
         }
    }
    
    /// <summary>
    /// Fills the MessageOfDeliver template and sends it through each channel whose checkbox is
    /// ticked, adding a localized success line to Msg for each send that returns true.
    /// </summary>
    protected void SendMsg() {
        string _UserName = UserName;
        string MessageTitle = "发货通知";
        // The template placeholders {$UserName$}, {$InputTime$} and {$OrderFormNum$} are replaced
        // with the buyer name, the current time and the order number.
        string MessageBody = this.config["MessageOfDeliver"].ToString();
        MessageBody = MessageBody.Replace("{$UserName$}", _UserName);
        MessageBody = MessageBody.Replace("{$InputTime$}", DateTime.Now.ToString());
        MessageBody = MessageBody.Replace("{$OrderFormNum$}", OrderFormNum);

        // The internal message is sent from SalerName to the buyer's UserName.
        if (CheckSendMesMesToCus.Checked) {
            MessageBll P_Message = new MessageBll(conn);
            if (P_Message.AddMessage(SalerName,
                                    "Users",
                                    MessageTitle,
                                    MessageBody,
                                    0,
                                    0,
                                    1,
                                    0,
                                    _UserName,
                                    "",
                                    1)) {
                Msg += "<br/>" + Language.GetMemberMsg("Order/Notice/MessageSuccess"); //"已成功发送站内短信";
            }
        }
        if (CheckSendEmailMesToCus.Checked) {
            string siteName = this.config["SiteName"].ToString();
            string emailRoute = this.config["MailSmtpServer"].ToString();
            string emailAccount = this.config["MailServerUserName"].ToString();
            string emailPassword = this.config["MailServerPassWord"].ToString();
            string from = this.config["MailServerFrom"].ToString();

            Email Email = new Email();
            // Any exception from sending mail is swallowed, so a failure only means the e-mail
            // success line is left out.
            try {
                if (Email.SendEmail(emailRoute, emailAccount, emailPassword, from, MessageBody.ToString(), HFUserEmail.Value, MessageTitle))
                    Msg += "<br/>" + Language.GetMemberMsg("Order/Notice/EmailSuccess"); //"已成功发出Email";
            }
            catch { }
        }
        if (CheckSendMobileMesToCus.Checked) {

            // The number comes from the order's Mobile column, not from the buyer's profile phone.
            if (DTOrder.Rows[0]["Mobile"] != null) {
                string Mobile = DTOrder.Rows[0]["Mobile"].ToString();
                MobileMessage message = new MobileMessage();
                if (message.Send(Mobile, MessageBody.ToString(), UserName)) {
                    Msg += "<br/>" + Language.GetMemberMsg("Order/Notice/MobileSuccess"); //"已成功发出手机短信";
                }
            }
        }
    }

    /// <summary>
    /// Notifies the seller of a return by internal message only, sent from the buyer and gated by
    /// the same checkbox as in SendMsg.
    /// </summary>
    public void SendReturnMsg() {
        string _UserName = UserName;
        string MessageTitle = "退货通知";
        string MessageBody = this.config["MessageReturnGoods"].ToString();
        // In this template {$UserName$} becomes the seller's name, because the seller is the
        // recipient here.
        MessageBody = MessageBody.Replace("{$UserName$}", SalerName);
        MessageBody = MessageBody.Replace("{$InputTime$}", DateTime.Now.ToString());
        MessageBody = MessageBody.Replace("{$OrderFormNum$}", OrderFormNum);

        if (CheckSendMesMesToCus.Checked) {
            MessageBll P_Message = new MessageBll(conn);
            if (P_Message.AddMessage(_UserName,
                                    "Users",
                                    MessageTitle,
                                    MessageBody,
                                    0,
                                    0,
                                    1,
                                    0,
                                    SalerName,
                                    "",
                                    1)) {
                Msg += "<br/>" + Language.GetMemberMsg("Order/Notice/MessageSuccess"); //"已成功发送站内短信";
            }
        }
    }
}
