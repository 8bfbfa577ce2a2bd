/*
 * Renders a shop's paged product list with its filters. On the first, non-postback load, Page_Load
 * reads filter values from the query string. QueryStringParameter turns them into a SQL condition
 * fragment and stores the raw values in ParamList. GetParameter, AllProductCount and GetProLable
 * read ParamList later, so it has to be filled before they run. The page then runs a
 * ROW_NUMBER-windowed query for the current page and binds it to two list views, plus category
 * breadcrumbs, child categories, elite products, popular labels and pager links. Click handlers do
 * not query the database themselves; each builds a new query string and redirects, so the next
 * load applies the filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web.Shop;
using System.Text;
using System.Xml;
using MelneNex.Web.Shop.Member;

/// <summary>
/// 功能描述：产品中心产品列表。
/// </summary>
public partial class ProductList : Shop
{
    #region 属性
    private MelneNex.Web.Shop_Class _class = null;
    /// <summary>
    /// Creates the category helper on first access, using the page's connection, and returns the
    /// same instance on every later access in this request.
    /// </summary>
    protected MelneNex.Web.Shop_Class m_class
    {
        get
        {
            if (_class==null)
            {
                _class = new MelneNex.Web.Shop_Class(conn);
                return _class;
            }
            else
            {
                return _class;
            }
        }
    }

    /// <summary>
    /// Raw filter values, keyed by the names QueryStringParameter adds: beginprice, endprice,
    /// Province, city, area, productname, classid, lable and showProType. Keys are added only when
    /// absent, so a second QueryStringParameter call in the same request keeps the first values.
    /// Callers turn these entries into @-parameters that match the placeholders in the condition
    /// fragment.
    /// </summary>
    private Dictionary<string, string> ParamList = new Dictionary<string, string>();

    /// <summary>
    /// 每页显示的数量。
    /// </summary>
    protected int ReturnDataCountForEach
    {
        get
        {
            return _returnDataCountForEach;
        }
        set
        {
            _returnDataCountForEach = value;
        }
    }
    /// <summary>
    /// Page size used by both the windowed list query and the page-count formula.
    /// </summary>
    private int _returnDataCountForEach = 20;

    /// <summary>
    /// 数据的总量。
    /// </summary>
    protected int AllProductCount
    {
        // Caches the count in _allProductCount, where -1 means not yet computed, so the count
        // query runs at most once per request after it succeeds. DefaultValue and GetPageLink both
        // read this property.
        get
        {
            if (_allProductCount != -1)
                return _allProductCount;

            // QueryStringParameter must run first because the ParamList checks below depend on the
            // entries it adds.
            string tablewhere = QueryStringParameter();
            List<IDbDataParameter> paaList = new List<IDbDataParameter>();
            // beginprice and endprice are always added together, so endprice is present whenever
            // beginprice is.
            if (ParamList.ContainsKey("beginprice"))
            {
                paaList.Add(conn.CreateParameter("@BeginPrice", DbType.Decimal, ParamList["beginprice"]));
                paaList.Add(conn.CreateParameter("@EndPrice", DbType.Decimal, ParamList["endprice"]));
            }

            if (ParamList.ContainsKey("Province"))
            {
                paaList.Add(conn.CreateParameter("@Province", DbType.String, ParamList["Province"]));
            }
            if (ParamList.ContainsKey("city"))
            {
                paaList.Add(conn.CreateParameter("@City", DbType.String, ParamList["city"]));
            }
            if (ParamList.ContainsKey("area"))
            {
                paaList.Add(conn.CreateParameter("@Area", DbType.String, ParamList["area"]));
            }
            if (ParamList.ContainsKey("productname"))
            {
                paaList.Add(conn.CreateParameter("@ProductName", DbType.String, ParamList["productname"]));
            }
            if (ParamList.ContainsKey("lable"))
            {
                paaList.Add(conn.CreateParameter("@Goods_lbl", DbType.String, ParamList["lable"]));
            }

            // Stays null when no filter needs a parameter, and that selects the GetDataTable
            // overload without parameters below.
            IDbDataParameter[] par = null;
            if (paaList.Count > 0)
            {
                par = paaList.ToArray();
            }

            DataTable dt = null;
            string classidWhere = "";

            // Expands the selected category into a comma-separated ID list for an IN clause. If
            // the database function returns a list ending with a comma, the selected ID is
            // appended: "12,13," with classid 7 becomes "12,13,7". An empty result, or one without
            // a trailing comma, is replaced by the selected ID alone.
            if (ParamList.ContainsKey("classid"))
            {
                IDbDataParameter classIDParameter = conn.CreateParameter("@ClassID", DbType.Int32, ParamList["classid"]);
                classidWhere = conn.GetScalar("select [dbo].[GetChildrenClassIDByParentID](@ClassID)", classIDParameter).ToString();
                if (classidWhere.Length > 0)
                {
                    if (classidWhere[classidWhere.Length - 1] == ',')
                    {
                        classidWhere = classidWhere + ParamList["classid"];
                    }
                    else
                    {
                        classidWhere = ParamList["classid"];
                    }
                }
                else
                {
                    classidWhere = ParamList["classid"];
                }
            }

            // Only products that can be sold, are in stock, sold singly, approved and not past
            // EndDate are counted, and only from shops with ShopStatus 1 and sellers whose account
            // is not locked. The filter fragment is appended after the last join's ON condition,
            // so it restricts the inner join just as a WHERE clause would.
            if (par == null)
            {
                dt = conn.GetDataTable(@"select count(*) as AllCount
                                                from dbo.HLShop_Product as a
                                                join HLShop_ProductImg as j
                                                on j.ProductID= a.ProductID
                                                join HLShop_Shop  as h
                                                on h.ShopID = a.ShopID  and a.EnableSale=1 and a.Stocks>0 and a.EnableSingleSell=1 and a.IsApprove=1  and a.EndDate>GETDATE()  and h.ShopStatus=1
                                                join HL_User as g
                                                on g.UserID=a.SalerID and g.IsLocked=0
                                                join HL_UserInfo b
                                                on a.SalerID = b.UserID " + tablewhere + (classidWhere.Length > 0 ? " and a.ClassID in (" + classidWhere + ") " : ""));
            }
            else
            {
                dt = conn.GetDataTable(@"select count(*) as AllCount
                                                from dbo.HLShop_Product as a
                                                join HLShop_Shop  as h
                                                on h.ShopID = a.ShopID  and a.EnableSale=1 and a.Stocks>0 and a.EnableSingleSell=1 and a.IsApprove=1  and a.EndDate>GETDATE()  and h.ShopStatus=1
                                                join HL_User as g
                                                on g.UserID=a.SalerID and g.IsLocked=0
                                                join HL_UserInfo b
                                                on a.SalerID = b.UserID " + tablewhere + (classidWhere.Length > 0 ? " and a.ClassID in (" + classidWhere + ") " : ""), par);
            }

            // If no table comes back, the field stays -1 and the next read runs the query again.
            // With -1 the page formula gives (-1+20-1)/20 = 0 pages.
            if (dt != null && dt.Rows.Count > 0)
            {
                _allProductCount = Convert.ToInt32(dt.Rows[0]["AllCount"]) ;
            }
            return _allProductCount;
        }
        set
        {
            _allProductCount = value;
        }
    }
    private int _allProductCount = -1;
    /// <summary>
    /// 类型ID。
    /// </summary>
    public int Classid
    {
        // Re-reads "classid" on every access. An empty value returns 0 without touching the field,
        // a non-integer stores and returns 0, and an integer is stored and returned. The getter
        // never returns a value assigned through the setter.
        get
        {
            string type = Fetch.Get("classid");
            if (string.IsNullOrEmpty(type))
                return 0;

            int temp = 0;
            if (type.Length < 1)
            {
                classid = 0;
            }
            else if (!int.TryParse(type, out temp))
            {
                classid = 0;
            }
            else
            {
                classid = temp;
            }
            return classid;
        }
        set
        {
            classid = value;
        }
    }
    private int classid = 0;

   
    /// <summary>
    /// 显示的产品的类型。
    /// </summary>
    public string ShowProType
    {
        // Returns "" or a string that begins with "&showProType=". For example, a query value of 5
        // gives "&showProType=5". The raw query value is URL-encoded before it is stored, and the
        // prefixed form is written back to the field.
        get
        {
            if (Request.QueryString["showProType"] != null)
            {
                showProType = EncodeQueryValue(Request.QueryString["showProType"].ToString());
            }
            if (showProType != "") showProType = string.Format("&showProType={0}", showProType);
            return showProType;
        }
        set
        {
            showProType = value;
        }
    }
    private string showProType="";
 
    /// <summary>
    /// 根据ShowProType取产品类型SQL
    /// </summary>
    public string ProTypeWhere
    {
        // Tests only the last character of ShowProType, so any value ending in 5 selects product
        // type 5. Every other value, including none, excludes type 5. The fragment is shared by
        // the label and elite-product queries.
        get
        {
            ///ShowProType=5 取积分兑换产品
            if (ShowProType.EndsWith("5"))
            {
                proTypeWhere = " and a.ProductType=5 ";
            }
            else
            {
                proTypeWhere = " and a.ProductType<>5 ";
            }
            return proTypeWhere;
        }
        set
        {
            proTypeWhere = value;
        }
    }
    private string proTypeWhere="";

    /// <summary>
    /// 获取或设置列表视图样式。
    /// 1表示为小图片列表样式。
    /// 2表示为大图片列表样式。
    /// </summary>
    public int ListViewType
    {
        // A viewtype of 1 selects the small list, and any other integer selects the big list.
        // Without a valid viewtype, the stored value is returned, which starts at 2.
        get
        {
            int temviewtype = 0;
            if (Request.QueryString["viewtype"] != null && int.TryParse(Request.QueryString["viewtype"], out temviewtype))
            {
                if (temviewtype == 1)
                {
                    _listViewType = 1;
                }
                else
                {
                    _listViewType = 2;
                }

            }
            // The category's ItemListOrderType is looked up only while the stored value is 0.
            if (_listViewType == 0)
            {
                if (Classid > 0)
                {
                    DataTable dt = this.conn.GetDataTable("select ItemListOrderType,* from HLShop_Class where ClassID=" + Classid);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        _listViewType = Convert.ToInt32(dt.Rows[0]["ItemListOrderType"]);
                    }
                    else
                    {
                        _listViewType = 2;
                    }
                }
                else
                {
                    _listViewType = 2;
                }
            }
            return _listViewType;
        }
    }
    private int _listViewType = 2;

    /// <summary>
    /// 排序类型：1为默认排序（时间近的排在前面），2为浏览量排序（浏览量高的排在前面），3为按价格排序，4按诚信值排序（高的排在前面）。
    /// </summary>
    public string OrderByFilter
    {
        get { return orderbyfilter; }
        set { orderbyfilter = value; }
    }
    /// <summary>
    /// Set by DefaultValue to "1" to "4" from sorttype. A missing or unknown sorttype becomes "1".
    /// </summary>
    private string orderbyfilter;
    
    /// <summary>
    /// 产品名称
    /// </summary>
    public string ProductName
    {
        get
        {
            string strTagName = Request.QueryString["ProductName"];
            if (!string.IsNullOrEmpty(strTagName))
            {
                strTagName = _productName;
                return _productName;
            }
            return _productName;
        }
        set
        {
            _productName = value;
        }
    }
    private string _productName = "-1";

    /// <summary>
    /// 标题名称
    /// </summary>
    protected string TagName
    {
        get
        {
            // Picks the page title from the raw showProType query value: the points-exchange goods
            // title when it ends in "5", otherwise the all-goods title.
            if (Request.QueryString["showProType"].IsNull().EndsWith("5"))
            {
                return "积分兑换商品";
            }
            else
            {
                return "所有商品";
            }
        }
    }
    #endregion
    #region 方法
    /// <summary>
    /// The order matters. GetProductList calls QueryStringParameter, which fills ParamList.
    /// GetProLable reads ParamList without filling it, so it must run after one of the earlier
    /// calls. On postback nothing is rebound, because every button handler redirects.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            GetProductList();//获取商品列表。
            BandList();///分类相关。
            GetPageLink();
            DefaultValue();
            GetEliteProduct();
            GetProLable();
        }
    }
    /// <summary>
    /// 绑定标签
    /// </summary>
    private void GetProLable()
    {
        // Uses the same category expansion as AllProductCount, reading a classid that an earlier
        // QueryStringParameter call placed in ParamList.
        string classidWhere = "";
        if (ParamList.ContainsKey("classid"))
        {
            IDbDataParameter classIDParameter = conn.CreateParameter("@ClassID", DbType.Int32, ParamList["classid"]);
            classidWhere = conn.GetScalar("select [dbo].[GetChildrenClassIDByParentID](@ClassID)", classIDParameter).ToString();
            if (classidWhere.Length > 0)
            {
                if (classidWhere[classidWhere.Length - 1] == ',')
                {
                    classidWhere = classidWhere + ParamList["classid"];
                }
                else
                {
                    classidWhere = ParamList["classid"];
                }
            }
            else
            {
                classidWhere = ParamList["classid"];
            }
        }

        // Picks up to ten distinct non-empty labels among listable products of the current product
        // type and category, ranked by the highest Hits of any product carrying each label.
        DataTable dts = conn.GetDataTable(@"select top 10 a.Goods_lbl,MAX(a.Hits) as HitCou 
                                            from HLShop_Product as a
                                            join HLShop_Shop  as h
                                            on h.ShopID = a.ShopID and a.EnableSale=1 and a.Stocks>0 and a.EnableSingleSell=1 and a.IsApprove=1 and a.Goods_lbl is not null 
                                            and a.Goods_lbl !='' "
                                                + ProTypeWhere +
                                            @" and h.ShopStatus=1
                                            join HLShop_ProductImg as j on j.ProductID= a.ProductID 
                                            join HL_User as g
                                            on g.UserID=a.SalerID and g.IsLocked=0 "
                                            + (classidWhere.Length > 0 ? " and a.ClassID in (" + classidWhere + ") " : "") +
                                            @" group by a.Goods_lbl
                                            order by HitCou Desc ");
        if (dts != null && dts.Rows.Count > 0)
        {
            StringBuilder sbTagPanel = new StringBuilder();
            // Adds up the displayed label lengths and stops at the first label that would push the
            // total past 50. Labels longer than ten characters are cut to ten plus "...", which
            // makes 13. Four such labels give 13, 26, 39, then 52, so the fourth is dropped.
            int lengthCount = 0;

            foreach (DataRow drTag in dts.Rows)
            {
                string tagname = drTag["Goods_lbl"].ToString();
                string tname = "";
                if (tagname.Length > 10)
                {
                    tname = tagname.Substring(0, 10) + "...";
                }
                else
                {
                    tname = tagname;
                }
                lengthCount += tname.Length;
                if (lengthCount > 50)
                {
                    break;
                }
                else
                {
                    // The link passes the shortened name, "..." included, as lable. GetParameter
                    // removes the trailing "..." before the LIKE search, so the search matches on
                    // the first ten characters.
                    sbTagPanel.AppendFormat("<a href='?classid=" + Classid + "&showProType=" + ShowProType + "&lable={0}'>{1}</a><span>|</span>", EncodeQueryValue(tname), HttpUtility.HtmlEncode(tname));
                }
            }
            ltrLables.Text = sbTagPanel.ToString();
        }
    }
    /// <summary>
    /// 绑定分类。
    /// </summary>
    public void BandList()
    {
        BindParentList();///绑定父级分类。
        BindChildClass();///绑定子集分类。 
    }
    /// <summary>
    /// 绑定父级分类
    /// </summary>
    protected void BindParentList()
    {
        // Binds the category path rows to the breadcrumb control. The ClassName of the last row
        // goes to Literal1, cut to six characters plus "..." when it is longer; an eight-character
        // name shows its first six characters, then "...".
        DataTable dtlist = m_class.GetAllParentClass(Classid);
        ClassMapPath.DataSource = dtlist;
        ClassMapPath.DataBind();
        dtlist.Dispose();

        if (dtlist != null && dtlist.Rows.Count > 0)
        {
            string name = dtlist.Rows[dtlist.Rows.Count - 1]["ClassName"].ToString();
            if (name.Length > 6)
            {
                name = name.Substring(0, 6) + "...";
            }
            Literal1.Text = name;
        }
    }
    /// <summary>
    /// 绑定子级类型。
    /// </summary>
    protected void BindChildClass()
    {
        // Child categories whose ClassName equals either of the two names checked below are marked
        // deleted. The bound table's default view leaves them out of the repeater.
        DataTable dtlist = m_class.GetChildClassByParnetID(Classid);
        foreach (DataRow dr in dtlist.Rows)
        {
            if (dr["ClassName"].ToString() == "服务商品" || dr["ClassName"].ToString() == "创美商品")
            {
                dr.Delete();
            }
        }
        rpChildCategory.DataSource = dtlist;
        rpChildCategory.DataBind();
        dtlist.Dispose();
    }
    /// <summary>
    /// 获取推荐产品。
    /// </summary>
    private void GetEliteProduct()
    {
        // Loads up to six elite products that have a small image, ordered by OnTop and then IsHot,
        // both descending. SaleCount sums the item quantities of orders with Status 2.
        // ProTypeWhere limits the list to exchange or non-exchange products, matching the main
        // list.
        StringBuilder strsql = new StringBuilder();

        strsql.Append(" select top 6 ProductID,ProductImageUrl,ProductName,StandPrice,");
        strsql.Append(" NeedPresentExp, ");
        strsql.Append(" (select sum(Quantity) from dbo.HLShop_OrderItem as c ");
        strsql.Append(" join HLShop_Order as d ");
        strsql.Append(" on c.ProductID=a.ProductID and  c.OrderFormNum=d.OrderFormNum  and d.Status=2) ");
        strsql.Append(" as SaleCount ");
        strsql.Append(" from HLShop_Product as a ");
        strsql.Append(" where EnableSale=1 and Stocks>0 and EnableSingleSell=1 and IsApprove=1  ");
        strsql.Append(" and a.EndDate>GETDATE()  and IsElite=1 ");
        strsql.AppendFormat(" {0} and  ProductSmallImageUrl is not null  ", ProTypeWhere);
        strsql.Append(" and ProductSmallImageUrl !='' ");
        strsql.Append(" order by OnTop Desc,IsHot Desc ");
        DataTable dtlist = conn.GetDataTable(strsql.ToString());
        rptIsTopProduct.DataSource = dtlist;
        rptIsTopProduct.DataBind();
        dtlist.Dispose();
        // Each bound item shows its exchange-points label only in exchange mode. The points come
        // from a hidden field in the item template.
        for (int i = 0; i < rptIsTopProduct.Items.Count; i++)
        {
            Literal ltrISTopneedPresentExp = (Literal)rptIsTopProduct.Items[i].FindControl("ltrIstopNeedPresentExp");
            HiddenField hfISTopNeedPresentExp = (HiddenField)rptIsTopProduct.Items[i].FindControl("hfIstopNeedPresentExp");
            if (ltrISTopneedPresentExp != null)
            {
                if (ShowProType.EndsWith("5"))
                {
                    ltrISTopneedPresentExp.Visible = true;
                    ltrISTopneedPresentExp.Text = ExchangeScoreStrIsTop(hfISTopNeedPresentExp.Value);
                }
                else
                {
                    ltrISTopneedPresentExp.Visible = false;
                }
            }
        }
    }
    /// <summary>
    /// 初始化默认的值。
    /// </summary>
    private void DefaultValue()
    {
        // Shows "current/total". For example, page 2 with 45 products at 20 per page gives
        // (45+19)/20 = 3, so "2/3".
        ltrTopPage.Text = ValidateQueString().ToString() + "/" + ((AllProductCount + ReturnDataCountForEach - 1) / ReturnDataCountForEach).ToString();
        if (Request.QueryString["city"] != null && Request.QueryString["city"].Length > 0)
        {
            this.ltrCity.Text = HttpUtility.HtmlEncode(Request.QueryString["city"]);
        }
        int temp = 0;
        if (Request.QueryString["nofare"] != null && int.TryParse(Request.QueryString["nofare"], out temp))
        {
            // The no-fare checkbox reflects nofare=1. Any other value, or none, leaves it
            // unchecked.
            this.NoFare.Checked=(temp==1?true:false);
        }
        else
        {
            this.NoFare.Checked = false;
        }
        if (Request.QueryString["sellprice"] != null)
        {
            string price = Request.QueryString["sellprice"];
            // IndexOf must be greater than 0, so a value starting with "|" is ignored. The text
            // boxes are filled only when both parts parse as integers: "8|30" fills them, but
            // "8.5|30" leaves them empty even though QueryStringParameter accepts it as a decimal
            // filter.
            if (price.IndexOf("|") > 0)
            {
                string[] pricearea = price.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                if (pricearea.Length > 1 && int.TryParse(pricearea[0], out temp) && int.TryParse(pricearea[1], out temp))
                {
                    this.BeginPrice.Text = pricearea[0];
                    this.EndPrice.Text = pricearea[1];
                }
            }
        }
        // This mapping must stay in step with OrderBy, which turns the same sorttype numbers into
        // SQL columns.
        if (Request.QueryString["sorttype"] != null && int.TryParse(Request.QueryString["sorttype"], out temp))
        {
            switch(temp)
            {
                case 2:
                    OrderByFilter = "2";
                    break;
                case 3:
                    OrderByFilter = "3";
                    break;
                case 4:
                    OrderByFilter = "4";
                    break;
                default:
                    OrderByFilter = "1";
                    break;
            }
        }
        else
        {
            OrderByFilter = "1";
        }
        // Both lists are always bound by GetProductList; only the visibility of their containers
        // follows ListViewType.
        if (this.ListViewType == 1)
        {
            this.SmallDataListDIV.Visible = true;
            this.BigDataListDIV.Visible = false;
        }
        else
        {
            this.SmallDataListDIV.Visible = false;
            this.BigDataListDIV.Visible = true;
        }
    }
    /// <summary>
    /// 获取当前的城市。
    /// </summary>
    private void GetCurrentCity()
    {
    }
    /// <summary>
    /// 获取查询参数。
    /// </summary>
    private IDbDataParameter[] GetParameter(int PageIndex)
    {
        // @CurrentPage and @PageSize are always present because the windowed query below uses them
        // unconditionally.
        List<IDbDataParameter> parList = new List<IDbDataParameter>();
        parList.Add(conn.CreateParameter("@CurrentPage", DbType.Int32, PageIndex));
        parList.Add(conn.CreateParameter("@PageSize", DbType.Int32, ReturnDataCountForEach));

        // Adds a parameter only for filters QueryStringParameter put into ParamList. The same
        // checks decide which placeholders appear in its fragment, so the two stay paired. The
        // classid and showProType entries get no parameter here.
        if (ParamList.ContainsKey("beginprice"))
        {
            parList.Add(conn.CreateParameter("@BeginPrice", DbType.Decimal, ParamList["beginprice"]));
            parList.Add(conn.CreateParameter("@EndPrice", DbType.Decimal, ParamList["endprice"]));
        }

        if (ParamList.ContainsKey("Province"))
        {
            parList.Add(conn.CreateParameter("@Province", DbType.String, ParamList["Province"]));
        }
        if (ParamList.ContainsKey("city"))
        {
            parList.Add(conn.CreateParameter("@City", DbType.String, ParamList["city"]));
        }
        if (ParamList.ContainsKey("area"))
        {
            parList.Add(conn.CreateParameter("@Area", DbType.String, ParamList["area"]));
        }
        if (ParamList.ContainsKey("productname"))
        {
            parList.Add(conn.CreateParameter("@ProductName", DbType.String, ParamList["productname"]));
        }
        if (ParamList.ContainsKey("lable"))
        {
            // Removes a trailing "..." added by the label links, so "abcdefghij..." becomes
            // "abcdefghij". Because LastIndexOf must be greater than 0, a value that begins with
            // "..." is left as it is.
            string lableTitle = ParamList["lable"].ToString();
            if (lableTitle.LastIndexOf("...") > 0)
            {
                lableTitle = lableTitle.Substring(0, lableTitle.LastIndexOf("..."));
            }
            parList.Add(conn.CreateParameter("@Goods_lbl", DbType.String, lableTitle));
        }

        return parList.ToArray();
    }
    /// <summary>
    /// 获取商品。
    /// </summary>
    private void GetProductList()
    {
        // The page number and the filter fragment are taken before GetParameter, because
        // GetParameter reads the ParamList entries that QueryStringParameter adds.
        int PageIndex = ValidateQueString();
        string tablewhere = QueryStringParameter();

        IDbDataParameter[] par = GetParameter(PageIndex);

        string classidWhere = "";

        // Uses the same category expansion as AllProductCount: subtree IDs with the selected ID
        // appended, or the selected ID alone.
        if (ParamList.ContainsKey("classid"))
        {
            IDbDataParameter classIDParameter = conn.CreateParameter("@ClassID", DbType.Int32, ParamList["classid"]);
            classidWhere = conn.GetScalar("select [dbo].[GetChildrenClassIDByParentID](@ClassID)", classIDParameter).ToString();
            if (classidWhere.Length > 0)
            {
                if (classidWhere[classidWhere.Length - 1] == ',')
                {
                    classidWhere = classidWhere + ParamList["classid"];
                }
                else
                {
                    classidWhere = ParamList["classid"];
                }
            }
            else
            {
                classidWhere = ParamList["classid"];
            }
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(" select * from ");
        sb.Append(" ( ");
        // Numbers the rows by the column OrderBy returns, always descending, so a price sort lists
        // the highest price first. The inner query adds Credit, a SaleCount limited to Status 2
        // orders updated in the last 30 days, and AllCommentCount.
        sb.AppendFormat(" select *,ROW_NUMBER() over(order by {0} Desc) as number ", OrderBy());
        sb.Append(" from ( ");
        sb.Append(" select ( ");
        sb.Append(" select count(1) from HLMall_Credit where ValuerID=a.SalerID and CreditScore=1 and JustSBCredit=0) as Credit, ");
        sb.Append(" ( ");
        sb.Append(" select sum(Quantity) from dbo.HLShop_OrderItem as c ");
        sb.Append(" join HLShop_Order as d ");
        sb.Append(" on c.ProductID=a.ProductID and  c.OrderFormNum=d.OrderFormNum  and d.Status=2 ");
        sb.Append(" and (UpdateTime between DATEADD(DAY,-30,GETDATE()) and GETDATE())");
        sb.Append(" ) as SaleCount, ");
        sb.Append(" ( ");
        sb.Append(" select COUNT(1) from HLMall_Credit as e,HLShop_OrderItem as f ");
        sb.Append(" where e.OrderFormNum=f.OrderFormNum  and f.ProductID=a.ProductID) AllCommentCount, ");
        sb.Append(" a.ProductID,a.ProductName,a.DeliverType,a.BeginDate,a.EndDate,a.CurrentPrice,a.Hits, ");
        sb.Append(" a.StandPrice,a.ProductImageUrl,a.CreateTime,a.ShopID,a.SalerID,a.ProductType, ");
        sb.Append(" a.NeedPresentExp,a.Province,a.City, ");
        sb.Append(" b.OICQ,b.Taobaowangwang,h.ShopName,j.ImgPath1 from dbo.HLShop_Product as a ");
        sb.Append(" join HLShop_ProductImg as j on j.ProductID= a.ProductID ");
        sb.Append(" join HLShop_Shop  as h on h.ShopID = a.ShopID and a.EnableSale=1 and a.Stocks>=0 and a.EnableSingleSell=1 and a.IsApprove=1 and a.EndDate>GETDATE()  and h.ShopStatus=1 ");
        sb.Append(" join HL_User as g on g.UserID=a.SalerID and g.IsLocked=0 ");
        sb.AppendFormat(" join HL_UserInfo b on a.SalerID = b.UserID {0} {1} ) tempTable ", tablewhere, classidWhere.Length > 0 ? " and a.ClassID in (" + classidWhere + ") " : "");
        sb.Append(" ) as t ");
        // Keeps one page of row numbers. For example, page 3 with a page size of 20 keeps numbers
        // 41 to 60.
        sb.Append(" where t.number>(@CurrentPage-1)*@PageSize and t.number<=@CurrentPage*@PageSize ");
        DataTable dtlist = conn.GetDataTable(sb.ToString(), par);
        Repeater1.DataSource = dtlist;
        Repeater1.DataBind();
        // The same table feeds both views. In the formatting below, DataList1 uses layout "2" and
        // Repeater1 uses layout "1".
        this.DataList1.DataSource = dtlist;
        this.DataList1.DataBind();
        dtlist.Dispose();

        for (int i = 0; i < DataList1.Items.Count; i++)
        {
            Literal ltrneedPresentExp = (Literal)DataList1.Items[i].FindControl("ltrNeedPresentExp");
            HiddenField hfneedPresentExp = (HiddenField)DataList1.Items[i].FindControl("hfNeedPresentExp");
            if (ltrneedPresentExp != null)
            {
                if (ShowProType.EndsWith("5"))
                {
                    ltrneedPresentExp.Visible = true;
                    ltrneedPresentExp.Text = ExchangeScoreStr(hfneedPresentExp.Value,"2");
                }
                else
                {
                    ltrneedPresentExp.Visible = false;
                }
            }
        }
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            Literal ltrSmallneedPresentExp = (Literal)Repeater1.Items[i].FindControl("ltrSmallNeedPresentExp");
            HiddenField hfSmallneedPresentExp = (HiddenField)Repeater1.Items[i].FindControl("hfSmallNeedPresentExp");
            if (ltrSmallneedPresentExp != null)
            {
                if (ShowProType.EndsWith("5"))
                {
                    ltrSmallneedPresentExp.Visible = true;
                    ltrSmallneedPresentExp.Text = ExchangeScoreStr(hfSmallneedPresentExp.Value, "1");
                }
                else
                {
                    ltrSmallneedPresentExp.Visible = false;
                }
            }
        }
    }
    /// <summary>
    /// 换购积分展示
    /// </summary>
    /// <param name="needPresentExp">换购积分</param>
    /// <param name="viewtype">展示方式1-列表2-大图标</param>
    /// <returns></returns>
    private string ExchangeScoreStr(string needPresentExp, string viewtype)
    {
        // Returns "" when the points value is empty or exactly "0". Otherwise it wraps the value
        // in a styled div and span. Layout "2" gives a fixed 180px width, layout "1" an automatic
        // width, and any other value an empty div style. For example, "300" with "1" produces a
        // label reading 300 points.
        string strNeedPresentExp = "";
        if (!string.IsNullOrEmpty(needPresentExp))
        {
            if (needPresentExp != "0")
            {
                string labelStyle = "style='background-color:#6ca704;border: solid #6ca704; border-width: 1px; border-radius: 2px 2px 2px 2px;'";
                string divStyle = "";
                if (viewtype == "2")
                {
                    divStyle = "style=\"font-size: 12px;color:#ffffff;float:left;width:180px;text-align: left;padding-left: 6px;\"";
                }
                else if (viewtype == "1")
                {
                    divStyle = "style=\"font-size: 12px;color:#ffffff;float:left;width:auto;text-align: left;\"";
                }
                strNeedPresentExp = "<div " + divStyle + "><span " + labelStyle + ">换购积分：" + needPresentExp + "分</span></div>";
            }
        }
        return strNeedPresentExp;
    }
    /// <summary>
    /// 换购积分展示
    /// </summary>
    /// <param name="needPresentExp">换购积分</param>
    /// <returns></returns>
    private string ExchangeScoreStrIsTop(string needPresentExp)
    {
        // Works like ExchangeScoreStr with a single automatic-width layout. It starts with a line
        // break and puts the text colour on the span rather than on the div.
        string strNeedPresentExp = "";
        if (!string.IsNullOrEmpty(needPresentExp))
        {
            if (needPresentExp != "0")
            {
                string labelStyle = "style='background-color:#6ca704;border: solid #6ca704; border-width: 1px; border-radius: 2px 2px 2px 2px;color:#ffffff;'";
                string divStyle = "style=\"font-size: 12px;float:left;width:auto;text-align: left;\"";
                strNeedPresentExp = "<br><div " + divStyle + "><span " + labelStyle + ">换购积分：" + needPresentExp + "分</span></div>";
            }
        }
        return strNeedPresentExp;
    }
    /// <summary>
    /// 获取查询的QueryStringParameter。
    /// </summary>
    private string QueryStringParameter()
    {
        // Builds a fragment of " and ..." conditions that callers append to the final join's ON
        // clause, and records the matching raw values in ParamList. AllProductCount and
        // GetProductList both call it in one request. The ContainsKey guards stop the second call
        // from adding duplicate keys.
        StringBuilder tablewhere = new StringBuilder("");
        int temparget = 0;
        // Only nofare=1 adds the DeliverPayType=0 condition; other values add nothing.
        if (Request.QueryString["nofare"] != null && int.TryParse(Request.QueryString["nofare"], out temparget))
        {
            if (temparget==1)
            {
                tablewhere.Append(" and a.DeliverPayType=0 ");
            }
        }
        if (Request.QueryString["sellprice"] != null)
        {
            string price = Request.QueryString["sellprice"];
            decimal temp = 0;
            // The "|" must not be the first character. Empty parts are dropped, so "8|30" uses
            // both bounds, while "8|" becomes a single part with an upper bound of int.MaxValue.
            // If either bound fails to parse as a decimal, no price condition is added.
            if (price.IndexOf("|") > 0)
            {
                string[] pricearea = price.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                if (pricearea.Length > 1 && decimal.TryParse(pricearea[0], out temp) && decimal.TryParse(pricearea[1], out temp))
                {
                    if (!ParamList.ContainsKey("beginprice"))
                    {
                        ParamList.Add("beginprice", pricearea[0]);
                        ParamList.Add("endprice", pricearea[1]);
                    }
                    tablewhere.Append(" and (a.StandPrice between @BeginPrice and  @EndPrice) ");
                }
                else if (pricearea.Length == 1 && decimal.TryParse(pricearea[0], out temp))
                {
                    if (!ParamList.ContainsKey("beginprice"))
                    {
                        ParamList.Add("beginprice", pricearea[0]);
                        ParamList.Add("endprice", int.MaxValue.ToString());
                    }
                    tablewhere.Append(" and (a.StandPrice between @BeginPrice and  @EndPrice) ");
                }
            }
        }
        // Location and name filters are trimmed and matched as substrings through LIKE with % on
        // both sides of the parameter.
        if (Request.QueryString["Province"] != null && Request.QueryString["Province"].Length > 0)
        {
            if (!ParamList.ContainsKey("Province"))
            {
                ParamList.Add("Province", Request.QueryString["Province"].Trim());
            }
            tablewhere.Append(" and a.Province like '%'+ @Province + '%' ");
        }
        if (Request.QueryString["city"] != null && Request.QueryString["city"].Length > 0)
        {
            if (!ParamList.ContainsKey("city"))
            {
                ParamList.Add("city", Request.QueryString["city"].Trim());
            }
            tablewhere.Append(" and a.City like '%'+ @City + '%' ");
        }
        if (Request.QueryString["area"] != null && Request.QueryString["area"].Length > 0)
        {
            if (!ParamList.ContainsKey("area"))
            {
                ParamList.Add("area", Request.QueryString["area"].Trim());
            }
            tablewhere.Append(" and a.Area like '%'+ @Area + '%' ");
        }
        if (Request.QueryString["productname"] != null && Request.QueryString["productname"].Length > 0)
        {
            if (!ParamList.ContainsKey("productname"))
            {
                ParamList.Add("productname", Request.QueryString["productname"].Trim());
            }
            tablewhere.Append(" and a.ProductName like '%'+ @ProductName + '%' ");
        }
        // classid is only recorded here, and "0" or a non-integer is skipped. The IN list of
        // category IDs is built by each caller from this entry.
        if (Request.QueryString["classid"] != null && Request.QueryString["classid"] != "0" && int.TryParse(Request.QueryString["classid"], out temparget))
        {
            if (!ParamList.ContainsKey("classid"))
            {
                ParamList.Add("classid", Request.QueryString["classid"].Trim());
            }
        }
        // Label text comes through Fetch.Get rather than Request.QueryString, and any non-empty
        // result adds a substring match on Goods_lbl.
        if (Fetch.Get("lable") != string.Empty)
        {
            if (!ParamList.ContainsKey("lable"))
            {
                ParamList.Add("lable", Fetch.Get("lable").Trim());
            }
            tablewhere.Append(" and  a.Goods_lbl like '%'+ @Goods_lbl +'%'  ");
        }

        ///ShowProType=5 取积分兑换产品
        if (!string.IsNullOrEmpty(ShowProType))
        {
            if (!ParamList.ContainsKey("showProType"))
            {
                ParamList.Add("showProType", ShowProType);
            }
            if (ShowProType.EndsWith("5"))
            {
                tablewhere.Append(" and  a.ProductType=5  ");
            }
            else
            {
                tablewhere.Append(" and  a.ProductType<>5  ");
            }
        }
        else
        {
            tablewhere.Append(" and  a.ProductType<>5  ");
        }
        return tablewhere.ToString();
    }
    /// <summary>
    /// 根据用户的设置排序。
    /// 1为默认排序（按时间，时间近的排在前面）。
    /// 2为热度排序（Hits）。
    /// 3为按价格排序。
    /// 4按诚信值排序（高的排在前面）。
    /// </summary>
    public string OrderBy()
    {
        // Returns only a column name padded with spaces. GetProductList adds Desc after it inside
        // ROW_NUMBER. sorttype 2 uses Hits, 3 uses CurrentPrice, 4 uses Credit, and anything else
        // uses CreateTime.
        string order = "";
        int temp = 0;
        if (Request.QueryString["sorttype"] != null && int.TryParse(Request.QueryString["sorttype"], out temp))
        {
            switch (temp)
            {
                case 2:
                    order += "  Hits  ";
                    break;
                case 3:
                    order += "  CurrentPrice  ";
                    break;
                case 4:
                    order += "  Credit  ";
                    break;
                default:
                    order += "  CreateTime  ";
                    break;
            }
        }
        else
        {
            order += " CreateTime  ";
        }
        return order;
    }
    /// <summary>
    /// 返回共几页。
    /// </summary>
    /// <param name="yushu"></param>
    /// <param name="page"></param>
    /// <param name="last"></param>
    /// <param name="allpage"></param>
    /// <returns></returns>
    private string GetPage(int yushu, int page, int last, int allpage)
    {
        // Emits yushu numbered links from last+1 to last+yushu and marks the current page with
        // class "cur". For page 13 of 25, last is 10, giving links 11 to 20 with 13 marked. For
        // page 20, last arrives as 20 and is stepped back by ten in the first iteration, so links
        // 11 to 20 still appear with 20 marked.
        string url = this.Request.Url.ToString().ToLower();
        int begin = url.LastIndexOf("page=");
        int deletepoint = GetDeletePoint(begin, url);

        string pagelink = "";
        string tempurl = Request.Url.AbsolutePath.Substring(1);
        string addurl = "&showProType=" + ShowProType;

        // Repeats every current filter, URL-encoded, so that moving between pages keeps the
        // filters. The page number is appended per link.
        string path = "?classid=" + EncodeQueryValue(Request.QueryString["classid"]) + addurl + "&nofare=" + EncodeQueryValue(Request.QueryString["nofare"]) +
            "&sellprice=" + EncodeQueryValue(Request.QueryString["sellprice"]) + "&viewtype=" + EncodeQueryValue(Request.QueryString["viewtype"]) +
            "&sorttype=" + EncodeQueryValue(Request.QueryString["sorttype"]) + "&productname=" + EncodeQueryValue(Request.QueryString["productname"]) +
            "&city=" + EncodeQueryValue(Request.QueryString["city"]) + "&area=" + EncodeQueryValue(Request.QueryString["area"]) + "&lable=" + EncodeQueryValue(Fetch.Get("lable"));

        for (int i = 1; i <= yushu; i++)
        {
            if (page == last && page != allpage && page % 10 != 0)
            {
                pagelink = pagelink + "<li class='" + (page == last + i - 1 ? "cur" : "") + "'><a  href='" + tempurl + path + "&page=" + (last + i) + "'>" + (last + i) + "</a></li>";
            }
            else if (page == last && page == allpage)
            {
                last = last - 10;
                pagelink = pagelink + "<li class='" + (page == last + i  ? "cur" : "") + "'><a  href='" + tempurl + path + "&page=" + (last + i) + "'>" + (last + i) + "</a></li>";
            }
            else if (page == last && page != allpage && page % 10 == 0)
            {
                last = last - 10;
                pagelink = pagelink + "<li class='" + (page == last + i - 1 ? "cur" : "") + "'><a  href='" + tempurl + path + "&page=" + (last + i) + "'>" + (last + i) + "</a></li>";
            }
            else
            {
                pagelink = pagelink + "<li class='" + (page == last + i ? "cur" : "") + "'><a  href='" + tempurl + path + "&page=" + (last + i) + "'>" + (last + i) + "</a></li>";
            }
        }
        return pagelink;
    }
    /// <summary>
    /// 获取分页链接。
    /// </summary>
    private void GetPageLink()
    {
        string url = this.Request.Url.ToString().ToLower();
        int begin = url.LastIndexOf("page=");
        int deletepoint = GetDeletePoint(begin, url);

        string tempurl = Request.Url.AbsolutePath.Substring(1);

        int page = ValidateQueString();//获取当前的页数。
        int AllPage = (AllProductCount + ReturnDataCountForEach - 1) / ReturnDataCountForEach;//总的数量除以每页的数量取页数。
        // With no pages, both pager styles show inert previous and next links.
        if (AllPage == 0)
        {
            this.ltrPage.Text = "<li class='xyue'><a  href='javascript:;'>上一页</a></li><li class='xyue'><a  href='javascript:'>下一页</a></li>";
            this.ltrLastPage.Text = "<a class=\"list_li_231_a1\" href='javascript:;' >上一页</a>";
            this.ltrNextPage.Text = "<a class=\"list_li_231_a3\"  href='javascript:;'>下一页</a>";
        }
        else
        {
            // A page number outside 1 to AllPage leaves the pager literals unset.
            if (page > AllPage || page <= 0) return;

            string addurl = "&showProType=" + ShowProType;

            string path = "?classid=" + EncodeQueryValue(Request.QueryString["classid"]) + addurl + "&nofare=" + EncodeQueryValue(Request.QueryString["nofare"]) +
                "&sellprice=" + EncodeQueryValue(Request.QueryString["sellprice"]) + "&viewtype=" + EncodeQueryValue(Request.QueryString["viewtype"]) +
                "&sorttype=" + EncodeQueryValue(Request.QueryString["sorttype"]) + "&productname=" + EncodeQueryValue(Request.QueryString["productname"]) +
                "&city=" + EncodeQueryValue(Request.QueryString["city"]) + "&area=" + EncodeQueryValue(Request.QueryString["area"]) + "&lable=" + EncodeQueryValue(Fetch.Get("lable"));

            string pagelink = "";
            // On page 1 the previous link is inert; otherwise it points to page-1.
            pagelink = pagelink + (page != 1 ? "<li class='xyue'><a  href='" + tempurl + path + "&page=" + (page - 1) + "'>上一页</a></li>" : "<li class='xyue'><a  href='javascript:;'>上一页</a></li>");
            ltrLastPage.Text = (page != 1 ? "<a  class=\"list_li_231_a1\"  href='" + tempurl + path + "&page=" + (page - 1) + "'>上一页</a>" : "<a class=\"list_li_231_a1\" href='javascript:;' >上一页</a>");
            // Pages are shown in windows of ten. Pages 1 to 10 show min(10, AllPage) links; for
            // example, seven pages give seven links.
            if (page > 0 && page <= 10)
            {
                int yushu = AllPage / 10 > 0 ? 10 : AllPage;
                pagelink += GetPage(yushu, page, 0, AllPage);
            }
            else if (page > 10 && page <= 10 * (AllPage / 10))
            {
                // For a page inside a full window, last is the page rounded down to a multiple of
                // ten. Page 13 gives 10, and page 20 gives 20, which GetPage then steps back.
                int last = 10 * (page / 10);
                pagelink += GetPage(10, page, last, AllPage);
            }
            else if (page > 10 * (AllPage / 10) && page <= AllPage)
            {
                // In the final partial window, page 23 of 25 gives 25 % 10 = 5 links after last =
                // 20, so links 21 to 25.
                int yushu = AllPage % 10;
                int last = 10 * (AllPage / 10);
                pagelink += GetPage(yushu, page, last, AllPage);
            }
            // On the last page the next link is inert; otherwise it points to page+1.
            if (AllPage == page)
            {
                pagelink = pagelink + "<li class='xyue'><a  href='javascript:'>下一页</a></li>";
                ltrNextPage.Text = "<a class=\"list_li_231_a3\"  href='javascript:;'>下一页</a>";
            }
            else
            {
                pagelink = pagelink + "<li class='xyue'><a  href='" + tempurl + path + "&page=" + (page + 1) + "'>下一页</a></li>";
                ltrNextPage.Text = "<a  class=\"list_li_231_a3\"  href='" + tempurl + path + "&page=" + (page + 1) + "'>下一页</a>";
            }
            ltrPage.Text = pagelink;
        }
    }
 
    /// <summary>
    /// 对URL查询参数值进行编码。
    /// </summary>
    private static string EncodeQueryValue(string value)
    {
        // A null input becomes "" because UrlEncode returns null for null. Apostrophes, which
        // UrlEncode leaves as they are, become %27 because the generated links sit inside
        // single-quoted href attributes.
        return (HttpUtility.UrlEncode(value) ?? string.Empty).Replace("'", "%27");
    }

    /// <summary>
    /// 获取URL地址需要去掉的索引位置。
    /// </summary>
    /// <param name="begin"></param>
    /// <param name="url"></param>
    /// <returns></returns>
    private int GetDeletePoint(int begin, string url)
    {
        // Returns begin unchanged when it is not positive, for example -1 when "page=" is absent.
        // Otherwise it returns the index of the last '&' after begin, or begin+1 when there is
        // none.
        int deletepoint = begin;
        if (begin > 0)
        {
            deletepoint = begin + 1;
            for (int i = begin + 1; i < url.Length; i++)
            {
                if (url[i] == '&')
                {
                    deletepoint = i;
                }
            }
        }
        return deletepoint;
    }
    /// <summary>
    /// 验证QueString。
    /// </summary>
    /// <returns></returns>
    private int ValidateQueString()
    {
        // A missing or non-integer page gives 1. Any integer, including 0 or a negative number, is
        // returned unchanged, and GetPageLink treats those as out of range.
        string querystring = Request.QueryString["page"];
        int temp = 1;
        if (!(string.IsNullOrEmpty(querystring)))
        {
            if (!int.TryParse(querystring, out temp))
            {
                return 1;
            }
            else
            {
                return temp;
            }

        }
        else
        {
            return 1;
        }
    }
    /// <summary>
    /// 产品列表的Link。
    /// </summary>
    /// <returns></returns>
    private string UrlLink()
    {
        // Builds a relative link from the path without its leading slash, with classid,
        // showProType, nofare taken from the checkbox, and the current sellprice copied as it is.
        string tempurl = Request.Url.AbsolutePath.Substring(1);
        StringBuilder sb = new StringBuilder(tempurl);
        string addurl = "&showProType=" + ShowProType;

        sb.Append("?classid=" + Classid.ToString() + addurl);
        if (NoFare.Checked)
        {
            sb.Append("&nofare=1");
        }
        else
        {
            sb.Append("&nofare=0");
        }
        if (Request.QueryString["sellprice"] != null)
        {
            sb.Append("&sellprice=" + Request.QueryString["sellprice"]);
        }
        return sb.ToString();
    }
    /// <summary>
    /// 按价格范围进行检索。
    /// </summary>
    protected void MostPrice_Click(object sender, EventArgs e)
    {
        string tempurl = Request.Url.AbsolutePath.Substring(1);
        StringBuilder sb = new StringBuilder(tempurl);
        string addurl = "&showProType=" + ShowProType;

        sb.Append("?classid=" + Classid.ToString() + addurl);
        if (this.NoFare.Checked)
        {
            sb.Append("&nofare=1");
        }
        else
        {
            sb.Append("&nofare=0");
        }
        // Applies the fixed 0 to 8 price band, forces the small-list view and returns to page 1.
        // The sorttype, city and area values are copied from the current query unencoded.
        sb.Append("&sellprice=0|8" + "&viewtype=1&sorttype=" + Request.QueryString["sorttype"] + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=1");
        Response.Redirect(sb.ToString());
    }
    /// <summary>
    /// 按价格范围进行检索。
    /// </summary>
    protected void MiddlePrice_Click(object sender, EventArgs e)
    {
        string tempurl = Request.Url.AbsolutePath.Substring(1);
        StringBuilder sb = new StringBuilder(tempurl);
        string addurl = "&showProType=" + ShowProType;

        sb.Append("?classid=" + Classid.ToString() + addurl);
        if (this.NoFare.Checked)
        {
            sb.Append("&nofare=1");
        }
        else
        {
            sb.Append("&nofare=0");
        }
        // Works like MostPrice_Click with the fixed 8 to 30 band.
        sb.Append("&sellprice=8|30" + "&viewtype=1&sorttype=" + Request.QueryString["sorttype"] + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=1");
        Response.Redirect(sb.ToString());
    }
    /// <summary>
    /// 列表缩略展示。
    /// </summary>
    protected void SmallList_Click(object sender, EventArgs e)
    {
        // Switches to the small list and keeps the current page, sort and location.
        string url = UrlLink() + "&viewtype=1&sorttype=" + Request.QueryString["sorttype"] + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=" + Request.QueryString["page"];
        Response.Redirect(url);
    }

    /// <summary>
    /// 列表详细展示。
    /// </summary>
    protected void BigList_Click(object sender, EventArgs e)
    {
        // Switches to the big list and keeps the current page, sort and location.
        string url = UrlLink() + "&viewtype=2&sorttype=" + Request.QueryString["sorttype"] + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=" + Request.QueryString["page"];
        Response.Redirect(url);
    }

    /// <summary>
    /// 按默认设置进行进行排序。
    /// </summary>
    protected void DefaultSort_Click(object sender, EventArgs e)
    {
        // Each sort handler keeps the view, location and page and changes only sorttype, which
        // OrderBy and DefaultValue both read on the next load.
        string url = UrlLink() + "&viewtype=" + Request.QueryString["viewtype"] + "&sorttype=1" + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=" + Request.QueryString["page"];
        Response.Redirect(url);
    }

    /// <summary>
    /// 按照热度进行排序。
    /// </summary>
    protected void HitsSort_Click(object sender, EventArgs e)
    {
        string url = UrlLink() + "&viewtype=" + Request.QueryString["viewtype"] + "&sorttype=2" + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=" + Request.QueryString["page"];
        Response.Redirect(url);
    }

    /// <summary>
    /// 按照价格进行排序。
    /// </summary>
    protected void PriceSort_Click(object sender, EventArgs e)
    {
        string url = UrlLink() + "&viewtype=" + Request.QueryString["viewtype"] + "&sorttype=3" + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=" + Request.QueryString["page"];
        Response.Redirect(url);
    }
    /// <summary>
    /// 按照诚信值进行排序。
    /// </summary>
    protected void CreditSort_Click(object sender, EventArgs e)
    {
        string url = UrlLink() + "&viewtype=" + Request.QueryString["viewtype"] + "&sorttype=4" + "&city=" + Request.QueryString["city"] + "&area=" + Request.QueryString["area"] + "&page=" + Request.QueryString["page"];
        Response.Redirect(url);
    }

    /// <summary>
    /// Builds sellprice from the two price boxes. Both empty gives no price filter, only an end
    /// value gives "0|end", only a start value gives "start|2147483647", and both give "start|end".
    /// The page is reset to 1.
    /// </summary>
    protected void SubmitPrice_Click(object sender, EventArgs e)
    {
        string tempurl = Request.Url.AbsolutePath.Substring(1);
        StringBuilder sb = new StringBuilder(tempurl);
        string addurl = "&showProType=" + ShowProType;

        sb.Append("?classid=" + Classid.ToString() + addurl);
        if (this.NoFare.Checked)
        {
            sb.Append("&nofare=1");
        }
        else
        {
            sb.Append("&nofare=0");
        }

        if (string.IsNullOrEmpty(BeginPrice.Text))
        {
            if (!string.IsNullOrEmpty(EndPrice.Text))
            {
                sb.Append("&sellprice=0|" + EndPrice.Text.Trim());
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(EndPrice.Text))
            {
                sb.Append("&sellprice=" + BeginPrice.Text.Trim() + "|" + EndPrice.Text.Trim());
            }
            else
            {
                sb.Append("&sellprice=" + BeginPrice.Text.Trim() + "|" + int.MaxValue);
            }
        }
        sb.Append("&viewtype=" + Request.QueryString["viewtype"] + "&sorttype=" + Request.QueryString["sorttype"] + "&area=" + Request.QueryString["area"] + "&city=" + Request.QueryString["city"] + "&page=1");
        Response.Redirect(sb.ToString());
    }

    /// <summary>
    /// Works like SubmitPrice_Click, except that emptiness is tested after trimming, so boxes
    /// holding only spaces count as empty.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        string tempurl = Request.Url.AbsolutePath.Substring(1);
        StringBuilder sb = new StringBuilder(tempurl);
        string addurl = "&showProType=" + ShowProType;

        sb.Append("?classid=" + Classid.ToString() + addurl);
        if (this.NoFare.Checked)
        {
            sb.Append("&nofare=1");
        }
        else
        {
            sb.Append("&nofare=0");
        }

        if (string.IsNullOrEmpty(BeginPrice.Text.Trim()))
        {
            if (!string.IsNullOrEmpty(EndPrice.Text.Trim()))
            {
                sb.Append("&sellprice=0|" + EndPrice.Text.Trim());
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(EndPrice.Text.Trim()))
            {
                sb.Append("&sellprice=" + BeginPrice.Text.Trim() + "|" + EndPrice.Text.Trim());
            }
            else
            {
                sb.Append("&sellprice=" + BeginPrice.Text.Trim() + "|" + int.MaxValue);
            }
        }
        sb.Append("&viewtype=" + Request.QueryString["viewtype"] + "&sorttype=" + Request.QueryString["sorttype"] + "&area=" + Request.QueryString["area"] + "&city=" + Request.QueryString["city"] + "&page=1");
        Response.Redirect(sb.ToString());
    }

    
    /// <summary>
    /// 获取发货方式。
    /// </summary>
    public string GetAuctionDeliverByUserIDTypeID(int UserID, int TypeID)
    {
        // Negative IDs return "". Otherwise the first deliver node of the seller's DeliverAraa XML
        // decides the result: its "default" attribute is returned if it parses as a decimal, and
        // otherwise the not-set text is returned. A missing row, empty XML or no deliver node also
        // returns the not-set text. Setting XmlResolver to null stops external entities from being
        // resolved while loading.
        if (UserID < 0 || TypeID < 0)
            return "";
        DataTable dt = this.conn.GetDataTable("select * from HLShop_DeliverType where UserID=" + UserID + " and TypeID=" + TypeID);
        if (dt != null && dt.Rows.Count > 0)
        {
            string araa = dt.Rows[0]["DeliverAraa"].ToString();
            if (!string.IsNullOrEmpty(araa) && araa != "")
            {
                XmlDocument xs = new XmlDocument();
                xs.XmlResolver = null;
                xs.LoadXml(araa);
                XmlNodeList ndList = xs.SelectNodes("root/project/deliver");
                foreach (XmlNode ddd in ndList)
                {
                    decimal money1 = 0;
                    if (decimal.TryParse(ddd.Attributes["default"].Value, out money1))
                    {
                        return ddd.Attributes["default"].Value;
                    }
                    else
                    {
                        return "未设置";
                    }

                }
                return "未设置";
            }
            else
                return "未设置";
        }
        else
        {
            return "未设置";
        }
    }
    /// <summary>
    /// 获取邮费以及省市
    /// </summary>
    /// <param name="salerId">卖家ID</param>
    /// <param name="deliverType">发货方式</param>
    /// <param name="province">省份</param>
    /// <param name="city">城市</param>
    /// <returns></returns>
    public string GetDeliverAndProvinceCity(string salerId, string deliverType, string province, string city)
    {
        // Convert.ToInt32 throws a FormatException when salerId or deliverType is not an integer
        // string. The fee text is the three-character prefix plus the fee, so a fee of "5" gives
        // length 4, "12" gives length 5, and the not-set text gives 6.
        string strDedeliverType = "邮费：" + GetAuctionDeliverByUserIDTypeID(Convert.ToInt32(salerId), Convert.ToInt32(deliverType));
        string strProvince = province + city;
        string provinceHtml = HttpUtility.HtmlEncode(strProvince);
        string apping = "<strong>" + strDedeliverType + "</strong><span class='product-moonsell'>" + provinceHtml + "</span>";
        // The longer the fee text, the shorter the place text at which the place moves to its own
        // line. Fee length 4 wraps at 10 or more place characters, length 5 at 9, and length 6 or
        // more at 8. An empty fee gives length 3 and never wraps.
        if (strDedeliverType.Length == 4)
        {
            if (strProvince.Length >= 10)
            {
                apping = "<strong>" + strDedeliverType + "</strong><br><span class='product-moonsell' style='float:left;'>" + provinceHtml + "</span>";
            }
        }
        else if (strDedeliverType.Length == 5)
        {
            if (strProvince.Length >= 9)
            {
                apping = "<strong>" + strDedeliverType + "</strong><br><span class='product-moonsell' style='float:left;'>" + provinceHtml + "</span>";
            }
        }
        else
        {
            if (strDedeliverType.Length >= 6)
            {
                if (strProvince.Length >= 8)
                {
                    apping = "<strong>" + strDedeliverType + "</strong><br><span class='product-moonsell' style='float:left;'>" + provinceHtml + "</span>";
                }
            }
        }
        return apping;
    }
    #endregion
}
