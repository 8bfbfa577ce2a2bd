/*
 * Lists receivable receipt records joined to shop orders for admins, filtered by buyer name and a
 * receipt-date range, paged ten to a page with per-page money subtotals. Page_Load checks the
 * access right and binds on first load; the search button rebinds on postback. BindData calls
 * GetQuery, which builds the SQL filter and fills linkHead, then GetQueryByOrder, which reads the
 * textboxes GetQuery may just have filled. It runs a count query and a paged query, fills the
 * repeater, computes each row's unreceived amount and the footer totals, and builds pager links
 * from beforeUrl plus linkHead.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using System.Data;
using System.Data.SqlClient;

public partial class Admin_Admin_JXC_SearchReceiptMoney : MelneNex.Web.Admin.Admin
{
    #region 上方法重载 和调用实例
    /// <summary>
    /// Profile 使用特性提示
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    /// <summary>
    /// ApplicationInstance 使用特性提示
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    #endregion END

    protected global::System.Web.UI.WebControls.Literal ltrTitle;
    protected global::System.Web.UI.HtmlControls.HtmlTable table_item;
    protected global::System.Web.UI.WebControls.TextBox txtSearchBeginDate;
    protected global::System.Web.UI.WebControls.TextBox txtSearchEndDate;
    protected global::System.Web.UI.WebControls.TextBox txtSearchBuyerName;
    protected global::System.Web.UI.WebControls.Button btnSearch;
    protected global::System.Web.UI.WebControls.Repeater rptList;
    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    /// <summary>
    /// Collects "&amp;Name=value" pairs while GetQuery runs, so pager links carry the active
    /// filters to the next page.
    /// </summary>
    string linkHead = "";
    string beforeUrl = "Admin_JXC_SearchReceiptMoney.aspx?MenuName=财务管理&FileName=应收账款管理";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Right 43 guards this page; a denied access is logged before the rights error message is
        // written.
        if (!admin.CheckAdminPower(43))
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_JXC_SearchReceiptMoney");
            WriteRightErrMsg();
        }
        // Only the first request binds here; postbacks rebind through btnSearch_Click.
        if (!IsPostBack)
        {
            BindData();
        }
    }

    /// <summary>
    /// 获取查询条件
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        string query = "";
        // On first load each filter comes from the query string, so pager links keep it, and is
        // copied into its textbox; on postback the query string is ignored and the textbox wins.
        // Example: ?BuyerName=Li sets the textbox to "Li" and adds " and o.BuyerName like '%Li%'".
        string BuyerName = IsPostBack ? null : Fetch.Get("BuyerName");
        if (!string.IsNullOrEmpty(BuyerName))
        {
            txtSearchBuyerName.Text = BuyerName;
        }
        else
        {
            BuyerName = txtSearchBuyerName.Text;
        }
        if (!string.IsNullOrEmpty(BuyerName))
        {
            // Single quotes are doubled so the value stays inside the SQL string literal.
            query += " and o.BuyerName like '%" + BuyerName.Replace("'", "''") + "%'";
            linkHead += "&BuyerName=" + EncodeLinkValue(BuyerName);
        }
        string BeginTime = IsPostBack ? null : Fetch.Get("BeginTime");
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
            // DATEDIFF(DD, ReceiptDate, BeginTime) is the whole days from receipt to BeginTime;
            // <=0 keeps receipts on or after BeginTime's day, while a receipt one day earlier
            // gives 1 and is dropped.
            query += " and DATEDIFF(DD, ReceiptDate,'" + BeginTime.Replace("'", "''") + "')<=0";
            linkHead += "&BeginTime=" + EncodeLinkValue(BeginTime);
        }

        string EndTime = IsPostBack ? null : Fetch.Get("EndTime");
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
                // Only checked when both dates are given; Convert.ToDateTime throws on text it
                // cannot parse.
                if (Convert.ToDateTime(BeginTime) > Convert.ToDateTime(EndTime))
                {
                    this.WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // >=0 keeps receipts on or before EndTime's day, so the whole end day is included.
            query += "and DATEDIFF(DD, ReceiptDate,'" + EndTime.Replace("'", "''") + "')>=0";
            linkHead += "&EndTime=" + EncodeLinkValue(EndTime);
        }
        return query;
    }
    /// <summary>
    /// 编码分页链接中的参数值
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string EncodeLinkValue(string value)
    {
        // UrlEncode leaves apostrophes as they are, so they are turned into %27 by hand.
        return HttpUtility.UrlEncode(value).Replace("'", "%27");
    }
    /// <summary>
    /// 获取查询条件
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {
        // Newest stock order first by default; any date filter switches to newest receipt date
        // first.
        string order = "order by sio.InfoOrderID desc";
        string BeginTime = txtSearchBeginDate.Text.Trim();
        string EndTime = txtSearchEndDate.Text.Trim();
        if (!string.IsNullOrEmpty(BeginTime) || !string.IsNullOrEmpty(EndTime))
        {
            order = "order by ReceiptDate desc";
        }
        return order;
    }

    public void BindData()
    {
        //获取通用查询条件 
        string query = GetQuery();
        //获取查询排序
        string order = GetQueryByOrder();
        // With no pageindex parameter the index stays 0; a parameter that yields 0 is raised to 1.
        int pageindex = 0;
        if (Fetch.Get("pageindex") != null)
        {
            pageindex = Fetch.GetID("pageindex");
            if (pageindex == 0)
            {
                pageindex = 1;
            }
        }
        //获取查询条件
        string filter = " from HLJXC_StockInfoOrder as sio,HLShop_Order as o where o.OrderFormID=sio.OrderID and (StockOrderType<>'xsgjd' and StockOrderType<>'inPurchase') ";
        int ps = 10;
        int count = MelneNex.Data.Bll.BLLInstance.BllClientByPage.GetListCount("select count(*)" + filter + query);//记录总数   
        // Page 3 with ps 10 gives rows 21 through 30.
        int start1 = (pageindex - 1) * ps + 1; //当前页开始记录   
        int end1 = pageindex * ps;    //当前页结束记录   
        // Rows are numbered in the chosen order, and the "row" column with start1 and end1 selects
        // the page.
        string orderby = "ROW_NUMBER() OVER (" + order + ") as row,o.BuyerName,sio.* ";
        string strSql = "select " + orderby + filter + query;
        DataTable dt = MelneNex.Data.Bll.BLLInstance.BllClientByPage.GetListPage(strSql, "row", start1, end1);
        rptList.DataSource = dt;
        rptList.DataBind();
        //计算当前页小计 从后台计算
        decimal TotalreceiptMoney = 0;
        decimal TotalalreadyReceiptMoney = 0;
        decimal TotalnoReceiptMoney = 0;
        for (int i = 0; i < rptList.Items.Count; i++)
        {
            int RowID = i + 1;
            if (pageindex > 0)
            {
                // Numbering continues across pages: the first item on page 3 shows 21.
                RowID = (pageindex - 1) * ps + RowID;
            }
            Label lblRow = (Label)rptList.Items[i].FindControl("lblRow");
            lblRow.Text = RowID.ToString();

            Label receiptMoney = (Label)rptList.Items[i].FindControl("lblReceiptMoney");
            Label alreadyReceiptMoney = (Label)rptList.Items[i].FindControl("lblAlreadyReceiptMoney");
            Label noReceiptMoney = (Label)rptList.Items[i].FindControl("lblNoReceiptMoney");
            // The unreceived amount is receipt minus already received, for example 100 - 30 = 70.
            // Each amount is added to the totals only when both source labels have text.
            if (noReceiptMoney != null)
            {
                if (!string.IsNullOrEmpty(receiptMoney.Text) && !string.IsNullOrEmpty(alreadyReceiptMoney.Text))
                {
                    decimal _receiptMoney = Convert.ToDecimal(receiptMoney.Text);
                    decimal _alreadyReceiptMoney = Convert.ToDecimal(alreadyReceiptMoney.Text);
                    noReceiptMoney.Text = (_receiptMoney - _alreadyReceiptMoney).ToString();
                    TotalreceiptMoney += _receiptMoney;
                    TotalalreadyReceiptMoney += _alreadyReceiptMoney;
                    TotalnoReceiptMoney += Convert.ToDecimal(noReceiptMoney.Text);
                }
            }
        }
        // The repeater's last child control is taken as the footer that holds the three total
        // labels.
        Label lblTotalReceiptMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalReceiptMoney");
        Label lblTotalAlreadyReceiptMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalAlreadyReceiptMoney");
        Label lblTotalNoReceiptMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalNoReceiptMoney");
        //返回结果
        lblTotalReceiptMoney.Text = TotalreceiptMoney.ToString();
        lblTotalAlreadyReceiptMoney.Text = TotalalreadyReceiptMoney.ToString();
        lblTotalNoReceiptMoney.Text = TotalnoReceiptMoney.ToString();
        //计算当页小计结束

        //分页
        string linkUrlHome = beforeUrl + linkHead + "&pageindex";
        ltrPagePanel.Text = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(pageindex, ps, count, "条记录&nbsp;每页" + ps + "条记录&nbsp;", linkUrlHome, true);
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        BindData();
    }
}
