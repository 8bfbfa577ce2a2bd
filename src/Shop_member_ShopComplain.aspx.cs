/*
 * Runs a member's complaint page with three panels. PlaceHolder1 lists complaints the user filed
 * (GridView1), PlaceHolder2 lists complaints against the user (GridView2), and PlaceHolder3 holds
 * a form for filing a complaint or recording a result. m_flag ("0", "1" or "2") records which
 * panel is active and is public so the markup can read it. On the first request, query string
 * values bind the grids and choose the starting state. ButAdd either saves a result when
 * ActionTabInfo is "editinfo" or files a new complaint. The search buttons rebind either grid with
 * SQL filters built from the date boxes and dropdowns.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Common;
using MelneNex.Web;
using System.Data.Common;
using MelneNex.Web.Shop.Member;

public partial class Shop_member_ShopComplain : MelneNex.Web.Shop.Member.Member
{

    /// <summary>
    /// Target of a new complaint. It is set from the query string or from the name lookup in
    /// ButAdd_Click, and page fields start fresh on each request.
    /// </summary>
    private int ComplainUserID = 0;
    /// <summary>
    /// Filled from the base page's user on every load; the add and search handlers read it.
    /// </summary>
    private int UserID = 0;
    public string m_flag = "0";
    private string UserName;

    /// <summary>
    /// SQL fragments built by QueryString (whereStr1) and QueryString1 (whereStr2). Both methods
    /// add their date parameters to al.
    /// </summary>
    private string whereStr1 = "";
    private string whereStr2 = "";
    System.Collections.ArrayList al = new System.Collections.ArrayList();

    /// <summary>
    /// Created on first access of shop_complain with the base page's conn, then reused for the rest
    /// of the request.
    /// </summary>
    private MelneNex.Web.Shop_Complain _shop_complain = null;
    private int _reviewComplainID = 0;
    private string _Complain_SelType = "";

    protected Shop_Complain shop_complain
    {
        get
        {
            if (_shop_complain == null)
            {
                _shop_complain = new Shop_Complain(conn);
                return _shop_complain;
            }
            return _shop_complain;
        }
    }

    /// <summary>
    /// Reads the query string again on each access. A present, non-empty value goes through
    /// StaticFun.ToInt32; otherwise the result stays 0.
    /// </summary>
    public int ReviewComplainID
    {
        get
        {
            if (Request.QueryString["ReviewComplainID"] != null)
            {
                string tmpValue = Request.QueryString["ReviewComplainID"].ToString();
                if (!string.IsNullOrEmpty(tmpValue))
                {
                    _reviewComplainID = StaticFun.ToInt32(tmpValue);
                }
            }
            return _reviewComplainID;
        }
    }

    /// <summary>
    /// Raw query string value, or "" when the key is absent.
    /// </summary>
    public string Complain_SelType
    {
        get
        {
            if (Request.QueryString["Complain_SelType"] != null)
                _Complain_SelType = Request.QueryString["Complain_SelType"].ToString();
            return _Complain_SelType;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        UserID = user.UserID;
        UserName = user.UserName;
        // Added on every load, postbacks included, so each date box keeps its client-side date
        // picker, which is given the box's UniqueID.
        startTime.Attributes.Add("onClick", "show_cele_date(" + startTime.UniqueID + ",'','',"
            + startTime.UniqueID + ");");
        EndTime.Attributes.Add("onClick", "show_cele_date(" + EndTime.UniqueID + ",'','',"
            + EndTime.UniqueID + ");");
        StartTime1.Attributes.Add("onClick", "show_cele_date(" + StartTime1.UniqueID + ",'','',"
          + StartTime1.UniqueID + ");");
        EndTime1.Attributes.Add("onClick", "show_cele_date(" + EndTime1.UniqueID + ",'','',"
            + EndTime1.UniqueID + ");");
        // First request only. The grids and dropdowns are filled, then the query string is applied
        // in order, so a later step can override panel visibility set by an earlier one;
        // Complain_SelType comes last.
        if (!IsPostBack)
        {
            bindMyComplain();
            bindReiveComplain();
            BindTypeStatus();

            if (Request.QueryString["OtherReviewComplainID"] != null)
            {
                // OtherReviewComplainID is used as a user ID. Int32.Parse throws on a non-numeric
                // value, and Rows[0] expects the user to exist.
                int UserID_else = Int32.Parse(Request.QueryString["OtherReviewComplainID"].ToString());
                UserBll userbll = new UserBll();
                TxtComplainUserName.Text = userbll.GetUserByUserID(UserID_else).Rows[0]["UserName"].ToString();
                ButAdd.Enabled = true;
                PlaceHolder3.Visible = true;
                PlaceHolder1.Visible = PlaceHolder2.Visible = false;
            }
            // A complaint to review replaces the form contents and hides the list panels.
            if (ReviewComplainID > 0)
            {
                //处理投诉信息
                InitComplainInfo();
            }
            //页面查看时的相关功能
            if (Request.QueryString["ComplainUserID"] != null)
            {
                // Prefills the target name only when the user exists, but shows the form panel in
                // either case.
                ComplainUserID = Int32.Parse(Request.QueryString["ComplainUserID"].ToString());
                UserBll userbll = new UserBll();
                if (userbll.GetUserByUserID(ComplainUserID).Rows.Count >= 1)
                {
                    this.TxtComplainUserName.Text = userbll.GetUserByUserID(ComplainUserID).Rows[0]["username"].ToString();
                }
                PlaceHolder3.Visible = true;
            }

            // Lets a link open a given panel, e.g. the redirect after a result uses
            // receiveComplain.
            if (!string.IsNullOrEmpty(Complain_SelType))
            {
                ShowPanelDisplay(Complain_SelType);
            }
        }
    }

    /// <summary>
    /// 初始化投诉信息
    /// </summary>  
    private void InitComplainInfo()
    {
        // m_flag is set to "2" even if the checks below return early.
        if (ReviewComplainID > 0)
        {
            m_flag = "2";
            DataTable tmpDtComplain = shop_complain.GetComplainByComplainID(ReviewComplainID);
            // Stops without filling the form if the complaint is missing or the current user is
            // neither its filer (UserID) nor its target (ComplainUserID).
            if (tmpDtComplain.Rows.Count == 0
                || (StaticFun.ToInt32(tmpDtComplain.Rows[0]["UserID"].ToString()) != user.UserID
                    && StaticFun.ToInt32(tmpDtComplain.Rows[0]["ComplainUserID"].ToString()) != user.UserID))
            {
                return;
            }
            string ComplainType = "";
            // The type column is optional; a missing column or DBNull leaves the radio list as it
            // is.
            if (tmpDtComplain.Columns.Contains("ComplainType"))
            {
                if (tmpDtComplain.Rows[0]["ComplainType"] != System.DBNull.Value)
                {
                    ComplainType = tmpDtComplain.Rows[0]["ComplainType"].ToString();
                }
            }
            if (!String.IsNullOrEmpty(ComplainType))
            {
                // Clears every item first so only the stored type ends up selected.
                for (int i = 0; i < RadioType.Items.Count; i++)
                {
                    RadioType.Items[i].Selected = false;
                }
                StaticFunApp.rblSelect(RadioType, ComplainType);
            }
            TxtComplainUserName.Text = tmpDtComplain.Rows[0]["ComplainUserName"].ToString();
            TxtReason.Text = tmpDtComplain.Rows[0]["Reason"].ToString();
            txtResult.Text = tmpDtComplain.Rows[0]["Result"].ToString();

            // Default review state: inputs enabled, result row shown, submit disabled.
            RadioType.Enabled = true;
            TxtComplainUserName.Enabled = true;
            TxtReason.Enabled = true;
            this.tr_result.Visible = true;
            ButAdd.Enabled = false;

            // In "editinfo" mode the complaint fields are locked and the button submits the result
            // text instead.
            if (ActionTabInfo == "editinfo")
            {
                RadioType.Enabled = false;
                TxtComplainUserName.Enabled = false;
                TxtReason.Enabled = false;
                ButAdd.Enabled = true;
                ButAdd.Text = "处理结果";
            }
            PlaceHolder3.Visible = true;
            PlaceHolder1.Visible = PlaceHolder2.Visible = false;
        }
    }

    /// <summary>
    /// Index 0 of each dropdown is an "all" entry, which the filters treat as no filter. Items are
    /// appended on each call, so this runs only on the first request and view state keeps them
    /// afterwards.
    /// </summary>
    public void BindTypeStatus()
    {
        DropType.Items.Add("投诉/举报");
        DropType.Items.Add("投诉");
        DropType.Items.Add("举报");
        DropType.Items[0].Selected = true;

        DropStatus.Items.Add("状态");
        DropStatus.Items.Add("待处理");
        DropStatus.Items.Add("处理完毕");
        DropStatus.Items[0].Selected = true;
    }
    /// <summary>
    /// 绑定我的受理
    /// </summary>
    private void bindMyComplain()
    {
        // Complaints the current user filed.
        DataTable DtData = shop_complain.getMyComplainByUserID(user.UserID);
        GridView1.DataSource = DtData;
        GridView1.DataBind();
    }
    /// <summary>
    /// 绑定投诉我的
    /// </summary>
    private void bindReiveComplain()
    {
       // Complaints whose target is the current user.
       DataTable DtData = shop_complain.getRevieComplainByUserID(user.UserID);
        GridView2.DataSource = DtData;
        GridView2.DataBind();

        // Hides a row's edit link when hfStatus is "1" or "true" (already handled) and shows it
        // otherwise. Rows without hfStatus are left unchanged.
        for (int i = 0; i < GridView2.Rows.Count; i++)
        {
            GridViewRow oGvRow = GridView2.Rows[i];
            HiddenField hfStatus = (HiddenField)oGvRow.FindControl("hfStatus");
            HyperLink hlEditResult = (HyperLink)oGvRow.FindControl("hlEditResult");
            if (hfStatus != null)
            {
                string IsComptainResult = hfStatus.Value.ToLower().Trim();
                if (IsComptainResult == "1" || IsComptainResult == "true")
                {
                    if (hlEditResult != null)
                    {
                        hlEditResult.Visible = false;
                    }
                }
                else
                {
                    if (hlEditResult != null)
                    {
                        hlEditResult.Visible = true;
                    }
                }
            }
        }

    }

    protected void IComplain_SelectType(object sender, CommandEventArgs e)
    {
        // The command name is passed through unchanged; unknown names change nothing in
        // ShowPanelDisplay.
        this.ShowPanelDisplay(e.CommandName);
    }

    /// <summary>
    /// 查看受理或者投诉
    /// </summary>
    /// <param name="DisplayName"></param>
    protected void ShowPanelDisplay(string DisplayName)
    {
        switch (DisplayName)
        {
            case "myComplain":
                {
                    m_flag = "0";
                    PlaceHolder1.Visible = true;
                    PlaceHolder2.Visible = false;
                    PlaceHolder3.Visible = false;
                    break;
                }
            case "receiveComplain":
                {
                    m_flag = "1";
                    PlaceHolder1.Visible = false;
                    PlaceHolder2.Visible = true;
                    PlaceHolder3.Visible = false;
                    break;
                }
            // Resets the form for a new complaint: clears the name and reason, enables the inputs,
            // hides the result row and labels the button "添加".
            case "complainOther":
                {
                    m_flag = "2";
                    PlaceHolder1.Visible = false;
                    PlaceHolder2.Visible = false;
                    PlaceHolder3.Visible = true;
                    TxtComplainUserName.Text = TxtReason.Text = "";
                    this.RadioType.Enabled = true;
                    this.TxtComplainUserName.Enabled = true;
                    this.TxtReason.Enabled = true;
                    this.ButAdd.Enabled = true;
                    this.tr_result.Visible = false;
                    this.ButAdd.Text = "添加";
                    break;
                }
        }
    }

    protected void ButAdd_Click(object sender, EventArgs e)
    {
        if (Page.IsValid)
        {
            // Result-handling path, chosen by the same ActionTabInfo value that locked the form in
            // InitComplainInfo.
            if (ActionTabInfo == "editinfo")//处理页面
            {
                string strResult = txtResult.Text.Trim();
                bool ifResult = false;
                if (ReviewComplainID > 0)
                {
                    DataTable tmpDtComplain = shop_complain.GetComplainByComplainID(ReviewComplainID);
                    // Only the complaint's target may record a result. Status is set to 1 together
                    // with the result text.
                    if (tmpDtComplain.Rows.Count > 0
                        && StaticFun.ToInt32(tmpDtComplain.Rows[0]["ComplainUserID"].ToString()) == user.UserID)
                    {
                        ifResult = shop_complain.EditComplainResultByComplainID(ReviewComplainID, 1, strResult);
                    }
                }
                // Both outcomes use WriteSuccessMsg with different text and return to the
                // receiveComplain panel.
                if (ifResult)
                {
                    this.WriteSuccessMsg("", "信息处理成功！", "Shop_Complain.aspx?Complain_SelType=receiveComplain");
                }
                else
                {
                    this.WriteSuccessMsg("", "信息处理失败！", "Shop_Complain.aspx?Complain_SelType=receiveComplain");
                }
            }
            else//添加页面
            {
                string strName = TxtComplainUserName.Text;
                // Exact match against the filer's own name, so users cannot complain about
                // themselves.
                if (user.UserName == strName)
                {
                    WriteErrMsg("", Language.Get("PassPort/NotComplain"), "");
                    return;
                }
                UserBll userbll = new UserBll();
                // Resolves the typed name to a user; the first matching row gives ComplainUserID.
                DataTable tmpDt = userbll.GetUserByUserName(strName);
                //检查是否用户，如果是，则获取userid
                if (tmpDt.Rows.Count > 0)
                {
                    ComplainUserID = Int32.Parse(tmpDt.Rows[0]["userid"].ToString());
                    ButAdd.Enabled = true;
                    ButAdd.Text = "添加";
                }
                else
                {
                    WriteErrMsg("", Language.Get("PassPort/NoUserName"), "");
                    return;
                }
                // The new complaint starts with status 0 and an empty result, stamped with the
                // current time and the filer's UserID and UserName from Page_Load.
                bool ifResult = shop_complain.AddComplain(UserID, RadioType.SelectedValue, ComplainUserID,
                   strName, TxtReason.Text, 0, "", System.DateTime.Now, UserName);
                if (ifResult)
                {
                    // On success, reloads the page without a query string, so it opens in its
                    // default state.
                    this.Page.Response.Redirect("Shop_Complain.aspx");
                }
                else
                {
                    this.WriteErrMsg("", Language.Get("PassPort/NoUserName"), "");
                }
            }
        }
    }



    /// <summary>
    /// For each row, hovering a bar label shows its hidden text label and leaving hides it again,
    /// matched through ClientID. The text labels start hidden with class showDiv.
    /// </summary>
    protected void GridView1_OnDataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GridView1.Rows)
        {
            Label result_bar = (Label)(gvr.FindControl("resultBar"));
            Label TxtResult = (Label)(gvr.FindControl("TxtResult"));
            if (result_bar != null)
            {
                result_bar.Attributes.Add("onmouseover", "document.getElementById('" + TxtResult.ClientID + "').style.display='';");
                result_bar.Attributes.Add("onmouseout", "document.getElementById('" + TxtResult.ClientID + "').style.display='none';");
            }
            if (TxtResult != null)
            {
                TxtResult.Attributes.Add("class", "showDiv");
                TxtResult.Attributes.Add("style", "display: none;");
            }
            Label reason_bar = (Label)(gvr.FindControl("reasonBar"));
            Label TxtReason = (Label)(gvr.FindControl("TxtReason"));
            if (reason_bar != null)
            {
                reason_bar.Attributes.Add("onmouseover", "document.getElementById('" + TxtReason.ClientID + "').style.display='';");
                reason_bar.Attributes.Add("onmouseout", "document.getElementById('" + TxtReason.ClientID + "').style.display='none';");
            }
            if (TxtReason != null)
            {
                TxtReason.Attributes.Add("class", "showDiv");
                TxtReason.Attributes.Add("style", "display: none;");
            }
        }
    }

    /// <summary>
    /// Same hover wiring as GridView1_OnDataBound, applied to the rows of the complaints-against-me
    /// grid.
    /// </summary>
    protected void GridView2_OnDataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GridView2.Rows)
        {
            Label result_bar = (Label)(gvr.FindControl("resultBar"));
            Label TxtResult = (Label)(gvr.FindControl("TxtResult"));
            if (result_bar != null)
            {
                result_bar.Attributes.Add("onmouseover", "document.getElementById('" + TxtResult.ClientID + "').style.display='';");
                result_bar.Attributes.Add("onmouseout", "document.getElementById('" + TxtResult.ClientID + "').style.display='none';");
            }
            if (TxtResult != null)
            {
                TxtResult.Attributes.Add("class", "showDiv");
                TxtResult.Attributes.Add("style", "display: none;");
            }
            Label reason_bar = (Label)(gvr.FindControl("reasonBar"));
            Label TxtReason = (Label)(gvr.FindControl("TxtReason"));
            if (reason_bar != null)
            {
                reason_bar.Attributes.Add("onmouseover", "document.getElementById('" + TxtReason.ClientID + "').style.display='';");
                reason_bar.Attributes.Add("onmouseout", "document.getElementById('" + TxtReason.ClientID + "').style.display='none';");
            }
            if (TxtReason != null)
            {
                TxtReason.Attributes.Add("class", "showDiv");
                TxtReason.Attributes.Add("style", "display: none;");
            }
        }
    }
    /// <summary>
    /// Builds whereStr1 from startTime, EndTime, DropType and DropStatus, adding date parameters to
    /// al.
    /// </summary>
    protected void QueryString()
    {
        //开始时间
        string strStatrDate = startTime.Text;
        if (strStatrDate != string.Empty)
        {
            if (!Text.IsDate(strStatrDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            // DateDiff(dd, startTime, @BeginDate) <= 0 keeps rows whose startTime falls on or
            // after the begin day.
            whereStr1 += "and DateDiff(dd,startTime, @BeginDate)<=0 ";
            al.Add(conn.CreateParameter("@BeginDate", DbType.DateTime, strStatrDate));

        }
        string strEndDate = EndTime.Text;
        if (strEndDate != string.Empty)
        {
            if (!Text.IsDate(strEndDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            if (strStatrDate != string.Empty)
            {
                if (Convert.ToDateTime(strStatrDate) > Convert.ToDateTime(strEndDate))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // The >= 0 test keeps rows whose startTime falls on or before the end day; both bounds
            // are inclusive.
            whereStr1 += "and DateDiff(dd,startTime, @EndDate)>=0 ";
            al.Add(conn.CreateParameter("@EndDate", DbType.DateTime, strEndDate));
        }
        string DropTypeSelectedValue = "";
        if (DropType.SelectedIndex == 0)
        {
            DropTypeSelectedValue = "";
        }
        else
        {
            DropTypeSelectedValue = DropType.SelectedValue;
        }

        if (DropTypeSelectedValue != string.Empty)
        {
            whereStr1 = whereStr1 + " and ComplainType='" + DropTypeSelectedValue + "'";
        }
        // Maps the status index to a value: 0 gives 2 (no filter), 1 gives 0 (pending), 2 gives 1
        // (handled).
        int StatusSelectedValue = 1;
        if (DropStatus.SelectedIndex == 0)
        {
            StatusSelectedValue = 2;
        }
        if (DropStatus.SelectedIndex == 1)
        {
            StatusSelectedValue = 0;
        }
        if (DropStatus.SelectedIndex == 2)
        {
            StatusSelectedValue = 1;
        }
        if (StatusSelectedValue != 2)
        {
            whereStr1 = whereStr1 + " and Status=" + StatusSelectedValue;
        }
        // Prefixes "and" and then removes "andand". For example, "and DateDiff(...)" becomes
        // "andand DateDiff(...)" and then " DateDiff(...)".
        if (whereStr1 != string.Empty)
        {
            whereStr1 = "and" + whereStr1;
            whereStr1 = whereStr1.Replace("andand", "");
        }
    }
    /// <summary>
    /// Same as QueryString for the second filter set (StartTime1, EndTime1, DropType1,
    /// DropStatus1), writing whereStr2. It uses the same parameter names in the shared list al.
    /// </summary>
    protected void QueryString1()
    {
        //开始时间
        string strStatrDate = StartTime1.Text;
        if (strStatrDate != string.Empty)
        {
            if (!Text.IsDate(strStatrDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            whereStr2 += "and DateDiff(dd,startTime, @BeginDate)<=0 ";
            al.Add(conn.CreateParameter("@BeginDate", DbType.DateTime, strStatrDate));

        }
        string strEndDate = EndTime1.Text;
        if (strEndDate != string.Empty)
        {
            if (!Text.IsDate(strEndDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            if (strStatrDate != string.Empty)
            {
                if (Convert.ToDateTime(strStatrDate) > Convert.ToDateTime(strEndDate))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            whereStr2 += "and DateDiff(dd,startTime, @EndDate)>=0 ";
            al.Add(conn.CreateParameter("@EndDate", DbType.DateTime, strEndDate));
        }
        string DropTypeSelectedValue = "";
        if (DropType1.SelectedIndex == 0)
        {
            DropTypeSelectedValue = "";
        }
        else
        {
            DropTypeSelectedValue = DropType1.SelectedValue;
        }

        if (DropTypeSelectedValue != string.Empty)
        {
            whereStr2 = whereStr2 + " and ComplainType='" + DropTypeSelectedValue + "'";
        }
        int StatusSelectedValue = 2;
        if (DropStatus1.SelectedIndex == 0)
        {
            StatusSelectedValue = 2;
        }
        if (DropStatus1.SelectedIndex == 1)
        {
            StatusSelectedValue = 0;
        }
        if (DropStatus1.SelectedIndex == 2)
        {
            StatusSelectedValue = 1;
        }
        if (StatusSelectedValue != 2)
        {
            whereStr2 = whereStr2 + " and Status=" + StatusSelectedValue;
        }
        if (whereStr2 != string.Empty)
        {
            whereStr2 = "and" + whereStr2;
            whereStr2 = whereStr2.Replace("andand", "");
        }
    }

    /// <summary>
    /// Rebinds GridView1 with the filed-complaint filters taken straight from the controls.
    /// </summary>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        string tmpStr = "";
        string lei = "";
        string type = "";
        string date = "";
        string date1 = "";
        // The index chooses the literal type text; index 0 adds no type clause.
        switch (DropType.SelectedIndex)
        {
            case 0: lei = ""; break;
            case 1: lei = "投诉"; break;
            case 2: lei = "举报"; break;
        }
        if (DropType.SelectedIndex > 0)
            type = " and ComplainType='" + lei + "'";
        // Index 0 allows either status, 1 keeps 'false' (pending), and any other index keeps
        // 'true' (handled).
        if (DropStatus.SelectedIndex == 0) { date = " and (Status='false' or Status='true') "; }
        else if (DropStatus.SelectedIndex == 1) { date = " and Status='false' "; }
        else { date = " and Status='true' "; }
        // Applied only when both dates are filled. Single quotes are doubled and both bounds are
        // inclusive.
        if (startTime.Text != "" && EndTime.Text != "") { date1 = " and StartTime>='" + startTime.Text.Replace("'", "''") + "' and StartTime<='" + EndTime.Text.Replace("'", "''") + "'"; }
        tmpStr = type + date + date1;

        // Limited to complaints filed by the current user, using the UserID set in Page_Load.
        this.GridView1.DataSource = this.conn.GetDataSet("select * from HLShop_Complain where UserID=" + this.UserID + " " + tmpStr + "");
        GridView1.DataBind();
    }
    protected void btn_search2_Click(object sender, EventArgs e)
    {
        string tmpStr = "";
        string lei = "";
        string type = "";
        string date = "";
        string date1 = "";
        switch (DropType1.SelectedIndex)
        {
            case 0: lei = ""; break;
            case 1: lei = "投诉"; break;
            case 2: lei = "举报"; break;
        }
        if (DropType1.SelectedIndex > 0)
            type = " and ComplainType='" + lei + "'";
        if (DropStatus1.SelectedIndex == 0) { date = " and (Status='false' or Status='true') "; }
        else if (DropStatus1.SelectedIndex == 1) { date = " and Status='false'"; }
        else { date = " and Status='true'"; }
        if (StartTime1.Text != "" && EndTime1.Text != "") { date1 = " and StartTime>='" + StartTime1.Text.Replace("'", "''") + "' and StartTime<='" + EndTime1.Text.Replace("'", "''") + "'"; }
        tmpStr = type + date + date1;

        // Same filters, but matched on ComplainUserID, so it lists complaints against the current
        // user.
        this.GridView2.DataSource = this.conn.GetDataSet("select * from HLShop_Complain where ComplainUserID=" + this.UserID + " " + tmpStr + "");
        this.GridView2.DataBind();
        // Switches to the received panel so the rebound grid is visible.
        this.ShowPanelDisplay("receiveComplain");
    }
}
