/*
 * Lists shops thirteen per page, either filtered by the ShopName or ClassID query values or by the
 * search form's shop name, seller name and province. A Session value records which of the two
 * listings produced the current results, so a pager change re-runs that same query for the new
 * page. The class sidebar and province list bind only on the first request, while the top crumb is
 * rebuilt on every request. Public helpers take a row value and return per-shop seller credit,
 * product count or contact link markup.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.Shop;
using Wuqi.Webdiyer;

public partial class Search_Shop : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Both helpers are created on first use of Shop or m_city with the page's conn, and the same
    /// instance then serves the rest of the request.
    /// </summary>
    private Shop_Shop _shop;
    private Shop_City _city;
    public Shop_Shop Shop
    {
        get
        {
            if (_shop == null)
            {
                _shop = new Shop_Shop(conn);
                return _shop;
            }
            else
            {
                return _shop;
            }
        }
    }
    protected Shop_City m_city
    {
        get
        {
            if (_city == null)
            {
                _city = new Shop_City(conn);
                return _city;
            }
            else
            {
                return _city;
            }

        }
    }
    /// <summary>
    /// Tells paging which listing to replay: 1 replays BindShopList, 2 replays SearchList. The
    /// getter returns 1 if the value was never set in this session.
    /// </summary>
    public int Stamp
    {
        get
        {
            // A missing value, or one that is not a boxed int, falls through the as-cast to 1.
            return Session["Stamp"] as int? ?? 1;
        }
        set
        {
            Session["Stamp"] = value;
        }
    }
    private int _classID = 0;
    public int ClassID
    {
        get
        {
            // A query value, when present, overwrites whatever the setter stored each time the
            // getter runs, and Convert.ToInt32 throws on non-numeric text. With no query value the
            // default 0 is returned, which BindShopList still treats as a class filter because
            // only -1 skips it.
            if (!string.IsNullOrEmpty(Request.QueryString["ClassID"]))
            {
                _classID = Convert.ToInt32(Request.QueryString["ClassID"]);
                return _classID;
            }
            else
            {
                return _classID;
            }
        }
        set
        {
            _classID = value;
        }
    }
    /// <summary>
    /// -1 means no shop-name filter; BindShopList compares against this exact text.
    /// </summary>
    private string _shopName = "-1";
    public string ShopName
    {
        get
        {
            string shopName = Request.QueryString["ShopName"];
            if (!string.IsNullOrEmpty(shopName))
            {
                _shopName = shopName;
                return _shopName;
            }
            else
            {
                return _shopName;
            }
        }
        set
        {
            _shopName = value;
        }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
        }
        catch (Exception Ex)
        {
            WriteTemErrMsg(Ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // The top crumb is rebuilt on postbacks too, while the class sidebar, province list and
        // default listing bind only on the first request.
        ShowCityArea();
        BindTopList();
        if (!IsPostBack)
        {
            // Resetting to 1 makes a fresh visit page through the default listing even if an
            // earlier search in the same session left 2 behind.
            Session["Stamp"] = 1;
            BindClassList();
            Province();
            BindShopList();
        }
    }
    /// <summary>
    /// 绑定分页信息
    /// </summary>
    public void BindShopList()
    {
        Session["Stamp"] = 1;
        // A ShopName query value takes precedence over ClassID; with neither present, ClassID is 0
        // and the class branch runs with "0".
        if (ShopName != "-1")
        {
            // RecordCount is the number of rows GetHLShopCount returns; with PageSize 13 the pager
            // shows, for example, 3 pages for 30 rows.
            AspNetPager1.RecordCount = Shop.GetHLShopCount(ShopName, "", "请选择", "").Rows.Count;
            int PageSize;
            AspNetPager1.PageSize = PageSize = 13;
            int pagesize = PageSize;
            int pageindex = 0;
            // An index below 1 is raised to 1, so the first request asks for page 1.
            if (AspNetPager1.CurrentPageIndex < 1)
            {
                pageindex = 1;
            }
            else
            {
                pageindex = AspNetPager1.CurrentPageIndex;
            }
            // Empty strings are passed for the unused filters, and the province argument is the
            // same text Province inserts as its first item.
            DataTable dt = Shop.GetHLShopBySearch(pageindex, pagesize, ShopName, "", "请选择", "");
            // tError shows only when the requested page has no rows or the call returns null.
            if (dt != null && dt.Rows.Count != 0)
            {
                Repeater1.DataSource = dt;
                tError.Visible = false;
            }
            else
            {
                tError.Visible = true;
            }
            Repeater1.DataBind();
        }
        else
        {
            // -1 skips the listing entirely, leaving the repeater unbound and tError as it was.
            if (ClassID != -1)
            {
                AspNetPager1.RecordCount = Shop.GetHLShopCount("", "", "请选择", ClassID.ToString()).Rows.Count;
                int PageSize;
                AspNetPager1.PageSize = PageSize = 13;
                int pagesize = PageSize;
                int pageindex = 0;
                if (AspNetPager1.CurrentPageIndex < 1)
                {
                    pageindex = 1;
                }
                else
                {
                    pageindex = AspNetPager1.CurrentPageIndex;
                }

                DataTable dt = Shop.GetHLShopBySearch(pageindex, pagesize, "", "", "请选择", ClassID.ToString());
                if (dt != null && dt.Rows.Count != 0)
                {
                    Repeater1.DataSource = dt;
                    tError.Visible = false;
                }
                else
                {
                    tError.Visible = true;
                }
                Repeater1.DataBind();


            }
        }

    }

    /// <summary>
    /// 获得省份列表
    /// </summary>
    public void Province()
    {
        ProvinceCity.DataSource = m_city.GetAllProvince();
        ProvinceCity.DataTextField = "Province";
        ProvinceCity.DataValueField = "Province";
        ProvinceCity.DataBind();
        // The placeholder is inserted after binding so it stays first; SearchList sends the
        // selected item's text, not this "0" value, as the province.
        ProvinceCity.Items.Insert(0, new ListItem("请选择", "0"));
    }

    //绑定TOP列表
    public void BindTopList()
    {
        string htmlString = "";
        Shop_Class tempclass = new Shop_Class(conn);
        DataTable rootClassDataTable = tempclass.GetRootClass();
        // The all-classes link always comes first, then the name of each root class whose id
        // equals ClassID.
        htmlString += "<a href='Search_Shop.aspx'>所有分类</a>";
        if (rootClassDataTable != null && rootClassDataTable.Rows.Count > 0)
        {
            for (int i = 0; i < rootClassDataTable.Rows.Count; i++)
            {
                int calssid = Convert.ToInt32(rootClassDataTable.Rows[i]["Classid"].ToString());

                if (ClassID == calssid)
                {
                    htmlString += "<span>&nbsp;</span>" + rootClassDataTable.Rows[i]["ClassName"].ToString();
                }
            }
        }
        Literaltop_menu.Text = htmlString;
    }

    //绑定商品分类列表
    public void BindClassList()
    {
        string htmlString = "";
        Shop_Class tempclass = new Shop_Class(conn);
        DataTable rootClassDataTable = tempclass.GetRootClass();
        if (rootClassDataTable != null && rootClassDataTable.Rows.Count > 0)
        {
            for (int i = 0; i < rootClassDataTable.Rows.Count; i++)
            {
                // These two root classes are skipped by name and never appear in the sidebar.
                if (rootClassDataTable.Rows[i]["ClassName"].ToString() == "服务商品" || rootClassDataTable.Rows[i]["ClassName"].ToString() == "创美商品")
                {
                    continue;
                }
                int calssid = Convert.ToInt32(rootClassDataTable.Rows[i]["Classid"].ToString());
                DataTable dt_childclass = tempclass.GetChildClassByParnetID(calssid);
                htmlString += " <dl class='sidebar_list'><dt class=bg_color1>";
                // Root classes link back to this page by ClassID, while their children below link
                // to ProductList.aspx.
                htmlString += "<a href='Search_Shop.aspx?ClassID=" + rootClassDataTable.Rows[i]["Classid"].ToString() + "'>" + rootClassDataTable.Rows[i]["ClassName"].ToString() + "</a></dt>";
                // A null child table leaves the root with an empty list.
                if (dt_childclass != null && rootClassDataTable.Rows.Count > 0)
                {
                    for (int j = 0; j < dt_childclass.Rows.Count; j++)
                    {
                        htmlString += "<dd><a href='ProductList.aspx?ClassID=" + dt_childclass.Rows[j]["Classid"].ToString() + "'>" + dt_childclass.Rows[j]["ClassName"].ToString() + "</a></dd>";
                    }
                }
                htmlString += "</dl>";
            }
        }
        ShowShopClassList_Literal.Text = htmlString;
    }
    protected void SearchShopButton_Click(object sender, EventArgs e)
    {
        // Stamp is set to 2 after binding, so later page changes re-run SearchList rather than the
        // query-string listing.
        SearchList();
        Session["Stamp"] = 2;
    }
    /// <summary>
    /// 查询条件改变时
    /// </summary>
    public void SearchList()
    {
        // Filters are read from the inputs on every call, so a page change uses whatever the
        // inputs hold at that postback; ClassID plays no part here.
        AspNetPager1.RecordCount = Shop.GetHLShopCount(SearchShopName.Value, SearchSalerName.Value, ProvinceCity.SelectedItem.Text, "").Rows.Count;
        int PageSize;
        AspNetPager1.PageSize = PageSize = 13;
        int pagesize = PageSize;
        int pageindex = 0;
        if (AspNetPager1.CurrentPageIndex < 1)
        {
            pageindex = 1;
        }
        else
        {
            pageindex = AspNetPager1.CurrentPageIndex;
        }
        DataTable dt = Shop.GetHLShopBySearch(pageindex, pagesize, SearchShopName.Value, SearchSalerName.Value, ProvinceCity.SelectedItem.Text, "");
        if (dt != null && dt.Rows.Count != 0)
        {
            Repeater1.DataSource = dt;
            tError.Visible = false;
        }
        else
        {
            tError.Visible = true;
        }
        Repeater1.DataBind();
    }
    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        // Any Stamp value other than 1 or 2 leaves the repeater as it is.
        if (Stamp == 1)
        {
            BindShopList();
        }
        else if (Stamp == 2)
        {
            SearchList();
        }
    }
    public int getSalerCredit(int UserID)
    {
        // A new Shop_Product is made on every call, built without the page's conn.
        Shop_Product tempShop = new Shop_Product();
        return tempShop.BindSaleCrediet(UserID);

    }
    public int getProductCount(object ShopID)
    {
        // ShopID arrives as object and Convert.ToInt32 throws if it is not numeric.
        return Shop.GetProductCountByShopID(Convert.ToInt32(ShopID));
    }
    /// <summary>
    /// 获得联系工厂方式
    /// </summary>
    public string getLinkUser(object UserID)
    {
        string linkString = "";
        // Convert.ToInt32 turns UserID into an int before it is joined into the query text,
        // throwing on non-numeric input.
        DataTable dt = conn.GetDataTable("select OICQ,Taobaowangwang,* from dbo.HL_UserInfo where UserID=" + Convert.ToInt32(UserID));
        if (dt != null && dt.Rows.Count != 0)
        {
            // Each contact field adds its own link only when non-empty, with its value URL-encoded
            // into the link, so the result holds zero, one or two links.
            if (!string.IsNullOrEmpty(dt.Rows[0]["OICQ"].ToString()))
            {
                linkString += "<a target='_blank' href='http://wpa.qq.com/msgrd?V=1&amp;Uin=" + HttpUtility.UrlEncode(dt.Rows[0]["OICQ"].ToString()) + "&amp;Site=&amp;Menu=yes' class='m_shopname'>\r\n                                                            <img border='0' title='QQ' onerror='this.src='../Images/QQerror.gif' src='http://wpa.qq.com/pa?p=1:" + HttpUtility.UrlEncode(dt.Rows[0]["OICQ"].ToString()) + ":4'>\r\n                                                            </a>";
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["Taobaowangwang"].ToString()))
            {
                linkString += "<a class='m_shopname' target='_blank' href='http://amos.im.alisoft.com/msg.aw?v=2&amp;site=cntaobao&amp;s=1&amp;charset=utf-8&amp;uid=" + HttpUtility.UrlEncode(dt.Rows[0]["Taobaowangwang"].ToString()) + "'>\r\n                                                            <img alt='点击这里给我发消息' src='Skin/productlistStyle/images/list_list_22.png'>\r\n                                                            </a>";
            }
        }
        // An unknown user or a null table returns an empty string.
        return linkString;
    }
}
