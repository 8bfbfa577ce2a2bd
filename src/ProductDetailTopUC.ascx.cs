/*
 * Renders a header strip of city links, built from the enabled CM_Domain rows. Each link points at
 * a subdomain of the site root, which is read lazily from the site config. The control also
 * redirects its two search buttons to list pages with the typed term. User_Name reads the current
 * user from a new Shop instance on every get. GetCityNameByDomain maps the request host's
 * subdomain to a city and fills the hidden field and the city label; it depends on ShopRootUrl
 * resolving first.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop;
using MelneNex.Common;
using System.Data;
using MelneNex.Web.DataHelper;
using MelneNex.Web;

public partial class UserControls_2012_ProductDetailTopUC : System.Web.UI.UserControl
{
    /// <summary>
    /// Backing value for User_Name. It is overwritten by the logged-in user's name whenever one
    /// exists, so a value set through the setter survives only while no user is present.
    /// </summary>
    string _name = string.Empty;
    /// <summary>
    /// An empty value means not loaded yet; ShopRootUrl then fills it from the first site-config
    /// row and reuses it for the rest of this control's life.
    /// </summary>
    private string _shopRootUrl = string.Empty;//根域名
    private string _currentCity = string.Empty;//当前城市
    private string _selectType = string.Empty;//商品类型
    private int _selectTypeID = 0;//商品类型ID
    #region Properties
    /// <summary>
    /// 用户名
    /// </summary>
    public string User_Name
    {
        get
        {
            // A new Shop is created on every read, so each get checks the current user again.
            Shop shop = new Shop();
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
    /// <summary>
    /// 得到根目录
    /// </summary>
    public string ShopRootUrl
    {
        get
        {
            if (!string.IsNullOrEmpty(_shopRootUrl))
            {
                return _shopRootUrl;
            }
            else
            {
                SiteConfigBll s = new SiteConfigBll();
                DataTable dt = s.GetSiteConfig();

                // Expects the site-config table to have at least one row. The cached value lets
                // later reads skip the query.
                _shopRootUrl = dt.Rows[0]["ShopRootUrl"].ToString();
                return _shopRootUrl;
            }
        }
        set
        {
            _shopRootUrl = value;
        }

    }
    /// <summary>
    /// 得到当前城市名
    /// </summary>
    public string CurrentCity
    {
        get
        {
            return _currentCity;
        }
        set
        {
            _currentCity = value;
        }
    }
    /// <summary>
    /// 选择的分类名
    /// </summary>
    public string SelectType
    {
        get
        {
            return _selectType;
        }
        set
        {
            _selectType = value;
        }
    }
    /// <summary>
    /// 选择的分类ID
    /// </summary>
    public int SelectTypeID
    {
        get
        {
            return _selectTypeID;
        }
        set
        {
            _selectTypeID = value;
        }
    }
    #endregion 
    protected void Page_Load(object sender, EventArgs e)
    {
     
      

 

        // Called on postbacks as well as first loads, so the city links are queried and rebuilt on
        // every request.
        GetCityDomain();     

        if (!IsPostBack)
        {
       

           

        }
    }



    /// <summary>
    /// 取得城市名根据域名
    /// </summary>
    private void GetCityNameByDomain()
    {
        //只可以得到对应的字域名
        string url = Request.Url.AbsoluteUri.Replace("http://", "");
        // Stays empty unless "." + ShopRootUrl occurs after at least one character of the URL. For
        // a host "bj." followed by ShopRootUrl, link becomes "bj".
        string link = "";
        if (url.IndexOf("." + ShopRootUrl) > 0)
        {
            link = url.Substring(0, url.IndexOf("." + ShopRootUrl));

            // The www prefix means no city is chosen, so the hidden field is cleared and the
            // database lookup is skipped.
            if (link == "www")
            {
                HFSelectCity.Value = "";
                return;
            }
        }

        //找城市
        Conn cn = new Conn();

        if (link != "")
        {
            IDbDataParameter param1 = cn.CreateParameter("@DomainName", DbType.String, link);
            DataTable dt2 = cn.GetDataTable("select * from dbo.CM_Domain where DomainName=@DomainName", param1);

            if (dt2 != null && dt2.Rows.Count > 0)
            {
                // Stores "DomainName|City" from the first matching row and shows the city. When
                // nothing matches, the hidden field and label keep their current values.
                HFSelectCity.Value = dt2.Rows[0]["DomainName"].ToString() + "|" + dt2.Rows[0]["City"].ToString();
                ltrCurrentCity.Text = dt2.Rows[0]["City"].ToString();
                _currentCity = dt2.Rows[0]["City"].ToString();
            }
        }
        else
        { HFSelectCity.Value = "";
        }
    }

    /// <summary>
    /// 得到所有的域名的绑定
    /// </summary>
    private void GetCityDomain()
    {
        MelneNex_Root root = new MelneNex_Root();

        // Lists only rows with Disable=1, highest SortNumber first.
        DataTable dt = new Conn().GetDataTable(@"select DomainName,SortNumber,City,Disable 
                                                                          from CM_Domain " + " " + "where Disable=1  order by SortNumber Desc");

        System.Text.StringBuilder s1 = new System.Text.StringBuilder("");
        foreach (DataRow dr in dt.Rows)
        {
            s1.Append("<a  href='http://" + dr["DomainName"] + "." + ShopRootUrl + "'>" + dr["City"] + "</a>");
        }
        ltraLLHotCity.Text = s1.ToString();



    }

    //搜索服务
    protected void btnSearchService_Click(object sender, EventArgs e)
    {
        // The default prompt text counts as no input, so the search runs with an empty, trimmed
        // term.
        if (txtProductName1.Text == "输入商品名称")
        {
            txtProductName1.Text = "";
        }
        Response.Redirect("~\\ProductList.aspx?productname=" + Server.UrlEncode(txtProductName1.Text.Trim()));
    }
    //搜索商家
    protected void btnSearchShop_Click(object sender, EventArgs e)
    {
        if (txtShopName1.Text == "输入店铺名称")
        {
            txtShopName1.Text = "";
        }

        // The shop name is URL-encoded without trimming, unlike the product search above.
        Response.Redirect("~\\Search_Shop.aspx?ShopName=" + Server.UrlEncode(txtShopName1.Text));
    }
}
