/*
 * Builds the shared top section of shop pages. It picks layout width classes from the request
 * path, fills the hot-city links from the CM_Domain table, binds the navigation links and a
 * three-level product category menu, and shows the logged-in user's cart count with a checkout
 * link. Page_Load rebuilds the city list and width selection on every request, but binds
 * navigation and categories only on the first load. The category menu binds nested repeaters from
 * ItemDataBound handlers, and each level queries its children through one lazily created
 * Shop_Class that shares the control's Conn. Protected helpers such as main_box_menu_display and
 * ml_li_bg_class read state set during Page_Load and binding.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;
using System.Text;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.DataHelper;
using System.Web.Profile;
using System.Web.Services;
using System.Web.UI.WebControls.WebParts;

public partial class UserControls_cmpy_Top : System.Web.UI.UserControl
{
    /// <summary>
    /// 后台当前登陆用户的 <see cref="MelneNex.Web.Shop.Shop"/> 对象。
    /// </summary>
    private MelneNex.Web.Shop.Shop _objShop = null;
    /// <summary>
    /// 返回后台当前登陆用户的 <see cref="MelneNex.Web.Shop.Shop"/> 对象。
    /// </summary>
    /// <remarks>
    /// 实际开发中，每个用户都有一个 objShop 对象来进行用户的权限认证。
    /// </remarks>
    public MelneNex.Web.Shop.Shop objShop
    {
        // Creates the Shop on first read and reuses it for the rest of this control's lifetime, so
        // Page_Load's login check and cart query work on the same user object.
        get
        {
            if (this._objShop == null)
            {
                this._objShop = new MelneNex.Web.Shop.Shop();
            }
            return this._objShop;
        }
    }
    /// <summary>
    /// Shared by the navigation and category BLL objects and by the city-by-domain lookup.
    /// </summary>
    Conn conn = new Conn(); //数据库访问类
    private string _name = "";//获取当前用户的姓名
    public string User_Name
    {
        get
        {
            // Builds a fresh Shop on every read instead of using objShop. A present user's name
            // therefore overrides any value given through the setter, and with no user the last
            // stored value is returned.
            MelneNex.Web.Shop.Shop shop = new MelneNex.Web.Shop.Shop();

            if (shop.user != null)
            {
                _name = shop.user.UserName;
            }
            return _name;
        }
        set
        {
            _name = value;
        }
    }
    #region 变量
    private string _shopRootUrl = string.Empty;
    public string ShopRootUrl
    {
        get
        {
            // Caches the value after the first lookup; an empty string counts as not loaded and
            // triggers the query again.
            if (!string.IsNullOrEmpty(_shopRootUrl))
                return _shopRootUrl;
            SiteConfigBll cfgbll = new SiteConfigBll();
            DataTable sysconfig = cfgbll.GetSiteConfig();
            // Reads only the first row of the site configuration table, so that table must hold at
            // least one row.
            _shopRootUrl = sysconfig.Rows[0]["ShopRootUrl"].ToString();
            return _shopRootUrl;
        }
        set
        {
            _shopRootUrl = value;
        }
    }
    private string _currentCity = string.Empty;
    public string CurrentCity
    {
        get { return _currentCity; }
        set { _currentCity = value; }
    }
    private string _selectType = string.Empty;
    /// <summary>
    /// 现团购
    /// 现优惠
    /// 现换购
    /// 现代金券
    /// </summary>
    public string SelectType
    {
        get { return _selectType; }
        set { _selectType = value; }
    }
    private int _selectTypeID = 0;
    /// <summary>
    /// 0.团购 1.优惠 2.换购 3.代金券
    /// </summary>
    public int SelectTypeID
    {
        get { return _selectTypeID; }
        set { _selectTypeID = value; }
    }
    private string showProType = "";

    public string ShowProType
    {
        get
        {
            // When the query string has no showProType, the field keeps whatever was last assigned
            // or formatted.
            if (Request.QueryString["showProType"] != null)
            {
                showProType = Request.QueryString["showProType"].ToString();
            }
            // Turns a raw value such as 2 into "&showProType=2", so the search handlers can append
            // it straight onto their redirect URLs.
            if (showProType != "")
                showProType = string.Format("&showProType={0}", showProType);
            return showProType;
        }
        set { showProType = value; }
    }
    private string requestpage = "";//当前路径
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on postbacks too, so the hot-city links are rebuilt on every request.
        GetCityDomain();//获取城市

        // Lower-cased so the path comparisons below ignore case; main_box_menu_display also
        // depends on this value.
        requestpage = Request.Url.AbsolutePath.ToLower();//当前路径
        //获取宽度
        if (requestpage == "/default.aspx" || requestpage.StartsWith("/tuan/"))
        {
            // For example, /tuan/list.aspx matches the /tuan/ prefix and gets 960px content inside
            // the 990 wrapper classes. Only /index.aspx gets the 1220 set, and every other path
            // falls to the 990 default.
            main_box_content_width = " style=\"width:960px;\" ";
            topwidth = "top990";
            wwidth = "w990";
        }
        else if (requestpage == "/index.aspx")
        {
            main_box_content_width = " style=\"width:1220px;\" ";
            topwidth = "top1220";
            wwidth = "w1220";
        }
        else
        {
            main_box_content_width = " style=\"width:990px;\" ";
            topwidth = "top990";
            wwidth = "w990";
        }


        // The client key handlers and the navigation and category binding are set up only on the
        // first load, not on postbacks such as the search buttons.
        if (!IsPostBack)
        {
            txtProductName.Attributes.Add("onkeypress", "KeyPress('txtProductName');");
            txtShopName.Attributes.Add("onkeypress", "KeyPress('txtShopName');");
            bind();
        }


        int shoppingnum = 0;
        string shopcartIDs = "";
        // objShop.user is dereferenced directly, so Shop must always supply a user object.
        // Visitors who are not logged in skip the cart query and keep a count of zero.
        if (objShop.user.CheckUserLogin())
        {
            // The user ID is concatenated into the filter string passed to GetList.
            DataTable shoppingcat = BLLInstance.BllShoppingCarts.GetList(" userID=" + objShop.user.UserID + "").Tables[0];
            shoppingnum = shoppingcat.Rows.Count;
            // Collects every cart row's CartID with a trailing comma; for example, rows 3 and 7
            // give "3,7,".
            for (int _i = 0; _i < shoppingcat.Rows.Count; _i++)
            {
                DataRow row = shoppingcat.Rows[_i];
                shopcartIDs = shopcartIDs + row["CartID"].ToString() + ",";
            }
        }

        if (!string.IsNullOrEmpty(shopcartIDs))
        {
            // Drops the trailing comma, turning "3,7," into "3,7" for the checkout URL.
            shopcartIDs = shopcartIDs.Substring(0, shopcartIDs.Length - 1);
        }

        //判断GWC中是否已经有商品
        if (shoppingnum == 0)
        {
            // An empty cart gets a click handler that shows an alert and returns false to cancel
            // navigation. A non-empty cart sends all its cart IDs to setSendAndPayment.aspx in one
            // query parameter.
            toPay.Attributes.Add("onclick", "alert('购物车中还没有商品,请刷新页面尝试！');return false;");
        }
        else if (shoppingnum > 0)
        {
            toPay.Attributes.Add("onclick", "window.location.href='/setSendAndPayment.aspx?shopcartID=" + shopcartIDs + "';");
        }
        // Shows the number of cart rows, not the sum of item quantities.
        LabelShopCarNum.Text = shoppingnum.ToString();
    }
    /// <summary>
    /// 获取menu的div是否显示
    /// </summary>
    /// <param name="display_in_index"></param>
    /// <returns></returns>
    protected string main_box_menu_display(bool display_in_index)
    {
        // With true the element is shown only on /index.aspx; with false it is hidden only there.
        // requestpage stays empty until Page_Load sets it, so an earlier call treats the page as
        // not the index.
        if (display_in_index)
        {
            if (requestpage != "/index.aspx")
                return " style=\"display:none;\" ";
            else
                return "";
        }
        else
        {
            if (requestpage != "/index.aspx")
                return "";
            else
                return " style=\"display:none;\" ";
        }
    }
    /// <summary>
    /// topwidth, wwidth and main_box_content_width are all set in Page_Load from the request path.
    /// </summary>
    protected string topwidth
    { get; set; }
    protected string wwidth
    { get; set; }
    protected string main_box_content_width
    { get; set; }
    protected void bind()
    {
        // Binds first and then walks the created items, because the HyperLink controls exist only
        // after DataBind.
        DataTable dt = m_navegate.GetLinksAll();
        Repeater_Navegate.DataSource = dt;
        Repeater_Navegate.DataBind();
        for (int i = 0; i < Repeater_Navegate.Items.Count; i++)
        {
            HyperLink HyperLink1 = (HyperLink)Repeater_Navegate.Items[i].FindControl("hlNavegateTitle");
            if (HyperLink1 != null)
            {
                // The 积分换购 link is found by its display text and stays visible only when the
                // ShowScore shop setting is "1".
                if (HyperLink1.Text == "积分换购")
                {
                    HyperLink1.Visible = false;
                    if (StaticFun.IsNull(StaticFunApp.ShopConfig["ShowScore"]) == "1")
                    {
                        HyperLink1.Visible = true;
                    }
                }
            }
        }
        // Category binding follows navigation binding, so both happen only on the first load.
        bindClass();
    }

    #region 获取地域名
    /// <summary>
    /// 根据域名获取城市名称
    /// </summary>
    private void GetCityNameByDomain()
    {
        string requrl = Request.Url.AbsoluteUri.Replace("http://", "");//请求的路径
        string strDomainName = "";//域名
        // IndexOf must be greater than zero, so a host with no subdomain part leaves strDomainName
        // empty, and the else branch clears HFSelectCity.
        if (requrl.IndexOf("." + ShopRootUrl) > 0)
        {
            strDomainName = requrl.Substring(0, requrl.IndexOf("." + ShopRootUrl));//获取域名
            // The www subdomain means no city is selected.
            if (strDomainName == "www")
            {
                this.HFSelectCity.Value = "";
                return;
            }
        }
        if (strDomainName != "")
        {
            // The subdomain is passed as a parameter rather than placed in the SQL text.
            IDbDataParameter domainParam = conn.CreateParameter("@DomainName", DbType.String, strDomainName);
            DataTable dtDomain = conn.GetDataTable(@"select * from dbo.CM_Domain where DomainName=@DomainName", domainParam);
            if (dtDomain != null && dtDomain.Rows.Count > 0)
            {
                // The hidden field stores the domain and city joined by a pipe; for example,
                // domain bj with city X gives "bj|X".
                this.HFSelectCity.Value = dtDomain.Rows[0]["DomainName"].ToString() + "|" + dtDomain.Rows[0]["City"].ToString();
                ltrCurrentCity.Text = dtDomain.Rows[0]["City"].ToString();
                _currentCity = dtDomain.Rows[0]["City"].ToString();
            }
        }
        else
        {
            this.HFSelectCity.Value = "";
        }
    }
    /// <summary>
    /// 获取热门城市名称
    /// </summary>
    private void GetCityDomain()
    {
        MelneNex_Root r = new MelneNex_Root();
         //获取所有城市
        Conn domainConn = new Conn();//数据库访问类
         // Lists only rows with Disable=1, highest SortNumber first.
         DataTable dtDomain = domainConn.GetDataTable(@"select DomainName,SortNumber,City,Disable 
                                                                          from CM_Domain  where Disable=1  order by SortNumber Desc");
         StringBuilder cityBuilder = new StringBuilder("");
        foreach (DataRow drdomain in dtDomain.Rows)
        {
            // Each city links to its own subdomain of ShopRootUrl, and the first such read
            // triggers the site-config lookup.
            cityBuilder.Append("<a  href='http://" + drdomain["DomainName"] + "." + this.ShopRootUrl + "'>" + drdomain["City"] + "</a>");
        }
        ltraLLHotCity.Text = cityBuilder.ToString();
    }
    #endregion
    #region 搜索
    protected void btnSearchService_Click(object sender, EventArgs e)
    {
        // Clears the placeholder text so it is not sent as a search term.
        if (txtProductName.Text == "输入商品名称")
        {
            txtProductName.Text = "";
        }
        // The trimmed product name is concatenated without URL encoding and followed by the
        // &showProType= fragment when one is present.
        Response.Redirect("~\\ProductList.aspx?productname=" + txtProductName.Text.Trim() + ShowProType);
    }
    protected void btnSearchShop_Click(object sender, EventArgs e)
    {
        if (txtShopName.Text == "输入店铺名称")
        {
            txtShopName.Text = "";
        }
        // Unlike the product search, the shop name is not trimmed.
        Response.Redirect("~\\Search_Shop.aspx?ShopName=" + txtShopName.Text + ShowProType);
    }
    #endregion

    #region 导航栏

    HL_NavegateBll _navegate = null;
    protected HL_NavegateBll m_navegate
    {
        get
        {
            // Created on first use with the control's shared Conn, the same one used by the
            // category lookups.
            if (_navegate == null)
            {
                _navegate = new HL_NavegateBll(conn);
            }
            return _navegate;
        }
    }
    #endregion

    #region 类别
    Shop_Class _class = null;
    protected Shop_Class m_class
    {
        get
        {
            if (_class == null)
            {
                _class = new Shop_Class(conn);
                return _class;
            }
            else
            {
                return _class;
            }
        }
    }
    private void bindClass()
    {
        // Loads the top-level categories; each item's ItemDataBound handler then loads its own
        // children.
        DataTable dt = m_class.GetClassListByParnetID(4);
        Repeater_product_class.DataSource = dt;
        Repeater_product_class.DataBind();
        // The other-categories list is bound from the same lookup with a different argument set.
        Repeater_product_ElseClass.DataSource = m_class.GetClassListByParnetID(20, 4, 0);
        Repeater_product_ElseClass.DataBind();
    }
    /// <summary>
    /// 用于显示length倍宽度(根据字员计算)的字符串进行切割方法
    /// </summary>
    /// <param name="obj">需要检查的字段object</param>
    /// <param name="n">限制的宽度</param>
    /// <returns>切割后的string</returns>
    public string GetShortString(object obj, int n)
    {
        string str = obj != null ? obj.ToString() : "";
        string title = string.Empty;
        // Width is first measured in Encoding.Default bytes, and text within n bytes is returned
        // whole with no ellipsis.
        if (Encoding.Default.GetByteCount(str) <= n)
            return str;

        int strlength = 0;
        char[] cs = str.ToCharArray();
        for (int i = 0; i < cs.Length; i++)
        {
            // Characters in the CJK range 0x4E00–0x9FA5 count as width 2, and every other
            // character counts as 1.
            if (cs[i] >= (char)0x4E00 && cs[i] <= (char)0x9FA5)
            {
                title = title + cs[i];
                strlength = strlength + 2;
            }
            else
            {
                title = title + cs[i];
                strlength = strlength + 1;
            }
            // The check runs after appending, so the width can reach n+1. For example, with n=5,
            // 苹果手机壳 (byte count over 5) gives widths 2, 4 and 6 and returns "苹果手...".
            if (strlength >= n)
            {
                break;
            }

        }
        return title + "...";
    }

    /// <summary>
    ///  小类转换成大类一级ItemDataBound注册事件
    /// </summary>
    protected void Repeater_product_class_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // Header, footer and separator items carry no data row, so only data items bind children.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {

            Repeater chid_Repeater = (Repeater)e.Item.FindControl("Repeater_product_smallclass");
            // The handler is attached before DataBind so that the third level binds while this
            // nested repeater creates its items.
            chid_Repeater.ItemDataBound += new RepeaterItemEventHandler(Repeater_product_smallclass_ItemDataBound);
            DataRowView row = (DataRowView)e.Item.DataItem;
            int pid = Convert.ToInt32(row["ClassID"]);
            // Loads the children of this category's ClassID for the nested repeater.
            DataTable data3 = m_class.GetClassListByParnetID(6, pid);
            chid_Repeater.DataSource = data3;
            chid_Repeater.DataBind();
        }
    }
    /// <summary>
    ///  大类转换小类二级ItemDataBound注册事件
    /// </summary>
    protected void Repeater_product_smallclass_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            // Any failure while binding this item's product-level list, such as a missing control,
            // a bad ClassID or a query error, is swallowed so the rest of the menu still renders.
            try
            {
                Repeater chid_Repeater = (Repeater)e.Item.FindControl("Repeater_product");
                DataRowView row = (DataRowView)e.Item.DataItem;
                int pid = Convert.ToInt32(row["ClassID"]);
                DataTable data3 = m_class.GetClassListByParnetID(20, pid);
                chid_Repeater.DataSource = data3;
                chid_Repeater.DataBind();
            }
            catch (Exception)
            {

            }
        }
    }
    /// <summary>
    /// 其它类别
    /// </summary>
    protected void Repeater_ElseClass_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // Binds each item's nested Repeater_product with that item's children and swallows
        // failures the same way as the second-level handler.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            try
            {
                Repeater chid_Repeater = (Repeater)e.Item.FindControl("Repeater_product");
                DataRowView row = (DataRowView)e.Item.DataItem;
                int pid = Convert.ToInt32(row["ClassID"]);
                DataTable data3 = m_class.GetClassListByParnetID(20, pid);
                chid_Repeater.DataSource = data3;
                chid_Repeater.DataBind();
            }
            catch (Exception)
            {

            }
        }
    }


    /// <summary>
    /// Counter that advances on each read of ml_li_bg_class.
    /// </summary>
    private int _rownumber = 0;
    /// <summary>
    /// 行号
    /// </summary>
    protected int rownumber
    {
        get { return _rownumber; }
        set { _rownumber = value; }
    }
    /// <summary>
    /// 获取left_menu的背景颜色
    /// </summary>
    /// <returns>返回特定的class</returns>
    protected string ml_li_bg_class
    {
        get
        {
            // Pre-increments on every read, so the first read gives mun_bg_r, the second mun_bg_b,
            // and so on. Reading it twice for one row shifts the alternation.
            if ((++_rownumber) % 2 == 1)
                return "mun_bg_r";
            else
                return "mun_bg_b";
        }
    }
    #endregion
}
