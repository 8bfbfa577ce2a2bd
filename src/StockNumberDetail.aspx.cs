/*
 * Lists stock movements for an admin, optionally for one product, with date-range and number
 * filters, one page at a time with per-row and footer totals. GetQuery builds the SQL filter text
 * and records the active filters in linkHead. On the first request the filters come from the query
 * string; on a postback they come from the text boxes. BindData then fetches one page and binds
 * the repeater. It walks the bound items to set row numbers, signed quantities and amounts, writes
 * page totals into the footer, and builds pager links that carry linkHead. Because of that shared
 * state, GetQuery must run before GetQueryByOrder and before the pager URL is built.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Components;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Web;
using MelneNex.Web.Admin;


public class Admin_Admin_Stock_StockNumberDetail : MelneNex.Web.Admin.Admin
{
    protected Literal ltrTitle;
    protected HtmlTable table_item;
    #region 自定义查询条件控件
    protected TextBox txtSearchBeginDate;
    protected TextBox txtSearchEndDate;
    protected TextBox txtSearchInfoNumber;
    protected Button btnSearch;

    #endregion
    /// <summary>
    /// Collects "&amp;Name=value" pairs for each active filter during GetQuery. BindData appends
    /// them to the pager URL so the next page applies the same filters.
    /// </summary>
    private string linkHead = "";
    private string beforeUrl = "Admin_Stock_StockNumberDetail.aspx?MenuID=5&MenuName=库存管理&FileName=库存明细信息";
    protected Repeater rptList;
    protected Literal ltrPagePanel;

    private int productID = 0;

    /// <summary>
    /// Re-read from the query string on every access. Missing gives 0, meaning no product filter,
    /// and a non-numeric value makes Convert.ToInt32 throw.
    /// </summary>
    public int ProductID
    {
        get
        {
            if (Request.QueryString["ProductID"] != null)
            {
                productID = Convert.ToInt32(Request.QueryString["ProductID"].Trim());
            }
            return productID;
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(45))
        {
            base.WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Admin_Stock_StockNumberDetail");
            base.WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            BindData();
        }
    }

    protected string GetQuery()
    {
        // Only stock rows with status 1 or 3 are listed, and rows with the 'xsgjd' order type are
        // left out.
        string query = " where (StockStatus=1 or StockStatus=3) and StockOrderType<>'xsgjd'";

        if (ProductID > 0)
        {
            query += " and  ProductID=" + ProductID;
        }

        // On the first request the filter is taken from the query string, as pager links supply
        // it, and copied into the text box. On a postback this is null, so the text box value is
        // used.
        string strBeginTime = IsPostBack ? null : Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(strBeginTime))
        {
            txtSearchBeginDate.Text = strBeginTime;
        }
        else
        {
            strBeginTime = txtSearchBeginDate.Text;
        }
        if (!string.IsNullOrEmpty(strBeginTime))
        {
            // DATEDIFF(DD, StockDate, begin) <= 0 keeps rows dated on or after the begin day.
            // Single quotes are doubled so the value stays inside the SQL literal.
            query = query + " and DATEDIFF(DD, StockDate,'" + strBeginTime.Replace("'", "''") + "')<=0";
            linkHead = linkHead + "&BeginTime=" + Server.UrlEncode(strBeginTime);
        }

        string strEndTime = IsPostBack ? null : Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(strEndTime))
        {
            txtSearchEndDate.Text = strEndTime;
        }
        else
        {
            strEndTime = txtSearchEndDate.Text;
        }
        if (!string.IsNullOrEmpty(strEndTime))
        {
            // When both dates are given, both must parse and the begin date must not be after the
            // end date; otherwise the date error message is written.
            if (!string.IsNullOrEmpty(strBeginTime))
            {
                DateTime beginDate, endDate;
                if (!DateTime.TryParse(strBeginTime, out beginDate) || !DateTime.TryParse(strEndTime, out endDate) || beginDate > endDate)
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // DATEDIFF(DD, StockDate, end) >= 0 keeps rows dated on or before the end day, so the
            // end day itself is included.
            query = query + "and DATEDIFF(DD, StockDate,'" + strEndTime.Replace("'", "''") + "')>=0";
            linkHead = linkHead + "&EndTime=" + Server.UrlEncode(strEndTime);
        }

        string strInfoNumber = IsPostBack ? null : Fetch.Get("InfoNumber");
        if (!string.IsNullOrEmpty(strInfoNumber))
        {
            txtSearchInfoNumber.Text = strInfoNumber;
        }
        else
        {
            strInfoNumber = txtSearchInfoNumber.Text;
        }

        if (!string.IsNullOrEmpty(strInfoNumber))
        {
            // The number matches anywhere in InfoNumber because of the leading and trailing %
            // wildcards.
            query = query + " and InfoNumber like '%" + strInfoNumber.Replace("'", "''") + "%'";
            linkHead = linkHead + "&InfoNumber=" + Server.UrlEncode(strInfoNumber);
        }

        return query;
    }
    /// <summary>
    /// Rows are sorted newest first by StockDate when either date box has text, and by ProductID
    /// otherwise. This reads the boxes that GetQuery has just filled.
    /// </summary>
    private string GetQueryByOrder()
    {
        string query = "order by ProductID desc";

        string strBeginTime = txtSearchBeginDate.Text.Trim();
        string strEndTime = txtSearchEndDate.Text.Trim();
        if (!string.IsNullOrEmpty(strBeginTime) || !string.IsNullOrEmpty(strEndTime))
        {
            query = "order by StockDate desc";
        }
        return query;
    }

    public void BindData()
    {
        string strWhere = GetQuery();
        string strOrder = GetQueryByOrder();
        // A page index read as 0 becomes page 1. With no "pageindex" value, pageIndex stays 0.
        int pageIndex = 0;
        if (Fetch.Get("pageindex") != null)
        {
            pageIndex = Fetch.GetID("pageindex");
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
        }
        int pageSize = 10;
        int count = BLLInstance.BllStockInfoOrder.GetListInfoItemProductRecordCount(strWhere);
        // The row range is 1-based and inclusive; for example, page 3 with 10 rows per page asks
        // for rows 21 to 30.
        int index_begin = (pageIndex - 1) * pageSize + 1;
        int index_end = pageIndex * pageSize;
        DataTable coll_At = BLLInstance.BllStockInfoOrder.GetListInfoItemProductPage(strWhere, strOrder, index_begin, index_end);
        this.rptList.DataSource = coll_At;
        this.rptList.DataBind();
        

        decimal totalCount = 0;
        decimal totalMoney = 0;
        //绑定数据时计算合计金额
        for (int i = 0; i < rptList.Items.Count; i++)
        {
            // Row numbers continue across pages; for example, on page 3 the first item (i = 0)
            // shows 21.
            int rownum = i + 1;
            if (pageIndex > 0)
            {
                rownum = (pageIndex - 1) * pageSize + rownum;
            }

            //绑定数据时，序号连续
            Label lblRow = (Label)rptList.Items[i].FindControl("lblRow");
            lblRow.Text = rownum.ToString();

            //计算总金额
            HiddenField hfCount = (HiddenField)rptList.Items[i].FindControl("hfCount");
            HiddenField hfStandPrice = (HiddenField)rptList.Items[i].FindControl("hfStandPrice");
            Label lblMoney = (Label)rptList.Items[i].FindControl("lblMoney");
            HiddenField hfStockStatus = (HiddenField)rptList.Items[i].FindControl("hfStockStatus");
            Label lblStockCount = (Label)rptList.Items[i].FindControl("lblStockCount");

            if (lblMoney != null)
            {
                // Amounts are computed only for items whose count and price hidden fields are both
                // filled.
                if (!string.IsNullOrEmpty(hfCount.Value) && !string.IsNullOrEmpty(hfStandPrice.Value))
                {
                    //单价
                    decimal standprice = Convert.ToDecimal(hfStandPrice.Value);
                    int curCount = 0;
                    // Status 1 counts as stock in and status 3 as stock out. For example, a count
                    // of 5 at price 2.5 with status 3 shows -5 and -12.5.
                    if (hfStockStatus.Value == "1")
                    {
                        curCount = Convert.ToInt32(hfCount.Value);
                    }
                    else if (hfStockStatus.Value == "3")
                    {
                        curCount = -Convert.ToInt32(hfCount.Value);
                    }
                    lblStockCount.Text = curCount.ToString();
                    //计算总金额
                    decimal curMoney = standprice * curCount;
                    lblMoney.Text = curMoney.ToString();

                    totalMoney += curMoney;
                    totalCount += curCount;
                }
            }
        }

        //绑数据之后得到合计总和
        Label lblTotalCount = (Label)this.rptList.Controls[this.rptList.Controls.Count - 1].FindControl("lblTotalCount");
        Label lblTotalMoney = (Label)this.rptList.Controls[this.rptList.Controls.Count - 1].FindControl("lblTotalMoney");
        lblTotalCount.Text = totalCount.ToString();
        lblTotalMoney.Text = totalMoney.ToString();

        // The pager URL carries the product id and the filters from linkHead. A later page
        // therefore rebuilds the same filter through the query-string path in GetQuery.
        string pageurl = beforeUrl + "&ProductID=" + ProductID + linkHead + "&pageindex";
        this.ltrPagePanel.Text = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(pageIndex, pageSize, count,
            "条记录&nbsp;每页" + pageSize + "条记录&nbsp;", pageurl, true);
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // On this postback GetQuery skips the query string and filters by the current text box
        // values.
        BindData();
    }
 
}
