/*
 * Lists provinces, each with its nested cities, and lets a visitor pick one as the site's default
 * area. Page_Load first checks the CityArea setting, then on the first request binds the province
 * repeater, whose ItemDataBound handler fills a child city repeater for each row. Clicking a
 * province or city stores its name and kind in a 30-day cookie through CreateCookie. CreateCookie
 * then redirects to the doGet query value, which LocalRedirectTarget first limits to this host.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using MelneNex.Web;

public partial class AllCity : MelneNex.Web.Shop.Shop
{
    #region PageLoad事件
    protected void Page_Init(object sender, EventArgs e)
    {
        try
        {
            // The SaleProduct template is bound during Init; a failure is reported as a template
            // error message instead of being thrown.
            MelneNex.Web.Template.BindTemplateToPage(this.Page, "SaleProduct");
        }
        catch (Exception ex)
        {
            base.WriteTemErrMsg(ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        SiteConfigBll Cfg = new SiteConfigBll();
        // A CityArea setting of "0" means the feature is off, so the not-enabled message is
        // written instead of the city area; any other value shows it.
        if (Cfg.GetSiteString("SiteConfigInfo/CityArea") == "0")
        {
            WriteErrMsg("", "该网页尚未开启！", "");
        }
        else
        {
            ShowCityArea();
        }
        // Provinces are bound only on the first request; on postbacks the repeater items come back
        // from view state, and the item commands below fire from those items.
        if (!IsPostBack)
        {
            ProvinceBind();
        }
    }

    #endregion
    #region ProvinceBind方法
    /// <summary>
    /// 绑定省份
    /// </summary>
    protected void ProvinceBind()
    {
        Shop_City City = new Shop_City(conn);
        Repeater_Province.DataSource = City.GetAllProvince();
        Repeater_Province.DataBind();
    }
    #endregion
    #region Repeater_Province_ItemDataBound事件
    /// <summary>
    /// 绑定下级城市列表
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Repeater_Province_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // Header, footer and separator items carry no data row, so only data and alternating items
        // get a city list.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            DataRowView rowv = e.Item.DataItem as DataRowView;
            string Province = rowv["Province"].ToString();

            Shop_City City = new Shop_City(conn);
            Repeater ChildRepeater = (Repeater)e.Item.FindControl("Repeater_City");
            // Each province row runs its own city query, in addition to the single province query
            // in ProvinceBind.
            ChildRepeater.DataSource = City.GetCityByWhere(Province, "", 1);
            ChildRepeater.DataBind();
        }
    }
    #endregion
    #region Repeater_Province_ItemCommand事件
    /// <summary>
    /// 默认省份选择（只写入特定名称到Cookie，不再查库获取省份名称）
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    protected void Repeater_Province_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        CreateCookie(e.CommandArgument.ToString(), "Province");
    }
    #endregion
    #region Repeater_City_ItemCommand事件
    /// <summary>
    /// 默认城市选择（只写入特定名称到Cookie，不再查库获取城市名称）
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    protected void Repeater_City_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        CreateCookie(e.CommandArgument.ToString(), "City");
    }
    #endregion
    #region CreateCookie方法
    /// <summary>
    /// 写Cookie，做站内默认访问地区设置
    /// </summary>
    /// <param name="strName">省份或地址名称</param>
    /// <param name="strModel">省份或地址 标示</param>
    protected void CreateCookie(string strName, string strModel)
    {
        // Name and kind share one cookie, so choosing a city replaces an earlier province choice
        // and the reverse; the name is URL-encoded so non-ASCII names fit in the cookie value.
        HttpCookie aCookie = new HttpCookie("Melnenex_City");
        aCookie.Values.Add("_Name", Server.UrlEncode(strName));
        aCookie.Values.Add("_Model", strModel);
        aCookie.Expires = System.DateTime.Now.AddDays(30);
        Response.Cookies.Add(aCookie);
        // Sends the visitor to the page named by the doGet query value, after LocalRedirectTarget
        // has filtered it.
        Response.Redirect(LocalRedirectTarget(MelneNex.Common.Fetch.Get("doGet")));
    }

    /// <summary>
    /// 返回站内跳转地址，站外地址改为首页
    /// </summary>
    private string LocalRedirectTarget(string url)
    {
        // Null or empty input is passed back unchanged.
        if (string.IsNullOrEmpty(url))
            return url;
        foreach (char c in url)
        {
            // Any control character, such as a carriage return or line feed, sends the visitor to
            // the site root.
            if (char.IsControl(c))
                return "/";
        }
        string trimmed = url.Trim();
        Uri absolute;
        // Mono reads "/path" as an absolute file URI: a site path is not an address of its own.
        if (!trimmed.StartsWith("/") && Uri.TryCreate(trimmed, UriKind.Absolute, out absolute))
        {
            // Absolute addresses are kept only for http or https on the same host as the current
            // request, compared case-insensitively; another host or scheme turns into the root.
            bool sameHost = (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
                && string.Equals(absolute.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            return sameHost ? url : "/";
        }
        // Relative values go to the root when they start with "//", "/\" or "\", which browsers
        // can read as another host, or contain a colon anywhere, so "/a:b" becomes "/"; a plain
        // site path such as "/Shop/List.aspx?id=3" is returned as given, untrimmed.
        if (trimmed.StartsWith("//") || trimmed.StartsWith("/\\") || trimmed.StartsWith("\\") || trimmed.Contains(":"))
            return "/";
        return url;
    }
    #endregion
    #region LinkButton1_Command事件
    protected void LinkButton1_Command(object sender, CommandEventArgs e)
    {
        // Writes the same province cookie as a province item command, with the name taken from
        // this button's command argument.
        CreateCookie(e.CommandArgument.ToString(), "Province");
        Response.Redirect(LocalRedirectTarget(MelneNex.Common.Fetch.Get("doGet")));
    }
    #endregion
}
