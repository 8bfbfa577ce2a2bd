/*
 * Sums debit and credit amounts from the account voucher view per subject, year, month and owner,
 * and lists them with a balance direction and an absolute balance. On the first request Page_Load
 * checks the admin power, fills the year and subject lists, then calls BindData. Later the search
 * button and subject changes call BindData again. BindData gets its WHERE fragment from GetQuery,
 * which takes filters from the query string on the first request and from the controls on
 * postbacks.
 */
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Web;
using MelneNex.Web.Admin;
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class Admin_Admin_JXC_AccountSubjectTotal : MelneNex.Web.Admin.Admin
{
    protected ScriptManager sm;
    protected Literal ltrTitle;
    protected HtmlTable table_item;
    protected DropDownList ddlYear;
    protected DropDownList ddlBeginMonth;
    protected DropDownList ddlEndMonth;
    protected DropDownList ddlSubject;
    protected TextBox txtSearchSalerName;
    protected Button btnSearch;
    protected UpdatePanel UpdatePanel1;
    protected Repeater rptList;
    protected UpdatePanel upList;

    /// <summary>
    /// Collects query-string fragments such as "&amp;selYear=" plus the value, one for each filter
    /// GetQuery applies; it starts empty for each request.
    /// </summary>
    private string linkHead = "";

    /// <summary>
    /// Runs one grouped query and binds it to rptList. It then walks the bound items to number the
    /// rows, blank repeated subject labels and fill in the balance columns.
    /// </summary>
    public void BindData()
    {
        string query = this.GetQuery();
        string orderByStr = this.GetQueryByOrder();
        string fromStr = " from HLJXC_View_AccountAoucherItemSubjcet where 1=1 ";
        // ROW_NUMBER uses the same ORDER BY as GetQueryByOrder, so row numbers follow subject ID;
        // the owner name is looked up per group with a subquery.
        string fileds = "ROW_NUMBER() OVER (" + orderByStr + ") as row,AAItemAccountSID,AccountSNumber,AccountSName,DATEPART (YYYY,InputDate) as yearNum,DATEPART(MM,InputDate) as monthNum,SUM(BorrowPrice) as BorrowPrice,SUM(LoanPrice) as LoanPrice,(select UserName from HL_User where UserID=OwnerID) as OwnerName ";
        // OwnerID is in the GROUP BY, so one subject in one month gives a separate row for each
        // owner.
        string sql = "select " + fileds + fromStr + query + "  group by AAItemAccountSID,AccountSNumber,AccountSName,DATEPART (YYYY,InputDate),DATEPART(MM,InputDate),OwnerID";
        DataTable dt = this.conn.GetDataTable(sql);
        this.rptList.DataSource = dt;
        this.rptList.DataBind();
        // Remembers the previous item's subject ID so that consecutive rows for one subject show
        // its number and name only once; this relies on those rows arriving next to each other.
        string lastSubjectID = "";
        for (int i = 0; i < this.rptList.Items.Count; i++)
        {
            Label lblRow = (Label)this.rptList.Items[i].FindControl("lblRow");
            HiddenField hfSubjectID = (HiddenField)this.rptList.Items[i].FindControl("hfAAItemAccountSID");
            Label lblNumber = (Label)this.rptList.Items[i].FindControl("lblAccountSNumber");
            Label lblName = (Label)this.rptList.Items[i].FindControl("lblAccountSName");
            Label lblBorrow = (Label)this.rptList.Items[i].FindControl("lblBorrowPrice");
            Label lblLoan = (Label)this.rptList.Items[i].FindControl("lblLoanPrice");
            HiddenField hfBorrow = (HiddenField)this.rptList.Items[i].FindControl("hfBorrowPrice");
            HiddenField hfLoan = (HiddenField)this.rptList.Items[i].FindControl("hfLoanPrice");
            Label lblLend = (Label)this.rptList.Items[i].FindControl("lblLend");
            Label lblMoney = (Label)this.rptList.Items[i].FindControl("lblMoney");
            lblRow.Text = (i + 1).ToString();
            string subjectID = hfSubjectID.Value;
            if (subjectID == lastSubjectID)
            {
                lblNumber.Text = "";
                lblName.Text = "";
            }
            lastSubjectID = subjectID;
            // Items whose template has no lblMoney control skip the balance columns.
            if (lblMoney != null)
            {
                decimal borrow = 0M;
                // An empty hidden value counts as zero, so a missing sum does not make Convert
                // throw.
                if (!string.IsNullOrEmpty(hfBorrow.Value))
                {
                    borrow = Convert.ToDecimal(hfBorrow.Value);
                }
                decimal loan = 0M;
                if (!string.IsNullOrEmpty(hfLoan.Value))
                {
                    loan = Convert.ToDecimal(hfLoan.Value);
                }
                // Debit minus credit picks the marker: debit 150 and credit 200 give -50, so the
                // marker is "贷" and lblMoney shows 50; equal sums give "平" and 0.
                decimal balance = borrow - loan;
                lblBorrow.Text = borrow.ToString();
                lblLoan.Text = loan.ToString();
                if (balance > 0M)
                {
                    lblLend.Text = "借";
                }
                else if (balance < 0M)
                {
                    lblLend.Text = "贷";
                }
                else if (balance == 0M)
                {
                    lblLend.Text = "平";
                }
                lblMoney.Text = Math.Abs(balance).ToString();
            }
        }
        // With no rows the last control in the repeater is taken as the footer, and its label gets
        // a whole table row holding the no-data message.
        if (dt.Rows.Count == 0)
        {
            Label lblFooter = (Label)this.rptList.Controls[this.rptList.Controls.Count - 1].FindControl("lblFooterDate");
            lblFooter.Text = "<tr><th colspan='9' align='center' style='color:Black; font-style:normal; font-weight:lighter'>没有您要查的数据！</th></tr>";
        }
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        this.BindData();
    }

    /// <summary>
    /// Rebuilds the subject list from the top-level subjects (parent ID 0), passing each one's ID
    /// to BindSubjcet. The "全部" entry with value "0" goes in last at index 0, and GetQuery treats
    /// it as no subject filter.
    /// </summary>
    private void ddlSubjcetList()
    {
        this.ddlSubject.Items.Clear();
        string whereString = "AccountSParentID=0 order by AccountSRootID,AccountSParentID desc";
        DataTable table = BLLInstance.BllAccountSubject.GetList(whereString).Tables[0];
        foreach (DataRow row in table.Rows)
        {
            int subjectID = StaticFun.ToInt32(row["AccountSubjectID"], new int[0]);
            BLLInstance.BllAccountSubject.BindSubjcet(this.ddlSubject, subjectID, 1, "");
        }
        this.ddlSubject.Items.Insert(0, new ListItem("全部", "0"));
    }

    protected void ddlSubject_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.BindData();
    }

    /// <summary>
    /// Handles year, begin month, end month, subject and owner name the same way and returns a
    /// string of " and ..." conditions that BindData appends after "where 1=1".
    /// </summary>
    protected string GetQuery()
    {
        string where = "";
        int number;
        // On a postback the query string is ignored and the control value is used. On the first
        // request a query-string value also selects the matching dropdown entry, so later
        // postbacks keep the filter.
        string year = base.IsPostBack ? null : Fetch.Get("selYear");
        if (!string.IsNullOrEmpty(year))
        {
            StaticFunApp.ddlSelect(this.ddlYear, year);
        }
        else
        {
            year = this.ddlYear.SelectedValue;
        }
        // Only a value that parses as an integer is written into the SQL, and it is the parsed
        // number that gets appended.
        if (!string.IsNullOrEmpty(year) && int.TryParse(year, out number))
        {
            where = where + " and (DATEPART (YYYY,InputDate)=" + number + ")";
            this.linkHead = this.linkHead + "&selYear=" + year;
        }
        string beginMonth = base.IsPostBack ? null : Fetch.Get("BeginMonth");
        if (!string.IsNullOrEmpty(beginMonth))
        {
            StaticFunApp.ddlSelect(this.ddlBeginMonth, beginMonth);
        }
        else
        {
            beginMonth = this.ddlBeginMonth.SelectedValue;
        }
        if (!string.IsNullOrEmpty(beginMonth) && int.TryParse(beginMonth, out number))
        {
            where = where + " and DATEPART(MM,InputDate)>=" + number;
            this.linkHead = this.linkHead + "&BeginMonth=" + beginMonth;
        }
        string endMonth = base.IsPostBack ? null : Fetch.Get("EndMonth");
        if (!string.IsNullOrEmpty(endMonth))
        {
            StaticFunApp.ddlSelect(this.ddlEndMonth, endMonth);
        }
        else
        {
            endMonth = this.ddlEndMonth.SelectedValue;
        }
        if (!string.IsNullOrEmpty(endMonth) && int.TryParse(endMonth, out number))
        {
            if (!string.IsNullOrEmpty(beginMonth))
            {
                // When both months are set and the start is later than the end, WriteErrMsg is
                // called with the month-order message.
                if (Convert.ToInt32(beginMonth) > Convert.ToInt32(endMonth))
                {
                    this.WriteErrMsg("", "开始的月份不能大于结束月份！", "");
                }
            }
            where = where + " and DATEPART(MM,InputDate)<=" + number;
            this.linkHead = this.linkHead + "&EndMonth=" + endMonth;
        }
        string subjectID = base.IsPostBack ? null : Fetch.Get("subjcetID");
        if (!string.IsNullOrEmpty(subjectID))
        {
            StaticFunApp.ddlSelect(this.ddlSubject, subjectID);
        }
        else
        {
            subjectID = this.ddlSubject.SelectedValue;
        }
        // An empty subject or "0" adds no subject condition.
        if (!(string.IsNullOrEmpty(subjectID) || (subjectID == "0")) && int.TryParse(subjectID, out number))
        {
            where = where + " and AAItemAccountSID=" + number;
            this.linkHead = this.linkHead + "&subjcetID=" + subjectID;
        }
        string ownerName = base.IsPostBack ? null : Fetch.Get("ownername");
        if (!string.IsNullOrEmpty(ownerName))
        {
            this.txtSearchSalerName.Text = ownerName;
        }
        else
        {
            ownerName = this.txtSearchSalerName.Text;
        }
        // Matches any user whose name contains the text. Single quotes are doubled so the text
        // stays inside the SQL string literal.
        if (!string.IsNullOrEmpty(ownerName))
        {
            where = where + " and OwnerID in (select UserID from HL_User where UserName like '%" + ownerName.Replace("'", "''") + "%')";
            this.linkHead = this.linkHead + "&ownername=" + ownerName;
        }
        return where;
    }

    /// <summary>
    /// Sorting by subject ID is what puts each subject's rows together for the label blanking in
    /// BindData.
    /// </summary>
    private string GetQueryByOrder()
    {
        return "order by AAItemAccountSID asc";
    }

    /// <summary>
    /// Admin power 0x2b is checked first; on failure an access entry is logged and WriteRightErrMsg
    /// is called.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.admin.CheckAdminPower(0x2b))
        {
            this.WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_JXC_AccountSubjectTotal");
            this.WriteRightErrMsg();
        }
        if (!base.IsPostBack)
        {
            // Finds the earliest year in the view, which is the first entry of the year list.
            string sql = "select top 1  DATEPART (YYYY,InputDate) as yearNum from HLJXC_View_AccountAoucherItemSubjcet order by DATEPART (YYYY,InputDate) asc";
            DataTable table = this.conn.GetDataTable(sql);
            DateTime now = DateTime.Now;
            int year = now.Year;
            this.ddlYear.Items.Clear();
            if (table.Rows.Count > 0)
            {
                int firstYear = Convert.ToInt32(table.Rows[0]["yearNum"].ToString());
                // The list runs from the earliest year to the current year: if the earliest year
                // is two years back, three items are added.
                if (firstYear < year)
                {
                    for (int i = firstYear; i <= year; i++)
                    {
                        ListItem item = new ListItem(i.ToString(), i.ToString());
                        this.ddlYear.Items.Add(item);
                    }
                }
                else
                {
                    // If the data starts in the current year or later, or the view is empty, only
                    // the current year is offered.
                    this.ddlYear.Items.Add(new ListItem(year.ToString(), year.ToString()));
                }
            }
            else
            {
                this.ddlYear.Items.Add(new ListItem(year.ToString(), year.ToString()));
            }
            // The subject list must be filled before BindData, because GetQuery reads and selects
            // values in ddlSubject.
            this.ddlSubjcetList();
            this.BindData();
        }
    }
}
