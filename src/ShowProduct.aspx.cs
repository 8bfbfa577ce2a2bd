/*
 * Renders the storefront product detail page and handles the actions posted back from it. On the
 * first request, Page_Load checks that the product exists and has not expired. It then calls a
 * fixed sequence of loaders that query the database and fill literals, repeaters and hidden
 * fields. GetProductDetail must run first, because it sets ShopID, SalerID, Stocks and several
 * hidden fields that the later loaders and OutStockPower read. The postback handlers either insert
 * a buyer message or store the buy, cart and spec choices in Session and redirect. The
 * comment-filter and paging handlers rebuild the query string with the type, hascontent and page
 * values, which QueString, ValidateQueString and SetCommetnLink read back on the next request.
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
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using MelneNex.Common;
using MelneNex.Config;
using MelneNex.Web;
using MelneNex.Web.Shop;

public partial class ShowProduct : MelneNex.Web.Shop.Shop
{
    #region 定义变量
    /// <summary>
    /// Holds the shop ID taken from the product row in GetProductDetail. It stays 0 until that
    /// method runs, and GetProductByBuyTimes, ShowTopShopInfo, ShowShopClass and OutStockPower all
    /// depend on it.
    /// </summary>
    protected int ShopID = 0;
    protected int SkinID = 0;
    protected int ClassID = 0;
    protected string StyleSkin = "";
    protected decimal Price = 0;
    protected string PriceName = "";
    protected decimal CurrentPrice = 0;
    protected string ProductType = "";
    protected string Guarantee = "";
    protected string NeedInvoice = "";
    protected string PayType = "";
    /// <summary>
    /// GetProductDetail fills this from the Stocks column, not from a separate product-number
    /// column.
    /// </summary>
    protected string ProductNum = "0";
    protected string ProductSellNum = "";
    protected string Hits = "0";
    protected string ProductIntro = "";
    protected string StartDate = "";
    /// <summary>
    /// Stock is kept as text, and later checks compare it with the literal "0". A value such as
    /// "00" therefore does not count as out of stock in those checks.
    /// </summary>
    protected string Stocks = "0";
    protected string ProductPlace = "";
    protected string ProductStandard = "";  //0-新件，1-二手旧件，2-全新无包装
    protected string DeliverPayType = ""; // 0- 卖家承担，1-买家承担
    protected string ProductName = "";  //商品名称
    protected string OurrentPrice = "0"; //拍卖笔数
    protected string ProductImageUrl = "";   //商品图片
    protected string PUnit = "";  //商品单位
    protected string EnableSale = "";  //是否发布此商品
    protected string EnableSingleSell = ""; //是否允许单独销售
    protected string AutoPostBack = "";   //是否允许自动转贴
    protected string UploadFiles = "";  //商品相关文档
    /// <summary>
    /// GetProductDetail clamps this to 0 or more. It is forced to 0 when stock is "0", and may be
    /// replaced by UpdateAutoPostBack when it reaches 0 and the product has AutoPostBack set.
    /// </summary>
    protected int LeftTime = 0;  //销售结束还剩的天数
    protected string ProductSmallImageUrl = "";   //商品小图片
    protected string ProductModel = "";   //商品型号
    protected int SaleCrediet = 0;  //卖家信用度
    protected int BuyCrediet = 0;   //买家信用度
    protected string SalerName = ""; //卖家用户名
    protected DateTime BeginDate;  //商品发布日期
    protected DateTime EndDate;  //商品销售有效日期
    protected string MobilePhone = "";//商家手机
    protected string OrderNum = "";//订货量
    protected DateTime UpdateTime;
    protected DateTime RegTime;
    protected bool IntegraUse = false;
    protected int BuyTimes = 0;
    protected string ContantMe = "";
    protected string strColor = "";
    protected string strSize = "";
    protected string ChangeBigImg = "";
    /// <summary>
    /// Holds a CSS display value, "block" or "none". GetProductDetail switches it to "none" when
    /// the seller pays shipping or no numeric delivery template is set.
    /// </summary>
    protected string Deliver = "block";
    public string ShopImageUrl = "";
    public string Taobaowangwang = string.Empty;
    public string OICQ = string.Empty;
    protected string Story = "";
    protected string HasParameter = "0";
    public string SmallImageUrl;
    /// <summary>
    /// Defaults to the text "[]" when the product column is empty, so the page always receives a
    /// list literal rather than an empty string.
    /// </summary>
    public String prc_sp_valueDetail = "";
    public string prc_sp_title = "";
    public string IntProductType = "";
    public string showDeliverPayTypeDetail = "";
    public string CustomPrice = "";
    StringBuilder TeamBuyList;
    StringBuilder TeamBuyPrice;
    StringBuilder AuctionPrice;

    /// <summary>
    /// Holds a complete description meta tag, not just the text. GetProductDetail HTML-encodes the
    /// content before wrapping it in the tag.
    /// </summary>
    private string metaDescription;
    protected string description
    {
        get { return metaDescription; }
        set { metaDescription =  value ; }
    }

    /// <summary>
    /// Holds a complete keywords meta tag, built and encoded the same way as the description.
    /// </summary>
    private string metaKeyword;
    protected string keyword
    {
        get { return metaKeyword; }
        set { metaKeyword =  value ; }
    }
    /// <summary>
    /// Lazily created product helper that shares the page's conn. It is reused for UpdateHits,
    /// UpdateAutoPostBack and BindSaleCrediet.
    /// </summary>
    private MelneNex.Web.Shop_Product _shop_product = null;
    protected MelneNex.Web.Shop_Product m_shop_product
    {
        get
        {
            // The first access creates the helper and every later access returns the same
            // instance.
            if (_shop_product == null)
            {
                _shop_product = new MelneNex.Web.Shop_Product(conn);
                return _shop_product;
            }
            else
            {
                return _shop_product;
            }
        }
    }
    #endregion
    #region 产生的属性
    private int _productID = -1;
    public int ProductID
    {
        // Every get re-reads the "productid" request value through Fetch.Get. The backing field
        // only serves as TryParse's output, so the result always reflects the request, not the
        // setter.
        get
        {
            // A missing value gives 0 and so does a non-numeric one. For example "abc" yields 0,
            // while "42" yields 42.
            if (Fetch.Get("productid") == string.Empty)
            {
                return 0;
            }
            else if (int.TryParse(Fetch.Get("productid"), out _productID))
            {
                return _productID;
            }
            else
            {
                return 0;
            }
        }
        set { _productID = value; }
    }
    private int _salerID = -1;
    public int SalerID
    {
        // A value of -1 means "not loaded yet". The first get queries the product table and caches
        // the result. GetProductDetail and ShowTopShopInfo later overwrite it through the setter.
        get
        {
            if (!_salerID.Equals(-1))
            {
                return _salerID;
            }
            else
            {
                // The integer ProductID is concatenated directly into the lookup by primary key.
                DataTable dt_getSalerID = conn.GetDataTable("select SalerID from [HLShop_Product] where ProductID=" + ProductID);
                if (dt_getSalerID != null)
                {
                    if (dt_getSalerID.Rows.Count > 0)
                    {
                        // The field is set only when a row exists. For an unknown product it stays
                        // -1, which Page_Load checks before anything else.
                        _salerID = int.Parse(dt_getSalerID.Rows[0]["SalerID"].ToString());
                    }
                }
                dt_getSalerID.Dispose();

                return _salerID;
            }
        }
        set { _salerID = value; }
    }

    /// <summary>
    /// Number of comments per page. All page arithmetic in this class uses it as the divisor.
    /// </summary>
    public int EveryPageCount = 1;
    private int _CommentPageCount = -1;
    public int CommentPageCount
    {
        // Despite its name, this returns the total number of qualifying comments, not a number of
        // pages. Callers derive the page count by ceiling division, (count + EveryPageCount - 1) /
        // EveryPageCount; with 5 comments and a page size of 1 that gives 5 pages.
        get
        {
            if (!_CommentPageCount.Equals(-1))
            {
                return _CommentPageCount;
            }
            else
            {
                IDbDataParameter[] parameters = new IDbDataParameter[]{
                    conn.CreateParameter("@ProductID",DbType.Int32,ProductID),
                    conn.CreateParameter("@SalerID",DbType.Int32,SalerID)
                };
                // The joins and the QueString fragment are the same ones BindEvaluation uses. This
                // keeps the count consistent with the rows the comment list can show. Comments
                // written by the seller are excluded, and so are comments from locked users or
                // users without an info row.
                _CommentPageCount = conn.ExecuteCount(@"select count(*) 
                            from HLMall_Credit as a 
                            join HLShop_OrderItem as b on
                            a.OrderFormNum=b.OrderFormNum and b.ProductID=@ProductID and a.ValuerID<>@SalerID " + QueString() + @" join HL_UserInfo as d
                            on d.UserID = a.ValuerID
                            join HL_User as c
                            on c.UserID=a.ValuerID and c.IsLocked=0", parameters);
                return _CommentPageCount;
            }
        }
    }

    /// <summary>
    /// Row limit for the recent-sales list bound in GetBuyRecord.
    /// </summary>
    public int EveryPageSizeForBuyRecord = 2;
    private int _buyRecordCount = -1;
    public int BuyRecordCount
    {
        // Counts only orders with PayStatus 1 whose delivery has been marked received. The result
        // is cached after the first query, with -1 meaning "not loaded".
        get
        {
            if (!_buyRecordCount.Equals(-1))
            {
                return _buyRecordCount;
            }
            else
            {
                IDbDataParameter[] parameters = new IDbDataParameter[]{
                    conn.CreateParameter("@ProductID",DbType.Int32,ProductID)
                };
                _buyRecordCount = conn.ExecuteCount(@"select count(*)
                                            from HLShop_Order as a
                                            join  HLShop_OrderItem as b
                                            on a.OrderFormID=b.OrderFormID and a.PayStatus=1  
                                            join HLShop_Product as c 
                                            on   b.ProductID=c.ProductID and c.ProductID=@ProductID 
                                            join HLShop_DeliverItem as d 
                                            on a.OrderFormID=d.OrderID and d.Received=1", parameters);
                return _buyRecordCount;
            }
        }
    }

    public string SelectType
    {
        // Maps the radio buttons to the filter codes 1, 0 and -1. "2" means no filter, and
        // QueString ignores it because it accepts only the three score codes.
        get
        {
            if (GoodComment.Checked)
            {
                return "1";
            }
            else if (MiddleComment.Checked)
            {
                return "0";
            }
            else if (BadComment.Checked)
            {
                return "-1";
            }
            else
            {
                return "2";
            }
        }
    }

    private string _currentPage = "0";
    public string CurrentPage
    {
        // "0" means "not read yet". The value comes from the currentPage element's text, which
        // SetCommetnLink writes on the first request. Non-numeric text falls back to "1".
        get
        {
            if (!_currentPage.Equals("0"))
            {
                return _currentPage;
            }
            else
            {
                string pageString = currentPage.InnerText.Trim();
                int pageInt = 0;
                if (int.TryParse(pageString, out pageInt))
                {
                    // A parsed value of 0 is stored as "0", so the next get re-parses the element.
                    // NextLink_Click handles 0 explicitly.
                    _currentPage = pageInt.ToString();
                }
                else
                {
                    _currentPage = "1";
                }
                return _currentPage;
            }
        }
        set { _currentPage = value; }
    }

    private string provinceAndCity;
    public string ProvinceAndCity
    {
        get { return provinceAndCity; }
        set { provinceAndCity =  value ; }
    }
    public int EveryPageForMessage = 2;
    private int _messageCount = -1;
    public int MessageCount
    {
        // Counts only buyer-authored messages for this product. Seller replies are stored in the
        // same table with M_UserType 'saler' and are read separately by ShowReplyMessage.
        get
        {
            if (!_messageCount.Equals(-1))
            {
                return _messageCount;
            }
            else
            {
                IDbDataParameter[] parameters = new IDbDataParameter[]{
                    conn.CreateParameter("@ProductID",DbType.Int32,ProductID)
                };
                _messageCount = conn.ExecuteCount("select count(*) from  dbo.HLShop_Message where M_ProductID=@ProductID and M_UserType='buyer'", parameters);
                return _messageCount;
            }
        }
    }

    private string shopName;
    public string ShopName
    {
        get { return shopName; }
        set { shopName =  value ; }
    }

    private string shopAddress;
    public string ShopAddress
    {
        get { return shopAddress; }
        set { shopAddress =  value ; }
    }


    private string shopCity;
    public string ShopCity
    {
        get { return shopCity; }
        set { shopCity =  value ; }
    }

    /// <summary>
    /// ShowTopShopInfo fills this through the ShowShopInfoPower setter after scanning the shop
    /// group's power list.
    /// </summary>
    protected bool showShopInfoPower = false;
    public bool ShowShopInfoPower
    {
        get
        {
            return showShopInfoPower;
        }
        set { showShopInfoPower = value; }
    }

    private string showProType = "";
    public string ShowProType
    {
        get
        {
            return showProType;
        }
        set { showProType = value; }
    }
    #endregion

    /// <summary>
    /// The order of the calls inside the first-load branch matters. GetProductDetail sets ShopID,
    /// SalerID, hfStocks, HiddenField1 and HiddenField3, which the later loaders, SubmitMsg and
    /// OutStockPower read.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
        // SalerID stays -1 only when no product row matched ProductID.
        if (SalerID.Equals(-1))
        {
            WriteErrMsg("", MelneNex.Common.Language.Get("Common/NoData"), "");
        }
 
        // On postbacks nothing is reloaded here. The event handlers do their own work and mostly
        // redirect.
        if (!Page.IsPostBack)
        {
            // DateDiff in seconds from EndDate to now is negative only while EndDate is still in
            // the future. For example, an EndDate one hour ahead gives -3600, so the page renders;
            // an expired product shows the expiry message with a link to the product list.
            if (conn.ExecuteCount("select count(*) from HLShop_Product where DateDiff(s,EndDate,getdate())<0 and ProductID="+ProductID)>0)
            {
                GetProductDetail();

                // BindEvaluation and SetCommetnLink both read CommentPageCount. The first of them
                // to run caches it for the rest of the request.
                BindEvaluation();

                SetCommetnLink();

                SetSelectForComment();

                GetBuyRecord();

                GetProductByBuyTimes();

                GetFavouritePro();

                GetSalerDetail();

                GetMessage();

                GetProAndShopFav();

                ShowMessage();

                Page.Title = ProductName + " -- " + config["SiteName"];

                // ShowTopShopInfo resets SalerID to the shop owner's ID read from the shop table.
                ShowTopShopInfo(ShopID);
                ShowShopClass(ShopID);

                base.ClientRelation(ShopID, "browse");
                OutStockPower(ShopID);
            }
            else
            {
                WriteSuccessMsg("", "该商品已到期!", "/ProductList.aspx");
            }
        }
    }

    /// <summary>
    /// Posts a buyer's question to the seller. Guests, the seller themself, content over 400
    /// characters and a wrong validation code are all rejected before the insert.
    /// </summary>
    public void SubmitMsg(object sender, EventArgs e)
    {
        if (user.UserID < 1)
        {
            // Guests get a client-side alert built from the member language text, and nothing is
            // saved.
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "msg", "<script>alert('" + GetMemberLanguage("Common/NotLogin") + "');</script>");
            return;
        }
        else if (user.UserID == SalerID)
        {
            err_tips.Text = "不能给自己留言！";
            return;
        }


        // The parameters are created before validation runs. The receiver name comes from
        // HiddenField1, which GetProductDetail filled with the seller's user name on the first
        // load.
        IDbDataParameter[] parameters = new IDbDataParameter[]{
                conn.CreateParameter("@ProductID",DbType.Int32,ProductID),
            conn.CreateParameter("@Content",DbType.String,Message_Content.Value),
            conn.CreateParameter("@SenderName",DbType.String,user.UserName ?? ""),
            conn.CreateParameter("@ReceiverName",DbType.String,HiddenField1.Value ?? "")
        };



        // The limit is measured in .NET characters, so 400 Chinese characters are allowed.
        if (Message_Content.Value.Length > 400)
        {
            err_tips.Text = "内容字数不能超过400！";
            return;
        }

        // CheckValidateCode comes from the base page. On success the error label is cleared so an
        // earlier message disappears.
        if (!this.CheckValidateCode(CheckCode.Value))
        {
            err_tips.Text = MelneNex.Common.Language.GetAdminMsg("Login/CodeErr");
            return;
        }
        else
        {
            err_tips.Text = "";
        }

        if (user.UserID != SalerID)
        {
            // Inserts the message as a new buyer thread, with M_ReplayID 0, M_Type 0, M_ShopID 0
            // and M_Status 0, addressed to the seller. Execute returning fewer than one affected
            // row is treated as failure.
            if (conn.Execute(@"INSERT INTO [dbo].[HLShop_Message] ([M_ReplayID],[M_Type],[M_ProductID],[M_ShopID],[M_DateTime],[M_UserID],[M_Status],[M_Content],[M_ReceiverID],[M_SenderName],[M_ReceiverName],[M_UserType])
                       VALUES(0,0,@ProductID,0,GETDATE()," + user.UserID + ",0,@Content," + SalerID + ",@SenderName,@ReceiverName,'buyer')", parameters) < 1)
            {
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "msg", "<script>alert('发表失败！');</script>");
                return;
            }
        }
        else
        {
            return;
        }


        // The text and code fields are cleared and the message list is re-queried, so the new
        // message shows if it is among the newest EveryPageForMessage entries.
        Message_Content.Value = "";
        CheckCode.Value = "";
        GetMessage();

    }
    /// <summary>
    /// 显示留言框
    /// </summary>
    private void ShowMessage()
    {
        // Logged-in users see Message_Panel2 and guests see Message_Panel1; only one of the two is
        // visible at a time.
        if (user.CheckUserLogin())
        {
            Message_Panel2.Visible = true;
            Message_Panel1.Visible = false;
        }
        else
        {
            Message_Panel1.Visible = true;
            Message_Panel2.Visible = false;
        }
    }

    /// <summary>
    /// 显示店铺分类
    /// </summary>
    /// <param name="Shop_ID"></param>
    public void ShowShopClass(int Shop_ID)
    {
        // For a shop ID of 0 or less the category list is simply not bound.
        if (Shop_ID > 0)
        {
            // The SQL has no WHERE clause, so the " and a.shopID=" fragment becomes part of the
            // last join's ON condition. GROUP BY collapses the duplicate category rows that the
            // product join produces.
            string str = @"select a.ShopProductClassID,ShopProductClassName from HLShop_ProductLikeCategory as a 
                            join HLShop_Product as b on a.shopID=b.shopID join HLShop_Class as c on c.ClassID=b.ClassID ";
            string str1 = " and a.shopID=" + Shop_ID;
            string str2 = " group by a.ShopProductClassID,a.ShopProductClassName order by a.ShopProductClassID desc";
            string strWhere = str + str1 + str2;
            DataClassList.DataSource = conn.GetDataTable(strWhere);
            DataClassList.DataBind();
        }
    }

    #region 取得商品和店铺的热度
    /// <summary>
    /// 取得商品热度和店铺的热度
    /// </summary>
    private void GetProAndShopFav()
    {
        // Counts how many times this product has been added to favourites, restricted to F_Type 0
        // rows.
        IDbDataParameter[] parameters_Fav = new IDbDataParameter[]{
                conn.CreateParameter("@ProductID",DbType.Int32,ProductID)
            };
        DataTable dt_fav = conn.GetDataTable("select COUNT(*) as ProFav from [HLShop_MyFavourite] where F_Type=0 and F_ProductID=@ProductID ", parameters_Fav);
        // COUNT(*) always returns one row, so the literal is filled whenever the query succeeds. A
        // value of 0 still appears as "0".
        if (dt_fav != null && dt_fav.Rows.Count > 0)
        {
            ltrProductFav.Text = dt_fav.Rows[0]["ProFav"].ToString();
        }
    }
    #endregion
    #region 留言板管理
    /// <summary>
    /// Binds the newest EveryPageForMessage buyer messages, currently 2, in descending time order.
    /// The repeater is expected to call ShowReplyMessage for each thread's replies.
    /// </summary>
    private void GetMessage()
    {
        IDbDataParameter parameters_Message = conn.CreateParameter("@ProductID", DbType.Int32, ProductID);
        string strText = "select top " + EveryPageForMessage + " * from  dbo.HLShop_Message where M_ProductID=@ProductID and M_UserType='buyer' ORDER BY  M_DateTime Desc";
        Repeater3.DataSource = conn.GetDataTable(strText, parameters_Message);
        Repeater3.DataBind();
    }
    #endregion
    #region 商家信息
    /// <summary>
    /// 商家信息
    /// </summary>
    private void GetSalerDetail()
    {
        IDbDataParameter parameters_Saler = conn.CreateParameter("@SalerID", DbType.Int32, SalerID);
        // The registration date is returned only when ShopStatus is 1, while the name, address and
        // city are not filtered by status. The feedback counts ignore rows with JustSBCredit set.
        string strSql = @"select 
                        (select ShopImageUrl from HLShop_Shop where ShopOwnerID=@SalerID) as ShopImageUrl,
                        (select ShopName from HLShop_Shop where ShopOwnerID=@SalerID) as ShopName,
                        (select ShopRegDate from HLShop_Shop where ShopOwnerID=@SalerID and ShopStatus=1) as RegDate,
                        (select Province+'&nbsp'+City from HLShop_Shop where ShopOwnerID=@SalerID) as ProAndCity,
                        (select COUNT(*) from [HLShop_MyFavourite] 
                        where F_ShopID in (select ShopID  from HLShop_Shop where ShopOwnerID=@SalerID)) as FavouriteCou, 
                        (select COUNT(*) from HLShop_Product where EndDate>=GETDATE()
                        and EnableSale=1 and Stocks>0 and EnableSingleSell=1 and SalerID=@SalerID) as ProCount,
                        (select COUNT(*) from dbo.HLMall_Credit where JustSBCredit=0 and ByValuerID=@SalerID) as totalComm,
                        (select COUNT(*) from dbo.HLMall_Credit where CreditScore=1 and JustSBCredit=0 and ByValuerID=@SalerID) as GoodComm,
                        (select COUNT(*) from dbo.HLMall_Credit where CreditScore=0 and JustSBCredit=0 and ByValuerID=@SalerID) as MiddleComm,
                        (select COUNT(*) from dbo.HLMall_Credit where CreditScore=-1 and JustSBCredit=0 and ByValuerID=@SalerID) as BadComm,
                        (select ShopAddress from HLShop_Shop where ShopOwnerID=@SalerID) as Address,
                        (select City from HLShop_Shop where ShopOwnerID=@SalerID) as City ";
        DataTable dt_Saler = conn.GetDataTable(strSql, parameters_Saler);
        // A SELECT with no FROM always returns exactly one row, so this branch runs whenever the
        // query itself succeeds.
        if (dt_Saler != null && dt_Saler.Rows.Count > 0)
        {
            ShopImageUrl = dt_Saler.Rows[0]["ShopImageUrl"].ToString();
            ProvinceAndCity = dt_Saler.Rows[0]["ProAndCity"].ToString();
            // An empty location is replaced with a non-breaking space so the cell is not empty.
            if (ProvinceAndCity == "")
                ProvinceAndCity = "&nbsp;";
            ltrShopRegDate.Text = dt_Saler.Rows[0]["RegDate"].ToString();
            // "未知" is shown when no shop with ShopStatus 1 exists for the seller. In that case the
            // subquery yields NULL, which converts to an empty string.
            if (ltrShopRegDate.Text == "")
                ltrShopRegDate.Text = "未知";
            ltrFavouriteCou.Text = dt_Saler.Rows[0]["FavouriteCou"].ToString();
            ltrProCount.Text = dt_Saler.Rows[0]["ProCount"].ToString();
            int totalComment = Convert.ToInt32(dt_Saler.Rows[0]["totalComm"]);
            int GoodComment = Convert.ToInt32(dt_Saler.Rows[0]["GoodComm"]);
            int MiddleComment = Convert.ToInt32(dt_Saler.Rows[0]["MiddleComm"]);
            int BadComment = Convert.ToInt32(dt_Saler.Rows[0]["BadComm"]);
            ShopName = dt_Saler.Rows[0]["ShopName"].ToString();
            ShopAddress = dt_Saler.Rows[0]["Address"].ToString();
            ShopCity = dt_Saler.Rows[0]["City"].ToString();

            // The good-feedback percentage is formatted only when at least one rating exists,
            // which avoids a division by zero. For example, 7 good out of 9 gives 77.777…, which
            // GetPercent turns into "77.78%".
            if (totalComment != 0)
            {
                ltrGoodPercent.Text = GetPercent(((float)GoodComment / (float)totalComment * 100).ToString());
            }
            else
            {
                ltrGoodPercent.Text = "0%";
            }
        }
    }
    /// <summary>
    /// Rounds a numeric string to two decimals by reading the third decimal digit as text, then
    /// appends "%". Strings without a decimal point, or with two or fewer decimals, pass through
    /// unchanged: "100" becomes "100%" and "50.5" becomes "50.5%". An empty input becomes "0%".
    /// </summary>
    private string GetPercent(string pointValue)
    {
        if (string.IsNullOrEmpty(pointValue))
        {
            return "0%";
        }

        if (pointValue.IndexOf('.') > 0)
        {
            if (pointValue.Substring(pointValue.IndexOf('.') + 1).Length > 2)
            {
                // The digit right after the second decimal place decides whether to round up: 5 or
                // more adds 0.01 before truncation.
                if (Convert.ToInt32(pointValue.Substring(pointValue.IndexOf('.') + 3, 1)) >= 5)
                {
                    // Truncation uses the decimal-point position from the original string. For
                    // example, "66.666666" plus 0.01 is 66.676666, which is cut to "66.67";
                    // "12.344" has a 4 there and is simply cut to "12.34".
                    pointValue = (Convert.ToDouble(pointValue) + 0.01).ToString().Remove(pointValue.IndexOf('.') + 3);
                }
                else
                {
                    pointValue = pointValue.Remove(pointValue.IndexOf('.') + 3);
                }
            }
        }

        return pointValue + "%";
    }
    #endregion
    #region 销售排行
    /// <summary>
    /// 销售排行
    /// </summary>
    private void GetProductByBuyTimes()
    {
        // Stops when no product row was found for ProductID.
        if (SalerID.Equals(-1))
        {
            return;
        }

        // A correlated subquery: b.ProductID refers to the outer image table, so each product gets
        // its own quantity sum. It is NULL when the product has no Status 2 orders.
        string strA = @"(select sum(Quantity) from HLShop_OrderItem as c join HLShop_Order as d on c.ProductID=b.ProductID and  c.OrderFormNum=d.OrderFormNum  and d.Status=2) as BuyTimes,";
        string strSelect = " a.ProductID,a.ProductName,a.StandPrice,a.PUnit," + strA + "a.ProductImageUrl,a.Stocks,a.ShopID,a.SalerID,a.ProductPlace,a.ProductNum,a.ClassID,b.ImgPath1";
        // DateDiff in months equal to 0 keeps orders whose InputTime falls in the current calendar
        // month.
        string strInSalerId = @"select d.ProductID from HLShop_Order as c,HLShop_OrderItem as d where DateDiff(MM,c.InputTime,getdate())=0 and c.OrderFormID=d.OrderFormID group by d.ProductID";
        // The comma join with the image table keeps only products that have an image row. ShopID
        // must already have been set by GetProductDetail, or the list is empty.
        string strWhereSaler = "a.EndDate>=GETDATE() and a.EnableSale=1 and a.Stocks>0 and a.EnableSingleSell=1  and a.ProductID=b.ProductID and a.ProductID in (" + strInSalerId + ") and a.ShopID=" + ShopID;

        // The derived table is needed so the outer ORDER BY can use the BuyTimes alias. In SQL
        // Server, NULL totals sort last in descending order.
        string cmdText = @"select top 10 * from (select " + strSelect + " from  HLShop_Product as a,dbo.HLShop_ProductImg as b where " + strWhereSaler + ") as t order by BuyTimes Desc";

        DataTable dt_pro = conn.GetDataTable(cmdText);
        Repeater1.DataSource = dt_pro;
        Repeater1.DataBind();
        dt_pro.Dispose();
    }
    #endregion
    #region 卖家推荐
    /// <summary>
    /// 卖家推荐
    /// </summary>
    private void GetFavouritePro()
    {
        // Stops when no product row was found for ProductID.
        if (SalerID.Equals(-1))
        {
            return;
        }
        DataTable dt_fav = conn.GetDataTable(@"select top 10 a.*,b.ImgPath1,(select COUNT(*) from [HLShop_MyFavourite] where F_Type=0 and F_ProductID=a.ProductID) as Num 
                                    from  HLShop_Product as a
                                    join dbo.HLShop_ProductImg as b
                                    on a.EndDate>=GETDATE() and a.EnableSale=1 and a.Stocks>0 and a.EnableSingleSell=1  and a.SalerID=" + SalerID + @"  and a.ProductID=b.ProductID
                                    order by Num Desc");

        Repeater2.DataSource = dt_fav;
        Repeater2.DataBind();
        dt_fav.Dispose();
    }
    #endregion

    #region 团购，规格选择 by 2012-11-21
    /// <summary>
    /// 获取商品规格
    /// </summary>
    /// <param name="guigeTitle">规格标题</param>
    /// <param name="guigeValue">规格值</param>
    private void GetGuige(string guigeTitle, string guigeValue)
    {
        if (string.IsNullOrEmpty(guigeTitle) || string.IsNullOrEmpty(guigeValue) || guigeTitle.Length < 1 || guigeValue.Length < 1)
        {
            return;
        }


        string[] arrSpec = guigeValue.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        string strHtml = "";
        // Spec 1 always calls selectSpec with index 1. Every other spec gets spec_idx, which
        // starts at 2 and increases once per entry, including spec 1's entry. With "1:…|2:…", the
        // second selector therefore receives index 3.
        int spec_idx = 2;

        foreach (var s in arrSpec)
        {
            string[] spec = s.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            string values = spec[1].Trim();
            string[] specValue = values.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string specImage = "";
            // Only spec 1 can carry a "$" suffix after its value list.
            if (spec[0] == "1")
            {
                //规格值里有图片
                if (spec[1].IndexOf("$") > 0)
                {
                    // The two index adjustments cancel out: idxIm2 ends back at the "$" position.
                    // For example, "3,4$pic" keeps "3,4" as the value list.
                    int idxImage = spec[1].IndexOf("$");
                    int idxIm1 = idxImage;
                    int idxIm2 = idxImage;
                    if (idxIm1 + 1 > 0)
                    {
                        idxIm2 = idxIm1 + 1;
                    }

                    specImage = spec[1].Substring(idxIm1);

                    if (idxIm2 - 1 > 0)
                    {
                        idxIm2 = idxIm2 - 1;
                    }
                    string s1 = spec[1].Substring(0, idxIm2);
                    spec[1] = s1;
                }
            }


            // Trailing or leading commas are trimmed. An empty list, or one containing anything
            // besides digits, commas and whitespace, is replaced with "0", so only those
            // characters reach the IN clause.
            string strWhere = spec[1].Trim(',');
            if (strWhere == "")
                strWhere = "0";
            if (!Regex.IsMatch(strWhere, @"^[0-9,\s]+$"))
                strWhere = "0";
            int specID;
            // A non-numeric spec ID leaves specID at 0 after TryParse.
            int.TryParse(spec[0], out specID);
            DataTable dt = conn.GetDataTable(@"select a.*,b.sp_name from dbo.HLshop_spec_value as a
                                                  join HLShop_spec as b
                                                  on a.sp_id=b.sp_id and a.sp_id=" + specID + " and a.sp_value_id in (" + strWhere + ")");
            if (dt != null && dt.Rows.Count > 0)
            {
                string sp_name = dt.Rows[0]["sp_name"].ToString();
                // The spec named "颜色" is rendered as image swatches that use each value's
                // sp_value_image. All other specs are rendered as text links.
                if (sp_name.Trim() == "颜色")
                {
                    StringBuilder sb = new StringBuilder("");
                    sb.Append("<dl  ctype='guig'><DT>颜色：</DT><dd><ul nctyle='ul_sign'>");
                    foreach (DataRow dr in dt.Rows)
                    {
                        string id = dr["sp_value_id"].ToString();
                        string name = dr["sp_value_name"].ToString();
                        string image = dr["sp_value_image"].ToString();
                        // ctype carries the sp_value_id so the client-side selectSpec script can
                        // tell which value was picked.
                        sb.AppendFormat(@"<LI class=sp-img><A  style='BACKGROUND-IMAGE:url({0})' 
                          class=nc-zoom-gallery title='{1}' ctype='{2}' onClick='selectSpec(1, this)'   href='javascript:' >{1}<I></I></A></LI>", image, name, id);
                    }

                    sb.Append("</ul></dd></dl>");
                    strHtml += sb.ToString();
                }
                else
                {
                    StringBuilder sb = new StringBuilder("");
                    sb.Append("<dl  ctype='guig'><DT>" + sp_name + "：</DT><DD><UL nctyle='ul_sign'>");
                    foreach (DataRow dr in dt.Rows)
                    {
                        string id = dr["sp_value_id"].ToString();
                        string name = dr["sp_value_name"].ToString();
                        sb.Append("<LI class=sp-txt><A onClick='selectSpec(" + spec_idx + ", this)'  ctype='" + id + "'  href='javascript:void(0)'>" + name + "<I></I></A></LI> ");//sp_value_id
                    }
                    sb.Append("</ul></dd></dl>");
                    strHtml += sb.ToString();
                }
            }
            spec_idx++;
        }

        // When no entry produced rows, the literal is set to an empty string.
        ltrGuige.Text = strHtml;
    }

    #endregion
    #region 取得商品信息
    /// <summary>
    /// 取得商品信息
    /// </summary>
    private void GetProductDetail()
    {
        MelneNexProduct shopProduct = new MelneNexProduct(conn);
        DataTable dt = shopProduct.GetProductByID(ProductID);
        // With no row, the error message is written. The code that follows indexes Rows[0], so it
        // relies on WriteErrMsg not returning normally.
        if (dt == null || dt.Rows.Count < 1)
        {
            WriteErrMsg("", MelneNex.Common.Language.Get("Common/NoData"), "");
        }
        DataRow dr_pro = dt.Rows[0];
        BingProductAttribute(dr_pro["Attributes"].ToString());
        ltrProductIntro.Text = dr_pro["ProductIntro"].ToString();
        wish_product_name.InnerHtml = ltrProductName.Text = dr_pro["ProductName"].ToString();

        GetGuige(dr_pro["prc_sp_title"].ToString(), dr_pro["prc_sp_value"].ToString());

        // Description and keywords are HTML-encoded before being placed into the meta tags. DBNull
        // becomes an empty content attribute.
        description = string.Format("<meta name=\"description\" content=\"{0}\" />", HttpUtility.HtmlEncode(dr_pro["Description"] != DBNull.Value ? dr_pro["Description"].ToString() : ""));
        keyword = string.Format("<meta name=\"keywords\" content=\"{0}\" />", HttpUtility.HtmlEncode(dr_pro["Keyword"] != DBNull.Value ? dr_pro["Keyword"].ToString() : ""));

        if (ProductID < 1)
        {
            WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotData"), "");
        }


        if (dt.Rows.Count > 0)
        {
            dr_pro = dt.Rows[0];

        }
        else
        {
            WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotData"), "");
        }
        // This replaces any SalerID cached by the property getter with the value from the product
        // row.
        SalerID = Convert.ToInt32(dr_pro["SalerID"]);

        bool IsApprove = Convert.ToBoolean(dr_pro["IsApprove"]);
        DateTime MyBeginDate = Convert.ToDateTime(dr_pro["BeginDate"].ToString());
        // Visitors other than the seller see an unapproved product only if their group power
        // contains "allowproduceApproval". The seller gets a separate "still under review"
        // message.
        if (SalerID != user.UserID)
        {
            string userPower = user.GetGroupPower("GroupPower");
            if (!userPower.Contains("allowproduceApproval"))
            {
                if (!IsApprove)
                {
                    ///未审核
                    WriteErrMsg("", MelneNex.Common.Language.Get("Common/NoApprove"), "");
                }
            }
        }
        else
        {
            if (!IsApprove)
            {
                WriteErrMsg("", "该商品还处在审核期间!", "");
            }
        }
        // These values are lowercased so the later EnableSale check can compare with "false"
        // regardless of how the boolean is formatted.
        EnableSale = dr_pro["EnableSale"].ToString().ToLower();
        EnableSingleSell = dr_pro["EnableSingleSell"].ToString().ToLower();
        Stocks = dr_pro["Stocks"].ToString();
        // hfStocks carries the stock to postbacks. BuyImage_Click, ShoppingCartImage_Click and
        // OutStockPower read it back.
        hfStocks.Value = Stocks;


        AutoPostBack = dr_pro["AutoPostBack"].ToString();

        // A NULL LeftTime leaves the field at 0.
        if (!(System.Convert.DBNull == dr_pro["LeftTime"]))
            LeftTime = Convert.ToInt32(dr_pro["LeftTime"]);


        ProductName = dr_pro["ProductName"].ToString();
        ProductType = dr_pro["ProductType"].ToString();
        IntProductType = dr_pro["ProductType"].ToString();
        // HiddenField3 keeps the numeric product type for OutStockPower, which shows the restock
        // button only for type "1".
        HiddenField3.Value = IntProductType.ToString();

        prc_sp_valueDetail = string.IsNullOrEmpty(dr_pro["prc_sp_valueDetail"].ToString()) ? "[]" : dr_pro["prc_sp_valueDetail"].ToString();
        prc_sp_title = dr_pro["prc_sp_title"].ToString();

        ProductSmallImageUrl = dr_pro["ProductSmallImageUrl"].ToString();

        ClassID = Convert.ToInt32(dr_pro["ClassID"]);
        ShopID = Convert.ToInt32(dr_pro["ShopID"]);

        PayType = dr_pro["PayType"].ToString();
        ProductNum = dr_pro["Stocks"].ToString();
        PUnit = dr_pro["PUnit"].ToString();
        Hits = dr_pro["Hits"].ToString();
        MyBeginDate = Convert.ToDateTime(dr_pro["BeginDate"]);
        EndDate = Convert.ToDateTime(dr_pro["EndDate"]);
        ProductStandard = dr_pro["ProductStandard"].ToString();
        OrderNum = dr_pro["OrderNum"].ToString(); ;
        DeliverPayType = dr_pro["DeliverPayType"].ToString();
        UploadFiles = dr_pro["UploadFiles"].ToString();
        strColor = dr_pro["Color"].ToString();
        // A NULL IntegraUse is treated as false.
        IntegraUse = !(dr_pro["IntegraUse"] is DBNull) && Convert.ToBoolean(dr_pro["IntegraUse"]);
        // When there is no custom price, its container is hidden. The group-buy case hides it
        // unconditionally.
        if (!string.IsNullOrEmpty(dr_pro["CustomPrice"].ToString()))
        {
            CustomPrice = dr_pro["CustomPrice"].ToString();
        }
        else
        {
            CustomPriceDIV.Visible = false;
        }

        if (!(System.Convert.DBNull == dr_pro["CurrentPrice"]))
            CurrentPrice = Convert.ToDecimal(dr_pro["CurrentPrice"]);

        // BuyTimes is the total quantity of this product across orders with Status 2. A NULL sum,
        // which happens when there are no such orders, leaves it at 0.
        string sql = "select sum(Quantity) from HLShop_OrderItem as c join HLShop_Order as d on c.ProductID=" + ProductID + " and  c.OrderFormNum=d.OrderFormNum  and d.Status=2";
        DataTable dt2 = conn.GetDataTable(sql);

        if (dt2 != null)
        {
            if (dt2.Rows.Count > 0)
            {
                if (dt2.Rows[0][0] != DBNull.Value)
                {
                    BuyTimes = Convert.ToInt32(dt2.Rows[0][0]);
                }
            }
        }
        // When UpdateTime is NULL, the begin date is used instead.
        if (!(System.Convert.DBNull == dr_pro["UpdateTime"]))
            UpdateTime = Convert.ToDateTime(dr_pro["UpdateTime"]);
        else
            UpdateTime = MyBeginDate;
        ProductType = TextFormat.GetProductType(ProductType);
        bool IsStart = false;
        // A future BeginDate hides the buy and cart buttons, shows the waiting image and sets
        // IsStart.
        if (!string.IsNullOrEmpty(dr_pro["BeginDate"].ToString()))
        {
            if (Convert.ToDateTime(dr_pro["BeginDate"]) > DateTime.Now)
            {
                IsStart = true;
                WaitingImage.Visible = true;
                BuyImage.Visible = false;
                ShoppingCartImage.Visible = false;
            }
        }
        DateTime nowTime = DateTime.Now;
        ///设置相应的显示标签
        ShowProType = dr_pro["ProductType"].ToString();
        // The stored ProductType must be an integer, or int.Parse throws. Each case fills its own
        // literal, sets PriceName and Price, and hides the buttons that do not apply.
        switch (int.Parse(dr_pro["ProductType"].ToString()))
        {
            //市场价一口价
            case (int)Tag_Product.ProductType.MarketPriceProduct:
                // Fixed-price case: StandPrice is shown with two decimals and also copied into
                // HiddenField2.
                ltrMarket.Visible = true;
                HiddenField2.Value = dr_pro["StandPrice"].ToString();

                ltrMarket.Text = "<dl ctype='market' class='nc-detail-price'><dt>一&nbsp;口&nbsp;价：</dt><dd><strong nctype='goods_price'>" + MelneNex.Common.StaticFun.ToDecimal2(dr_pro["StandPrice"]) + "</strong>元</dd></dl>";
                PriceName = MelneNex.Common.Language.Get("Shop/Product/ProductPrice1");
                if (IsStart)
                {
                    ShoppingCartImage.Visible = false;
                }
                Price = Convert.ToDecimal(dr_pro["StandPrice"].ToString());
                break;
            //拍卖    
            case (int)Tag_Product.ProductType.AuctionProduct:
                // Auction case: the "current price" shown is StandPrice, together with the bid
                // increment. The cart button is always hidden.
                ltrAuctionMall.Visible = true;
                decimal curPrice = 0;
                decimal lowestPrice = 0;

                curPrice = MelneNex.Common.StaticFun.ToDecimal2(dr_pro["AuctionStartPrice"]);
                decimal CurPrice = MelneNex.Common.StaticFun.ToDecimal2(dr_pro["CurrentPrice"]);
                lowestPrice = Convert.ToDecimal(dr_pro["StandPrice"].ToString());
                //最新竞价
                ltrAuctionMall.Text = @"<dl class='nc-detail-price'><dt>当&nbsp;前&nbsp;价：</dt><dd><strong nctype='goods_price'>" + lowestPrice + "</strong>元 &nbsp;-&nbsp; 加价幅度：<strong nctype='goods_price'>" + MelneNex.Common.StaticFun.ToDecimal2(dr_pro["ImcrementPrice"]) + "</strong>元</dd></dl>";
                PriceName = MelneNex.Common.Language.Get("Shop/Product/ProductPrice2");
                ShoppingCartImage.Visible = false;
                Price = lowestPrice;
                break;
            //团购
            case (int)Tag_Product.ProductType.TuanProduct:
                // Group-buy case. One price row is rendered per tier 1..TeamNum, but only when the
                // comma-separated TeamName list has at least TeamNum names. For example, with
                // StandPrice 100, TeamPrice1 80 and TeamNumber1 10, tier 1 shows ¥80, "at least
                // 10" units and a saving of ¥20.
                int teamNum = 0;
                teamNum = int.Parse(dr_pro["TeamNum"].ToString());
                decimal minPrice = 0;
                decimal zhekou = decimal.Parse(dr_pro["StandPrice"].ToString());
                decimal diff = 0;
                string TeamString = "";
                //团购价格显示,团购名称
                string TeamNameone = dr_pro["TeamName"].ToString();
                if (!string.IsNullOrEmpty(TeamNameone))
                {
                    string[] TeamName = TeamNameone.Split(',');
                    if (TeamName.Length >= teamNum)
                    {
                        for (int i = 1; i <= teamNum; i++)
                        {
                            decimal price = Convert.ToDecimal(dr_pro["TeamPrice" + i]);
                            int number = Convert.ToInt32(dr_pro["TeamNumber" + i]);
                            diff = zhekou - price;
                            string a = "<dl class='nc-detail-price'><dt>";
                            string b = "：</dt><dd><strong nctype='goods_price'  style='font-size:13px;'>￥";
                            string c = "</strong><b>&nbsp;&nbsp;至少";
                            string e = "节省￥";
                            string f = "</b></dd></dl>";
                            string teamprice = a + TeamName[i - 1] + b + price + c + number + PUnit + "&nbsp;&nbsp;" + e + diff + f;
                            TeamString = TeamString + teamprice;
                        }
                    }
                }

                // minPrice comes from the highest tier, TeamPrice{TeamNum}. A TeamNum outside 1..5
                // leaves it at 0.
                switch (teamNum)
                {
                    case 1: minPrice = decimal.Parse(dr_pro["TeamPrice1"].ToString());
                        break;
                    case 2: minPrice = decimal.Parse(dr_pro["TeamPrice2"].ToString());
                        break;
                    case 3: minPrice = decimal.Parse(dr_pro["TeamPrice3"].ToString());
                        break;
                    case 4: minPrice = decimal.Parse(dr_pro["TeamPrice4"].ToString());
                        break;
                    case 5: minPrice = decimal.Parse(dr_pro["TeamPrice5"].ToString());
                        break;
                }
                // For example, a minimum price of 80 against 100 gives 8.00, which is the discount
                // expressed on a 10-point scale.
                decimal discount = Math.Round((minPrice / zhekou) * 10, 2);
                diff = zhekou - minPrice;
                CustomPriceDIV.Visible = false;
                ltrTuan.Visible = true;

                string dltimestrstart = "";
                string dltimestrend = "";
                // Before the start, the start time is shown. While running, the end time is added
                // to the sold-count block. After EndDate, the buy button is hidden and the
                // campaign is marked as ended.
                if (EndDate > nowTime)
                {
                    if (MyBeginDate > nowTime)
                    {
                        dltimestrstart = "<dl class='nc-detail-price'><dt>开始时间：</dt><dd><strong nctype='goods_price'>" + MyBeginDate.ToString() + "</strong></dd></dl>";
                    }
                    else if (MyBeginDate < nowTime)
                    {
                        dltimestrend = "<dl class='nc-detail-price'><dt>&nbsp;</dt><dd><b>结束时间："+EndDate.ToString()+"</b></dd></dl>";
                    }

                }
                else
                {
                    BuyImage.Visible = false;
                    dltimestrstart = "<dl class='nc-detail-price'><dt>团购时间：</dt><dd><strong nctype='goods_price'>已结束</strong></dd></dl>";
                }

                string tuanTimeStr = "<dl class='nc-detail-price'><dt>&nbsp;</dt><dd><b>已售：</b><strong>" + BuyTimes+ "</strong>" + PUnit + "<br><b>团购数量有限，下单要快哟<b></dd></dl>" + dltimestrend + "<br>";
                ShoppingCartImage.Visible = false;


                ltrTuan.Text = @"<dl class='nc-detail-price'><dt>原价：</dt><dd><strong nctype='goods_price' class='delline'>" + zhekou + @"</strong>元</dd></dl>"
                        + TeamString
                        + dltimestrstart+"";

                // The sold count and the "limited quantity" hint are shown only while stock is not
                // "0".
                if (Stocks != "0")
                {
                    ltrTuanExplain.Text = tuanTimeStr;
                }
                Price = zhekou;
                break;
            //促销商品
            case (int)Tag_Product.ProductType.PromoteProduct:
                // Promotion case: CurrentPrice is displayed as the struck-through original price
                // and StandPrice as the promotional price. Price is still set from CurrentPrice.
                ltrPromote.Visible = true;
                string PtimestrStart = "";
                if (EndDate > nowTime)
                {
                    if (MyBeginDate > nowTime)
                    {
                        PtimestrStart = "<dl class='nc-detail-price'><dt>开始时间：</dt><dd><strong nctype='goods_price'>" + MyBeginDate.ToString() + "</strong></dd></dl>";
                    }
                    else if (MyBeginDate < nowTime)
                    {
                        PtimestrStart = "<dl class='nc-detail-price'><dt>结束时间：</dt><dd><strong nctype='goods_price'>" + EndDate.ToString() + "</strong></dd></dl>";
                    }
                }
                else
                {
                    BuyImage.Visible = false;
                    PtimestrStart = "<dl class='nc-detail-price'><dt>促销时间：</dt><dd><strong nctype='goods_price'>已结束</strong></dd></dl>";
                }

                ltrPromote.Text = "<dl class='nc-detail-price'><dt>原价：</dt><dd><strong nctype='goods_price' class='delline'>" + MelneNex.Common.StaticFun.ToDecimal2(dr_pro["CurrentPrice"]) + @"</strong>元</dd></dl><dl class='nc-detail-price'><dt>促销价：</dt><dd><strong nctype='goods_price'>" + MelneNex.Common.StaticFun.ToDecimal2(dr_pro["StandPrice"]) + @"</strong>元</dd></dl>" + PtimestrStart;
                PriceName = MelneNex.Common.Language.Get("Shop/Product/ProductPrice4");
                ShoppingCartImage.Visible = false;
                Price = Convert.ToDecimal(dr_pro["CurrentPrice"].ToString());
                break;
            //积分商品
            case (int)Tag_Product.ProductType.PresentProduct:
                // Points-exchange case: both buy buttons are hidden. The exchange button appears
                // only when the hidden stock is a positive integer.
                ltrNeedPresentExp.Visible = true;
                decimal price1 = MelneNex.Common.StaticFun.ToDecimal2(dr_pro["StandPrice"]);
                string NeedPresentExp = dr_pro["NeedPresentExp"].ToString();
                ltrNeedPresentExp.Text = @"<dl ctype='market' class='nc-detail-price'><dt>价格：</dt><dd><strong nctype='goods_price'>" + price1 + "</strong>元</dd></dl><dl ctype='market' class='nc-detail-price'><dt>换购积分：</dt><dd><strong nctype='goods_price'>"+NeedPresentExp+"</strong>分</dd></dl>";
                hfNeedPresentExp.Value = NeedPresentExp;
                BuyImage.Visible = false;
                ShoppingCartImage.Visible = false;
                if (!string.IsNullOrEmpty(hfStocks.Value))
                    if (Convert.ToInt32(hfStocks.Value) > 0)
                    {
                        btnNeedPresentExp.Visible = true;
                    }

                Price = price1;
                break;
        }
        // A product row without a positive SalerID gets the edit-failure message. Otherwise the
        // seller's contact details are loaded and HiddenField1 receives the seller name used by
        // SubmitMsg.
        if (SalerID > 0)
        {

            MelneNex.Web.UserInfoBll ubll = new UserInfoBll(conn);
            DataTable dtUserInfo = ubll.GetUserInfoByUserID(SalerID);
            DataTable dt_QQTaobao = ubll.GetQQTaobaoByUserID(SalerID);
            ltrSaleCrediet.Text = m_shop_product.BindSaleCrediet(SalerID).ToString();


            if (dtUserInfo.Rows.Count > 0)
            {
                MobilePhone = dtUserInfo.Rows[0]["MobilePhone"].ToString();
                SalerName = dtUserInfo.Rows[0]["UserName"].ToString();
                HiddenField1.Value = SalerName;
                RegTime = DateTime.Parse(dtUserInfo.Rows[0]["RegTime"].ToString());
                Taobaowangwang = dtUserInfo.Rows[0]["Taobaowangwang"].ToString();
                OICQ = dtUserInfo.Rows[0]["OICQ"].ToString();
            }

        }
        else
        {
            WriteErrMsg("", MelneNex.Common.Language.GetMemberMsg("Common/EditFail", new string[] { "" }), "");
        }
        nowTime = DateTime.Now;
        TimeSpan dateDiff = nowTime.Subtract(MyBeginDate);

        ///简单市场零售模式所用
        if (EnableSale == "false")
        {

            // EnableSale was lowercased earlier, so a false bit value matches "false" here.
            WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/EnableSale"), "/ProductList.aspx");
        }

        ///商品出售时间
        if (LeftTime < 0)
            LeftTime = 0;
        // Zero stock disables purchasing completely: both buttons are hidden, the quantity input
        // is disabled and LeftTime is forced to 0.
        if (Stocks == "0")
        {
            LeftTime = 0;
            BuyImage.Visible = false;
            ShoppingCartImage.Visible = false;
            quantity.Disabled = true;
        }
        // AutoPostBack is compared with "True" without lowercasing, which matches the default
        // string form of a boolean. UpdateAutoPostBack's return value becomes the new LeftTime.
        if (LeftTime == 0 && AutoPostBack == "True")
            LeftTime = m_shop_product.UpdateAutoPostBack(ProductID);

        TeamBuyPrice = new StringBuilder();
        AuctionPrice = new StringBuilder();
        TeamBuyList = new StringBuilder();

        ///支付方式解析
        string strPayType = MelneNex.Common.Language.Get("Shop/PayType/payTypeName1");   
        // PayType stores "|"-separated type IDs, which are converted to a comma list for the
        // lookup. Each matching type is appended after the default payment name as a link whose
        // title is the type's Intro text.
        if (PayType != "")
        {
            MelneNex.Web.Shop_PayType spt = new Shop_PayType(conn);
            DataTable dt_payType = spt.GetPayTypeByUserIDTypeID(SalerID, PayType.Replace('|', ','));
            if (dt_payType.Rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < dt_payType.Rows.Count; i++)
                {
                    sb.Append("&nbsp;/&nbsp;<a href='javascript:void(0)' title='" + dt_payType.Rows[i]["Intro"].ToString() + "'>" + dt_payType.Rows[i]["TypeName"].ToString() + "</a>");
                }
                strPayType += sb.ToString();
            }
        }

        //配送方式解析
        string deliverTop = "";
        // "0" means the seller pays shipping. An empty client-side deliver_area array is emitted
        // and the delivery block is hidden.
        if ("0" == DeliverPayType)
        {
            /// 0 卖家运费
            showDeliverPayTypeDetail = MelneNex.Common.Language.Get("Shop/Deliver/DeliverPayType/Type0") + @"<script type='text/javascript'> var deliver_area=new Array();</script>";
            Deliver = "none";
        }
        else
        {
            deliverTop = MelneNex.Common.Language.Get("Shop/Deliver/To") + "&nbsp;<a href='javascript:void(0)' onmouseover='ShowArea(this);'><b id='top_select_area'>" + MelneNex.Common.Language.Get("Shop/Deliver/All") + "</b></a><em id='deliver_top_list'></em>";
            string strDeliver = dr_pro["DeliverType"].ToString();
            // A numeric DeliverType is treated as the seller's delivery template ID and its rates
            // are rendered. Anything else falls back to the "no delivery type" text and hides the
            // block.
            if (MelneNex.Common.Text.IsNumber(strDeliver))
            {
                Shop_DeliverType deliver = new Shop_DeliverType();
                showDeliverPayTypeDetail = deliver.GetAuctionDeliverByUserIDTypeID(SalerID, Convert.ToInt32(strDeliver)) + Environment.NewLine; ;
                showDeliverPayTypeDetail += @"<script type='text/javascript'>setAreaPrice('" + MelneNex.Common.Language.Get("Shop/Deliver/DeliverPayType/All") + "');</script>";
                Deliver = "block";
            }
            else
            {
                /// 买家自提
                showDeliverPayTypeDetail = MelneNex.Common.Language.Get("Shop/Product/NoDeliverType") + @"<script type='text/javascript'> var deliver_area=new Array();</script>";
                Deliver = "none";
            }
        }
        ltrDeliverPay.Text = deliverTop;
        // Up to five image paths are joined with the separator "ξ" and split again below. Empty
        // paths are skipped, and DBNull values become "" through ToString.
        DataSet ds = conn.GetDataSet("select * from HLShop_ProductImg where ProductID=" + ProductID);
        string imgList = "";
        DataRow drImg;
        if (ds.Tables[0].Rows.Count > 0)
        {
            drImg = ds.Tables[0].Rows[0];
            if (drImg["ImgPath1"].ToString() != "" && drImg["ImgPath1"] != null)
            {
                imgList = imgList + drImg["ImgPath1"].ToString();
            }
            if (drImg["ImgPath2"].ToString() != "" && drImg["ImgPath2"] != null)
            {
                imgList = imgList + "ξ" + drImg["ImgPath2"].ToString();
            }
            if (drImg["ImgPath3"].ToString() != "" && drImg["ImgPath3"] != null)
            {
                imgList = imgList + "ξ" + drImg["ImgPath3"].ToString();
            }
            if (drImg["ImgPath4"].ToString() != "" && drImg["ImgPath4"] != null)
            {
                imgList = imgList + "ξ" + drImg["ImgPath4"].ToString();
            }
            if (drImg["ImgPath5"].ToString() != "" && drImg["ImgPath5"] != null)
            {
                imgList = imgList + "ξ" + drImg["ImgPath5"].ToString();
            }
        }
        // Splitting an empty string yields one empty element, so imgArray always has at least one
        // entry. SmallImageUrlString stays empty when the product has no images.
        string[] imgArray = imgList.Split('ξ');
        string SmallImageUrlString = "";
        if (imgArray[0].ToString() != "" && imgArray[0] != null)
        {
            // A leading "/" is stripped so the path is relative to the page. For example,
            // "/upload/a.jpg" becomes "upload/a.jpg".
            if (imgArray[0].ToString()[0] == '/')
            {
                SmallImageUrlString = imgArray[0].ToString().Substring(1);
            }
            else
            {
                SmallImageUrlString = imgArray[0].ToString().Substring(0);
            }
        }
        SmallImageUrl = SmallImageUrlString;

        StringBuilder sbImgs = new StringBuilder();
        // Only the first non-empty image gets the "hovered" class, marking it as the initially
        // selected thumbnail.
        bool bfirstImg = true;
        for (int a = 0; a < imgArray.Length; a++)
        {
            if (imgArray[a] != "" && imgArray[a] != null)
            {
                sbImgs.Append(" <li><a href='" + (imgArray[a][0] == '/' ? imgArray[a].Substring(1) : imgArray[a]) + "' class='nc-zoom-gallery " + (bfirstImg ? "hovered" : "") + "'  " +
                    "rel=\"useZoom: 'zoom1', smallImage: '" + (imgArray[a][0] == '/' ? imgArray[a].Substring(1) : imgArray[a]) + "'\">" +
                    "<span class='thumb size40' ><i></i><img src='" + (imgArray[a][0] == '/' ? imgArray[a].Substring(1) : imgArray[a]) + "' alt='' onload='javascript:DrawImage(this,40,40);' style='height:40px;width:39px;' /></span><b></b></a></li>");

                bfirstImg = false;
            }
        }
        ltrSmallPicCollection.Text = sbImgs.ToString();
        if (imgArray.Length > 0)
        {

            BigImg.ImageUrl = SmallImageUrlString;
            ChangeBigImg = SmallImageUrlString;
            wish_pro_img.Src = SmallImageUrlString;
        }
        else
        {
            BigImg.ImageUrl = "~/Skin/ShowProductStyle/images/nopicture.gif";
            ChangeBigImg = "Skin/ShowProductStyle/images/nopicture.gif";
            wish_pro_img.Src = "Skin/ShowProductStyle/images/nopicture.gif";
        }
        // ProductStandard values "0", "1" and "2" map to language labels. Any other value leaves
        // ltrProType unchanged.
        switch (ProductStandard)
        {
            case "0":
                ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductStandard0");
                break;
            case "1":
                ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductStandard1");
                break;
            case "2":
                ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductStandard2");
                break;
        }

        MelneNex.Web.Shop_Shop shop = new Shop_Shop();
        shop.GetShopIDByShopOwerID(SalerID);
        // The hit count is updated on every first-load view of a live product that gets this far.
        m_shop_product.UpdateHits(ProductID);
        // When the product type is "5", both detail panels are hidden.
        if (ShowProType == "5")
        {
            pnlDetailContent.Style["display"] = "none";
            pnlContentLeft.Style["display"] = "none";
        }
    }

    /// <summary>
    /// Renders "|"-separated attributes as list items in a three-column grid. A header row of three
    /// cells comes first, and empty cells pad the last row to a multiple of 3. For example, 4
    /// attributes give 4 % 3 = 1, so 2 padding cells are added.
    /// </summary>
    private void BingProductAttribute(string attribute)
    {
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }
        string[] attrArray = attribute.Split('|');
        string str = "";
        str += "<li><strong>商品属性</strong></li><li></li><li></li>";

        foreach (string s in attrArray)
        {
            str += "<li>" + s + "</li>";
        }

        int restNum = attrArray.Length % 3;
        if (restNum != 0)
        {
            restNum = 3 - restNum;
            for (int i = 0; i < restNum; i++)
            {
                str += "<li></li>";
            }
        }



        ltrProductAttribute.Text = str;
    }

    #endregion
    #region 留言和最近一周成交数量表取得

    private void GetBuyRecord()
    {
        IDbDataParameter[] parameters_buyRecord = new IDbDataParameter[]{
                conn.CreateParameter("@ProductID",DbType.Int32,ProductID),
            conn.CreateParameter("@CurrentPage",DbType.Int32,ValidateQueString()),
            conn.CreateParameter("@PageSize",DbType.Int32,EveryPageCount)
        };
        DataTable dt = conn.GetDataTable(@" select top " + EveryPageSizeForBuyRecord.ToString() + @" *
                                            from HLShop_Order as a
                                            join  HLShop_OrderItem as b
                                            on a.OrderFormID=b.OrderFormID and a.Status=2  
                                            join HLShop_Product as c 
                                            on   b.ProductID=c.ProductID and c.ProductID=@ProductID 
                                            order by a.InputTime Desc", parameters_buyRecord);
        rptBuyRecord.DataSource = dt;
        rptBuyRecord.DataBind();
        dt.Dispose();
    }
    #endregion

    #region 评论筛选
    /// <summary>
    /// Restores the comment-filter radios and the "has content" checkbox from the request's type
    /// and hascontent values. An unknown or missing type selects "All".
    /// </summary>
    private void SetSelectForComment()
    {
        string typeString = Fetch.Get("type");
        if (!string.IsNullOrEmpty(typeString))
        {
            if (typeString == "1")
            {
                GoodComment.Checked = true;
            }
            else if (typeString == "0")
            {
                MiddleComment.Checked = true;
            }
            else if (typeString == "-1")
            {
                BadComment.Checked = true;
            }
            else
            {
                AllComment.Checked = true;
            }
        }
        else
        {
            AllComment.Checked = true;
        }

        if (Fetch.Get("hascontent") != string.Empty && Fetch.Get("hascontent") == "1")
        {
            cbHasContent.Checked = true;
        }
        else
        {
            cbHasContent.Checked = false;
        }
    }

    /// <summary>
    /// Sets the text of the current-page label and the href of the first, previous, next and last
    /// links. Page count is ceiling(CommentPageCount / EveryPageCount); with 5 comments and a page
    /// size of 1, page=3 links to 2 and 4, and page=5 links to 4 and 5.
    /// </summary>
    private void SetCommetnLink()
    {
        int pageInt = 0;
        string pageString = Fetch.Get("page");
        if (int.TryParse(pageString, out pageInt))
        {
            // Only pages from 1 to the page count are shown as the current page; any other number
            // shows "1".
            if (pageInt > 0 && pageInt <= (CommentPageCount + EveryPageCount - 1) / EveryPageCount)
            {
                currentPage.InnerText = pageString;
            }
            else
            {
                currentPage.InnerText = "1";
            }

            if (pageInt <= 1)
            {
                LastLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&page=1");
            }
            else
            {
                LastLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&page=" + (pageInt - 1));
            }

            if (pageInt > 0 && pageInt < (CommentPageCount + EveryPageCount - 1) / EveryPageCount)
            {
                NextLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&page=" + (pageInt + 1));
            }
            else
            {
                NextLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&page=" + ((CommentPageCount + EveryPageCount - 1) / EveryPageCount));
            }
        }
        else
        {
            currentPage.InnerText = "1";
            LastLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&hascontent=" + Fetch.Get("hascontent") + "&page=1");

            if ((CommentPageCount + EveryPageCount - 1) / EveryPageCount > 1)
            {
                NextLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&hascontent=" + Fetch.Get("hascontent") + "&page=" + (pageInt + 1));
            }
            else
            {
                NextLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&hascontent=" + Fetch.Get("hascontent") + "&page=1");
            }
        }

        FirstLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&hascontent=" + Fetch.Get("hascontent") + "&page=1");
        EndLink.Attributes.Add("href", "?productid=" + Fetch.Get("productid") + "&type=" + Fetch.Get("type") + "&hascontent=" + Fetch.Get("hascontent") + "&page=" + ((CommentPageCount + EveryPageCount - 1) / EveryPageCount));
    }

    /// <summary>
    /// 商品搜索条件
    /// </summary>
    /// <returns></returns>
    public string QueString()
    {
        StringBuilder conncetStrng = new StringBuilder("");

        string getQueShopTypeString = Fetch.Get("type");
        if (!string.IsNullOrEmpty(getQueShopTypeString))
        {
            if (getQueShopTypeString == "1" || getQueShopTypeString == "0" || getQueShopTypeString == "-1")
            {
                conncetStrng.Append(" and a.CreditScore=" + getQueShopTypeString);
            }
        }

        if (Fetch.Get("hascontent") != string.Empty && Fetch.Get("hascontent") == "1")
        {
            conncetStrng.Append(" and a.Comment is not null and a.Comment != '' ");
        }
        return conncetStrng.ToString();
    }

    /// <summary>
    /// Reads the page number directly from the query string. A missing or non-numeric value gives
    /// 1, and 0 is bumped to 1. Negative numbers pass through unchanged.
    /// </summary>
    private int ValidateQueString()
    {
        string pageString = base.Request.QueryString["page"];
        int pageInt = 1;
        if (!string.IsNullOrEmpty(pageString))
        {
            if (!int.TryParse(pageString, out pageInt))
            {
                return 1;
            }
            else
            {
                if (pageInt == 0)
                {
                    return pageInt + 1;
                }
                else
                {
                    return pageInt;
                }                
            }
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Rebuilds the productid, type and hascontent query parameters from the current control state.
    /// The "2" (all) filter omits type, which QueString then treats as no score filter.
    /// </summary>
    public string GetConntition()
    {
        string conntition = "productid=" + ProductID.ToString();
        if (SelectType != "2")
        {
            conntition += "&type=" + SelectType;
        }        

        if (cbHasContent.Checked)
        {
            conntition += "&hascontent=1";
        }
        else
        {
            conntition += "&hascontent=0";
        }

        return conntition;
    }

    /// <summary>
    /// Pages the filtered comments with ROW_NUMBER over CreateTime descending. For example,
    /// CurrentPage 3 with PageSize 1 keeps the row numbered 3, the third newest. The joins match
    /// CommentPageCount's, so the page count and the list agree.
    /// </summary>
    public void BindEvaluation()
    {

        IDbDataParameter[] parameters_BindEvaluation = new IDbDataParameter[]{
                conn.CreateParameter("@ProductID",DbType.Int32,ProductID),
            conn.CreateParameter("@SalerID",DbType.Int32,SalerID),
                conn.CreateParameter("@CurrentPage",DbType.Int32,ValidateQueString()),
            conn.CreateParameter("@PageSize",DbType.Int32,EveryPageCount)
        };
        DataTable dt = conn.GetDataTable(@"select * from (
                            select  a.*,d.CM_MyHead,a.CreateTime as sortT,ROW_NUMBER() over(order by a.CreateTime Desc) as number
                            from HLMall_Credit as a 
                            join HLShop_OrderItem as b on
                            a.OrderFormNum=b.OrderFormNum and b.ProductID=@ProductID and a.ValuerID<>@SalerID " + QueString() + @" join HL_UserInfo as d
                            on d.UserID = a.ValuerID
                            join HL_User as c
                            on c.UserID=a.ValuerID and c.IsLocked=0) t
                            where t.number>(@CurrentPage-1)*@PageSize and t.number<=@CurrentPage*@PageSize  ", parameters_BindEvaluation);
        tptProductComment.DataSource = dt;
        tptProductComment.DataBind();
        dt.Dispose();
    }

    #endregion
    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void BuyImage_Click(object sender, ImageClickEventArgs e)
    {
        SecondsKillRepeat();
        string GuiGeValueString = GuiGeValue.Value;
        if (GuiGeValueString != "")
        {
            Session["GuiGe"] = GuiGeValueString;
        }
        else
        {
            Session["GuiGe"] = "";
        }

        if (conn.ExecuteCount("select count(*) from HLShop_Product where DateDiff(s,EndDate,getdate())<0 and ProductID=" + ProductID) > 0)
        {

        }
        else
        {

            Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('该商品已到期!');</script>");
            return;
        }
        string hfValue = hfStocks.Value;
        // GetMarketPrice returns StandPrice only for product type "1" and an empty string
        // otherwise.
        Session["newprice"] = GetMarketPrice();
        Session["buyStock"] = hfValue;
        Response.Redirect("Buy.aspx?ProductID=" + ProductID.ToString() + "&count=" + quantity.Value);
    }

    /// <summary>
    /// The points-exchange button goes straight to the purchase page with the entered quantity,
    /// without the Session values the buy button sets.
    /// </summary>
    protected void btnNeedPresentExp_Click(object sender, ImageClickEventArgs e)
    {
        Response.Redirect("Buy.aspx?ProductID=" + ProductID.ToString() + "&count=" + quantity.Value);
    }

    protected void SecondsKillRepeat()
    {
    }

    protected void CommentOK_Click(object sender, ImageClickEventArgs e)
    {
    }
    /// <summary>
    /// Rebuilds the absolute URL of the current request from server variables. HTTPS "off" selects
    /// http. The port is appended unless it is 80, and "?" plus the query collection's string form
    /// is appended.
    /// </summary>
    protected string GetUrl()
    {
        string url = "";
        if (Request.ServerVariables["HTTPS"] == "off")
        {
            url = "http://";
        }
        else
        {
            url = "https://";
        }

        url = url + Request.ServerVariables["SERVER_NAME"];

        if (Request.ServerVariables["SERVER_PORT"] != "80")
        {
            url = url + ":" + Request.ServerVariables["SERVER_PORT"];
        }

        url += Request.ServerVariables["URL"];

        if (Request.QueryString != null)
        {
            url = url + "?" + Request.QueryString;
        }

        return url;
    }

    /// <summary>
    /// Moves to the previous comment page, never going below page 1, while keeping the current
    /// filters.
    /// </summary>
    public void LastLink_Click(object sender, System.EventArgs e)
    {
        int pageInt = int.Parse(CurrentPage);
        if (pageInt > 1)
        {
            Response.Redirect("ShowProduct.aspx?" + GetConntition() + "&page=" + (pageInt - 1));
        }
        else
        {
            Response.Redirect("ShowProduct.aspx?" + GetConntition() + "&page=1");
        }
    }

    /// <summary>
    /// Moves to the next comment page, but not past the last one. With no comments the page count
    /// is 0 and CurrentPage is 0, so the pageInt == 0 branch redirects to page 1 instead of page 0.
    /// </summary>
    public void NextLink_Click(object sender, System.EventArgs e)
    {
        int pageInt = int.Parse(CurrentPage);
        if (pageInt < (CommentPageCount + EveryPageCount - 1) / EveryPageCount)
        {
            Response.Redirect("ShowProduct.aspx?" + GetConntition() + "&page=" + (pageInt + 1));
        }
        else
        {
            if (pageInt == 0)
            {
                Response.Redirect("ShowProduct.aspx?" + GetConntition() + "&page=1");
            }
            else
            {
                Response.Redirect("ShowProduct.aspx?" + GetConntition() + "&page=" + ((CommentPageCount + EveryPageCount - 1) / EveryPageCount));
            }                
        }
    }

    #region 刷新评论内容
    /// <summary>
    /// Each radio handler redirects with its filter code, keeps the hascontent state and resets to
    /// page 1, so the counts and links are rebuilt for the new filter.
    /// </summary>
    protected void AllComment_CheckedChanged(object sender, EventArgs e)
    {
        PageRedirect("2");
    }

    protected void GoodComment_CheckedChanged(object sender, EventArgs e)
    {
        PageRedirect("1");
    }

    protected void MiddleComment_CheckedChanged(object sender, EventArgs e)
    {
        PageRedirect("0");
    }

    protected void BadComment_CheckedChanged(object sender, EventArgs e)
    {
        PageRedirect("-1");
    }

    private void PageRedirect(string type)
    {
        Response.Redirect("ShowProduct.aspx?productid=" + ProductID.ToString() + "&type=" + type + (cbHasContent.Checked ? "&hascontent=1" : "&hascontent=0") + "&page=1");
    }

    protected void cbHasContent_CheckedChanged(object sender, EventArgs e)
    {
        // Toggling "has content" keeps the currently selected score filter and restarts at page 1.
        Response.Redirect("ShowProduct.aspx?productid=" + ProductID.ToString() + "&type=" + SelectType + (cbHasContent.Checked ? "&hascontent=1" : "&hascontent=0") + "&page=1");
    }
    #endregion


    /// <summary>
    /// 把商品加入购物车
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ShoppingCartImage_Click(object sender, ImageClickEventArgs e)
    {
        Session["shoppingPrice"] = GetMarketPrice();
        Session["shoppingStock"] = hfStocks.Value;
        Session["shoppingProductID"] = ProductID.ToString();
        SecondsKillRepeat();
        MelneNex.Web.Shop_Product shopProduct = new Shop_Product();
        string GuiGeValueString = GuiGeValue.Value;
        if (GuiGeValueString != "")
        {
            Session["GuiGe"] = GuiGeValueString;
            shopProduct.EditFieldProduct(ProductID, GuiGeValueString, "ShoppingCarGuige");
        }
        else
        {
            Session["GuiGe"] = "";
        }

        string HiddenField4Value = HiddenField4.Value;
        // HiddenField4 holds comma-separated spec value IDs. A single trailing comma is removed,
        // so "3,7," becomes "3,7".
        if (HiddenField4Value != "")
        {
            if (HiddenField4Value[HiddenField4Value.Length - 1] == ',')
            {
                HiddenField4Value = HiddenField4Value.Substring(0, HiddenField4Value.Length - 1);
            }
            Session["GuiGeID"] =HiddenField4Value;
        }
        else
        {
            Session["GuiGeID"] = "";
        }
        int ok = shopProduct.UpdateJustProductID(ProductID, 0);
        Response.Redirect("ShoppingCart.aspx?ProductID=" + ProductID.ToString() + "&count=" + quantity.Value);
    }

    /// <summary>
    /// Returns StandPrice as text for product type "1" only; other types, or a missing product,
    /// give an empty string.
    /// </summary>
    private string GetMarketPrice()
    {
        string price = "";
        IDbDataParameter[] parameters = new IDbDataParameter[]{
            conn.CreateParameter("@ProductID",DbType.Int32,ProductID)
        };
        DataTable dt = conn.GetDataTable("select ProductType,StandPrice from HLShop_Product where ProductID=@ProductID", parameters);
        if (dt != null)
        {
            if (dt.Rows.Count > 0 && dt.Rows[0]["ProductType"].ToString() == "1")
            {
                price = dt.Rows[0]["StandPrice"].ToString();
            }
            dt.Dispose();
        }
        return price;
    }

    /// <summary>
    /// Used from markup to fall back to the default store logo when the shop image value is empty.
    /// </summary>
    public string GetShopImg(object obj)
    {
        if (!string.IsNullOrEmpty(obj.ToString()))
        {
            return obj.ToString();
        }
        else
            return "Skin/ShowProductStyle/images/default_store_logo.gif";
    }

    /// <summary>
    /// Loads the shop together with its shop group, fills the hidden fields used by the page header
    /// and resets SalerID to the shop owner. A "showShopInfo" entry in the group's comma-separated
    /// Power list selects the new header panel; otherwise the old one is shown.
    /// </summary>
    public void ShowTopShopInfo(int ShopID)
    {
        string sql = "select * from HLShop_Shop,HL_ShopGroup where ShopGroupID=ID and ShopID=" + ShopID;
        DataTable dt = conn.GetDataTable(sql);
        if (dt != null && dt.Rows.Count > 0)
        {
            SalerID = int.Parse(dt.Rows[0]["ShopOwnerID"].ToString());
            Hiddendianbiao.Value = dt.Rows[0]["ShopImageUrl"].ToString();
            HiddenBackGroundImage.Value = dt.Rows[0]["BackgroundImage"].ToString();
            HiddenShopTitle.Value = dt.Rows[0]["ShopName"].ToString();
            HiddenShowType.Value = dt.Rows[0]["ShowType"].ToString();
            bool showShopInfoPower = false;
            if (dt.Rows[0]["Power"] != DBNull.Value)
            {
                string strPower = dt.Rows[0]["Power"].ToString();
                string[] arrPower = strPower.Split(',');
                for (int i = 0; i < arrPower.Length; i++)
                {
                    if (arrPower[i] == "showShopInfo")
                    {
                        showShopInfoPower = true;
                    }
                }
            }
            ShowShopInfoPower = showShopInfoPower;
            if (showShopInfoPower)
            {
                pnlTopOld.Visible = false;
                pnlTopNew.Visible = true;
            }
            else
            {
                pnlTopOld.Visible = true;
                pnlTopNew.Visible = false;
            }
        }
        dt.Dispose();
    }

    /// <summary>
    /// Builds the HTML for the seller's replies to one buyer message. Each reply's content is cut
    /// at the first dashed separator line, unless the separator is at the very start, and the
    /// content and sender name are HTML-encoded.
    /// </summary>
    public string ShowReplyMessage(string replyId)
    {
        string returnString = "";

        IDbDataParameter[] parameters = new IDbDataParameter[]{
            conn.CreateParameter("@ProductID",DbType.Int32,ProductID),
            conn.CreateParameter("@ReplyID",DbType.Int32,replyId)
        };
        string strSql = "select * from [HLShop_Message] where M_ProductID=@ProductID and M_UserType='saler' and M_ReplayID=@ReplyID";
        DataTable dt = conn.GetDataTable(strSql, parameters);

        if (dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                returnString = returnString + @"<dl class='ask' style='margin-left:40px;'><dt>回复内容：</dt>";

                string MsenderName = "";
                if (dt.Rows[i]["M_SenderName"] != DBNull.Value)
                {
                    MsenderName = dt.Rows[i]["M_SenderName"].ToString();
                }
                string datetime = "";
                if (dt.Rows[i]["M_DateTime"] != DBNull.Value)
                {
                    datetime = dt.Rows[i]["M_DateTime"].ToString();
                }
                string text = "";
                if (dt.Rows[i]["M_Content"] != DBNull.Value)
                {
                    text = dt.Rows[i]["M_Content"].ToString();
                }
                string msFisrtString = text;
                // IndexOf returns 0 when the text starts with the separator, and in that case the
                // full text is kept.
                int signPosition = text.IndexOf("------------------------------------------");
                if (signPosition > 0)
                {
                    msFisrtString = msFisrtString.Substring(0, signPosition);
                }

                string sendDateTime = @"<time datetime=" + datetime + " pubdate='pubdate'>[" + datetime + @"]</time>";
                returnString=returnString + @"<dd><p>"
        + HttpUtility.HtmlEncode(msFisrtString)
        + @"</p><span class='mr10'><span title='dqw'>"
        + HttpUtility.HtmlEncode(MsenderName)
        + @"</span></span>" + sendDateTime+"</dl>";
            }
        }
        return returnString;
    }

    #region 店铺站内联系 收排和投诉

    /// <summary>
    /// For guests, returns a JavaScript snippet that sends them to the login page with the current
    /// URL as ComeUrl and then stops the handler. For logged-in users it returns an empty string.
    /// </summary>
    protected string logstr
    {
        get
        {
            if (user.UserID <= 0)
                return "window.location.href = '" + this.InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(Fetch.CurrentUrl) + "';return;";
            else
                return "";
        }
    }
    #endregion

    /// <summary>
    /// Re-checks expiry at click time before redirecting to the out-of-stock log page for this
    /// product.
    /// </summary>
    protected void OutStockImage_Click(object sender, ImageClickEventArgs e)
    {
        if (conn.ExecuteCount("select count(*) from HLShop_Product where DateDiff(s,EndDate,getdate())<0 and ProductID=" + ProductID) > 0)
        {

        }
        else
        {

            Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('该商品已到期!');</script>");
            return;
        }


        Response.Redirect("ShopOutStockLogAdd.aspx?ProductID=" + ProductID.ToString());
    }

    /// <summary>
    /// Shows the restock button and disables the quantity input only when all of the following
    /// hold: the viewer is logged in and is not the shop owner, the owner's group power contains
    /// "stockmanage", the hidden stock is 0 or less, and the product type in HiddenField3 is "1".
    /// </summary>
    protected void OutStockPower(int dianpuID)
    {
        if (user.UserID > 0)
        {
            string GroupPower = "";
            // The group power checked is that of the shop owner's group, not the visitor's. The
            // shop is matched by the integer dianpuID.
            string sql = "select GroupPower,ShopOwnerID from HL_User,HL_Group,HLShop_Shop where HL_User.GroupID=HL_Group.GroupID and HL_User.UserID=ShopOwnerID and HLShop_Shop.ShopID=" + dianpuID;
            DataTable dt = conn.GetDataTable(sql);
            bool Power = false;
            int ShopOwnerID = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["GroupPower"] != DBNull.Value)
                {
                    GroupPower = dt.Rows[0]["GroupPower"].ToString();
                }
                if (dt.Rows[0]["ShopOwnerID"] != DBNull.Value)
                {
                    ShopOwnerID = Convert.ToInt32(dt.Rows[0]["ShopOwnerID"].ToString());
                }

                if (ShopOwnerID > 0 && ShopOwnerID != user.UserID)
                {
                    if (!string.IsNullOrEmpty(GroupPower))
                    {
                        string[] ForGroupPowerArray = GroupPower.Split(',');
                        for (int i = 0; i < ForGroupPowerArray.Length; i++)
                        {
                            if (ForGroupPowerArray[i] == "stockmanage")
                            {
                                Power = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (Power)
            {
                if (hfStocks.Value != "")
                {
                    if (Convert.ToInt32(hfStocks.Value) <= 0)
                    {
                        if (HiddenField3.Value != "" && HiddenField3.Value == "1")
                        {
                            OutStockImage.Visible = true;
                            quantity.Disabled = true;
                        }
                    }
                }
            }
        }
    }
}
