/*
 * Lists trial products whose IsElite is 0, sixteen per page. The list can be filtered by ClassID
 * and title from the query string and sorted by creation time, or by hits when tag=Hits. It also
 * builds page links that keep those query settings. Page_Init binds the shared template, and
 * Page_Load binds the list only on the first request. CountDays and CountPeopleNum are public
 * helpers that return their results as strings.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop;

public partial class Try_MytestList : MelneNex.Web.Shop.Shop
{
    protected System.Web.UI.WebControls.DataList DataList1;
    protected System.Web.UI.WebControls.Label LbPage;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    /// <summary>
    /// Default sort, replaced by hit order when tag=Hits. The inner and outer paging queries both
    /// use it, so rows are skipped and taken in the same order.
    /// </summary>
    protected string StrOrderBy = " order by CreateTime Desc ";
    protected int ProductID = 0;
    /// <summary>
    /// Extra conditions, each starting with " and ", appended to the page query, its inner skip
    /// query and the count query.
    /// </summary>
    protected string StrWhere1 = "";
    protected void Page_Init(object sender, EventArgs e)
    {
        try
        {
            Template.BindTemplateToPage(this.Page, "SaleProduct");
        }
        catch (Exception ex)
        {

            base.WriteTemErrMsg(ex.Message.ToString());
        }
    }
    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!IsPostBack)
        {
            BindTryProductList();
        }
    }
    /// <summary>
    /// 绑定商品信息
    /// </summary>
    public void BindTryProductList()
    {
        CurrPageLinks cls = new CurrPageLinks();
        int pageIndex = 1;
        int mtotalRecord = 0;
        if (Request.QueryString["pageindex"] != null)
        {
            if (Request.QueryString["pageindex"].ToString() != "")
            {
                try
                {
                    // A non-numeric pageindex is logged and falls back to page 1.
                    pageIndex = int.Parse(Request.QueryString["pageindex"].ToString());
                }
                catch (Exception ex)
                {
                    StaticFun.WriteErrorLog(ex, "正常操作");
                    pageIndex = 1;
                }
            }
        }
        if (Request.QueryString["ClassID"] != null)
        {
            // int.Parse turns ClassID into a number before concatenation, and a non-numeric value
            // throws here.
            StrWhere1 = " and ClassID=" + int.Parse(Request.QueryString["ClassID"]) + " ";
        }
        if (Request.QueryString["title"] != null && Request.QueryString["title"] != "")
        {
            // Doubling single quotes keeps the title inside the quoted LIKE pattern.
            StrWhere1 += " and ProductName like '%" + Request.QueryString["title"].Replace("'", "''") + "%'";
        }
        if (Request.QueryString["tag"] != null)
        {
            if (Request.QueryString["tag"].ToString() == "Hits")
            {
                StrOrderBy = " order by Hits Desc ";
            }
        }
        // Rows to skip. Page 3 gives n = (3-1)*16 = 32: the inner top 32 query collects those
        // TryIDs, and the outer query takes the next 16 rows not among them.
        int n = (pageIndex - 1) * 16;
        DataTable dt = conn.GetDataTable(@"select top 16 * from HLShop_TryProduct where IsElite=0 and TryID not in(select top " + n 
                                                + @" TryID from HLShop_TryProduct where IsElite=0 " + StrWhere1 + @" " + StrOrderBy + @") " + StrWhere1
                                                + @" " + StrOrderBy);
        mtotalRecord = conn.ExecuteCount("select count(*) from HLShop_TryProduct where IsElite=0 " + StrWhere1);
        
        DataList1.DataSource = dt;
        DataList1.DataBind();
		// Removes every pageindex pair from the current query. For example,
		// ClassID=5&pageindex=2&tag=Hits becomes ClassID=5&tag=Hits, so the link base keeps class,
		// title and tag and ends with pageindex.
		string query = System.Text.RegularExpressions.Regex.Replace(Request.Url.Query.TrimStart('?'), "(^|&)pageindex=[^&]*", "");//翻页保留分类、搜索和排序
		LbPage.Text = cls.CurrPageLink(pageIndex, 16, mtotalRecord, "个商品", "/Try/MytestList.aspx?" + (query == "" ? "" : query.TrimStart('&') + "&") + "pageindex");
    }


    /// <summary>
    /// 判断产品发布时间与发布时间相比
    /// </summary>
    /// <param name="Date1">发布时间</param>
    /// <param name="Date2">当前时间时间</param>
    /// <returns></returns>
    public string CountDays(string Date1, string Date2)
    {
        int t = 0;
        // TimeSpan.Days counts whole days only, so dates 36 hours apart give 1. Date2 earlier than
        // Date1 gives a negative number.
        t = (Convert.ToDateTime(Date2) - Convert.ToDateTime(Date1)).Days;
        return t.ToString();
    }
    /// <summary>
    /// 计算申请试用商品的人数
    /// </summary>
    /// <param name="ProductID"></param>
    /// <returns></returns>
    public string CountPeopleNum(string ProductID)
    {
        int t = 0;
        // ProductID must be a numeric string, since int.Parse throws otherwise.
        t = conn.ExecuteCount("select count(*) from HLShop_TryAppcation where ProductID=" + int.Parse(ProductID) + "");
        return t.ToString();
    }
}
