/*
 * Shows either a summary or a per-product detail of stock orders, filtered by type, date range and
 * goods serial, with quantity and money totals. Page_Load checks browse permission. On first load,
 * ShowPanelDisplay picks the view from ActionTabInfo. The summary view calls BindData, which
 * groups order items per product in one SQL query. The detail view calls InitPage, which fetches
 * one page of a product's items through the order BLL. Both build their filter with GetQuery,
 * which also appends each active filter to linkHead so pager links repeat the search. After
 * binding, each view multiplies price by count per row and writes the sums into its repeater
 * footer.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;

public partial class Admin_Admin_Stock_DepotListTotal : MelneNex.Web.Admin.Admin
{
    public string linkHead = "";

    /// <summary>
    /// Base of the detail view's pager links; InitPage appends linkHead, the action and the
    /// pageindex parameter name to it.
    /// </summary>
    string beforeUrl = "Admin_Stock_DepotListTotal.aspx?MenuID=5&MenuName=库存管理";

    string stockOrderType = "";
    /// <summary>
    /// Re-read from the stockType query value on every access, so a missing value leaves the empty
    /// default. Only bad and baoyi change the titles, but any non-empty value filters the query.
    /// </summary>
    public string StockOrderType
    {
        get
        {
            if (Request.QueryString["stockType"] != null)
            {
                stockOrderType = Request.QueryString["stockType"].Trim();
            }
            return stockOrderType;
        }
    }

    string stocktypeWhere = "";
    /// <summary>
    /// An empty type yields an empty string, so GetQuery's condition stays 1=1 and all types are
    /// listed. Single quotes are doubled so the value stays inside the SQL literal.
    /// </summary>
    public string StocktypeWhere
    {
        get
        {
            if (StockOrderType != "")
            {
                stocktypeWhere = " and  (StockOrderType='" + StockOrderType.Replace("'", "''") + "') ";
            }
            return stocktypeWhere;
        }
    }

    int productID = 0;

    /// <summary>
    /// 商品ID
    /// </summary>
    public int ProductID
    {
        // A missing ProductID gives 0, which makes the detail view skip InitPage; a non-numeric
        // value makes Convert.ToInt32 throw a FormatException.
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
        // A failed browse check writes an access log entry before the rights error message.
        if (!admin.CheckAdminPower((int)ManageStockPower.Browse))
        {
            WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Admin_Stock_DepotListTotal");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {                   
            // Controls are bound here only on the first request; on postbacks the search button
            // rebinds through btnSearch_Click.
            ShowPanelDisplay(ActionTabInfo);
        } 
    }

    protected void ShowPanelDisplay(string DisplayName)
    {
        switch (DisplayName)
        {
            case "checkinfo":
                pnlManage.Visible = false;
                pnlDetail.Visible = true;
                // Titles are set only for bad and baoyi; any other type keeps the title from the
                // markup.
                if (StockOrderType == "bad")
                {
                    ltrTitle.Text = "报损单明细表";
                }
                if (StockOrderType == "baoyi")
                {
                    ltrTitle.Text = "报溢单明细表";
                }
                if (ProductID > 0)
                {
                    InitPage();
                }
                break;
            default:
                pnlManage.Visible = true;
                pnlDetail.Visible = false;
                if (StockOrderType == "bad")
                {
                    ltrTitle.Text = "报损单汇总表";
                }
                else if (StockOrderType == "baoyi")
                {
                    ltrTitle.Text = "报溢单汇总表";
                }
                // The default range runs from the first day of the current month to today; the
                // month is not zero padded, so March gives year-3-01.
                txtSearchBeginDate.Text = DateTime.Now.Year + "-" + DateTime.Now.Month + "-01";
                txtSearchEndDate.Text = DateTime.Now.ToShortDateString();
                BindData();
                break;
        }
    }

    protected void InitPage()
    {
        // GetQuery starts with 1=1, so the product condition can always be appended with and.
        string strWhere = " where " + GetQuery() + " and ProductID=" + ProductID;
        string strOrder = "order by ProductID desc";
        int PageIndex = 0;
        // A pageindex that reads as 0 is treated as page 1.
        if (Fetch.Get("pageindex") != null)
        {
            PageIndex = Fetch.GetID("pageindex");
            if (PageIndex == 0)
            {
                PageIndex = 1;
            }
        }
        int PageSize = 10;
        //总信息条数
        int RecordCount = MelneNex.Data.Bll.BLLInstance.BllStockInfoOrder.GetListInfoItemProductRecordCount(strWhere);

        // Rows are numbered from 1, so page 3 at 10 per page asks for rows 21 through 30.
        int StartRow = (PageIndex - 1) * PageSize + 1;
        int EndRow = PageIndex * PageSize;

        DataTable dt = MelneNex.Data.Bll.BLLInstance.BllStockInfoOrder.GetListInfoItemProductPage(strWhere, strOrder, StartRow, EndRow);

        rptItemInfo.DataSource = dt;
        rptItemInfo.DataBind();

        // This runs after GetQuery, so linkHead already holds the date and serial filters.
        // Product, title and type are added here so the next page keeps the same view and heading.
        linkHead = linkHead + "&ProductID=" + ProductID;
        linkHead = linkHead + "&FileName=" + HttpUtility.UrlEncode(ltrTitle.Text) + "&stockType=" + HttpUtility.UrlEncode(StockOrderType);
        string pagelink = beforeUrl + linkHead + "&action=checkinfo&pageindex";
        string strPage = CurrPageLinks.instance.CurrPageLinkStr(PageIndex, PageSize, RecordCount, "条记录&nbsp;每页" + PageSize + "条记录&nbsp;", pagelink);
        string strPageHtml = "";
        // The pager text is wrapped in a div only when CurrPageLinkStr returns something.
        if (!string.IsNullOrEmpty(strPage))
        {
            strPageHtml = "<div class=\"page\">&nbsp;&nbsp;&nbsp;&nbsp;" + strPage + "</div>";
        }
        ltrPagePanel.Text = strPageHtml;

        // Money per row is price times count, computed here rather than in SQL. Rows whose hidden
        // fields are empty add nothing to either total. For example, price 2.50 and count 4 show
        // 10.00 and add 4 to the count total.
        int sumStockCount = 0;
        decimal sumMoney = 0;
        for (int i = 0; i < rptItemInfo.Items.Count; i++)
        {
            HiddenField HiddenItemPrice = (HiddenField)rptItemInfo.Items[i].FindControl("hfItemPrice");
            HiddenField HdnItemStockCount = (HiddenField)rptItemInfo.Items[i].FindControl("hfItemStockCount");
            Label lblItemMoney = (Label)rptItemInfo.Items[i].FindControl("lblItemMoney");
            if (HiddenItemPrice != null && HdnItemStockCount != null)
            {
                if (!string.IsNullOrEmpty(HiddenItemPrice.Value) && !string.IsNullOrEmpty(HdnItemStockCount.Value))
                {
                    decimal price = Convert.ToDecimal(HiddenItemPrice.Value);
                    int stockCount = Convert.ToInt32(HdnItemStockCount.Value);
                    decimal money = price * stockCount;
                    lblItemMoney.Text = money.ToString();
                    sumStockCount += stockCount;
                    sumMoney += money;
                }
            }
        }
        // The repeater's last child control is its footer item, where the total labels live.
        Label lblSumStockCount = (Label)rptItemInfo.Controls[rptItemInfo.Controls.Count - 1].FindControl("lblItemFootStockCount");
        Label lblSumMoney = (Label)rptItemInfo.Controls[rptItemInfo.Controls.Count - 1].FindControl("lblItemFootMoney");
        lblSumStockCount.Text = sumStockCount.ToString();
        lblSumMoney.Text = sumMoney.ToString();
    }

    /// <summary>
    /// 查询条件
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        // Each filter value is spliced into SQL text with single quotes doubled. The result always
        // starts with 1=1 plus the type filter.
        string strWhere = "1=1" + StocktypeWhere;
        // On a postback the query string is ignored, and the text boxes alone give the filter.
        string BeginTime = IsPostBack ? "" : Fetch.Get("BeginTime");
        // On first load a value from the query string wins over the text box and is copied into
        // it, so paging links keep the same range.
        if (!string.IsNullOrEmpty(BeginTime))
        {
            txtSearchBeginDate.Text = BeginTime;
        }
        else
        {
            BeginTime = txtSearchBeginDate.Text;
        }
        if (!string.IsNullOrEmpty(BeginTime))
        {
            // DATEDIFF in days from StockDate to the begin date is 0 or less when the stock date
            // falls on or after that day, so time of day is ignored.
            strWhere += " and DATEDIFF(DD, StockDate,'" + BeginTime.Replace("'", "''") + "')<=0";
            linkHead = linkHead + "&BeginTime=" + HttpUtility.UrlEncode(BeginTime);
        }

        string EndTime = IsPostBack ? "" : Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(EndTime))
        {
            txtSearchEndDate.Text = EndTime;
        }
        else
        {
            EndTime = txtSearchEndDate.Text;
        }
        if (!string.IsNullOrEmpty(EndTime))
        {
            if (!string.IsNullOrEmpty(BeginTime))
            {
                // A begin date later than the end date reports an error through WriteErrMsg;
                // Convert.ToDateTime throws on text that is not a date.
                if (Convert.ToDateTime(BeginTime) > Convert.ToDateTime(EndTime))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // A day difference of 0 or more keeps stock dates on or before the end day, inclusive.
            strWhere += "and DATEDIFF(DD, StockDate,'" + EndTime.Replace("'", "''") + "')>=0";
            linkHead = linkHead + "&EndTime=" + HttpUtility.UrlEncode(EndTime);
        }
        string infoNumber = IsPostBack ? "" : Fetch.Get("InfoNumber");
        if (!string.IsNullOrEmpty(infoNumber))
        {
            txtSearchInfoNumber.Text = infoNumber;
        }
        else
        {
            infoNumber = txtSearchInfoNumber.Text;
        }
        if (!string.IsNullOrEmpty(infoNumber))
        {
            // The serial may match anywhere in Goods_serial, and any % or _ the user types acts as
            // a LIKE wildcard.
            strWhere += " and Goods_serial like '%" + infoNumber.Replace("'", "''") + "%'";
            linkHead = linkHead + "&InfoNumber=" + HttpUtility.UrlEncode(infoNumber);
        }
        return strWhere;
    }

    /// <summary>
    /// 查询条件排序
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {
        string orderBy = "order by ProductID desc";
        return orderBy;
    }

    public void BindData()
    {
        string strWhere = GetQuery();
        string strOrder = GetQueryByOrder();

        // The from clause ends in where, which GetQuery's leading 1=1 completes.
        string _from = " from View_JXC_StockOrderInfoItemProduct where ";
        string goListOtherField = "ProductID,ProductName,ProductType,Goods_serial,StockOrderType,Unit,Price";
        // Rows are numbered in ProductID descending order, but nothing limits the range, so every
        // grouped row is returned.
        string goListRowNumber = "ROW_NUMBER() OVER (" + strOrder + ") as row,";
        string goListField = goListRowNumber + goListOtherField + ",SUM(StockCount) as StockCount ";
        
        // Grouping by all descriptive columns, price included, sums StockCount per product; the
        // same product at two prices gives two rows.
        string sql = "select " + goListField + _from + strWhere + " group by " + goListOtherField;

        DataTable dt1 = this.conn.GetDataTable(sql);
        rptList.DataSource = dt1;
        rptList.DataBind();

        int sumStockCount = 0;
        decimal sumMoney = 0;
        // Same per-row money and totals as InitPage, using this repeater's control IDs.
        for (int i = 0; i < rptList.Items.Count; i++)
        {
            HiddenField HiddenPrice = (HiddenField)rptList.Items[i].FindControl("hfPrice");
            HiddenField HdnStockCount = (HiddenField)rptList.Items[i].FindControl("hfStockCount");
            Label lblMoney = (Label)rptList.Items[i].FindControl("lblMoney");
            if (HiddenPrice != null && HdnStockCount != null)
            {
                if (!string.IsNullOrEmpty(HiddenPrice.Value) && !string.IsNullOrEmpty(HdnStockCount.Value))
                {
                    decimal price = Convert.ToDecimal(HiddenPrice.Value);
                    int stockCount = Convert.ToInt32(HdnStockCount.Value);
                    decimal money = price * stockCount;
                    lblMoney.Text = money.ToString();
                    sumStockCount += stockCount;
                    sumMoney += money;
                }
            }
        }
        Label lblFootCount = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblFootCount");
        Label lblFootMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblFootMoney");
        lblFootCount.Text = sumStockCount.ToString();
        lblFootMoney.Text = sumMoney.ToString();
    }

    public string GetStatusStr(object obj)
    {
        // Delegates the formatting of a status value to the order BLL; the page adds nothing.
        return MelneNex.Data.Bll.BLLInstance.BllStockInfoOrder.GetStockStatusStr(obj);
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // A search postback rebinds the current view, and GetQuery then reads the text boxes. The
        // detail view still needs a ProductID above 0.
        switch (ActionTabInfo)
        {
            case "checkinfo":
                if (ProductID > 0)
                {
                    InitPage();
                }
                break;
            default:
                BindData();
                break;
        }
    }
}
