/*
 * Shows a paged ledger of voucher entries for one account subject (or all subjects) within a date
 * range, limited to the current user's records, with per-row debit/credit tags and a footer of
 * totals. Page_Load checks the finance permission, fills default dates and the subject list, then
 * calls BindData. BindData gets a SQL filter from GetQuery and a sort from GetQueryByOrder, counts
 * and fetches one page, then walks the bound rows to fill labels and sum amounts. Filters are read
 * from the query string on first load and from the controls on postback. GetQuery also gathers
 * them into linkHead so the pager links carry them forward.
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

public partial class Member_JXC_AccountSubjectDetail : MelneNex.Web.Shop.Member.Member
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!OwnerPowerFinancemanage(user.UserID))
        {
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            // The default range runs from the first day of the current month to today. This makes
            // the first load sort by InputDate in GetQueryByOrder.
            txtSearchBeginDate.Text = DateTime.Now.Year + "-" + DateTime.Now.Month + "-01";
            txtSearchEndDate.Text = DateTime.Now.ToShortDateString();

            ddlSubjcetList();
            BindData();
        }
    }

    /// <summary>
    /// 绑定下拉列表
    /// </summary>
    private void ddlSubjcetList()
    {
        ddlSubject.Items.Clear();
        // Takes the top-level subjects (parent 0) and binds each one's tree into the list at level
        // 1. The "0" item inserted afterwards means no subject filter in GetQuery.
        string strWhere = "AccountSParentID=0 order by AccountSRootID,AccountSParentID desc";
        DataTable dt = MelneNex.Data.Bll.BLLInstance.BllAccountSubject.GetList(strWhere).Tables[0];
        foreach (DataRow dr in dt.Rows)
        {
            int topparentid = StaticFun.ToInt32(dr["AccountSubjectID"]);
            MelneNex.Data.Bll.BLLInstance.BllAccountSubject.BindSubjcet(ddlSubject, topparentid, 1,"");
        }
        ddlSubject.Items.Insert(0, new ListItem("全部", "0"));
    }

    /// <summary>
    /// Filled by GetQuery with "&amp;Name=value" pairs and used in BindData as the pager link
    /// prefix, so it must be built before the pager is rendered.
    /// </summary>
    private string linkHead = "";

    /// <summary>
    /// 获取查询条件
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        string condition = "";
        // On a postback the query string is ignored so the user's new input wins; on first load a
        // value from a pager link is copied back into the textbox.
        string beginTime = IsPostBack ? null : Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(beginTime))
        {
            txtSearchBeginDate.Text = beginTime;
        }
        else
        {
            beginTime = txtSearchBeginDate.Text;
        }
        if (!string.IsNullOrEmpty(beginTime))
        {
            // DATEDIFF(DD, InputDate, begin) <= 0 keeps rows whose InputDate falls on or after the
            // begin day. Single quotes are doubled before the value is placed in the SQL literal.
            condition = condition + " and DATEDIFF(DD, InputDate,'" + beginTime.Replace("'", "''") + "')<=0";
            linkHead = linkHead + "&BeginTime=" + beginTime;
        }
        string endTime = IsPostBack ? null : Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(endTime))
        {
            txtSearchEndDate.Text = endTime;
        }
        else
        {
            endTime = txtSearchEndDate.Text;
        }
        if (!string.IsNullOrEmpty(endTime))
        {
            if (!string.IsNullOrEmpty(beginTime))
            {
                DateTime beginDate, endDate;
                // An error message is written when either date fails to parse or the begin date is
                // after the end date.
                if (!DateTime.TryParse(beginTime, out beginDate) || !DateTime.TryParse(endTime, out endDate) || beginDate > endDate)
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // DATEDIFF(...) >= 0 keeps rows whose InputDate falls on or before the end day.
            condition = condition + "and DATEDIFF(DD, InputDate,'" + endTime.Replace("'", "''") + "')>=0";
            linkHead = linkHead + "&EndTime=" + endTime;
        }

        string subjcetID = IsPostBack ? null : Fetch.Get("subjcetID");
        if (!string.IsNullOrEmpty(subjcetID))
        {
            StaticFunApp.ddlSelect(ddlSubject, subjcetID);
        }
        else
        {
            subjcetID = ddlSubject.SelectedValue;
        }
        int subjcetValue;
        // "0" is the "全部" item, so it adds no subject filter; the value must also parse as an int
        // before it is added.
        if (!string.IsNullOrEmpty(subjcetID) && subjcetID != "0" && int.TryParse(subjcetID, out subjcetValue))
        {
            condition = condition + " and AAItemAccountSID=" + subjcetValue;
            linkHead = linkHead + "&subjcetID=" + subjcetID;
        }

        return condition;
    } 

    /// <summary>
    /// 获取排序
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {
        // Sorts by voucher ID unless either date box has text, in which case rows are ordered by
        // entry date. This order also drives the ROW_NUMBER used for paging.
        string order = "order by AccountAoucherID asc";
        string startDateTime = txtSearchBeginDate.Text.Trim();
        string endDateTime = txtSearchEndDate.Text.Trim();
        if (!string.IsNullOrEmpty(startDateTime) || !string.IsNullOrEmpty(endDateTime))
        {
            order = "order by InputDate asc";
        }
        return order;
    }


    public void BindData()
    {
        string query = GetQuery(); 
        string order = GetQueryByOrder(); 
        
        int pageindex = 0;
        if (Fetch.Get("pageindex") != null)
        {
            pageindex = Fetch.GetID("pageindex");
            // A pageindex parameter that yields 0 is raised to 1.
            if (pageindex == 0)
                pageindex = 1;
        }

        // Every count and page query is limited to rows whose OwnerID equals the current user's
        // ID.
        string Table = " from HLJXC_View_AccountAoucherItemSubjcet where OwnerID=" + user.UserID + " ";
        int PageSize = 10; //每页记录数 
        MelneNex.Data.Bll.ClientByPage bllClientByPager = new MelneNex.Data.Bll.ClientByPage();
        int recordCount = bllClientByPager.GetListCount("select count(*)" + Table + query);

        // Converts the page number to an inclusive row range. For example, page 3 with 10 rows per
        // page gives rows 21 through 30.
        int pageIndex = (pageindex - 1) * PageSize + 1;
        int PageRecord = pageindex * PageSize;

        string Parameters = "ROW_NUMBER() OVER (" + order + ") as row,* ";
        string sql = "select " + Parameters + Table + query;

        DataTable table = bllClientByPager.GetListPage(sql, "row", pageIndex, PageRecord);
        rptList.DataSource = table;
        rptList.DataBind();

        decimal TotalBorrowPrice = 0;
        decimal TotalLoanPrice = 0;
        decimal TotalMoney = 0;
        for (int i = 0; i < rptList.Items.Count; i++)
        {
            Label lblRow = ((Label)rptList.Items[i].FindControl("lblRow"));
            Label lblBorrowPrice = ((Label)rptList.Items[i].FindControl("lblBorrowPrice"));
            Label lblLoanPrice = ((Label)rptList.Items[i].FindControl("lblLoanPrice"));

            HiddenField hfBorrowPrice = ((HiddenField)rptList.Items[i].FindControl("hfBorrowPrice"));
            HiddenField hfLoanPrice = ((HiddenField)rptList.Items[i].FindControl("hfLoanPrice"));

            Label lblLendTag = ((Label)rptList.Items[i].FindControl("lblLend"));
            Label lblMoney = ((Label)rptList.Items[i].FindControl("lblMoney"));
 
            int i_sx = i + 1;//序号自定义 
            if (pageindex > 0)
            {
                // Serial numbers continue across pages. The first row of page 2 shows 11.
                i_sx = (pageindex - 1) * PageSize + i_sx;
            }
            lblRow.Text = i_sx.ToString();

            if (lblMoney != null)
            {
                decimal lblBorrowPriceValue = new decimal(0);
                if (!string.IsNullOrEmpty(hfBorrowPrice.Value))
                {
                    lblBorrowPriceValue = Convert.ToDecimal(hfBorrowPrice.Value);
                }
                decimal lblLoanPriceValue = new decimal(0);
                if (!string.IsNullOrEmpty(hfLoanPrice.Value))
                {
                    lblLoanPriceValue = Convert.ToDecimal(hfLoanPrice.Value);
                }

                decimal dMoneyValue = new decimal(0);

                // Only a row with exactly one side positive gets a tag and an amount. If both
                // sides are positive or both are zero, the labels keep their bound text and the
                // row adds 0 to TotalMoney, though both sides still count in the debit and credit
                // totals.
                if (lblBorrowPriceValue > new decimal(0) && lblLoanPriceValue == new decimal(0))
                {
                    lblBorrowPrice.Text = lblBorrowPriceValue.ToString();
                    lblLoanPrice.Text = "";
                    lblLendTag.Text = "借";
                    lblMoney.Text = lblBorrowPriceValue.ToString();
                    dMoneyValue = lblBorrowPriceValue;
                }
                else if (lblBorrowPriceValue == new decimal(0) && lblLoanPriceValue > new decimal(0))
                {
                    lblBorrowPrice.Text = "";
                    lblLoanPrice.Text = lblLoanPriceValue.ToString();
                    lblLendTag.Text = "贷";
                    lblMoney.Text = lblLoanPriceValue.ToString();
                    dMoneyValue = lblLoanPriceValue;
                }
                TotalBorrowPrice = TotalBorrowPrice + lblBorrowPriceValue;
                TotalLoanPrice = TotalLoanPrice + lblLoanPriceValue;
                TotalMoney = TotalMoney + dMoneyValue;
            }


        }

        // The total labels are looked up in the repeater's last child control, not in the data
        // items.
        Label lblTotalBorrowPrice = ((Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalBorrowPrice"));
        Label lblTotalLoanPrice = ((Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalLoanPrice"));
        Label lblTotalLendTag = ((Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalLend"));
        Label lblTotalMoney = ((Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalMoney"));
        // The tag follows the sign of debit minus credit, and the amount shown is its absolute
        // value. Debits of 150 and credits of 200 give -50, shown as 贷 50. A zero balance also
        // shows 贷, unless there are no rows, in which case the tag is cleared.
        decimal balance = TotalBorrowPrice - TotalLoanPrice;
        if (balance > 0)
        {
            lblTotalLendTag.Text = "借";
        }
        else
        {
            lblTotalLendTag.Text = "贷"; 
        }
        lblTotalBorrowPrice.Text = TotalBorrowPrice.ToString();
        lblTotalLoanPrice.Text = TotalLoanPrice.ToString(); 
        lblTotalMoney.Text = (Math.Abs(balance).ToString());
        if (rptList.Items.Count == 0)
        {
            lblTotalLendTag.Text = "";
        }

        // The prefix ends in "&pageindex" with no value and is passed to CurrPageLinkStr along
        // with the current page, page size and record count.
        string beforeUrl = "AccountSubjectDetail.aspx?1=1" + linkHead + "&pageindex";
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(pageindex, PageSize, recordCount, "条记录&nbsp;每页" + PageSize + "条记录&nbsp;", beforeUrl,true);
    }
 
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Rebinds from page 1 logic using the controls' current values, since GetQuery ignores the
        // query string on postback.
        BindData();
    }
    protected void ddlSubject_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindData();
    }


}
