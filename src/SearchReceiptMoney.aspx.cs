/*
 * Lists the current seller's orders that have stock info orders of any type except "xsgjd", with
 * receivable, received and outstanding amounts, filtered by buyer name and receipt date range.
 * Filters come from the query string on the first request and from the search boxes on postbacks,
 * so pager links keep the filters by carrying them in the query string. BindData builds the SQL
 * filter and ordering, loads one page of ten rows, numbers them, and sums the amounts into the
 * repeater footer. GetQuery has to run before the pager links are built because it fills linkHead.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.OnLinePay;
using MelneNex.Web.Shop.Member;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

public partial class Member_JXC_SearchReceiptMoney : Member
{
    /// <summary>
    /// Query-string part appended to pager links, filled by GetQuery with each active filter.
    /// </summary>
    private string linkHead = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.OwnerPowerFinancemanage(user.UserID))
        {
            this.WriteRightErrMsg();
        }
        if (!Page.IsPostBack)
        {
            this.BindData();
        }
    }

    //获取条件字段
    protected string GetQuery()
    {
        string sqlqueryuser = "";
        //买家名称
        string StrBuyerName = IsPostBack ? null : MelneNex.Common.Fetch.Get("BuyerName");
        // On the first request a query-string value is copied into the box, so a page opened from
        // a pager link shows its filter; on postbacks the box text is used.
        if (!string.IsNullOrEmpty(StrBuyerName))
        {
            this.txtSearchBuyerName.Text = StrBuyerName;
        }
        else
        {
            StrBuyerName = this.txtSearchBuyerName.Text;
        }
        if (!string.IsNullOrEmpty(StrBuyerName))
        {
            // Single quotes are doubled before the buyer name goes into the LIKE pattern.
            sqlqueryuser = sqlqueryuser + " and o.BuyerName like '%" + StrBuyerName.Replace("'", "''") + "%'";
            linkHead = linkHead + "&BuyerName=" + HttpUtility.UrlEncode(StrBuyerName);
        }

        //开始时间
        string strBegin = IsPostBack ? null : MelneNex.Common.Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(strBegin))
        {
            this.txtSearchBeginDate.Text = strBegin;
        }
        else
        {
            strBegin = txtSearchBeginDate.Text;
        }
        if (!string.IsNullOrEmpty(strBegin))
        {
            // DATEDIFF(DD, ReceiptDate, begin) <= 0 keeps receipts on or after the start day; for
            // a begin of 2020-03-05, a receipt on 03-05 gives 0 and is kept, while one on 03-04
            // gives 1 and is dropped.
            sqlqueryuser = sqlqueryuser + " and DATEDIFF(DD, ReceiptDate,'" + strBegin.Replace("'", "''") + "')<=0";
            linkHead = linkHead + "&BeginTime=" + HttpUtility.UrlEncode(strBegin);
        }

        //结束时间
        string strEnd = IsPostBack ? null : MelneNex.Common.Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(strEnd))
        {
            this.txtSearchEndDate.Text = strEnd;
        }
        else
        {
            strEnd = this.txtSearchEndDate.Text;
        }
        if (!string.IsNullOrEmpty(strEnd))
        {
            if (!string.IsNullOrEmpty(strBegin))
            {
                // Text that is not a date gets the same error message as a start after the end,
                // before any query runs.
                DateTime beginDate, endDate;
                if (!DateTime.TryParse(strBegin, out beginDate) || !DateTime.TryParse(strEnd, out endDate) || beginDate > endDate)
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }

            // DATEDIFF(...) >= 0 keeps receipts on or before the end day, counted in whole days so
            // any time on that day qualifies.
            sqlqueryuser = sqlqueryuser + "and DATEDIFF(DD, ReceiptDate,'" + strEnd.Replace("'", "''") + "')>=0";
            linkHead = linkHead + "&EndTime=" + HttpUtility.UrlEncode(strEnd);
        }
        return sqlqueryuser;
    }
    // 降序排序
    private string GetQueryByOrder()
    {
        // Newest stock info orders come first unless a date filter is set, and then the latest
        // receipt dates come first.
        string sqlOrder = "order by sio.InfoOrderID desc";

        //开始时间
        string strBegin = this.txtSearchBeginDate.Text.Trim();
        string strEnd = this.txtSearchEndDate.Text.Trim();
        if (!string.IsNullOrEmpty(strBegin) || !string.IsNullOrEmpty(strEnd))
        {
            sqlOrder = "order by ReceiptDate desc";
        }
        return sqlOrder;
    }

    public void BindData()
    {
        string sqlQueryuser = GetQuery();
        string sqlOrder = GetQueryByOrder();
        // With no pageindex in the query string the index stays 0; a value read as 0 becomes page
        // 1.
        int pageindex = 0;
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            pageindex = MelneNex.Common.Fetch.GetID("pageindex");
            if (pageindex == 0)
            {
                pageindex = 1;
            }
        }
        // Rows come from stock info orders joined to orders, limited to the current seller and to
        // stock order types other than "xsgjd".
        string strWhereTab = " from HLJXC_StockInfoOrder as sio,HLShop_Order as o where  o.OrderFormID=sio.OrderID and (StockOrderType<>'xsgjd') and o.SalerID=" + user.UserID + " ";
        //分页
        int pagesize = 10;
        int listcount = BLLInstance.BllClientByPage.GetListCount("select count(*)" + strWhereTab + sqlQueryuser);
        //创建辅助变量
        int Least = (pageindex - 1) * pagesize + 1;
        // Page 3 with 10 rows per page takes row numbers 21 to 30 from the ROW_NUMBER column.
        int Most = pageindex * pagesize;
        string Fields = "ROW_NUMBER() OVER (" + sqlOrder + ") as row,o.BuyerName,sio.* ";
        string strWhere = "select " + Fields + strWhereTab + sqlQueryuser;
        DataTable MyDt = BLLInstance.BllClientByPage.GetListPage(strWhere, "row", Least, Most);

        rptList.DataSource = MyDt;
        rptList.DataBind();
        //------------------金额总计----------------
        decimal allReceiptMoney = 0;
        decimal allAlreadyReceiptMoney = 0;
        decimal allNoReceiptMoney = 0;
        for (int i = 0; i < this.rptList.Items.Count; i++)
        {
            // Row labels continue across pages, so the first row on page 3 shows 21; with page
            // index 0 the numbering starts at 1.
            int j = i + 1;
            if (pageindex > 0)
            {
                j = (pageindex - 1) * pagesize + j;
            }
            Label lblNum = (Label)this.rptList.Items[i].FindControl("lblRow");
            lblNum.Text = j.ToString();

            //------------金额计算---------------------
            Label lblReceiptMoney = (Label)this.rptList.Items[i].FindControl("lblReceiptMoney");
            Label lblAlreadyReceiptMoney = (Label)this.rptList.Items[i].FindControl("lblAlreadyReceiptMoney");
            Label lblNoReceiptMoney = (Label)this.rptList.Items[i].FindControl("lblNoReceiptMoney");

            // Outstanding is receivable minus received, and a row adds to the totals only when
            // both amount labels have text.
            if (lblNoReceiptMoney != null)
            {
                if (lblReceiptMoney.Text != "" && lblAlreadyReceiptMoney.Text != "")
                {
                    decimal receiptMoney = Convert.ToDecimal(lblReceiptMoney.Text);
                    decimal alreadyReceiptMoney = Convert.ToDecimal(lblAlreadyReceiptMoney.Text);
                    lblNoReceiptMoney.Text = (receiptMoney - alreadyReceiptMoney).ToString();

                    allReceiptMoney += receiptMoney;
                    allAlreadyReceiptMoney += alreadyReceiptMoney;
                    allNoReceiptMoney += Convert.ToDecimal(lblNoReceiptMoney.Text);
                }
            }
        }
        //金额总计
        Label lblTotalReceiptMoney = (Label)this.rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalReceiptMoney");
        // The totals labels are found in the repeater's last control, which is the footer after
        // DataBind, so the footer template must hold them.
        Label lblTotalAlreadyReceiptMoney = (Label)this.rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalAlreadyReceiptMoney");
        Label lblTotalNoReceiptMoney = (Label)this.rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalNoReceiptMoney");

        lblTotalReceiptMoney.Text = allReceiptMoney.ToString();
        lblTotalAlreadyReceiptMoney.Text = allAlreadyReceiptMoney.ToString();
        lblTotalNoReceiptMoney.Text = allNoReceiptMoney.ToString();

        // The link ends with "&pageindex" so the pager can append each page number.
        string linkhead = "SearchReceiptMoney.aspx?1=1" + linkHead + "&pageindex";
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(pageindex, pagesize, listcount, "条记录&nbsp;每页" + pagesize + "条记录&nbsp;", linkhead, true);

    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        this.BindData();
    }

}
