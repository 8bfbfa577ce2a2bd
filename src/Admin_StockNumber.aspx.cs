/*
 * Shows a paged stock report of products, with a stock value for each row and totals for the page.
 * Page_Load checks admin power 45, logging and calling WriteRightErrMsg when it is missing, then
 * binds on first load; the search button rebinds. GetQuery builds the WHERE clause from
 * query-string values on first load or from the dropdowns and textbox on postback, and adds the
 * same filters to linkHead. BindData then fetches one numbered page of rows, fills row numbers and
 * money labels, and writes the totals into the repeater's last control.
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
using MelneNex.Data.Model;
using MelneNex.Data;
using MelneNex.Web;

public partial class Admin_Admin_Stock_StockNumber : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Filled only by GetQuery, so BindData must call GetQuery before it builds the pager link, or
    /// the links lose the filters.
    /// </summary>
    private string linkHead = "";  //保留结果
    protected void Page_Load(object sender, EventArgs e)
    {
        //权限判断
        if (!admin.CheckAdminPower(45))
        {
            WriteLog("Modidy",
               Language.GetAdminMsg("Log/Access", "0"),
               "Admin_Stock_StockNumber");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            BindData();
        }
    }
    string beforeUrl = "Admin_Stock_StockNumber.aspx?MenuID=5&MenuName=库存管理&FileName=库存状况表";
    #region 查询
        //查询条件
    protected string GetQuery()
    {
        string ret = " where 1=1";
        // On first load the filters come from pager links and the dropdown is set to match; on
        // postback the query string is ignored so the user's choice wins.
        string ProductType = IsPostBack ? null : Fetch.Get("ProductType");
        if (!string.IsNullOrEmpty(ProductType))
        {
            StaticFunApp.ddlSelect(ddlProdcutType, ProductType);
        }
        else
        {
            ProductType = ddlProdcutType.SelectedValue.Trim();
        }
        int productTypeID;
         // "0" means no type filter, and a value that is not an integer is dropped, so only a
         // parsed number reaches the SQL.
         if (!string.IsNullOrEmpty(ProductType) && ProductType != "0" && int.TryParse(ProductType, out productTypeID))
        {
            ret = ret + " and ProductType=" + productTypeID;
            linkHead = linkHead + "&ProductType=" + ProductType;
        }
        string DetailSearch = IsPostBack ? null : Fetch.Get("DetailSearch");
        if (!string.IsNullOrEmpty(DetailSearch))
        {
            StaticFunApp.ddlSelect(ddlDetailSearchType, DetailSearch);
        }
        else
        {
            DetailSearch = ddlDetailSearchType.SelectedValue;
        }
        string DetailSearchName = IsPostBack ? null : Fetch.Get("DetailSearchName");
        if (!string.IsNullOrEmpty(DetailSearchName))
        {
            this.DetailSearchName.Text = DetailSearchName;
        }
        else
        {
            DetailSearchName = this.DetailSearchName.Text;
        }
        if (!string.IsNullOrEmpty(DetailSearchName) && !string.IsNullOrEmpty(DetailSearch))
        {
            // Doubling single quotes keeps the text inside the SQL string literal, so O'Neil
            // becomes O''Neil in the like pattern.
            string safeSearchName = DetailSearchName.Replace("'", "''");
            // An unknown search type adds no condition but is still carried into linkHead.
            switch (DetailSearch)
            {
                case "product_name":
                    ret = ret + " and ProductName like '%" + safeSearchName + "%'"; break;
                case "saler_name":    //如果是供应商查询#导购#用户名            
                    ret = ret + " and SalerID in (select UserID from HL_User where UserName like '%" + safeSearchName + "%')"; break;
                case "product_class":
                    ret = ret + " and ClassID in (Select ClassID From [HLShop_Class] Where ClassName like '%" + safeSearchName + "%')"; break;
            }

            linkHead = linkHead + "&DetailSearch=" + Server.UrlEncode(DetailSearch) + "&DetailSearchName=" + Server.UrlEncode(DetailSearchName);
        }

        return ret;
    }
    private string GetQueryByOrder()
    {
        string ret = "order by ProductID desc";

        return ret;
    }
    #endregion
    #region 数据列表绑定
    /// <summary>
    /// 数据列表绑定  
    /// </summary>
    public void BindData()
    {
        //初始化数据
        string query = GetQuery();

        string QueryByOrder = GetQueryByOrder();
        //分页信息
        int pageindex = 0;
        // A pageindex of 0 is raised to 1; for page 3 with pageSize 10, pageBegin is 21 and
        // pageEnd is 30.
        if (Fetch.Get("pageindex") != null)
        {
            pageindex = Fetch.GetID("pageindex");

            if (pageindex == 0)
            {
                pageindex = 1;
            }
        }

        string tableName = " from HLShop_Product";
        int pageSize = 10;
        // Holds the matching row count from count(*), which the pager takes as its total.
        int pageCount = MelneNex.Data.Bll.BLLInstance.BllClientByPage.GetListCount(
            "select count(*)" + tableName + query);

        int pageBegin = ((pageindex - 1) * pageSize) + 1;
        int pageEnd = pageindex * pageSize;
        // ROW_NUMBER uses the same order as GetQueryByOrder, so the row range asked of GetListPage
        // follows ProductID descending; SalerName and ClassName come from subqueries.
        string fields = @"ROW_NUMBER() OVER (" + QueryByOrder + @") as row,(select UserName from HL_User where UserID=HLShop_Product.SalerID) as SalerName,(select ClassName from HLShop_Class where ClassID=HLShop_Product.ClassID) as ClassName,* ";
        string sqlstr = "select " + fields + tableName + query;

        System.Data.DataTable dt = MelneNex.Data.Bll.BLLInstance.BllClientByPage.GetListPage(sqlstr, "row", pageBegin, pageEnd);

        rptList.DataSource = dt;
        rptList.DataBind();

        //生成行序号
        //统计
        decimal totalMoney = 0;
        decimal totalCount = 0;
        
        for (int i = 0; i < rptList.Items.Count; i++)
        {
            int row = i + 1;
            // Numbers run on across pages: the third item on page 3 gets 20 + 3 = 23.
            if (pageindex > 0)
            {
                row = ((pageindex - 1) * pageSize) + row;
            }

            Label lblRow = (Label)rptList.Items[i].FindControl("lblRow");

            lblRow.Text = row.ToString();

            HiddenField hfCount = (HiddenField)rptList.Items[i].FindControl("hfCount");
            HiddenField hfStandPrice = (HiddenField)rptList.Items[i].FindControl("hfStandPrice");


            Label lblMoney = (Label)rptList.Items[i].FindControl("lblMoney");
            if (lblMoney != null)
            {
                // Rows with an empty count or price get no money and are left out of both totals;
                // a price of 12.50 with count 4 gives 50.00.
                if (!string.IsNullOrEmpty(hfCount.Value) && !string.IsNullOrEmpty(hfStandPrice.Value))
                { 
                    decimal standPrice = Convert.ToDecimal(hfStandPrice.Value);
                    int count = Convert.ToInt32(hfCount.Value);

                    decimal money = standPrice * count;

                    lblMoney.Text = money.ToString();

                    totalMoney += money;
                    totalCount += count;
                }
            }
        }


        // The repeater's last control is taken as the footer, and its totals cover only the rows
        // on this page.
        Label lblTotalCount = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalCount");
        Label lblTotalMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalMoney");

        lblTotalCount.Text = totalCount.ToString();
        lblTotalMoney.Text = totalMoney.ToString();

        //分页控件绑定
        string link = beforeUrl + linkHead + "&pageindex";
        
        // The link ends in "&pageindex" so the pager can add the page number, while linkHead keeps
        // the filters.
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(pageindex, pageSize, pageCount, "条记录&nbsp;每页" + pageSize + "条记录&nbsp;", link,true);

    }
    #endregion
    /// <summary>
    /// On this postback the filters are read from the controls, while pageindex is still read from
    /// the URL.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        BindData();
    }
}
