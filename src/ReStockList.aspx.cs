/*
 * Lists products that need restocking: products sold singly and not deleted, whose Stocks is below
 * the summed BookCount of their HL_OutStockLog rows with NoticeStatue 0. Access requires numeric
 * privilege 45. BindProductIn calls GetQuery for extra filters and for linkHead, then pages the
 * rows with ROW_NUMBER in the order GetQueryByOrder gives. After binding, it fills each row's
 * ltrAddStock literal from two bound cells. Paging and search both go back through BindProductIn.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;

public partial class Admin_Admin_Stock_ReStockList : Admin
{
    private string linkHead = "";
    private string beforeUrl = "Admin_Stock_ReStockList.aspx?MenuID=5&MenuName=库存管理&FileName=补货清单管理";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(45))
        {
            WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Admin_Stock_ReStockList");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            BindProductIn();
        }
    }

    /// <summary>
    /// 绑定产品库存信息
    /// </summary>
    protected void BindProductIn()
    {
        string strWhere = GetQuery();
        string strWhereOrder = GetQueryByOrder();
        int rowIndex;
        rowIndex = gvManage.PageIndex;
        // A URL "pageindex" overrides the grid index, and 0 becomes 1. For example, page 2 with a
        // page size of 10 gives rows 11 through 20.
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            rowIndex = MelneNex.Common.Fetch.GetID("pageindex");
            if (rowIndex == 0)
            {
                rowIndex = 1;
            }
        }
        //预计待提货数
        string dfhcount = "(select SUM(BookCount) from HL_OutStockLog  where NoticeStatue=0 and ProductID=p.ProductID)";
        string strFrom = " from HLShop_Product as p where EnableSingleSell=1 and IsDeleted=0 and Stocks<" + dfhcount + " ";

        //生成Sql分页语句
        int pageSize = gvManage.PageSize;
        int rowCount = BLLInstance.BllClientByPage.GetListCount("select count(*)" + strFrom + strWhere);	//返回总记录条数
        int intStart = (rowIndex - 1) * pageSize + 1;	//这页开始     --返回这一页的所有记录
        int intEnd = rowIndex * pageSize;		//这页结束
        // The same subquery is selected again as BookNum so the grid can show the booked quantity.
        // The seller's name comes from HL_User through SalerID.
        string strColumn = "ROW_NUMBER() OVER (" + strWhereOrder + ") as row," + dfhcount + " as BookNum,(select UserName from HL_User where UserID=p.SalerID) as SalerName,p.* ";
        //查询现在这一页语句
        string page_sql = "select " + strColumn + strFrom + strWhere;
        DataTable ds = BLLInstance.BllClientByPage.GetListPage(page_sql, "row", intStart, intEnd);

        gvManage.DataSource = ds;
        gvManage.DataBind();

        //取得当前页链接
        string linkTail = beforeUrl + linkHead +"&pageindex";
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(rowIndex, pageSize, rowCount, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", linkTail);

        // For each bound row on this page, the text of the fifth cell minus the integer in the
        // sixth cell is written into ltrAddStock. For example, 30 and 12 give 18. Both cells must
        // hold integer text, or Convert.ToInt32 throws.
        for (int k = 0; k < gvManage.Rows.Count;k++ )
        {
            string nklh = gvManage.Rows[k].Cells[4].Text;
            int dclbk = Convert.ToInt32(gvManage.Rows[k].Cells[5].Text);
            Literal ltr = (Literal)gvManage.Rows[k].FindControl("ltrAddStock");
            int tbqt = 0;
            if (nklh!=null)
            {
                tbqt = Convert.ToInt32(nklh) - dclbk;
            }
            ltr.Text = tbqt.ToString();
        }
    }
    /// <summary>
    /// 条件查询
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        string strWhere = "";
        //产品类型
        string productType = MelneNex.Common.Fetch.Get("ProductType");
        if (!string.IsNullOrEmpty(productType))
        {
            StaticFunApp.ddlSelect(ddlProdcutType, productType);
        }
        else
        {
            productType = ddlProdcutType.SelectedValue.Trim();
        }
        int productTypeId;
        // The product type only filters when it is a non-zero integer, so "0" or an unparsable
        // value means every type.
        if (!string.IsNullOrEmpty(productType) && productType != "0" && int.TryParse(productType, out productTypeId))
        {
            strWhere = strWhere + " and ProductType=" + productTypeId;
        }
        // This pair is appended even when the value is empty or did not filter, so page links
        // always carry ProductType.
        linkHead = linkHead + "&ProductType=" + Server.UrlEncode(productType);

        string detailSearch = MelneNex.Common.Fetch.Get("DetailSearch");
        if (!string.IsNullOrEmpty(detailSearch))
        {
            StaticFunApp.ddlSelect(ddlDetailSearchType, detailSearch);
        }
        else
        {
            detailSearch = ddlDetailSearchType.SelectedValue;
        }
        string detailSearchName = MelneNex.Common.Fetch.Get("DetailSearchName");
        if (!string.IsNullOrEmpty(detailSearchName))
        {
            DetailSearchName.Text = detailSearchName;
        }
        else
        {
            detailSearchName = DetailSearchName.Text;
        }
        if (!string.IsNullOrEmpty(detailSearchName) && !string.IsNullOrEmpty(detailSearch))
        {
            // Only the two known search types add a clause. Any other type leaves the filter
            // unchanged but still adds its pair to linkHead below.
            switch (detailSearch)
            {
                case "product_name":	//产品名称
                    strWhere = strWhere + "and ProductName like '%" + detailSearchName.Replace("'", "''") + "%'";
                    break;
                case "saler_name":		//销售人员姓名
                    strWhere = strWhere + "and SalerID in(Select UserID From [HL_User] Where UserName like '%" + detailSearchName.Replace("'", "''") + "%')";
                    break;
            }
            // Both the search type and the free-text name are URL-encoded.
            linkHead = linkHead + "&DetailSearch=" + Server.UrlEncode(detailSearch) + "&DetailSearchName=" + Server.UrlEncode(detailSearchName);
        }

        return strWhere;
    }
    /// <summary>
    /// 排序
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {
        //默认情况
        string strWhere = "order by p.ProductID desc";
        // The returned text is placed inside ROW_NUMBER() OVER, so it sets the row order, here the
        // highest ProductID first, before the page range is cut.
        return strWhere;
    }

    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

    /// <summary>
    /// 换页处理事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // BindProductIn uses this index only when the URL has no "pageindex" value.
        gvManage.PageIndex = e.NewPageIndex;
        BindProductIn();
    }
    /// <summary>
    /// 搜索处理事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        BindProductIn();
    }
}
