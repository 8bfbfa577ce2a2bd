/*
 * Serves an admin page that lists voucher line amounts filtered by year, month range, account
 * subject and owner name, ten rows per page, with debit and credit totals in the footer. On first
 * load Page_Load fills the year and subject lists and calls BindData; the search button and a
 * subject change call BindData again. BindData asks GetQuery for the where clause. GetQuery reads
 * each filter and also appends it to linkHead, so the paging links built at the end of BindData
 * carry the same filters. Rows are paged in memory, and each row's hidden debit and credit values
 * decide which side it is shown on and feed the footer totals.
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
using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

public partial class Admin_Admin_JXC_AccountSubjectDetailMoney : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Collects the filter parameters appended by GetQuery, such as
    /// "&amp;selYear=…&amp;BeginMonth=…", and is added to beforeurl when the paging links are
    /// built.
    /// </summary>
    private string linkHead = "";
    /// <summary>
    /// Base address of this page for the paging links; linkHead and "&amp;pageindex" are appended
    /// to it.
    /// </summary>
    string beforeurl = "Admin_JXC_AccountSubjectDetailMoney.aspx?MenuName=财务管理&FileName=明细分类账";
   
    /// <summary>
    /// Users who fail permission check 43 get a log entry and the rights error; the year list,
    /// subject list and first data bind happen only on the initial GET.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(43))
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_JXC_AccountSubjectTotal");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            // Gets the earliest voucher year by sorting the years in ascending order and taking
            // the first row.
            string sql = "select top 1  DATEPART (YYYY,InputDate) as yearNum from HLJXC_View_AccountAoucherItemSubjcet order by DATEPART (YYYY,InputDate) asc";
            DataTable dt = conn.GetDataTable(sql);
            DateTime now = DateTime.Now;
            int yearNow = now.Year;
            ddlYear.Items.Clear();
            if (dt.Rows.Count > 0)
            {
                int yearMin = Convert.ToInt32(dt.Rows[0]["yearNum"].ToString());
                // Lists every year from the earliest voucher year up to the current one, so an
                // earliest year three years back gives four items; an empty view or a future
                // earliest year leaves only the current year.
                if (yearMin < yearNow)
                {
                    for (int i = yearMin; i <= yearNow; i++)
                    {
                        ListItem item = new ListItem(i.ToString(), i.ToString());
                        ddlYear.Items.Add(item);
                    }
                }
                else
                {
                    ddlYear.Items.Add(new ListItem(yearNow.ToString(), yearNow.ToString()));
                }
            }
            else
            {
                ddlYear.Items.Add(new ListItem(yearNow.ToString(), yearNow.ToString()));
            }

            // The subject list must be filled before BindData, because GetQuery may select a
            // query-string subject in it.
            ddlSubjcetList();
            BindData();
        }
    }

    /// <summary>
    /// 绑定科目
    /// </summary>
    private void ddlSubjcetList()
    {
        ddlSubject.Items.Clear();
        // Loads only root subjects (parent ID 0), ordered by root ID.
        string strwhere = "AccountSParentID=0 order by AccountSRootID,AccountSParentID desc";
        DataTable dt = BLLInstance.BllAccountSubject.GetList(strwhere).Tables[0];
        foreach (DataRow dr in dt.Rows)
        {
            int subID = StaticFun.ToInt32(dr["AccountSubjectID"]);

            // Each root subject ID is passed to BindSubjcet with level 1, which adds that
            // subject's items to ddlSubject.
            BLLInstance.BllAccountSubject.BindSubjcet(ddlSubject, subID, 1, "");
        }
        // "全部" ("all") has value 0, which GetQuery treats as no subject filter.
        ddlSubject.Items.Insert(0, new ListItem("全部", "0"));
    }

    /// <summary>
    /// 条件
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        // "1=1" lets every later filter be appended with a leading "and".
        string query = " where 1=1 ";
        // On first load the filter comes from the query string of a paging link and is selected in
        // the control; on postback the query string is ignored and the control value is used.
        string selYear = IsPostBack ? "" : MelneNex.Common.Fetch.Get("selYear");
        if (!string.IsNullOrEmpty(selYear))
        {
            StaticFunApp.ddlSelect(ddlYear, selYear);
        }
        else
        {
            selYear = ddlYear.SelectedValue;
        }
        if (!string.IsNullOrEmpty(selYear))
        {
            // Each value passes through StaticFun.ToInt32 before it is joined into the SQL, so
            // only a number reaches the clause.
            query = query + " and (DATEPART (YYYY,InputDate)=" + StaticFun.ToInt32(selYear) + ")";
            linkHead = linkHead + "&selYear=" + selYear;
        }

        string beginMonth = IsPostBack ? "" : MelneNex.Common.Fetch.Get("BeginMonth");
        if (!string.IsNullOrEmpty(beginMonth))
        {
            StaticFunApp.ddlSelect(ddlBeginMonth, beginMonth);
        }
        else
        {
            beginMonth=ddlBeginMonth.SelectedValue;
        }
        if (!string.IsNullOrEmpty(beginMonth))
        {
            query = query + " and DATEPART(MM,InputDate)>=" + StaticFun.ToInt32(beginMonth);
            linkHead = linkHead + "&BeginMonth=" + beginMonth;
        }

        string endMonth = IsPostBack ? "" : MelneNex.Common.Fetch.Get("EndMonth");
        if (!string.IsNullOrEmpty(endMonth))
        {
            StaticFunApp.ddlSelect(ddlEndMonth, endMonth);
        }
        else
        {
            endMonth=ddlEndMonth.SelectedValue;
        }
        if (!string.IsNullOrEmpty(endMonth))
        {
            // The month check runs only when both ends are set; with begin 5 and end 3 the error
            // message is written.
            if (!string.IsNullOrEmpty(beginMonth))
            {
                if (Convert.ToInt32(beginMonth) > Convert.ToInt32(endMonth))
                {
                    WriteErrMsg("","开始的月份不能大于结束月份！");
                }
            }
            query = query + " and DATEPART(MM,InputDate)<=" + StaticFun.ToInt32(endMonth);
            linkHead = linkHead + "&EndMonth=" + endMonth;
        }

        string subjcetID = IsPostBack ? "" : MelneNex.Common.Fetch.Get("subjcetID");
        if (!string.IsNullOrEmpty(subjcetID))
        {
            StaticFunApp.ddlSelect(ddlSubject, subjcetID);
        }
        else
        {
            subjcetID = ddlSubject.SelectedValue;
        }
        // "0" is the "全部" item, so it adds no subject filter.
        if (!string.IsNullOrEmpty(subjcetID)&&subjcetID!="0")
        {
            query = query + " and AAItemAccountSID=" + StaticFun.ToInt32(subjcetID);
            linkHead = linkHead + "&subjcetID=" + subjcetID;
        }

        string ownerName = IsPostBack ? "" : MelneNex.Common.Fetch.Get("ownername");
        if (!string.IsNullOrEmpty(ownerName))
        {
            txtSearchSalerName.Text = ownerName;
        }
        else
        {
            ownerName =txtSearchSalerName.Text;
        }
        if (!string.IsNullOrEmpty(ownerName))
        {
            // Single quotes in the owner name are doubled before it goes into the LIKE pattern,
            // and owners are matched by a partial user name.
            query = query + " and OwnerID in (select UserID from HL_User where UserName like '%" + ownerName.Replace("'", "''") + "%')";
            linkHead = linkHead + "&ownername=" + ownerName;
        }
        return query;
    }

    private string GetQueryByOrder()
    {
        // Built here but not passed to the data call in BindData.
        string queryByOrder = "order by AccountAoucherID asc";

        return queryByOrder;
    }

    /// <summary>
    /// 绑定数据
    /// </summary>
    public void BindData()
    {
        // GetQuery must run first, since it also fills linkHead for the paging links.
        string strwhere = GetQuery();
        string queryByOrder = GetQueryByOrder();
        int pageIndex = 0;

        // A pageindex present in the query string but read as 0 becomes page 1; when it is absent
        // pageIndex stays 0.
        if ((MelneNex.Common.Fetch.Get("pageindex")) != null)
        {
            pageIndex = MelneNex.Common.Fetch.GetID("pageindex");
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
        }
        DataTable dt = BLLInstance.BllAccountAoucher.GetListAccountAoucherItemSubjcetContainOwnerName(strwhere);
        // recordCount is taken from the whole result, so the pager counts every row while only one
        // page is bound.
        DataTable dtnew = BLLInstance.BllAccountAoucher.GetNewDataSet(dt,false).Tables[0];
        int pageSize = 10;
        int recordCount = dtnew.Rows.Count;

        // The whole table is loaded and then cut to one page in memory.
        rptList.DataSource = CurrPageLinks.instance.GetPagedTable(dtnew, pageIndex, pageSize);
        rptList.DataBind();

        decimal totalDaiJinE = 0;
        decimal totalDaiFangE = 0;
        decimal totalSumE = 0;

        for (int i = 0; i < rptList.Items.Count; i++)
        {
            Label lblRow = (Label)rptList.Items[i].FindControl("lblRow");
            Label lblBorrowPrice = (Label)rptList.Items[i].FindControl("lblBorrowPrice");
            Label lblLoanPrice = (Label)rptList.Items[i].FindControl("lblLoanPrice");
            HiddenField hfBorrowPrice = (HiddenField)rptList.Items[i].FindControl("hfBorrowPrice");
            HiddenField hfLoanPrice = (HiddenField)rptList.Items[i].FindControl("hfLoanPrice");
            Label lblLend = (Label)rptList.Items[i].FindControl("lblLend");
            Label lblMoney = (Label)rptList.Items[i].FindControl("lblMoney");

            // Turns the item index into a global row number: page 3 with pageSize 10 gives item 4
            // the number 2*10+5 = 25.
            int startNum = i + 1;
            if (pageIndex > 0)
            {
                startNum = (pageIndex - 1) * pageSize + startNum;
            }
            lblRow.Text = startNum.ToString();
            if (lblMoney != null)
            {
                decimal daijinE4=0;
                if (!string.IsNullOrEmpty(hfBorrowPrice.Value))
                {
                    daijinE4=System.Convert.ToDecimal(hfBorrowPrice.Value);
                }
                decimal daifangE4 = 0;
                if (!string.IsNullOrEmpty(hfLoanPrice.Value))
                {
                    daifangE4 = Convert.ToDecimal(hfLoanPrice.Value);
                }
                decimal sumE=0;
                // A row is labelled "借" (debit) or "贷" (credit) only when exactly one side is
                // positive; otherwise its labels keep their bound text, but both amounts still
                // count toward the totals.
                if (daijinE4 > 0 && daifangE4 == 0)
                {              
                    lblBorrowPrice.Text = daijinE4.ToString();
                    lblLoanPrice.Text = "";
                    lblLend.Text = "借";
                    lblMoney.Text = daijinE4.ToString();
                    sumE = daijinE4;
                }
                else if (daijinE4 == 0 && daifangE4 > 0)
                {
                    lblBorrowPrice.Text = "";
                    lblLoanPrice.Text = daifangE4.ToString();
                    lblLend.Text = "贷";
                    lblMoney.Text = daifangE4.ToString();
                    sumE = daifangE4;
                }
                totalDaiJinE = totalDaiJinE + daijinE4;
                totalDaiFangE = totalDaiFangE + daifangE4;
                totalSumE = totalSumE + sumE;
            }
        }

        // The total labels are looked up in the repeater's last child control, so they must sit in
        // its final template item, the footer.
        Label lblTotalBorrowPrice = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalBorrowPrice");
        Label lblTotalLoanPrice = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalLoanPrice");
        Label lblTotalLend = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalLend");
        Label lblTotalMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalMoney");

        // Debit minus credit sets the footer side: debits 500 and credits 800 give -300, shown as
        // "贷" with amount 300; zero shows "平" (balanced).
        decimal sumTotal=totalDaiJinE-totalDaiFangE;
        if (sumTotal > 0)
        {
            lblTotalLend.Text = "借";
        }
        else if (sumTotal < 0)
        {
            lblTotalLend.Text = "贷";
        }
        else if (sumTotal == 0)
        {
            lblTotalLend.Text = "平";
        }
        lblTotalBorrowPrice.Text = totalDaiJinE.ToString();
        lblTotalLoanPrice.Text = totalDaiFangE.ToString();
        lblTotalMoney.Text = Math.Abs(sumTotal).ToString();
        // With no rows on the page the side label is blanked while the zero totals stay.
        if (rptList.Items.Count == 0)
        {
            lblTotalLend.Text = "";
        }

        //分页
        string strPageURL = beforeurl + linkHead + "&pageindex";
        // Builds the page links from the filtered base URL, so moving to another page repeats the
        // same filters through the query string.
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(pageIndex, pageSize, recordCount, "条记录&nbsp;每页" + pageSize + "条记录&nbsp;", strPageURL, true);
    }

    /// <summary>
    /// Both the search button and a change in the subject list rebind using the current control
    /// values.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        BindData();
    }
    protected void ddlSubject_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindData();
    }
}
