/*
 * Places an order for one product. On first load the page checks the logged-in buyer and the
 * product and fills in the price, quantity, invoice, delivery and pay-type controls, along with
 * the province/city/area dropdowns and saved addresses. It also works out a starting order total,
 * which decides which coupons are offered. On submit, ImageButton1_Click reads the product again,
 * checks it again, and works out the unit price for the product type: fixed price, auction with
 * automatic counter-bids, tiered group buy, promotion, or points exchange. It then creates the
 * order and runs follow-up steps for that type, such as product price and counter updates,
 * purchase-cycle numbering, deposits, stock and points changes, and coupon notices. Values that
 * must survive postbacks are kept in controls, hidden fields, ViewState and the session keys
 * newprice, buyStock and GuiGe; page fields such as m_Price and m_SalerID are worked out again on
 * every request.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;

using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Web.Shop;

using MelneNex.Web.Shop.Member;


public partial class Web_ShopBuy : MelneNex.Web.Shop.Shop {
    /// <summary>
    /// Set only on the group-buy submit path, before the tier counters are processed: it counts the
    /// group-buy orders for this product whose Teameffect is 1. AddCycle compares it with
    /// TeamAfterCycleNum, which is counted the same way after processing, to decide whether the new
    /// order starts a new cycle.
    /// </summary>
    protected int TeamBeforeCycleNum = 0;//HLShop_Order表团购每次Cycle值
    /// <summary>
    /// Counted after the tier-completion step of a group-buy submit, with the same query as
    /// TeamBeforeCycleNum. If the two are equal, no order was marked effective during this
    /// purchase, and AddCycle uses that to pick the next cycle value.
    /// </summary>
    protected int TeamAfterCycleNum = 0;//HLShop_Order表团购每次Cycle值
    /// <summary>
    /// Counted before tier processing on a group-buy submit: group-buy orders for this product
    /// whose Teameffect is not 1.
    /// </summary>
    protected int TotalBeforeNumber = 0;//自己发布的每期的团购商品的下单总数
    /// <summary>
    /// Counted after tier processing, like TotalBeforeNumber. AddCycle only looks at whether it
    /// equals 1, together with the overall order count for the product.
    /// </summary>
    protected int TotalAfterNumber = 0;//所有人发布的每期的所有分类的团购商品的下单总数

    /// <summary>获取产品操作类实体</summary>
    protected MelneNex.Web.Shop.MelneNexProduct m_product {
        // Builds the product helper with the page connection on first access and reuses it for the
        // rest of the request. BindPage and ImageButton1_Click both load the product row through
        // it.
        get {
            if (_product == null) {
                _product = new MelneNex.Web.Shop.MelneNexProduct(this.conn);
                return _product;
            }
            else {
                return _product;
            }
        }
    }

    protected void Page_PreInit(object sender, EventArgs e) {
        try {
        } catch (Exception ex) {
            this.WriteTemErrMsg(ex.Message.ToString());
        }
    }

    /// <summary>
    /// Read from the ProductID query value at the start of every Page_Load. A value of zero or less
    /// is reported as "no data" by both BindPage and the submit handler.
    /// </summary>
    protected int m_ProductID = 0;
    private MelneNex.Web.Shop.MelneNexProduct _product = null;
    protected int m_SalerID = 0;//卖家id
    protected int m_BuyUserID = 0;//买家ID
    /// <summary>
    /// Unit price of the product. BindPage sets it for the product type, Page_Load uses it to work
    /// out the starting total, and ImageButton1_Click works it out again from the product row
    /// because page fields are not kept across postbacks.
    /// </summary>
    protected decimal m_Price = 0;//价格
    /// <summary>
    /// Product row loaded by BindPage. It is only filled on first load, so postback handlers must
    /// not rely on it and read the product again instead.
    /// </summary>
    protected DataRow row;
    /// <summary>
    /// Taken from the product's DeliverPayType column. "0" turns off delivery fashion and delivery
    /// charge handling. Any other value requires the product's DeliverType to be numeric.
    /// </summary>
    protected string m_deliverPayType = "";//运费承担方式
    private string showProType = "";
    /// <summary>
    /// Holds the ProductType text set in BindPage. Page_Load checks it for "5" to skip the
    /// delivery, invoice and coupon total.
    /// </summary>
    public string ShowProType {
        get {
            return showProType;
        }
        set {
            showProType = value;
        }
    }
    private int _Delive_Type_ID = 0;
    /// <summary>
    /// DeliverType id from the product row, set only when the delivery pay type is not "0". It is
    /// passed to GetDeliverFashionName to list the delivery fashions.
    /// </summary>
    public int Delive_Type_ID {
        get {
            return _Delive_Type_ID;
        }
        set {
            _Delive_Type_ID = value;
        }
    }
    private MelneNex.Web.Shop_DeliverType _shop_deliver = null;
    /// <summary>
    /// Delivery helper created on first use with the page connection. It fills and selects items in
    /// the deliverType list whenever the fashion, province or address changes.
    /// </summary>
    public MelneNex.Web.Shop_DeliverType shop_deliver {
        get {
            if (_shop_deliver == null) {
                _shop_deliver = new MelneNex.Web.Shop_DeliverType(this.conn);
            }

            return _shop_deliver;
        }
    }

    #region 省市操作

    private MelneNex.Web.Shop_City _city;
    /// <summary>
    /// City lookup helper created on first use without a connection. The province, city and area
    /// dropdown methods all read from it.
    /// </summary>
    protected MelneNex.Web.Shop_City m_city {
        get {
            if (_city == null) {
                _city = new MelneNex.Web.Shop_City();
            }
            return _city;
        }
    }
    #endregion
    /// <summary>
    /// Runs on every request. It handles login and product availability first and binds the
    /// controls only on first load, so on later postbacks the values typed or chosen in the
    /// controls are kept.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        // A visitor who is not logged in gets the not-logged-in message with the login page
        // address, which carries the current URL encoded as ComeUrl so the visitor can come back
        // here.
        if (!user.CheckUserLogin()) {
            WriteErrMsg("", Language.GetMemberMsg("Common/NotLogin"), InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(Fetch.CurrentUrl));
        }
        // Runs before binding. BindAddress, which runs later on first load, sets the same style
        // attributes again depending on the saved addresses.
        hideAddress();
        // Every address lookup and insert on this page is limited to this buyer id.
        m_BuyUserID = user.UserID;// 购买者ID等于登录用户ID
        m_ProductID = Fetch.GetID("ProductID");
        MelneNex.Web.Shop_Product prod = new MelneNex.Web.Shop_Product(conn);
        // Justcarriage is called once for each check. A result of 1 shows the "not on sale"
        // message and 2 shows the "not time" message, both linking back to the product page, and
        // the return skips all binding below.
        if(prod.Justcarriage(m_ProductID)==1)
        {
            WriteErrMsg2("", Language.Get("Shop/Product/EnableSale"), "ShowProduct.aspx?ProductID=" + m_ProductID);
            return;
        }
        else if (prod.Justcarriage(m_ProductID) == 2) {
            WriteErrMsg2("", Language.Get("Shop/Product/NotTime"), "ShowProduct.aspx?ProductID=" + m_ProductID);
            return;
        }
        // The order matters. Bind fills the provinces, so BindAdressText can select a saved
        // province later. BindPage sets m_SalerID, m_Price, ShowProType, Amount, hfdeliverPayType
        // and the deliverType items, and the total and coupon code below reads all of them.
        if (!IsPostBack) {
            Bind();
            BindPage();
            BindAddress();
            ContacterName.Attributes.Add("OnBlur", "isChinese()");
            // The coupon row starts hidden and is shown only when at least one coupon's spending
            // threshold is met by the total below.
            Product_Need_Coupon.Style["display"] = "none";
            decimal allCount = 0;
            if (ShowProType!="5") {//换购类型不需要运费，优惠券，计算商品总金额，显示优惠券
                // The total and the coupon list are built only when OwnerPromotionPower allows it
                // for the seller set by BindPage. Otherwise ddlCoupon keeps whatever its markup
                // holds.
                if (OwnerPromotionPower(m_SalerID)) {
                    decimal deliverCount = 0;
                    decimal defaultprice = 0;
                    decimal increment = 0;
                    // Amount was set by BindPage from the count query value, or from 1. It throws
                    // a FormatException if the text is not an integer.
                    int buycount = Convert.ToInt32(Amount.Text);
                    // With pay type "0" the delivery charge stays 0. Otherwise the charge is read
                    // from the '$'-separated value of the selected deliverType item, the same way
                    // the submit handler does it.
                    switch (hfdeliverPayType.Value) {
                        case "0":
                            break;
                        default:
                            string deliverchargecontent = "";
                            // The loop only finds out whether any item is selected. An unselected
                            // list leaves the content empty, so the charge stays 0.
                            for (int i = 0; i < deliverType.Items.Count; i++) {
                                if (deliverType.Items[i].Selected) {
                                    deliverchargecontent = deliverType.SelectedValue;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(deliverchargecontent)) {
                                string[] allcontents = deliverchargecontent.ToString().Split('$');
                                string strprice = MelneNex.Web.Shop_DeliverType.GetDeliverChargeContentDetailByName("defaultPrice", allcontents);
                                if (!string.IsNullOrEmpty(strprice)) {
                                    defaultprice = StaticFun.ToDecimal2(strprice);
                                }
                                string strincrement = MelneNex.Web.Shop_DeliverType.GetDeliverChargeContentDetailByName("deincrementPrice", allcontents);
                                if (!string.IsNullOrEmpty(strincrement)) {
                                    increment = StaticFun.ToDecimal2(strincrement);
                                }
                                // The first unit costs the default price and each extra unit adds
                                // the increment. With defaultPrice 10, deincrementPrice 2 and 3
                                // units, the charge is 10 + 2 × 2 = 14.
                                deliverCount = defaultprice + (buycount - 1) * increment;
                            }
                            break;
                    }
                    decimal invoiceCount = 0;
                    // The invoice amount that BindPage computed is included whether or not the
                    // invoice box is checked.
                    if (!string.IsNullOrEmpty(txtInvoiceMonery.Text)) {
                        invoiceCount = Convert.ToDecimal(txtInvoiceMonery.Text);
                    }

                    // With invoice 3, delivery 14, unit price 50 and 3 units, the total is 3 + 14
                    // + 150 = 167. It is stored in hfTotalMoney so the page can use it after load.
                    decimal count = invoiceCount + deliverCount + m_Price * buycount;
                    hfTotalMoney.Value = count.ToString();//初始化HiddenField的值，即全局商品总金额
                    allCount = count;
                    ddlCoupon.Items.Clear();
                    // Fetches the buyer's usable coupons for this product, user group and seller
                    // scope. A null table leaves the dropdown empty with no placeholder.
                    DataTable dt = UserUseCouponMethod(user.UserName, m_ProductID, "use","myself",user.GroupID.ToString());
                    if (dt!=null) {
                        for (int i = 0; i < dt.Rows.Count; i++) {
                            decimal couponParvalue = Convert.ToDecimal(dt.Rows[i]["NeedsMoney"].ToString());
                            // A coupon is offered only if the total reaches its NeedsMoney
                            // threshold. With a total of 167, a coupon needing 100 is listed and
                            // one needing 200 is not. Each item shows CouponNum and
                            // CouponParvalue, and its value is the CouponItemID that the order
                            // records.
                            if (allCount >= couponParvalue ) {
                                Product_Need_Coupon.Style["display"] = "block";
                                ListItem item1 = new ListItem();
                                item1.Text = dt.Rows[i]["CouponNum"].ToString() + " -- " + dt.Rows[i]["CouponParvalue"].ToString();
                                item1.Value = dt.Rows[i]["CouponItemID"].ToString();
                                ddlCoupon.Items.Add(item1);
                            }
                        }
                        // The placeholder has an empty value, and the submit handler treats an
                        // empty value as "no coupon". It is inserted even when no coupon
                        // qualified, while the row stays hidden.
                        ListItem item2 = new ListItem("请选择", "");
                        ddlCoupon.Items.Insert(0, item2);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 判断是否游客 是游客的话 则不需要显示 管理地址连接.
    /// </summary>
    public void hideAddress() {
        // Guests are recognised only by this literal user name. For a guest the link to manage
        // saved addresses is hidden and the new-address block is shown.
        if (user.UserName == "游客") {
            manage_address_tr.Attributes.Add("style", "display:none;width:100%;");
            show_new_address.Attributes.Add("style", "display:block;width:100%;");
        }
    }

    /// <summary>
    /// Loads the product, stops with a message on each failed sale condition, and then fills the
    /// display controls. It also sets the type-specific price in m_Price and prepares the delivery
    /// and pay-type lists. It runs only on first load.
    /// </summary>
    protected void BindPage() {
        if (m_ProductID <= 0)
            WriteErrMsg("", Language.Get("Common/NotData"));
        // The id check and this lookup both use the "no data" message. The code goes on to read
        // Rows[0], so it assumes the product exists.
        DataTable dt = m_product.GetProductByID(m_ProductID);
        if (dt.Rows.Count <= 0) {
            WriteErrMsg("", Language.Get("Common/NotData"));
        }
        row = dt.Rows[0];
        m_SalerID = Convert.ToInt32(row["SalerID"]);//获取卖家ID
        // Promotion products (type 4) get a quantity box that cannot be edited.
        if (row["ProductType"].ToString() == "4") {
            Amount.Enabled = false;
        }
        // Both "False" and "0" are checked because a boolean column converts to "False" while a
        // numeric flag converts to "0". Either form on single sell or sale blocks the purchase.
        if (row["EnableSingleSell"].ToString() == "False" || row["EnableSingleSell"].ToString() == "0" || row["EnableSale"].ToString() == "False" || row["EnableSale"].ToString() == "0") // 检查产品是否上架/是否可以购买
            WriteErrMsg("", Language.Get("Shop/Product/EnableSale"));

        // LeftTime is the remaining sale time stored on the product. Zero or a negative value
        // means the sale has ended.
        if (Convert.ToInt32(row["LeftTime"]) <= 0) // 检查在售时间是否大于0
            WriteErrMsg("", Language.Get("Shop/Product/LeftTime"));

        if (Convert.ToInt32(row["Stocks"]) < 1) // 检查是否有库存
            WriteErrMsg("", Language.Get("Shop/Product/StocksLess"));

        // A start date in the future gives a negative number of seconds. For example, a start 60
        // seconds from now gives -60, which produces the "not started" message.
        DateTime StartTime = Convert.ToDateTime(row["BeginDate"]);
        double Secend = DateTime.Now.Subtract(StartTime).TotalSeconds;
        if (Secend < 0)
            WriteErrMsg("", Language.Get("Shop/Product/NotStartSale"));

        m_SalerID = Convert.ToInt32(row["SalerID"]);//获取卖家ID
        // Sellers cannot buy their own product. The branch below that handles the seller's own
        // product is therefore only reached if that message does not end the request.
        if (user.UserID == m_SalerID) // 检查购买者是自己
            WriteErrMsg("", Language.Get("Shop/Product/BuySelf"));
        //取产品是否已审批
        bool isProductApprove = Convert.ToBoolean(row["IsApprove"]);
        DateTime begintime = Convert.ToDateTime(row["BeginDate"].ToString());
        if (m_SalerID == user.UserID) { //类型为自己本人卖出商品
            if (!isProductApprove) {// 检查产品是否已审批
                ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('该商品还处在审核期间！')</script>");
            }
            if (begintime < DateTime.Now) {
                ClientScript.RegisterClientScriptBlock(typeof(Page), "", "<script>alert('销售时间未开始！')</script>");
            }
        }
        else {
            // Other buyers may see an unapproved product only if their group power string contains
            // allowproduceApproval. Without it, an unapproved product gives the "not approved"
            // message.
            string strtempGroupCode = user.GetGroupPower("GroupPower");
            if (!strtempGroupCode.Contains("allowproduceApproval")) {//操作为普通人卖出商品
                if (!isProductApprove) {// 检查产品是否已审批
                    WriteErrMsg("", Language.Get("Common/NoApprove"));
                }
            }
        }
        // Only the first image record is used. An empty ImgPath1 or no record at all falls back to
        // the default no-image picture.
        DataTable productImg = conn.GetDataTable("select * from HLShop_ProductImg where ProductID=" + m_ProductID);
        if (productImg != null && productImg.Rows.Count != 0) {
            if (!string.IsNullOrEmpty(productImg.Rows[0]["ImgPath1"].ToString()))
                ProductImage.ImageUrl = productImg.Rows[0]["ImgPath1"].ToString();
            else
                ProductImage.ImageUrl = "Skin/CommStyle/images/noneimg.jpg";
        }
        else {
            ProductImage.ImageUrl = "Skin/CommStyle/images/noneimg.jpg";
        }

        ProductImage.Attributes.Add("onload", "return MyResizeImage(this)");
        ProductName.Text = row["ProductName"].ToString();// 产品名称
        ProductName.NavigateUrl = "ShowProduct.aspx?ProductID=" + m_ProductID.ToString();
        // This sets the first display price, which the type switch below overwrites for types 1, 2
        // and 3. The invoice amount further down is computed from this first value.
        if (row["ProductType"].ToString() == "1" && Session["newprice"] != null) {
            ProductPrice.Text = Session["newprice"].ToString();
        }
        else {

            if (row["ProductType"].ToString() == "2") {
                ProductPrice.Text = row["CurrentPrice"].ToString();
            }
            else {
            ProductPrice.Text = row["StandPrice"].ToString();//容易出现问题
            }
        }
        CanBuy.Text = row["Stocks"].ToString();
        // A session buyStock value replaces the product's Stocks in the "can buy" label. It only
        // affects the display, because the submit handler checks the quantity against the database
        // stock.
        if (Session["buyStock"] != null) {
            CanBuy.Text = Session["buyStock"].ToString();
        }
        
        // A count query value that is missing or not an integer gives a quantity of 1, so
        // "?count=3" shows 3 and "?count=abc" shows 1. Auctions reset it to 1 further down.
        string count = Request.QueryString["count"];
        int newcount = 1;
        if (string.IsNullOrEmpty(count) || !int.TryParse(count,out newcount)) {
            Amount.Text = "1";
        }
        else {
            Amount.Text = newcount.ToString();
        }
        
        txtInvoiceHead.Text = user.UserName;
        txtInvoiceName.Text = ProductName.Text;
        string taxrate = row["TaxRate"].ToString();
        int buyCount = Convert.ToInt32(Amount.Text);
        // Invoice amount = displayed price × TaxRate percent × quantity. With a price of 50,
        // TaxRate 2 and 3 units, that is 50 × 2 × 0.01 × 3 = 3. Both strings must parse as doubles
        // or double.Parse throws.
        txtInvoiceMonery.Text = ((double.Parse(ProductPrice.Text) * double.Parse(taxrate) * 0.01) * buyCount).ToString();

        if (Convert.ToBoolean(row["NeedInvoice"])) {
            Product_Need_Invoice.Visible = true;
            // The checkbox text is a format string in the markup. Its {0} placeholder receives the
            // tax rate.
            Invoice_Need.Text=string.Format(Invoice_Need.Text,taxrate);
        }
        else {
            Product_Need_Invoice.Visible = false;
            // When the product needs no invoice the box is also unchecked. The submit handler then
            // sets no invoice type and sends 0 as the invoice flag.
            Invoice_Need.Checked = false;
        }

        // The chosen specification is stored in the session by another page. It travels in
        // HiddenField2 so the order can record it as GuiGe on submit.
        if (Session["GuiGe"] != null) {
            HiddenField2.Value = Session["GuiGe"].ToString();
        }

        ShowProType = row["ProductType"].ToString();// 产品活动类型
        switch (row["ProductType"].ToString()) {
            // A negotiated session price replaces StandPrice for fixed-price products.
            // HiddenField1 keeps a copy for the page.
            case "1":// 一口价
                ShowPrice.Visible = true;
                ShowAuction.Visible = false;
                TeamBuyPanel.Visible = false;
                ShowPromote.Visible = false;
                if (Session["newprice"] != null) {
                    m_Price = Convert.ToDecimal(Session["newprice"]);
                    HiddenField1.Value = Session["newprice"].ToString();
                }
                else {
                    m_Price = Convert.ToDecimal(row["StandPrice"]);
                }
                ProductPrice.Text = m_Price.ToString();
                TxtStardPrice.Text = m_Price.ToString();
                break;
            // An auction allows one unit only. The lowest acceptable bid is current price +
            // increment, so with CurrentPrice 100 and ImcrementPrice 5 all three labels show 105.
            // AuctionEndPrice is the field read back as the bid on submit.
            case "2":// 拍卖
                Amount.Text = "1";
                Amount.Enabled = false;
                m_Price = Convert.ToDecimal(row["CurrentPrice"]);
                Decimal auctionPrice = m_Price + Convert.ToDecimal(row["ImcrementPrice"]);
                AuctionCurrentPrice.Text = auctionPrice.ToString();
                AuctionCurrentPrice2.Text = auctionPrice.ToString();
                AuctionEndPrice.Text = auctionPrice.ToString();
                ProductPrice.Text = m_Price.ToString();
                ShowAuction.Visible = true;
                ShowPrice.Visible = false;
                TeamBuyPanel.Visible = false;
                ShowPromote.Visible = false;
                break;
            // A group buy shows one row per price tier ("bus") up to TeamNum. Each row has the
            // tier's name, price, target and remaining count. The TeamRecords row holds counts
            // already recorded for each tier.
            case "3":// 团购
                DataTable teamRecords = conn.GetDataTable("select * from HLShop_TeamRecords where ProductID=" + m_ProductID);
                int upCount = 0;
                int downCount = 0;

                decimal subScript = Convert.ToDecimal(row["StandPrice"]);//如果是团购并且没有参团团购预定金，则商品价格=标准价
                // With origin_buy=1 the buyer buys the item alone at StandPrice, and the tier
                // panel is hidden.
                if (Fetch.Get("origin_buy") == "1") {
                    //单独购买
                    m_Price = Convert.ToDecimal(row["StandPrice"]);//容易出现问题
                    ProductPrice.Text = m_Price.ToString();
                    TeamBuyPanel.Visible = false;
                }
                else {
                    decimal tempsubScript = MelneNex.Common.Text.ToDecimal(row["TempSubScriptionRate"]);
                    int teamnumber = Convert.ToInt32(row["TeamNum"]);
                    m_Price = Convert.ToDecimal(row["CurrentPrice"]);
                    //总共的团队个数
                    string sbtname = row["TeamName"].ToString();
                    if (teamnumber > 0) {
                        // Tier names are comma-separated and read by index i-1, so TeamName must
                        // hold at least TeamNum names or an index error is thrown.
                        string[] teamname = sbtname.Split(',');
                        DataTable table = new DataTable();
                        table.Columns.Add("ID");
                        table.Columns.Add("TeamName");
                        table.Columns.Add("Price");
                        table.Columns.Add("MemberNum");
                        table.Columns.Add("DiffNum");
                        for (int i = 1; i <= teamnumber; i++) {
                            if (teamRecords != null && teamRecords.Rows.Count > 0) {
                                upCount = Convert.ToInt32(teamRecords.Rows[0]["TeamNum" + i].ToString());
                            }
                            // Remaining = tier target − recorded count. For example, TeamNumber1
                            // 10 with 4 recorded shows 6 remaining.
                            if (Convert.ToInt32(row["TeamNumber" + i]) - upCount >= 0) {
                                downCount = Convert.ToInt32(row["TeamNumber" + i]) - upCount;
                            }
                            object[] newrow = new object[5] { i, teamname[i - 1], row["TeamPrice" + i], row["TeamNumber" + i], downCount };
                            table.Rows.Add(newrow);
                        }
                        repotherBus.DataSource = table;
                        repotherBus.DataBind();
                    }
                    else {
                        TeamBuyPanel.Visible = false;
                        otherChoice.Visible = false;
                    }

                    ProductPrice.Text = m_Price.ToString();
                    // The label shows StandPrice while m_Price holds CurrentPrice. A positive
                    // TempSubScriptionRate appends the deposit percentage, so 20 gives a "20%"
                    // deposit note after the price.
                    ProductPrice.Text = subScript.ToString();
                    if (tempsubScript > 0) {
                        ProductPrice.Text += "(预付定金：" + tempsubScript.ToString() + "%)";
                    }
                    ShowAuction.Visible = false;
                    ShowPrice.Visible = false;
                    TeamBuyPanel.Visible = true;
                    ShowPromote.Visible = false;
                }

                break;
            case "4":// 推广
                ShowPromote.Visible = true;
                ShowPrice.Visible = false;
                ShowAuction.Visible = false;
                TeamBuyPanel.Visible = false;
                m_Price = Convert.ToDecimal(row["StandPrice"]);
                TextBox_Promote.Text = m_Price.ToString();
                break;
            // An exchange costs points: NeedPresentExp × quantity. With 200 per unit and 2 units,
            // 400 points are needed. A buyer holding 350 gets a message giving the current points,
            // the points needed and the 50 missing, with a link back to the product.
            case "5": //换购
                ShowPrice.Visible = false;
                ShowAuction.Visible = false;
                TeamBuyPanel.Visible = false;
                ShowPromote.Visible = false;
                ShowNeedPresentExp.Visible = true;
                lblNeedPresentExp.Text = row["NeedPresentExp"].ToString();
                if (!string.IsNullOrEmpty(lblNeedPresentExp.Text)) {
                    int exp = Convert.ToInt32(lblNeedPresentExp.Text) * Convert.ToInt32(Amount.Text);
                    if (exp > user.UserEP) {
                            WriteErrMsg("", "您的积分不足!您当前的积分为" + user.UserEP + "，所需积分是" + exp + "，还差" + (exp - user.UserEP) + "积分!", "ShowProduct.aspx?productid="+m_ProductID);
                    }  
                }

                
                break;

            // Any other type is priced at StandPrice and leaves the panel visibility as set in the
            // markup.
            default:
                m_Price = Convert.ToDecimal(row["StandPrice"]);
                break;
        }

        //运费承担方式
        m_deliverPayType = row["DeliverPayType"].ToString();
        // Delivery data is needed only when the pay type is not "0". A non-numeric DeliverType
        // stops with a message before the Convert below, which would otherwise throw.
        if (m_deliverPayType != "0") {
            if (!MelneNex.Common.Text.IsNumber(row["DeliverType"].ToString())) {
                WriteErrMsg("", Language.Get("Shop/Product/DeliverTypeErr"));
            }
            Delive_Type_ID = Convert.ToInt32(row["DeliverType"]);
        }
        // The hidden field carries the pay type across postbacks. The address and fashion handlers
        // and the submit handler read it because m_deliverPayType is not kept.
        hfdeliverPayType.Value = m_deliverPayType;
        switch (m_deliverPayType) {
            case "0":
                DroDeliverPayType.Text = Language.Get("Shop/Deliver/DeliverPayType/Type0");
                confirDeliver.Visible = false;
                break;
            case "1":
                DroDeliverPayType.Text = Language.Get("Shop/Deliver/DeliverPayType/Type1");
                break;
            case "2":
                DroDeliverPayType.Text = Language.Get("Shop/Deliver/DeliverPayType/Type2");
                break;
        }
        //发送方式
        if (hfdeliverPayType.Value != "0") {
            ArrayList al = shop_deliver.GetDeliverFashionName(Delive_Type_ID);
            rblDeliverFashion.Items.Clear();
            if (al != null) {
                for (int i = 0; i < al.Count; i++) {
                    string deliverfashionname = al[i].ToString();
                    string[] names = deliverfashionname.Split('|');
                    if (names.Length > 1) {
                        ListItem item = new ListItem();
                        item.Text = names[1].ToString();
                        item.Value = deliverfashionname;
                        rblDeliverFashion.Items.Add(item);
                    }
                }
            }
            if (rblDeliverFashion.Items.Count > 0) {
                rblDeliverFashion.Items[0].Selected = true;
                shop_deliver.GetDeliverTypeInfoByFashionName(rblDeliverFashion.SelectedValue, deliverType);
            }
        }
        //绑定支付方式
        string paytype = Text.CheckNumList(row["PayType"].ToString());//允许用户使用的支付方式


        MelneNex.Web.Shop_PayType paytypebll = new MelneNex.Web.Shop_PayType(this.conn);
        // Lists the pay types the seller has not disabled. The product's own PayType column is
        // read above but does not filter this list.
        DataTable paytypedt = paytypebll.GetUnDisabledPayTypeByUserID(m_SalerID);
       
        string sellerPaytType = row["PayType"].ToString();
        PayType.DataSource = paytypedt;
        dt.Dispose();
        PayType.DataBind();//这段有可能引起错误，当卖家的权限发生变化时。
        // Guests cannot use the mall-balance option. Its panel is looked up inside the first child
        // control of PayType, so at least one control must have been rendered.
        if (user.UserName == "游客")
        {
            Panel TRMallPay = (Panel)PayType.Controls[0].FindControl("TRMallPay");
            TRMallPay.Visible = false;
        }
    }

    /// <summary>
    /// Submit handler. The page's first-load fields are empty on postback, so it reads the product
    /// again, checks availability, quantity and address again, and works out the price for the
    /// product type. It then calls AddOrder and runs the follow-ups for that type. The control
    /// values read here (Amount, deliverType, coupons, AuctionEndPrice, lblNeedPresentExp) come
    /// from view state or the posted form.
    /// </summary>
    protected void ImageButton1_Click(object sender, CommandEventArgs e) {

        // A guest can only pay through a pay type bound by BindPage, so an empty PayType list
        // blocks guest orders.
        if (user.UserName=="游客") {
            if(!IsExistPayType())
            {
                WriteErrMsg("", "该卖家没有设置有支付方式无法购买！");
            }
        }

        MelneNex.Web.Shop.CreateOrder o = new MelneNex.Web.Shop.CreateOrder(this.conn);
        if (m_ProductID <= 0)
            WriteErrMsg("", Language.Get("Common/NotData"));
        DataTable dt = m_product.GetProductByID(m_ProductID);

        if (dt.Rows.Count <= 0) {
            WriteErrMsg("", Language.Get("Common/NotData"));
        }
        // Read again on each submit because the row from BindPage is not kept across the postback.
        DataRow odr = dt.Rows[0];
        m_SalerID = Convert.ToInt32(odr["SalerID"]);//卖家ID

        string unitname = "";//产品单位

        if (odr["PUnit"] != DBNull.Value) {
            unitname = odr["PUnit"].ToString();
        }

        string productname = odr["ProductName"].ToString();//产品名称
        int shopid = Convert.ToInt32(odr["ShopID"]);//分类ID

        string buyname = user.UserName;
        string productType = odr["ProductType"].ToString();// 产品类型

        //卖家
        MelneNex.Web.UserBll userbll = new MelneNex.Web.UserBll(this.conn);
        string salename = userbll.GetUserNameByID(m_SalerID);


        string invoiceType = RadioButtonList_InvoiceType.SelectedValue;
        string contacterName = ContacterName.Text;
        string mobilePhone = this.mobilePhone.Text;
        string homePhone = this.homePhone.Text;
        string address = this.Address.Text;
        string remark = Remark.Text;
        string email = Email.Text;
        string zipCode = this.zipCode.Text;

        string provice = StaticFunApp.GetSelectValue(ddlProvince);
        string city = StaticFunApp.GetSelectValue(ddlCity);
        string area = "";
        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(ddlArea))) {
            area = StaticFunApp.GetSelectValue(ddlArea);
        }

        // When a saved address is selected, its fields replace the typed ones. The area is not
        // overridden and still comes from ddlArea.
        if (my_receive_address.SelectedValue != "") {
            MelneNex.Web.Shop_Address addressbll = new MelneNex.Web.Shop_Address(this.conn);
            DataTable address_dt = addressbll.GetAddressByID(Convert.ToInt32(my_receive_address.SelectedValue), m_BuyUserID);
            if (address_dt.Rows.Count > 0) {
                contacterName = address_dt.Rows[0]["UserName"].ToString();
                provice = address_dt.Rows[0]["Province"].ToString();
                city = address_dt.Rows[0]["City"].ToString();
                mobilePhone = address_dt.Rows[0]["MobilePhone"].ToString();
                homePhone = address_dt.Rows[0]["ConectPhone"].ToString();
                address = address_dt.Rows[0]["Address"].ToString();
                zipCode = address_dt.Rows[0]["ZipCode"].ToString();
                email = address_dt.Rows[0]["Email"].ToString();
            }
        }
        //运费相关信息
        MelneNex.Web.Shop_DeliverType deliver = new MelneNex.Web.Shop_DeliverType(this.conn);
        bool receiverMethod = false;
        string deliverName = "";//货物运输公司
        decimal deliverCharge = 0;//首次运费
        decimal increCharge = 0;//相邻次运费
        int deliverTypeID = 0;
        if (odr["DeliverType"] != DBNull.Value) {
            deliverTypeID = Convert.ToInt32(odr["DeliverType"].ToString());//运送方式ID
        }
        string deliverMethodName = "";
        string deliverPayType = hfdeliverPayType.Value;
        // Reads the delivery charge the same way Page_Load does, and also the carrier name.
        // receiverMethod records whether any delivery item was chosen, which is required below
        // when the pay type is not "0". deliverMethodName keeps the whole selected string, which
        // is stored on the order.
        switch (deliverPayType) {
            case "0":
                break;
            default:
                string deliverchargecontent = "";
                #region 计算运送方式(首次相邻作废)
                for (int i = 0; i < deliverType.Items.Count; i++) {
                    if (deliverType.Items[i].Selected) {
                        deliverchargecontent = deliverType.SelectedValue;
                        receiverMethod = true;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(deliverchargecontent)) {
                    string[] allcontents = deliverchargecontent.ToString().Split('$');
                    deliverName = MelneNex.Web.Shop_DeliverType.GetDeliverChargeContentDetailByName("deliverName", allcontents);
                    string strprice = MelneNex.Web.Shop_DeliverType.GetDeliverChargeContentDetailByName("defaultPrice", allcontents);
                    if (!string.IsNullOrEmpty(strprice)) {
                        deliverCharge = StaticFun.ToDecimal2(strprice);
                    }
                    string strincrement = MelneNex.Web.Shop_DeliverType.GetDeliverChargeContentDetailByName("deincrementPrice", allcontents);
                    if (!string.IsNullOrEmpty(strincrement)) {
                        increCharge = StaticFun.ToDecimal2(strincrement);
                    }

                    deliverMethodName = deliverchargecontent;
                }
                #endregion
                break;
        }

        // Throws a FormatException if the quantity text is not an integer. Zero or negative values
        // reach the quantity check below.
        int buyCount = Convert.ToInt32(Amount.Text);

        string deliverBillCode = "";
        bool invoiceType2 = Invoice_Need.Checked;//是否需要发票
        // 订单延期时间
        DateTime updateTime = System.DateTime.Now;

        decimal moneyReceipt = 0;
        int Status = 0;
        bool isAutoAdd = false;
        bool isPrepaid = false;

        decimal auctionEndPrice = 0;
        int teamBuyLeavel = 0;
        int OldOrderID = 0;
        int buyuserid = 0;
        // Becomes the product's new CurrentPrice after an auction bid. For group buys it is
        // replaced by the price of the chosen tier before it is written to the order.
        decimal currentPrice = Convert.ToDecimal(odr["CurrentPrice"]);
        decimal freeze = 0;


        // By operator precedence this reads as (no saved address and an empty name or address) or
        // an empty city. A saved address also sets city from its record, so only the typed-address
        // path can fail on city.
        if (my_receive_address.SelectedValue == "" && (ContacterName.Text == "" || Address.Text == "") || city == "") {
            WriteErrMsg("", Language.Get("Shop/Product/BuyAdrres"));
        }
        if (hfdeliverPayType.Value != "0") {
            if (!receiverMethod) {
                WriteErrMsg("", Language.Get("Shop/Deliver/DeliverTypeNull"));
            }
        }

        if (Convert.ToInt32(odr["LeftTime"]) <= 0) // 检查在售时间是否大于0
            WriteErrMsg("", Language.Get("Shop/Product/LeftTime"));

        if (buyCount <= 0) // 检查购物数量是否大于0
            WriteErrMsg("", Language.Get("Shop/Product/BuyQuantityErr"));

        // The stock check uses the database value, not the session buyStock shown on the page.
        if (Convert.ToInt32(odr["Stocks"]) < buyCount)  //检查库存是否不足
            WriteErrMsg("", Language.Get("Shop/Product/BuyStocksErr"));

        decimal startPrice, amopAuctionPrice; //根据拍卖产品动态配置部分订单变量
        MelneNex.Web.Shop_Order oder;
        DataTable oldDt;
        // Auction bid. It must be at least current + increment and above the start price. It is
        // then rounded down to a whole number of increments above the start: with start 100,
        // increment 5 and a bid of 118, (118 − 100) / 5 = 3.6 truncates to 3, giving 115.
        if (productType == "2") {// 拍卖产品
            m_Price = Convert.ToDecimal(AuctionEndPrice.Text);//拍卖二次截价

            startPrice = Convert.ToDecimal(odr["AuctionStartPrice"]);
            currentPrice = Convert.ToDecimal(odr["CurrentPrice"]);//出价当前价格
            amopAuctionPrice = Convert.ToDecimal(odr["ImcrementPrice"]);//出价附加价格

            if (m_Price < (currentPrice + amopAuctionPrice) || m_Price <= startPrice) {
                WriteErrMsg("", Language.Get("Shop/Product/AuctionPriceLow"));
            }
            //实际出价价格
            decimal resultPrice = decimal.Truncate(((m_Price - startPrice) / amopAuctionPrice));
            m_Price = auctionEndPrice = resultPrice * amopAuctionPrice + startPrice;

            oder = new MelneNex.Web.Shop_Order(this.conn);
            // Loads the leading bid order for this product and cycle, with a flag for whether the
            // auction needs a deposit. A buyer who already leads cannot bid again.
            oldDt = oder.GetMaxAuctionPriceByProductID(Convert.ToInt32(odr["ProductID"]),   Convert.ToInt32(odr["Cycle"]), Convert.ToDecimal(odr["TempSubScriptionRate"]) != 0);
            if (oldDt.Rows.Count > 0) {
                OldOrderID = Convert.ToInt32(oldDt.Rows[0]["OrderFormID"]);
                if (user.UserID == Convert.ToInt32(oldDt.Rows[0]["UserID"]))
                    WriteErrMsg("", Language.Get("Shop/Product/YouLeadErr"));
            }

            // No-deposit auction with automatic counter-bids. oldPrice is the leader's maximum, or
            // the start price. A higher maximum wins at one increment above the old one: old 115,
            // new 130, increment 5 gives 120, Status 1. A lower maximum loses at its own amount,
            // and the product price moves to new + increment. A tie stays at that amount.
            if (Convert.ToDecimal(odr["TempSubScriptionRate"]) == 0) {
                isAutoAdd = true;
                decimal oldPrice = startPrice;
                if (OldOrderID > 0)
                    oldPrice = Convert.ToDecimal(oldDt.Rows[0]["AuctionEndPrice"]);
                if (auctionEndPrice > oldPrice) {
                    Status = 1;
                    m_Price = currentPrice = oldPrice + amopAuctionPrice;
                }
                else if (auctionEndPrice < oldPrice) {
                    Status = 0;
                    m_Price = auctionEndPrice;
                    currentPrice = auctionEndPrice + amopAuctionPrice;
                }
                else if (auctionEndPrice == oldPrice) {
                    Status = 0;
                    m_Price = auctionEndPrice;
                    currentPrice = auctionEndPrice;
                }
            }
            else {
                // Deposit auction. A bidder whose earlier order in this cycle shows no payment is
                // sent to that order. A bidder who has already paid bids with the same counter-bid
                // rules and no new deposit.
                DataTable dtPreInfo = oder.GetLastOrder(m_ProductID, user.UserID, Convert.ToInt32(odr["Cycle"]));
                if (dtPreInfo.Rows.Count > 0) {
                    moneyReceipt = Convert.ToDecimal(dtPreInfo.Rows[0]["MoneyReceipt"]);
                    if (moneyReceipt <= 0)
                        WriteErrMsg("", Language.Get("Shop/Product/AuctionNotPay"), "/Member/Index.aspx?mainurl=Shop_BuyOrder.aspx?OrderFormNum=" + dtPreInfo.Rows[0]["OrderFormNum"]);
                }
                if (moneyReceipt > 0) {
                    isAutoAdd = true;
                    decimal oldPrice = startPrice;
                    if (OldOrderID > 0)
                        oldPrice = Convert.ToDecimal(oldDt.Rows[0]["AuctionEndPrice"]);
                    if (auctionEndPrice > oldPrice) {
                        Status = 1;
                        m_Price = currentPrice = oldPrice + amopAuctionPrice;
                    }
                    else if (auctionEndPrice < oldPrice) {
                        Status = 0;
                        m_Price = auctionEndPrice;
                        currentPrice = auctionEndPrice + amopAuctionPrice;
                    }
                    else if (auctionEndPrice == oldPrice) {
                        Status = 0;
                        m_Price = auctionEndPrice;
                        currentPrice = auctionEndPrice;
                    }
                }
                else {
                    // First deposit bid: freeze = bid × rate / 100, so 120 at 10% holds 12. A
                    // balance below that stops with a "top up your balance" message. isPrepaid
                    // makes the order take the deposit after creation.
                    freeze = m_Price * (Convert.ToDecimal(odr["TempSubScriptionRate"]) / 100);
                    if (user.Balance < freeze && freeze > 0)
                        WriteErrMsg("友情提示！", "您的帐户余额不足，请先充值！");

                    isAutoAdd = true;
                    decimal oldPrice = startPrice;
                    if (OldOrderID > 0)
                        oldPrice = Convert.ToDecimal(oldDt.Rows[0]["AuctionEndPrice"]);
                    if (auctionEndPrice > oldPrice) {
                        Status = 1;
                        m_Price = currentPrice = oldPrice + amopAuctionPrice;
                    }
                    else if (auctionEndPrice < oldPrice) {
                        Status = 0;
                        m_Price = auctionEndPrice;
                        currentPrice = auctionEndPrice + amopAuctionPrice;
                    }
                    else if (auctionEndPrice == oldPrice) {
                        Status = 0;
                        m_Price = auctionEndPrice;
                        currentPrice = auctionEndPrice;
                    }
                    isPrepaid = true;
                }
            }
            // An auction order expires at the product's EndDate, and its quantity is always 1
            // whatever was posted.
            updateTime = Convert.ToDateTime(odr["EndDate"]);
            buyCount = 1;
        }
        // Group buy, unless the buyer chose origin_buy. Tier choice "0" takes the top tier,
        // TeamNum. Otherwise the posted TeamBuyLeavel must be between 1 and TeamNum. The default
        // of 5 applies only if neither branch sets a value.
        if (productType == "3" && Fetch.GetOrPost("origin_buy") != "1") {// 团购产品
            MelneNex.Web.Shop_Product shop_product = new MelneNex.Web.Shop_Product();
            int teambeforemync = 0;//团购前期的商品ID条件符合的，总订单下单人数量
            int teamaftermync = 0;//团购后期的商品ID条件符合的，总订单下单人数量
            teamBuyLeavel = 5;
            string teamBuylev = "0";
            if (otherChoice.SelectedValue == "0") {
                teamBuyLeavel = Convert.ToInt32(odr["TeamNum"].ToString());
            }
            else {
                teamBuylev = Fetch.GetOrPost("TeamBuyLeavel");
                if (!string.IsNullOrEmpty(teamBuylev)) {
                    teamBuyLeavel = Convert.ToInt32(teamBuylev);
                    if (teamBuyLeavel < 1 || teamBuyLeavel > Convert.ToInt32(odr["TeamNum"].ToString())) {
                        WriteErrMsg("", "请选择团购时的巴士价项！");
                    }
                }
                else {
                    WriteErrMsg("", "请选择团购时的巴士价项！");
                }
            }
            // Counts the orders in the product's latest cycle, or the one before it when the
            // product is not JustAchievingMen, and compares the number with Remembereffect=1
            // against the total. If every order in that cycle has the flag set and there is at
            // least one, the buyer is told to wait and the handler returns.
            if (shop_product.JustAchievingMen(m_ProductID)) {//只需要达到要求的人数
                teambeforemync = conn.ExecuteCount("select count(*) from HLShop_Order where Cycle=(select max(Cycle) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID and b.ProductID=" + m_ProductID + ") and Remembereffect=1");
                teamaftermync = conn.ExecuteCount("select count(*) from HLShop_Order where Cycle=(select max(a.Cycle) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID and b.ProductID=" + m_ProductID + ")");
            }
            else {
                teambeforemync = conn.ExecuteCount("select count(*) from HLShop_Order where Cycle=(select max(Cycle-1) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID and b.ProductID=" + m_ProductID + ") and Remembereffect=1");
                teamaftermync = conn.ExecuteCount("select count(*) from HLShop_Order where Cycle=(select max(a.Cycle-1) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID and b.ProductID=" + m_ProductID + ")");
            }
            if (teambeforemync == teamaftermync && teamaftermync != 0) {//如果上一期的相同团购商品没有完成，则通知买家稍后再购买
                WriteErrMsg("友情提示！", "上期的团购卖家还在处理中，请稍后。。。");
                return;
            }
            // Unit price is the chosen tier's price. Deposit = price × quantity × rate / 100, so
            // TeamPrice3 80 with 2 units at 10% is 16, and that amount must be covered by the
            // balance.
            m_Price = Convert.ToDecimal(odr["TeamPrice" + teamBuyLeavel]);//采用最高团队购买价格
            freeze = m_Price * Convert.ToDecimal(buyCount) * (Convert.ToDecimal(odr["TempSubScriptionRate"]) / 100);
            if (freeze > 0) {
                if (user.Balance < freeze)
                    WriteErrMsg("友情提示！", "您的帐户余额不足，请先充值！");

                isPrepaid = true;//需要自动操作
            }
            updateTime = Convert.ToDateTime(odr["EndDate"]);
        }
        else if (Fetch.GetOrPost("origin_buy") == "1") {
            productType = "1";
        }
        if (productType == "3") {
            // Counted before the tier updates so AddCycle can compare them with the counts taken
            // afterwards.
            TeamBeforeCycleNum = conn.ExecuteCount("select count(*) from HLShop_Order as a left join HLShop_OrderItem as b on a.OrderFormID=b.OrderFormID where a.TradeType=3 and a.Teameffect=1 and b.ProductID=" + m_ProductID);
            TotalBeforeNumber = conn.ExecuteCount("select count(*) from HLShop_Order as a left join HLShop_OrderItem as b on a.OrderFormID=b.OrderFormID where a.TradeType=3 and a.Teameffect<>1 and b.ProductID=" + m_ProductID);
        }
        //如果是一口价商品
        if (productType == "1") {
            if (Session["newprice"] != null) {
                m_Price = Convert.ToDecimal(Session["newprice"]);
            }
            else {
                m_Price = MelneNex.Common.Text.ToDecimal(odr["StandPrice"].ToString());
            }//容易出现问题
        }
        if (productType == "4") {// 推广
            // Promotion products with a time-limited sale can be bought only once per buyer. The
            // unit price is StandPrice.
            if (o.UserOneSecondsKill(user.UserID, m_ProductID)) {
                WriteErrMsg("", "秒杀商品不能重复购买！");
            }
            m_Price = MelneNex.Common.Text.ToDecimal(odr["StandPrice"].ToString());
        }
        if (productType == "5") {// 换购
            m_Price = MelneNex.Common.Text.ToDecimal(odr["StandPrice"].ToString());
            // Points are checked again with the submitted quantity. The required points per unit
            // come from the label bound on first load. An empty label counts as 0.
            int exp = string.IsNullOrEmpty(lblNeedPresentExp.Text) ? 0 : Convert.ToInt32(lblNeedPresentExp.Text) * buyCount;
            if (exp > user.UserEP) {
                WriteErrMsg("", "您的积分不足!您当前的积分为" + user.UserEP + "，所需积分是" + exp + "，还差" + (exp - user.UserEP) + "积分!", "ShowProduct.aspx?productid=" + m_ProductID);
            }
        }

        o.UserID = user.UserID;// 买家ID
        o.BuyerName = user.UserName;
        o.SalerID = m_SalerID;// 卖家ID
        o.SalerName = salename;// 卖家
        o.ShopID = shopid;// 所属栏目
        o.TradeType = Convert.ToInt32(productType);// 产品类型
        o.Remark = remark;// 买家留言

        o.ContacterName = contacterName;// 联系名
        o.Province = provice;
        o.City = city;
        o.Area = area;
        o.Email = email;
        o.Mobile = mobilePhone;
        o.Phone = homePhone;
        o.Address = address;
        o.ZipCode = zipCode;
        o.Status = Status;
        // Goods total is unit price × quantity. Delivery and coupon are passed separately to
        // AddOrder.
        o.MoneyGoods = m_Price * buyCount;
        o.Cycle = Convert.ToInt32(odr["Cycle"]);
        o.TeamBuyLeavel = teamBuyLeavel;
        o.AuctionEndPrice = auctionEndPrice;
        o.UpdateTime = updateTime;
        o.DeliverTypeName = deliverName;
        o.DeliverPrice = deliverCharge;
        o.Increment = increCharge;
        o.DeliverTypeID = deliverTypeID;
        o.DeliverCharge = deliverMethodName;
        if (Invoice_Need.Checked) {
            o.InvoiceType = invoiceType;
        }
        // hfSelectPayType must hold an integer, or Convert throws before the order is created.
        o.SelectedPayType = Convert.ToInt32(hfSelectPayType.Value);
        o.GuiGe = HiddenField2.Value;
        // Auction and group orders are flagged single. Other types leave the default.
        if (productType == "2" || productType == "3") {
            o.isSingle = true;
        }

        int TicketID = 0;
        // Coupons are considered only if the coupon row was shown on first load. The last selected
        // item with a non-empty value wins, and the placeholder leaves TicketID at 0.
        if (Product_Need_Coupon.Style["display"] == "block") {
            for (int i = 0; i < ddlCoupon.Items.Count; i++) {
                if (ddlCoupon.Items[i].Selected) {
                    if (ddlCoupon.Items[i].Value != "") {
                        TicketID = Convert.ToInt32(ddlCoupon.Items[i].Value);
                    }
                }
            }
        }
        //增加订单
        bool addResult = o.AddOrder(m_ProductID, buyCount,  invoiceType2 ? 1 : 0, m_Price, deliverCharge, increCharge, TicketID);
        int OrderFormID = o.OrderFormID;// 订单ID
        deliverBillCode = o.OrderFormNum;// 订单编号
        if (addResult) {
            if (Invoice_Need.Checked) {
                int moneyreceipt = 0;
                try {
                    moneyreceipt = Convert.ToInt32(txtInvoiceMonery.Text);
                }
                catch (Exception) {


                }
            }

            int buyquantity = Convert.ToInt32(Amount.Text);

            // After an auction bid, both CurrentPrice and StandPrice of the product are set to the
            // new current price, so the next visitor's lowest bid is that price + increment.
            if (productType == "2") {
                MelneNex.Common.Conn connTb = this.conn;
                connTb.Execute("Update [HLShop_Product] Set CurrentPrice=" + currentPrice + ",StandPrice=" + currentPrice + " Where ProductID=" + m_ProductID);

                // The leading order is loaded again after the insert, and its OrderFormID (held in
                // buyuserid) is passed to the automatic counter-bid call. With Status 1 the
                // previous leader gets one automatic bid; otherwise the call receives the new
                // current price.
                if (isAutoAdd) { //自动加拍处理
                    oder = new MelneNex.Web.Shop_Order(this.conn);
                    oldDt = oder.GetMaxAuctionPriceByProductID(Convert.ToInt32(odr["ProductID"]), Convert.ToInt32(odr["Cycle"]), Convert.ToDecimal(odr["TempSubScriptionRate"]) != 0);
                    buyuserid = int.Parse(oldDt.Rows[0]["OrderFormID"].ToString());
                    if (buyuserid > 0) {
                        if (Status == 1) {
                            oder.AddAuctionOrderByAgent(buyuserid);//新参拍为领先后,自动给予上一位竞拍者一次自动出价机会
                        }
                        else {
                            oder.AddAuctionOrderByAgent(currentPrice, buyuserid, 0);
                        }
                    }
                }


                // The deposit worked out above is charged against the buyer's balance for this
                // order, using the shop's PayFee setting.
                if (isPrepaid) {//需要预付
                    MelneNex.Web.OrderAction orderInfo = new MelneNex.Web.OrderAction(conn);
                    orderInfo.ShopBankPayOrder(user.UserID, OrderFormID, freeze, "拍卖预付", 0, false, shopconfig["PayFee"].ToString(),0);
                }
            }
            else if (productType == "3") {
                //开始团购
                MelneNex.Web.Shop_Product shop_product = new MelneNex.Web.Shop_Product();
                int teamindex = 0;
                bool cycleSeparate = false;
                decimal tempSubScriptionRate = 0;//团购商品定金比例
                DataTable dttempSubScriptionRate = conn.GetDataTable("select TempSubScriptionRate from HLShop_Product where ProductID=" + m_ProductID);
                // The deposit rate is read again from the database. A rate of zero or less selects
                // the stock group-buy path in every check below.
                tempSubScriptionRate = Convert.ToDecimal(dttempSubScriptionRate.Rows[0]["TempSubScriptionRate"].ToString());

                dttempSubScriptionRate.Dispose();
                // Tier choice "1" uses the posted tier index; otherwise the top tier TeamNum is
                // used, matching the pricing above.
                if (otherChoice.SelectedValue == "1") {
                    if (!string.IsNullOrEmpty(Fetch.GetOrPost("TeamBuyLeavel"))) {
                        teamindex = Int32.Parse( Fetch.GetOrPost("TeamBuyLeavel"));
                    }
                }
                else {
                    DataTable teamnumberTable = conn.GetDataTable("select TeamNum from HLShop_Product where ProductID=" + m_ProductID);
                    int teamnumber = Int32.Parse(teamnumberTable.Rows[0]["TeamNum"].ToString());
                    teamindex = teamnumber;
                    teamnumberTable.Dispose();
                }
                if (teamindex > 0) {
                    if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                        // For stock group buys the chosen tier's running count grows by the
                        // quantity. Tier 2 with 3 units runs "TeamCurrentNumber2 =
                        // TeamCurrentNumber2 + 3".
                        string updateStr = "TeamCurrentNumber" + teamindex + " = TeamCurrentNumber" + teamindex + " + " + buyCount;

                        MelneNex.Common.Conn connTb = this.conn;
                        connTb.Execute("Update [HLShop_Product] Set " + updateStr + " Where ProductID=" + m_ProductID);

                    }
                }
                //开始统一处理各巴士价格人数
                string getTeamNumStr = "Select TempSubScriptionRate,TeamNum,TeamCurrentNumber1,TeamNumber1,TeamPrice1,TeamCurrentNumber2,TeamNumber2,TeamPrice2, TeamCurrentNumber3,TeamNumber3,TeamPrice3,TeamCurrentNumber4,TeamNumber4,TeamPrice4,TeamCurrentNumber5,TeamNumber5,TeamPrice5 From [HLShop_Product] Where ProductID=" + m_ProductID;

                //当前团队的人数统计都存储在HLShop_Product中
                DataTable TeamNumTable = conn.GetDataTable(getTeamNumStr);
                //所有巴士计划下单人数
                int oneTeamCurrentNum1 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamCurrentNumber1"]);
                int oneTeamCurrentNum2 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamCurrentNumber2"]);
                int oneTeamCurrentNum3 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamCurrentNumber3"]);
                int oneTeamCurrentNum4 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamCurrentNumber4"]);
                int oneTeamCurrentNum5 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamCurrentNumber5"]);
                //所有巴士达标下单人数
                int oneTeamNumber1 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamNumber1"]);
                int oneTeamNumber2 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamNumber2"]);
                int oneTeamNumber3 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamNumber3"]);
                int oneTeamNumber4 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamNumber4"]);
                int oneTeamNumber5 = Convert.ToInt32(TeamNumTable.Rows[0]["TeamNumber5"]);
                //所有巴士计划价格
                decimal oneTeamPrice1 = Convert.ToDecimal(TeamNumTable.Rows[0]["TeamPrice1"]);
                decimal oneTeamPrice2 = Convert.ToDecimal(TeamNumTable.Rows[0]["TeamPrice2"]);
                decimal oneTeamPrice3 = Convert.ToDecimal(TeamNumTable.Rows[0]["TeamPrice3"]);
                decimal oneTeamPrice4 = Convert.ToDecimal(TeamNumTable.Rows[0]["TeamPrice4"]);
                decimal oneTeamPrice5 = Convert.ToDecimal(TeamNumTable.Rows[0]["TeamPrice5"]);
                //团购时一共有的巴士个数
                int teamNumLimitBus = Convert.ToInt32(TeamNumTable.Rows[0]["TeamNum"]);
                //当前巴士购买人数
                int teamUserNum1 = 0;
                int teamUserNum2 = 0;
                int teamUserNum3 = 0;
                int teamUserNum4 = 0;
                int teamUserNum5 = 0;
                DataTable teamUserTable = conn.GetDataTable("select * from HLShop_TeamRecords where ProductID=" + m_ProductID);//存储上一期达到计划下单数
                if (teamUserTable != null && teamUserTable.Rows.Count > 0) {
                    // TeamRecords keeps one set of cumulative tier counts per product. Missing
                    // records leave every count at 0.
                    teamUserNum1 = Convert.ToInt32(teamUserTable.Rows[0]["TeamNum1"]);
                    teamUserNum2 = Convert.ToInt32(teamUserTable.Rows[0]["TeamNum2"]);
                    teamUserNum3 = Convert.ToInt32(teamUserTable.Rows[0]["TeamNum3"]);
                    teamUserNum4 = Convert.ToInt32(teamUserTable.Rows[0]["TeamNum4"]);
                    teamUserNum5 = Convert.ToInt32(teamUserTable.Rows[0]["TeamNum5"]);
                }
                teamUserTable.Dispose();
                //团购过程中用户所使用各巴士的人数，采用最大巴士价格
                if (otherChoice.SelectedValue == "1") {
                    if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                        switch (teamNumLimitBus) {
                            case 1:
                                teamUserNum1 = oneTeamCurrentNum1;
                                currentPrice = oneTeamPrice1;
                                break;
                            case 2:
                                if (teamindex == 1) {
                                    teamUserNum1 = oneTeamCurrentNum1;
                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    currentPrice = oneTeamPrice1;
                                }
                                else {

                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    currentPrice = oneTeamPrice2;
                                }
                                break;
                            case 3:
                                if (teamindex == 1) {
                                    teamUserNum1 = oneTeamCurrentNum1;
                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    currentPrice = oneTeamPrice1;
                                }
                                else if (teamindex == 2) {
                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    currentPrice = oneTeamPrice2;
                                }
                                else {
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    currentPrice = oneTeamPrice3;
                                }
                                break;
                            case 4:
                                if (teamindex == 1) {
                                    teamUserNum1 = oneTeamCurrentNum1;
                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    currentPrice = oneTeamPrice1;
                                }
                                else if (teamindex == 2) {
                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    currentPrice = oneTeamPrice2;
                                }
                                else if (teamindex == 3) {
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    currentPrice = oneTeamPrice3;
                                }
                                else {
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    currentPrice = oneTeamPrice4;
                                }
                                break;
                            case 5:
                                if (teamindex == 1) {
                                    teamUserNum1 = oneTeamCurrentNum1;
                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    teamUserNum5 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4 + oneTeamCurrentNum5;
                                    currentPrice = oneTeamPrice1;
                                }
                                else if (teamindex == 2) {
                                    teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    teamUserNum5 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4 + oneTeamCurrentNum5;
                                    currentPrice = oneTeamPrice2;
                                }
                                else if (teamindex == 3) {
                                    teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    teamUserNum5 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4 + oneTeamCurrentNum5;
                                    currentPrice = oneTeamPrice3;
                                }
                                else if (teamindex == 4) {
                                    teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                    teamUserNum5 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4 + oneTeamCurrentNum5;
                                    currentPrice = oneTeamPrice4;
                                }
                                else {
                                    teamUserNum5 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4 + oneTeamCurrentNum5;
                                    currentPrice = oneTeamPrice5;
                                }
                                break;
                        }
                    }
                }
                else {
                    // With the top-tier choice, only the top tier's cumulative count is set, to
                    // the sum of all running counts, and the order price is the top tier's.
                    if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                        switch (teamNumLimitBus) {
                            case 1:
                                teamUserNum1 = oneTeamCurrentNum1;
                                currentPrice = oneTeamPrice1;
                                break;
                            case 2:
                                teamUserNum2 = oneTeamCurrentNum1 + oneTeamCurrentNum2;
                                currentPrice = oneTeamPrice2;
                                break;
                            case 3:
                                teamUserNum3 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3;
                                currentPrice = oneTeamPrice3;
                                break;
                            case 4:
                                teamUserNum4 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4;
                                currentPrice = oneTeamPrice4;
                                break;
                            case 5:
                                teamUserNum5 = oneTeamCurrentNum1 + oneTeamCurrentNum2 + oneTeamCurrentNum3 + oneTeamCurrentNum4 + oneTeamCurrentNum5;
                                currentPrice = oneTeamPrice5;
                                break;
                        }
                    }
                }

                int currentTeamUserNum1 = 0;
                int currentTeamUserNum2 = 0;
                int currentTeamUserNum3 = 0;
                int currentTeamUserNum4 = 0;
                int currentTeamUserNum5 = 0;
                // Deposit group buy. The buyer's quantity goes into their own tier slot in
                // HLUser_RecordTeam, with the other slots at 0 and the tier recorded, as an update
                // or an insert depending on whether a record exists. The tier counters in the
                // product are not touched.
                if (tempSubScriptionRate > 0) {//预约团购
                    //团购过程中用户所使用各巴士的人数，采用最大巴士价格
                    switch (teamindex) {
                        case 1:
                            currentTeamUserNum1 = buyCount;
                            currentPrice = oneTeamPrice1;
                            break;
                        case 2:
                            currentTeamUserNum2 = buyCount;
                            currentPrice = oneTeamPrice2;
                            break;
                        case 3:
                            currentTeamUserNum3 = buyCount;
                            currentPrice = oneTeamPrice3;
                            break;
                        case 4:
                            currentTeamUserNum4 = buyCount;
                            currentPrice = oneTeamPrice4;
                            break;
                        case 5:
                            currentTeamUserNum5 = buyCount;
                            currentPrice = oneTeamPrice5;
                            break;
                    }
                    //更新购买用户的记录
                    if (shop_product.ExistUserTeamRecord(m_BuyUserID, m_ProductID)) {//用户有购买记录(一个连接内)
                        conn.Execute("Update HLUser_RecordTeam set TeamUserNum1=" + currentTeamUserNum1 + ",TeamUserNum2=" + currentTeamUserNum2 + ",TeamUserNum3=" + currentTeamUserNum3 + ",TeamUserNum4=" + currentTeamUserNum4 + ",TeamUserNum5=" + currentTeamUserNum5 + ",TeamLeavel=" + teamindex + " where UserID=" + m_BuyUserID + " and ProductID=" + m_ProductID);
                    }
                    else {
                        conn.Execute("insert into HLUser_RecordTeam([UserID],[ProductID],[TeamUserNum1],[TeamUserNum2],[TeamUserNum3],[TeamUserNum4],[TeamUserNum5],[TeamLeavel]) values(" + m_BuyUserID + "," + m_ProductID + "," + currentTeamUserNum1 + "," + currentTeamUserNum2 + "," + currentTeamUserNum3 + "," + currentTeamUserNum4 + "," + currentTeamUserNum5 + "," + teamindex + ")");
                    }
                }

                //更新当前巴士人数
                if (shop_product.ExistTeamRecord(m_ProductID)) {
                    conn.Execute("Update HLShop_TeamRecords set TeamNum1=" + teamUserNum1 + ",TeamNum2=" + teamUserNum2 + ",TeamNum3=" + teamUserNum3 + ",TeamNum4=" + teamUserNum4 + ",TeamNum5=" + teamUserNum5 + " where ProductID=" + m_ProductID + "");
                }
                else {
                    int resultnums = conn.Execute("insert into HLShop_TeamRecords ([TeamNum1],[TeamNum2],[TeamNum3],[TeamNum4],[TeamNum5],[ProductID]) values(" + teamUserNum1 + "," + teamUserNum2 + "," + teamUserNum3 + "," + teamUserNum4 + "," + teamUserNum5 + "," + m_ProductID + ")");
                }

                //发起团购完成后，更新上一次订单的价格
                int updateNUm = conn.Execute("Update [HLShop_Order] set AuctionEndPrice=" + currentPrice + ",Teameffect=0,Cycle=1 where OrderFormID=" + OrderFormID + " and TradeType=3");
                int currentOrderFormId = OrderFormID;
                shop_product.UpdateEachOrderFormID(currentOrderFormId, m_ProductID, currentPrice);//标示出上一期团购订单

                //判断团购数量是否满足人数
                int beforeTeamNum1 = 0;
                int beforeTeamNum2 = 0;
                int beforeTeamNum3 = 0;
                int beforeTeamNum4 = 0;
                int beforeTeamNum5 = 0;
                // Re-reads the counts just written, so the completion checks see this purchase.
                DataTable beforeTeamNumsTable = conn.GetDataTable("select * from HLShop_TeamRecords where ProductID=" + m_ProductID);
                if (beforeTeamNumsTable != null && beforeTeamNumsTable.Rows.Count > 0) {
                    DataRow beforeTeamNumsRow = beforeTeamNumsTable.Rows[0];
                    beforeTeamNum1 = Int32.Parse(beforeTeamNumsRow["TeamNum1"].ToString());
                    beforeTeamNum2 = Int32.Parse(beforeTeamNumsRow["TeamNum2"].ToString());
                    beforeTeamNum3 = Int32.Parse(beforeTeamNumsRow["TeamNum3"].ToString());
                    beforeTeamNum4 = Int32.Parse(beforeTeamNumsRow["TeamNum4"].ToString());
                    beforeTeamNum5 = Int32.Parse(beforeTeamNumsRow["TeamNum5"].ToString());
                }
                // Finds the highest tier whose cumulative count has reached its target. Its orders
                // and those of every lower tier are marked effective, and their counters are
                // reset. Higher tiers keep their count minus the reached tier's count. Example
                // with targets 5, 10, 20 and counts 6, 9, 12: only tier 1 is reached, so TeamNum2
                // becomes 3 and TeamNum3 becomes 6. Deposit products skip all of this.
                switch (teamNumLimitBus) {
                    case 1:
                        if (beforeTeamNum1 >= oneTeamNumber1) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);//HLShop_Order标记为已成功[0for前期团购，1for后期团购，9for集体成功团购]
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");//更新当前团购计划数量
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                            }
                        }
                        break;
                    case 2:
                        if (beforeTeamNum2 >= oneTeamNumber2) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                            }
                        }
                        else if (beforeTeamNum1 >= oneTeamNumber1) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum2 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum2");

                            }
                        }
                        break;
                    case 3:
                        if (beforeTeamNum3 >= oneTeamNumber3) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(3, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum3");
                            }
                        }
                        else if (beforeTeamNum2 >= oneTeamNumber2) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum3 - beforeTeamNum2, "HLShop_TeamRecords", "TeamNum3");
                            }
                        }
                        else if (beforeTeamNum1 >= oneTeamNumber1) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum2 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum3 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum3");

                            }
                        }
                        break;
                    case 4:
                        if (beforeTeamNum4 >= oneTeamNumber4) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(3, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(4, 1, m_ProductID);
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum4");
                            }
                        }
                        else if (beforeTeamNum3 >= oneTeamNumber3) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(3, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum4 - beforeTeamNum3, "HLShop_TeamRecords", "TeamNum4");

                            }
                        }
                        else if (beforeTeamNum2 >= oneTeamNumber2) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum3 - beforeTeamNum2, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum4 - beforeTeamNum2, "HLShop_TeamRecords", "TeamNum4");
                            }
                        }
                        else if (beforeTeamNum1 >= oneTeamNumber1) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum2 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum3 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum4 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum4");
                            }
                        }
                        break;
                    case 5:
                        if (beforeTeamNum5 >= oneTeamNumber5) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(3, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(4, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(5, 1, m_ProductID);
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber5");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum5");
                            }
                        }
                        else if (beforeTeamNum4 >= oneTeamNumber4) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(3, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(4, 1, m_ProductID);
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum5 - beforeTeamNum4, "HLShop_TeamRecords", "TeamNum5");
                            }
                        }
                        else if (beforeTeamNum3 >= oneTeamNumber3) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(3, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum4 - beforeTeamNum3, "HLShop_TeamRecords", "TeamNum4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum5 - beforeTeamNum3, "HLShop_TeamRecords", "TeamNum5");
                            }
                        }
                        else if (beforeTeamNum2 >= oneTeamNumber2) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);
                                shop_product.UpdateTeameffectOrder(2, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum3 - beforeTeamNum2, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum4 - beforeTeamNum2, "HLShop_TeamRecords", "TeamNum4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum5 - beforeTeamNum2, "HLShop_TeamRecords", "TeamNum5");
                            }
                        }
                        else if (beforeTeamNum1 >= oneTeamNumber1) {
                            if (tempSubScriptionRate <= 0) {//不需要预付定金的团购商品
                                shop_product.UpdateTeameffectOrder(1, 1, m_ProductID);

                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_Product", "TeamCurrentNumber1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, 0, "HLShop_TeamRecords", "TeamNum1");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum2 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum2");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum3 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum3");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum4 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum4");
                                shop_product.UpdateTeamProductorRecord(m_ProductID, beforeTeamNum5 - beforeTeamNum1, "HLShop_TeamRecords", "TeamNum5");
                            }
                        }
                        break;
                }

                #region//显示下一期的商品的时候才开始操作
                // Counted after tier completion so AddCycle can tell whether this purchase marked
                // any order effective.
                TeamAfterCycleNum = conn.ExecuteCount("select count(*) from HLShop_Order as a left join HLShop_OrderItem as b on a.OrderFormID=b.OrderFormID where TradeType=3 and Teameffect=1 and b.ProductID=" + m_ProductID);//
                TotalAfterNumber = conn.ExecuteCount("select count(*) from HLShop_Order as a left join HLShop_OrderItem as b on a.OrderFormID=b.OrderFormID where a.TradeType=3 and a.Teameffect<>1 and b.ProductID=" + m_ProductID);
                //增加Cycle
                AddCycle(OrderFormID);

                //分开订单是根据当前订单下的数量，判断是否要分开订单，分开的订单按满足最高团购数量的规格
                if (tempSubScriptionRate <= 0) {//现货团购
                    switch (teamNumLimitBus) {
                        case 2:
                            if (beforeTeamNum1 >= oneTeamNumber1 && beforeTeamNum2 < oneTeamNumber2) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 1)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            break;
                        case 3:
                            if (beforeTeamNum1 >= oneTeamNumber1 && beforeTeamNum2 < oneTeamNumber2 && beforeTeamNum3 < oneTeamNumber3) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 1)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            else if (beforeTeamNum2 >= oneTeamNumber2 && beforeTeamNum3 < oneTeamNumber3) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 2)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            break;
                        case 4:
                            if (beforeTeamNum1 >= oneTeamNumber1 && beforeTeamNum2 < oneTeamNumber2 && beforeTeamNum3 < oneTeamNumber3 && beforeTeamNum4 < oneTeamNumber4) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 1)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            else if (beforeTeamNum2 >= oneTeamNumber2 && beforeTeamNum3 < oneTeamNumber3 && beforeTeamNum4 < oneTeamNumber4) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 2)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            else if (beforeTeamNum3 >= oneTeamNumber3 && beforeTeamNum4 < oneTeamNumber4) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 3)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            break;
                        case 5:
                            if (beforeTeamNum1 >= oneTeamNumber1 && beforeTeamNum2 < oneTeamNumber2 && beforeTeamNum3 < oneTeamNumber3 && beforeTeamNum4 < oneTeamNumber4 && beforeTeamNum5 < oneTeamNumber5) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 1)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            else if (beforeTeamNum2 >= oneTeamNumber2 && beforeTeamNum3 < oneTeamNumber3 && beforeTeamNum4 < oneTeamNumber4 && beforeTeamNum5 < oneTeamNumber5) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 2)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            else if (beforeTeamNum3 >= oneTeamNumber3 && beforeTeamNum4 < oneTeamNumber4 && beforeTeamNum5 < oneTeamNumber5) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 3)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            else if (beforeTeamNum4 >= oneTeamNumber4 && beforeTeamNum5 < oneTeamNumber5) {
                                if (shop_product.JustCycleSeparates(m_ProductID, 4)) {//重置上一次Cycle序号
                                    cycleSeparate = true;
                                }
                            }
                            break;
                    }
                    // Holds the cycle number passed to the price update. It stays 0 when no
                    // matching order row is found.
                    int Temp_bf_cycle = 0;
                    if (cycleSeparate) {
                        DataTable beforeTeamBuyOrder = conn.GetDataTable("select top 1 Cycle from HLShop_Order where Cycle=(select max(Cycle-1) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID and b.ProductID=" + m_ProductID + ")");
                        if (beforeTeamBuyOrder != null && beforeTeamBuyOrder.Rows.Count > 0) {
                            Temp_bf_cycle = Int32.Parse(beforeTeamBuyOrder.Rows[0]["Cycle"].ToString());
                        }
                        beforeTeamBuyOrder.Dispose();
                    }
                    else {
                        DataTable beforeTeamBuyOrder = conn.GetDataTable("select top 1 Cycle from HLShop_Order where Cycle=(select max(Cycle) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID and b.ProductID=" + m_ProductID + ")");
                        if (beforeTeamBuyOrder != null && beforeTeamBuyOrder.Rows.Count > 0) {
                            Temp_bf_cycle = Int32.Parse(beforeTeamBuyOrder.Rows[0]["Cycle"].ToString());
                        }
                        beforeTeamBuyOrder.Dispose();
                    }
                    // For stock group buys, orders in that cycle are repriced to the highest
                    // reached tier from 2 upward. A reached tier 1 alone, or a single-tier
                    // product, gets no repricing call.
                    switch (teamNumLimitBus) {
                        case 1:
                            break;
                        case 2:
                            if (beforeTeamNum2 >= oneTeamNumber2) {
                                shop_product.AttimesUpdateTeamPrice(2, m_ProductID, Temp_bf_cycle, oneTeamPrice2);
                            }
                            break;
                        case 3:
                            if (beforeTeamNum3 >= oneTeamNumber3) {
                                shop_product.AttimesUpdateTeamPrice(3, m_ProductID, Temp_bf_cycle, oneTeamPrice3);
                            }
                            else if (beforeTeamNum2 >= oneTeamNumber2) {
                                shop_product.AttimesUpdateTeamPrice(3, m_ProductID, Temp_bf_cycle, oneTeamPrice2);
                            }
                            break;
                        case 4:
                            if (beforeTeamNum4 >= oneTeamNumber4) {
                                shop_product.AttimesUpdateTeamPrice(4, m_ProductID, Temp_bf_cycle, oneTeamPrice4);
                            }
                            else if (beforeTeamNum3 >= oneTeamNumber3) {
                                shop_product.AttimesUpdateTeamPrice(4, m_ProductID, Temp_bf_cycle, oneTeamPrice3);
                            }
                            else if (beforeTeamNum2 >= oneTeamNumber2) {
                                shop_product.AttimesUpdateTeamPrice(4, m_ProductID, Temp_bf_cycle, oneTeamPrice2);
                            }
                            break;
                        case 5:
                            if (beforeTeamNum5 >= oneTeamNumber5) {
                                shop_product.AttimesUpdateTeamPrice(5, m_ProductID, Temp_bf_cycle, oneTeamPrice5);
                            }
                            else if (beforeTeamNum4 >= oneTeamNumber4) {
                                shop_product.AttimesUpdateTeamPrice(5, m_ProductID, Temp_bf_cycle, oneTeamPrice4);
                            }
                            else if (beforeTeamNum3 >= oneTeamNumber3) {
                                shop_product.AttimesUpdateTeamPrice(5, m_ProductID, Temp_bf_cycle, oneTeamPrice3);
                            }
                            else if (beforeTeamNum2 >= oneTeamNumber2) {
                                shop_product.AttimesUpdateTeamPrice(5, m_ProductID, Temp_bf_cycle, oneTeamPrice2);
                            }
                            break;
                    }
                }
                #endregion
                //预付操作团购定金
                if (isPrepaid) {//预约团购时先进行定金预付操作
                    MelneNex.Web.OrderAction orderInfo = new MelneNex.Web.OrderAction(conn);
                    orderInfo.ShopBankPayOrder(user.UserID, OrderFormID, freeze, "订单预付", 0, false, "",0);
                }
            }
            else if (productType == "4") {
                // Promotion and exchange purchases reduce stock and count the sale through
                // UpdateProductField with the submitted quantity.
                UpdateProductField(buyquantity);
            }
            else if (productType == "5") {
                if (string.IsNullOrEmpty(lblNeedPresentExp.Text) == false)
                {
                        // Points move from the buyer to the seller. The buyer gets a "-" entry and
                        // the seller a "+" entry for the same amount: points per unit × quantity.
                        int exp1 = Convert.ToInt32(lblNeedPresentExp.Text) * Convert.ToInt32(Amount.Text);
                        MelneNex.Web.UserExpAction userExpAction = new MelneNex.Web.UserExpAction(conn);
                        userExpAction.AddUserExpSql(user.UserID,exp1, 0, "换购商品" + ProductName.Text + "消耗的积分", "-");
                        userExpAction.AddUserExpSql(m_SalerID,exp1, 1, "换购商品" + ProductName.Text + "获得的积分", "+");

                }
                UpdateProductField(buyquantity);
            }

            // A used coupon triggers notices: a site message to the order's seller, an email if
            // the buyer has an address, and an SMS if the buyer has a mobile number. Each one sets
            // its status flag on the coupon record, which is then saved.
            if (TicketID > 0) {
                MelneNex.Data.Bll.CouponItem code = new MelneNex.Data.Bll.CouponItem();
                MelneNex.Data.Model.CouponItem model = code.GetModel(TicketID);
                if (model != null) {
                    // All four mail settings are read before any check, so they must exist in the
                    // site config even when no email is sent.
                    var MailSmtpServer = config["MailSmtpServer"].ToString();
                    var MailServerUserName = config["MailServerUserName"].ToString();
                    var MailServerPassWord = config["MailServerPassWord"].ToString();
                    var MailServerFrom = config["MailServerFrom"].ToString();
                    string Title = "使用优惠券通知";
                    if (!string.IsNullOrEmpty(model.UseOrderID.ToString())) {
                        DataTable orderTable = getOrderByOrderId(model.UseOrderID.ToString());
                        if (orderTable.Rows.Count > 0) {
                            string ordernum = orderTable.Rows[0]["OrderFormNum"].ToString();
                            string context = user.UserName + "您好：您已经在订单号为" + ordernum + "，使用了编号为：" + model.CouponNum + "的优惠劵。";
                            model.MessageStatus = true;
                            string salername = orderTable.Rows[0]["SalerName"].ToString();
                            MelneNex.Web.MessageBll message = new MelneNex.Web.MessageBll(this.conn);
                            bool result = message.AddMessage(salername, "Users", Title, context, 0, 0, 1, 0, user.UserName, "", 1);
                            if (!string.IsNullOrEmpty(user.UserEmail)) {
                                string to_email = user.UserEmail;
                                model.EmailStatus = true;
                                MelneNex.Common.Email mail = new MelneNex.Common.Email();
                                bool b = mail.SendEmail(MailSmtpServer, MailServerUserName, MailServerPassWord, MailServerFrom, context, to_email, Title);
                            }
                            string phone = user.UserInforRes["MobilePhone"].ToString();
                            if (!string.IsNullOrEmpty(phone)) {
                                model.MobileStatus = true;
                                MelneNex.Common.MobileMessage mobile = new MelneNex.Common.MobileMessage();
                                bool b = mobile.Send(phone, context, user.UserName);
                            }
                            model.CouponItemID = TicketID;
                            int j = code.Update(model);
                        }
                    }
                }
            }
        }
        else {
            WriteErrMsg("", Language.Get("Common/Fail", o.ErrMsg));
        }
        // The session specification is also stored on the product's ShoppingCarGuige field after
        // the order.
        MelneNex.Web.Shop_Product shop_Product = new MelneNex.Web.Shop_Product();
        if (Session["GuiGe"] != null) {
            shop_Product.EditFieldProduct(m_ProductID, Session["GuiGe"].ToString(), "ShoppingCarGuige");
        }
        ClientRelation(shopid, "buyorder");//统计商品关联信息
        // Fixed price and group buy have their own success text. An auction gets the "leading"
        // text only with Status 1, and other types get the fixed-price text.
        string strSuccess = Language.Get("Shop/Product/BuySuccess1");
        if (productType == "1") strSuccess = Language.Get("Shop/Product/BuySuccess1");
        else if (productType == "2") {
            strSuccess = Status == 1 ? Language.Get("Shop/Product/BuySuccess2a") : Language.Get("Shop/Product/BuySuccess2c");
        }
        else if (productType == "3") strSuccess = Language.Get("Shop/Product/BuySuccess3a");


        // Marks the response as already expired so the browser does not reuse a cached copy. The
        // success message then links to the new order by its number.
        Response.Expires = 0;
        String strBuyUrl = "/Member/Index.aspx?mainurl=Shop_BuyOrder.aspx?OrderFormNum=" + deliverBillCode;
        WriteSuccessMsg("", strSuccess, strBuyUrl);
    }

    /// <summary>
    /// Adds one to BuyTimes and subtracts the quantity from Stocks in one update. BidTimes is
    /// incremented, or started at 1 when it is null, but only if the product query returns that
    /// column. Quantity 2 with a null BidTimes gives "...Stocks=Stocks-2,BidTimes=1".
    /// </summary>
    private void UpdateProductField(int productnum) {
        string bidSql = "";//竞拍次数累加
        string getinfo = "select BidTimes from HLShop_Product where ProductID=" + m_ProductID;
        DataTable dt = MelneNex.Web.Shop_Product.instance.GetProductByProductID(m_ProductID);
        if (dt.Rows.Count > 0) {
            if (dt.Columns.Contains("BidTimes")) {
                if (dt.Rows[0]["BidTimes"] != DBNull.Value) {
                    bidSql = ",BidTimes=BidTimes+1";
                }
                else {
                    bidSql = ",BidTimes=1";
                }
            }
        }
        conn.Execute("update HLShop_Product set BuyTimes=BuyTimes+1,Stocks=Stocks-" + productnum + bidSql + " where ProductID=" + m_ProductID);
    }
    /// <summary>
    /// 获取订单编号
    /// </summary>
    /// <param name="orderid"></param>
    /// <returns></returns>
    private DataTable getOrderByOrderId(string orderid) {
        DataTable dt = null;
        if (!string.IsNullOrEmpty(orderid)) {
            string sql = "select OrderFormNum,SalerName from HLShop_Order where OrderFormID=" + orderid;
            dt = conn.GetDataTable(sql);
        }
        return dt;
    }


    /// <summary>
    /// Lists the buyer's saved addresses as name plus province, city, area and street, with
    /// AddressID as the value. It selects the first one, switches the new/manage blocks depending
    /// on whether any exist, and fills the form from the selection.
    /// </summary>
    protected void BindAddress() {
        if (m_BuyUserID > 0) {
            my_receive_address.Items.Clear();
            MelneNex.Web.Shop_Address addressBll = new MelneNex.Web.Shop_Address(this.conn);
            DataTable dt = addressBll.GetAddressByUserID(m_BuyUserID);
            for (int i = 0; i < dt.Rows.Count; i++) {
                string tempprovice = dt.Rows[i]["Province"].ToString();
                string tempcity = dt.Rows[i]["City"].ToString();
                string temparea = dt.Rows[i]["CMArea"].ToString();
                string tempaddress = dt.Rows[i]["Address"].ToString();
                string temptotaladdress = tempprovice + tempcity + temparea + tempaddress;
                ListItem item = new ListItem(dt.Rows[i]["UserName"].ToString() + " " + temptotaladdress, dt.Rows[i]["AddressID"].ToString());
                my_receive_address.Items.Add(item);
            }
            if (my_receive_address.Items.Count > 0) {
                // Selecting the first saved address by default makes the submit handler use it
                // unless the buyer clears the selection.
                my_receive_address.Items[0].Selected = true;
            }
            if (dt.Rows.Count > 0) {
                show_new_address.Attributes.Add("style", "display:block;width:100%;");//显示新增地址
                manage_address_tr.Attributes.Add("style", "display:block;width:100%;");//显示管理地址
            }
            else {
                show_new_address.Attributes.Add("style", "width:100%;");//隐藏新增地址
                manage_address_tr.Attributes.Add("style", "display:none;width:100%;");//隐藏管理地址
            }
            dt.Dispose();
        }
        else {
            show_new_address.Attributes.Add("style", "width:100%;");//隐藏新增地址
            manage_address_tr.Attributes.Add("style", "display:none;width:100%;");//隐藏管理地址
        }
        BindAdressText();
    }
    /// <summary>
    /// Switches to entering a new address: every saved address is deselected, so the submit uses
    /// the typed fields, and the form is cleared in Add mode.
    /// </summary>
    protected void imgbtnNewAddAddress_Click(object sender, ImageClickEventArgs e) {
        show_new_address.Attributes.Add("style", "width:100%;");//隐藏新增地址
        if (my_receive_address.Items.Count > 0) {
            for (int i = 0; i < my_receive_address.Items.Count; i++) {
                my_receive_address.Items[i].Selected = false;
            }
            manage_address_tr.Attributes.Add("style", "display:block;width:100%;");//显示管理地址
        }

        ClearAddress();
    }
    /// <summary>
    /// Resetting the dropdowns to "" needs an empty-value item in each list, which the placeholders
    /// provide. Setting a value not in the list throws.
    /// </summary>
    private void ClearAddress() {
        ContacterName.Text = "";
        mobilePhone.Text = "";
        homePhone.Text = "";
        ddlProvince.SelectedValue = "";
        ddlCity.SelectedValue = "";
        ddlArea.SelectedValue = "";
        Address.Text = "";
        Email.Text = "";
        zipCode.Text = "";

        CmdNewAddress.Text = "添加";
        // Add/Edit mode lives in ViewState so CmdNewAddress_Click knows whether to insert or
        // update on a later postback.
        ViewState["AddEdit"] = "Add";
        // With the province cleared, the delivery items are selected again for an empty province.
        shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value, StaticFunApp.GetSelectValue(ddlProvince), deliverType);
    }
    protected void my_receive_address_SelectedIndexChanged(object sender, EventArgs e) {
        show_new_address.Attributes.Add("style", "display:block;width:100%;");//隐藏新增地址
        BindAdressText();
    }
    /// <summary>
    /// Fills the form from the selected saved address and switches to Edit mode, or clears the form
    /// in Add mode when nothing is selected. The lists are refilled before each SelectedValue is
    /// set because a value missing from a list throws.
    /// </summary>
    protected void BindAdressText() {
        if (my_receive_address.SelectedValue != "") {
            MelneNex.Web.Shop_Address addressBll = new MelneNex.Web.Shop_Address(this.conn);
            DataTable dt = addressBll.GetAddressByID(Convert.ToInt32(my_receive_address.SelectedValue), m_BuyUserID);
            if (dt.Rows.Count > 0) {
                string tcontacterName = dt.Rows[0]["UserName"].ToString();
                string tprovice = dt.Rows[0]["Province"].ToString();
                string tcity = dt.Rows[0]["City"].ToString();
                string tarea = "";
                if(dt.Columns.Contains("CMArea")){
                    if(dt.Rows[0]["CMArea"]!=DBNull.Value){
                        tarea = dt.Rows[0]["CMArea"].ToString();
                    }
                }
                string tmobilePhone = dt.Rows[0]["MobilePhone"].ToString();
                string thomePhone = dt.Rows[0]["ConectPhone"].ToString();
                string taddress = dt.Rows[0]["Address"].ToString();
                string tzipCode = dt.Rows[0]["ZipCode"].ToString();
                string temail = dt.Rows[0]["Email"].ToString();
                ContacterName.Text = tcontacterName;
                mobilePhone.Text = tmobilePhone;
                homePhone.Text = thomePhone;
                ddlProvince.SelectedValue = tprovice;
                // Order matters: cities are loaded for the new province before the city is set,
                // and areas are loaded with GetArea for that city before the area is set.
                BindCity();
                BindArea();
                ddlCity.SelectedValue = tcity;
                GetArea();
                ddlArea.SelectedValue = tarea;
                Address.Text = taddress;
                Email.Text = temail;
                zipCode.Text = tzipCode;

                CmdNewAddress.Text = "修改";
                ViewState["AddEdit"] = "Edit";
                // Delivery items are selected again for the address's province, so the charge
                // matches where the goods are sent.
                shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value, StaticFunApp.GetSelectValue(ddlProvince), deliverType);
            }

        }
        else {
            ClearAddress();
        }
    }
    /// <summary>
    /// At least one of mobile or home phone must be filled in. Otherwise a message box is shown and
    /// false is returned.
    /// </summary>
    private bool CheckInput() {
        bool bl = true;
        if (string.IsNullOrEmpty(mobilePhone.Text) && string.IsNullOrEmpty(homePhone.Text)) {
            MessageBox.Show(this, "手机号码和电话号码至少填写一个！");
            bl = false;
        }

        return bl;
    }
    /// <summary>
    /// Saves the address form. Add mode inserts a new address unless the buyer already has the
    /// maximum of 10. Edit mode updates the selected address, or address 0 if none is selected. The
    /// list is then rebound.
    /// </summary>
    protected void CmdNewAddress_Click(object sender, EventArgs e) {
        if (CheckInput()) {
            string contacterName = ContacterName.Text;
            string mobilePhone = this.mobilePhone.Text;
            string homePhone = this.homePhone.Text;
            string address = this.Address.Text;
            string remark = Remark.Text;
            string email = Email.Text;
            string zipCode = this.zipCode.Text;
            string provice = StaticFunApp.GetSelectValue(ddlProvince);
            string city = StaticFunApp.GetSelectValue(ddlCity);
            string area = "";
            if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(ddlArea))) {
                area = StaticFunApp.GetSelectValue(ddlArea);
            }
            // The same address rule as the submit handler: a typed address needs a name and
            // street, and a city is always required.
            if (my_receive_address.SelectedValue == "" && (contacterName == "" || address == "") || city == "") {
                WriteErrMsg("", Language.Get("Shop/Product/BuyAdrres"));
            }
            MelneNex.Web.Shop_Address addressBll = new MelneNex.Web.Shop_Address(this.conn);
            if (ViewState["AddEdit"] != null) {
                string addEdit = ViewState["AddEdit"].ToString().Trim();
                if (addEdit == "Add") {
                    int MaxAddressCount = 10;
                    if (!addressBll.IsMaxCount(user.UserID, MaxAddressCount)) {
                        addressBll.InsertAddress(user.UserID, contacterName, address, zipCode, homePhone, mobilePhone, email, provice, city, area);
                    }
                }
                else if (addEdit == "Edit") {
                    int AddressID = 0;
                    if (!string.IsNullOrEmpty(my_receive_address.SelectedValue)) {
                        AddressID = StaticFun.ToInt32(my_receive_address.SelectedValue);
                    }
                    addressBll.UpdateAddress(user.UserID, contacterName, address, zipCode, homePhone, mobilePhone, email, AddressID, provice, city, area);
                }
            }
            BindAddress();
        }
    }
    //在线支付
    protected void PayOnLine(string Md5Key, string OnlinePayType, int OnlinePayTypeID, string DeliverPayType) {
    }
    //在线扣款

    protected void PayLiveLine() {
    }
    //在线购币
    protected void PayOnGoidCoin() {
    }
    /// <summary>
    /// Sets the Cycle of the new group order. rCycle counts all group orders for the product, cycle
    /// counts those with Teameffect 1, and the max Cycle is the base. For example, if every order
    /// is effective and TeamBefore equals TeamAfter, a max of 3 gives 4; if they differ, the order
    /// stays in 3.
    /// </summary>
    public void AddCycle(int OrderFormID) {
        int teamNewCycle = 0;
        int rCycle = conn.ExecuteCount("select count(*) from HLShop_Order as a left join HLShop_OrderItem as b on a.OrderFormID=b.OrderFormID where a.TradeType=3 and b.ProductID=" + m_ProductID);//HLShop_Order表团购每次Cycle值
        int cycle = conn.ExecuteCount("select count(*) from HLShop_Order as a left join HLShop_OrderItem as b on a.OrderFormID=b.OrderFormID where a.TradeType=3 and a.Teameffect=1 and b.ProductID=" + m_ProductID); ;
        DataSet lastCycle = conn.GetDataSet("select max(Cycle) as Cycle from HLShop_Order as a left join HLShop_OrderItem as b on a.OrderFormID=b.OrderFormID where a.TradeType=3 and b.ProductID=" + m_ProductID);
        if (lastCycle != null && lastCycle.Tables[0].Rows.Count > 0) {
            if (rCycle == cycle && cycle != 0) {//如果按照达标以后的团购价格进行购买，则在购买Cycle原本值上累加
                if (TeamAfterCycleNum == TeamBeforeCycleNum) {
                    teamNewCycle = Int32.Parse(lastCycle.Tables[0].Rows[0]["Cycle"].ToString()) + 1;
                }
                else {
                    teamNewCycle = Int32.Parse(lastCycle.Tables[0].Rows[0]["Cycle"].ToString());
                }
            }
            else {
                // When not every order is effective but no order changed during this purchase, the
                // next cycle starts only if exactly one non-effective order remains and there are
                // several orders in total. Otherwise the order joins the latest cycle.
                if (TeamAfterCycleNum == TeamBeforeCycleNum && TeamBeforeCycleNum != 0) {
                    if (TotalAfterNumber == 1 && rCycle > 1) {
                        teamNewCycle = Int32.Parse(lastCycle.Tables[0].Rows[0]["Cycle"].ToString()) + 1;
                    }
                    else {
                        teamNewCycle = Int32.Parse(lastCycle.Tables[0].Rows[0]["Cycle"].ToString());
                    }
                }
                else {
                    if (lastCycle.Tables[0].Rows.Count == 1) {
                        teamNewCycle = Int32.Parse(lastCycle.Tables[0].Rows[0]["Cycle"].ToString());
                    }
                    else {
                        teamNewCycle = Int32.Parse(lastCycle.Tables[0].Rows[0]["Cycle"].ToString()) + 1;
                    }
                }
            }
        }
        // Writes the new cycle to the order, restricted to group-buy orders. The value stays 0 if
        // the max query returned no table.
        conn.Execute("Update [HLShop_Order] set Cycle=" + teamNewCycle + " where OrderFormID=" + OrderFormID + " and TradeType=3");
    }

    /// <summary>
    /// True when PayType holds at least one bound pay type. The submit handler blocks guest orders
    /// when it is false.
    /// </summary>
    public bool IsExistPayType() {
        if (PayType.Items.Count > 0) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A new delivery fashion reloads its charge items and then selects one for the current
    /// province.
    /// </summary>
    protected void rblDeliverFashion_SelectedIndexChanged(object sender, EventArgs e) {
        string fashionname = rblDeliverFashion.SelectedValue;
        if (!string.IsNullOrEmpty(fashionname)) {
            shop_deliver.GetDeliverTypeInfoByFashionName(fashionname, deliverType);
            shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value, StaticFunApp.GetSelectValue(ddlProvince), deliverType);
        }
    }
    #region 省市显示方法
    /// <summary>
    /// A province change first selects delivery by province, then reloads the cities. GetArea then
    /// leaves only the area placeholder, because the city list was just reset.
    /// </summary>
    protected void ddlProvince_SelectedIndexChanged(object sender, EventArgs e) {
        string selectProvince = StaticFunApp.GetSelectValue(ddlProvince);

        shop_deliver.SelectDeliverItemByProvince(hfdeliverPayType.Value, selectProvince, deliverType);
        GetCity();
        GetArea();
    }

    protected void ddlCity_SelectedIndexChanged(object sender, EventArgs e) {
        GetArea();
    }
    /// <summary>
    /// The lists are filled in dependent order: province, then city, then area.
    /// </summary>
    public void Bind() {
        BindProvince();
        BindCity();
        BindArea();
    }
    /// <summary>
    /// 绑定省
    /// </summary>
    protected void BindProvince() {
        DataTable dt = m_city.GetAllProvince();
        ddlProvince.Items.Clear();
        ListItem newitem = new ListItem(Language.Get("Common/Choose"), "");
        ddlProvince.Items.Add(newitem);
        ddlProvince.DataSource = dt;
        ddlProvince.DataTextField = "Province";
        ddlProvince.DataValueField = "Province";
        ddlProvince.DataBind();
        //设置上次选中省份

        string strprovince = StaticFunApp.GetSelectValue(ddlProvince);
        if (!string.IsNullOrEmpty(strprovince)) {
            foreach (ListItem item in ddlProvince.Items) {
                if (item.Value == strprovince) {
                    item.Selected = true;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 绑定市
    /// </summary>
    protected void BindCity() {
        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(ddlProvince))) {
            GetCity();
            //获得上次选中市

            foreach (ListItem item in ddlCity.Items) {
                if (item.Value == StaticFunApp.GetSelectValue(ddlCity)) {
                    item.Selected = true;
                    break;
                }
            }
        }
        else {
            ddlCity.Items.Clear();
            ddlCity.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));
        }
    }
    /// <summary>
    /// 通过省获取市
    /// </summary>
    protected void GetCity() {
        ddlCity.Items.Clear();
        ddlCity.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));
        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(ddlProvince))) {
            DataTable dt = m_city.GetCity(StaticFunApp.GetSelectValue(ddlProvince));
            if (dt != null && dt.Rows.Count > 0) {
                ddlCity.DataSource = dt;

                ddlCity.DataTextField = "city";
                ddlCity.DataValueField = "city";
                ddlCity.DataBind();
            }
        }
    }

    /// <summary>
    /// 加载县区
    /// </summary>
    protected void GetArea() {
        ddlArea.Items.Clear();
        ddlArea.Items.Insert(0, new ListItem(Language.Get("Common/Choose"), ""));

        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(ddlCity))) {
            DataTable dt = m_city.GetAllAreaByCity(StaticFunApp.GetSelectValue(ddlCity));
            if (dt != null && dt.Rows.Count > 0) {
                ddlArea.DataSource = dt;
                ddlArea.DataTextField = "area";
                ddlArea.DataValueField = "area";
                ddlArea.DataBind();
            }
        }
    }

    /// <summary>
    /// 绑定县区
    /// </summary>
    protected void BindArea() {
        if (!string.IsNullOrEmpty(StaticFunApp.GetSelectValue(ddlCity))) {
            GetArea();
            //获得上次选中县区

            foreach (ListItem item in ddlArea.Items) {
                if (item.Value.Equals(StaticFunApp.GetSelectValue(ddlArea))) {
                    item.Selected = true;
                    break;
                }
            }
        }
        else {
            ddlArea.Items.Clear();
            ddlArea.Items.Add(new ListItem(Language.Get("Common/Choose"), ""));
        }
    }
    #endregion
}
