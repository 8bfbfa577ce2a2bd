/*
 * Shows client contact records either as a filtered, paged list joined with their clients or, when
 * the query string action is "checkinfo", as one record's details. Page_Load checks the privilege
 * and, on the first request only, ShowPanelDisplay picks the panel. BindClientAnnal takes a WHERE
 * fragment from GetQuery and an ORDER BY from GetQueryByOrder, counts the matching rows, then
 * fetches one page by ROW_NUMBER range and renders the page links. GetQuery also appends every
 * active filter to linkHead, so the page links carry the filters into the next request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Web.Shop;

public partial class Admin_Admin_Client_AnnalManage : Admin, System.Web.SessionState.IRequiresSessionState
{
    #region 全局变量
    /// <summary>
    /// URL-encoded filter parameters gathered by GetQuery. Nothing resets it, so each call of
    /// GetQuery adds to what is already there.
    /// </summary>
    string linkHead = "";
    /// <summary>
    /// Base address of the page links; BindClientAnnal appends linkHead and the pageindex parameter
    /// name to it.
    /// </summary>
    string beforeUrl = "Admin_Client_AnnalManage.aspx?MenuID=2&MenuName=客户管理&FileName=联系记录管理";
    private string actionTab = "";
    private int annalID = 0;
    #endregion

    #region 属性

    /// <summary>
    /// The getter rereads the query string on every access, so a value given to the setter is
    /// replaced by the next read; without an action parameter it yields an empty string, which
    /// selects the list panel.
    /// </summary>
    public string ActionTab
    {
        get
        {
            if (Request.QueryString["action"] != null)
            {
                actionTab = Request.QueryString["action"].Trim();
            }
            else
            {
                actionTab = "";
            }
            return actionTab;
        }
        set { actionTab = value; }
    }
    /// <summary>
    /// Convert.ToInt32 throws on a non-numeric annalID; without the parameter the field's current
    /// value (0 unless set) is returned.
    /// </summary>
    public int AnnalID
    {
        get
        {
            if (Request.QueryString["annalID"] != null)
            {
                annalID = Convert.ToInt32(Request.QueryString["annalID"].Trim());
            }
            return annalID;
        }
        set { annalID = value; }
    }

    #endregion

    #region 页面操作

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without the contact-record privilege the denial is logged and the rights error is
        // written.
        if (!admin.CheckAdminPower((int)Privilege.Client_AnnalManage))
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_Client_AnnalManage");
            WriteRightErrMsg();
        }
        // Panels are chosen only on the first request; postbacks keep them through view state and
        // rebind the list from event handlers.
        if (!IsPostBack)
        {
            ShowPanelDisplay(ActionTab);
        }
    }

    /// <summary>
    /// 不同模式下显示不同的面板
    /// </summary>
    /// <param name="DisplayName">显示面板标识</param>
    protected void ShowPanelDisplay(string DisplayName)
    {
        switch (DisplayName)
        {
            case "checkinfo":
                pnlManage.Visible = false;
                pnlCheckInfo.Visible = true;
                // With no positive record id the details panel is shown with its labels left
                // unfilled.
                if (AnnalID > 0)
                {
                    InitPage();
                }
                break;
            default:
                pnlManage.Visible = true;
                pnlCheckInfo.Visible = false;
                // The relation-type list must be filled before BindClientAnnal, because GetQuery
                // selects or reads its value.
                StaticFunApp.bindDataToDropDownList(ddlSearchRelationType, "HL_ClientAnnal", "RelationType", false, false);
                BindClientAnnal();
                break;
        }
    }

    #region 查看信息初始化
    /// <summary>
    /// 查看联系记录信息初始化
    /// </summary>
    protected void InitPage()
    {
        // Nothing is filled when the record is not found; client name and contacter are looked up
        // separately and each stays blank if its lookup returns null.
        MelneNex.Data.Model.ClientAnnal annalModel = BLLInstance.BllClientAnnal.GetModel(AnnalID);
        if (annalModel != null)
        {
            MelneNex.Data.Model.Client clientModel = MelneNex.Data.Bll.Client.instance.GetModel(annalModel.ClientID);
            if (clientModel != null)
            {
                string clientName = clientModel.ClientName;
                lblClientName.Text = clientName;
            }

            MelneNex.Data.Model.ClientContacter contacter = MelneNex.Data.Bll.ClientContacter.instance.GetContacterByTrueName(annalModel.Contacter);
            if (contacter != null)
            {
                // The contacter name is shown only when a contacter with that true name exists.
                lblContacter.Text = annalModel.Contacter;
            }

            // The record stores a dictionary value; its display text is shown, or an empty string
            // when no entry matches.
            lblRelationType.Text = GetDictionaryTitle(annalModel.RelationType);
            lblRelationTime.Text = annalModel.RelationTime.ToString();
            lblAnnalContent.Text = annalModel.AnnalContent;
            lblInputer.Text = annalModel.Inputer;
        }
    }
    #endregion

    #region 查询字典表类型名称
    /// <summary>
    /// 查询字典表类型名称
    /// </summary>
    /// <param name="fieldValue"></param>
    /// <returns></returns>
    protected string GetDictionaryTitle(string fieldValue)
    {
        string retStr = "";
        MelneNex.Data.Model.Dictionary dictModel = MelneNex.Data.Bll.Dictionary.instance.GetDictionary(fieldValue);
        if (dictModel != null)
        {
            retStr = dictModel.FieldText;
        }
        return retStr;
    }
    #endregion

    #region 列表
    /// <summary>
    /// 绑定联系记录列表
    /// </summary>
    protected void BindClientAnnal()
    {
        // GetQuery runs first: on the first request it copies query string filters into the
        // controls, which GetQueryByOrder then reads, and it fills linkHead used later for the
        // page links.
        string getWhere = GetQuery();
        string getOrderby = GetQueryByOrder();
        int pageIndex = gvManage.PageIndex;
        if (Fetch.Get("pageindex") != null)
        {
            // A pageindex of 0 in the query string is treated as page 1.
            pageIndex = Fetch.GetID("pageindex");
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
        }

        // The count and the page query share this join and the same filter fragment, so the total
        // matches the rows that can be paged.
        string joinstr = " from HL_Client as c,HL_ClientAnnal as ca where ca.ClientID=c.ClientID ";
        int pageSize = gvManage.PageSize;
        ClientByPage page = new ClientByPage();
        int totalCount = page.GetListCount("select count(*)" + joinstr + getWhere);
        // Rows are numbered from 1; for example pageIndex 3 and pageSize 20 give rows 41 through
        // 60.
        int pageBegin = (pageIndex - 1) * pageSize + 1;
        int pageEnd = pageIndex * pageSize;
        // Rows are numbered in the chosen sort order, and the owner's user name comes from a
        // subquery on HL_User.
        string strRow = "ROW_NUMBER() OVER (" + getOrderby + ") as row,c.ClientName,(select UserName from HL_User where UserID=c.Owner) as ownerName,ca.* ";

        string strSql = "select " + strRow + joinstr + getWhere;
        DataTable customOrderTable = page.GetListPage(strSql, "row", pageBegin, pageEnd);
        gvManage.DataSource = customOrderTable;
        gvManage.DataBind();

        // 分页控件
        CurrPageLinks ph = new CurrPageLinks();
        string strAfterUrl = beforeUrl + linkHead + "&pageindex";
        ltrPagePanel.Text = ph.CurrPageLink(pageIndex, pageSize, totalCount, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", strAfterUrl);
    }

    /// <summary>
    /// 获取查询语句
    /// </summary>
    /// <returns></returns>
    private string GetQuery()
    {
        string strQuery = "";

        #region 联系时间（周）
        // On the first request the filter comes from the query string (as the page links send it)
        // and is pushed into the control; on a postback the query string is ignored and the
        // control's value is used.
        String temp = IsPostBack ? null : Fetch.Get("RelationTime");
        if (!string.IsNullOrEmpty(temp))
        {
            StaticFunApp.ddlSelect(ddlDate, temp);
        }
        else
        {
            temp = ddlDate.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(temp))
        {
            DateTime now = DateTime.Now;
            //本周的起始时间为这周的第一天到最后一天
            DateTime today = now.AddDays(-((Convert.ToInt32(now.DayOfWeek.ToString("d")) + 6) % 7));
            DateTime todayEnd = today.AddDays(6);
            switch (temp)
            {
                // "today" and the month cases compare against the database clock through GETDATE,
                // while the week cases use the web server's date.
                case "today"://今天
                    strQuery += " and (DATEDIFF(DD,RelationTime,GETDATE())=0)";
                    break;
                case "week"://本周
                    strQuery += " and (RelationTime>='" + today.ToString("yyyy-MM-dd") + "' and RelationTime<='" + todayEnd.ToString("yyyy-MM-dd 23:59:59") + "')";
                    break;
                case "weeklast"://上周
                    strQuery += " and (RelationTime>='" + today.AddDays(-7).ToString("yyyy-MM-dd") + "' and RelationTime<='" + todayEnd.AddDays(-7).ToString("yyyy-MM-dd 23:59:59") + "')";
                    break;
                case "month":
                    strQuery += " and (DATEDIFF(MM,RelationTime,GETDATE())=0)";
                    break;
                case "monthlast":
                    // DATEDIFF in months counts month boundaries, so 1 matches any day of the
                    // previous calendar month.
                    strQuery += " and (DATEDIFF(MM,RelationTime,GETDATE())=1)";
                    break;
            }
            linkHead += "&RelationTime=" + HttpUtility.UrlEncode(temp);
        }
        #endregion

        #region 开始日期
        String sDate = IsPostBack ? null : Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(sDate))
        {
            txtBeginTime.Text = sDate;
        }
        else
        {
            sDate = txtBeginTime.Text;
        }
        if (!string.IsNullOrEmpty(sDate))
        {
            // DATEDIFF(DD, RelationTime, begin) of 0 or less keeps records on or after the begin
            // day; single quotes are doubled before being placed in the SQL literal.
            strQuery += " and DATEDIFF(DD, RelationTime,'" + sDate.Replace("'", "''") + "')<=0";
            linkHead += "&BeginTime=" + HttpUtility.UrlEncode(sDate);
        }
        #endregion 


        #region 结束日期
        string eDate = IsPostBack ? null : Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(eDate))
        {
            txtEndTime.Text = eDate;
        }
        else
        {
            eDate = txtEndTime.Text;
        }
        if (!string.IsNullOrEmpty(eDate))
        {
            if (!string.IsNullOrEmpty(sDate))
            {
                DateTime beginDate, endDate;
                // When both dates are given, an unparsable date or a begin date after the end date
                // writes the date error message.
                if (!DateTime.TryParse(sDate, out beginDate) || !DateTime.TryParse(eDate, out endDate) || beginDate > endDate)
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
            }
            // A result of 0 or more keeps records on or before the end day, including the whole
            // end day.
            strQuery += "and DATEDIFF(DD, RelationTime,'" + eDate.Replace("'", "''") + "')>=0";
            linkHead += "&EndTime=" + HttpUtility.UrlEncode(eDate);
        }
        #endregion

        #region 客户名称
        string searchName = IsPostBack ? null : Fetch.Get("KeHuName");
        if (!string.IsNullOrEmpty(searchName))
        {
            txtSearchClientName.Text = searchName;
        }
        else
        {
            searchName = txtSearchClientName.Text;
        }
        if (!string.IsNullOrEmpty(searchName))
        {
            // Client names are matched anywhere in the name.
            strQuery += " and c.ClientName like '%" + searchName.Replace("'", "''") + "%'";
            linkHead += "&KeHuName=" + HttpUtility.UrlEncode(searchName);
        }
        #endregion

        #region 联系方式
        string relationtype = IsPostBack ? null : Fetch.Get("RelationType");
        if (!string.IsNullOrEmpty(relationtype))
        {
            StaticFunApp.ddlSelect(ddlSearchRelationType, relationtype);
        }
        else
        {
            relationtype = ddlSearchRelationType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(relationtype))
        {
            // Relation type must equal the stored value exactly.
            strQuery += " and RelationType='" + relationtype.Replace("'", "''") + "'";
            linkHead += "&RelationType=" + HttpUtility.UrlEncode(relationtype);
        }
        #endregion

        return strQuery;
    }

    private string GetQueryByOrder()
    {
        // The default order is newest record id first; a period choice or either date switches it
        // to relation time, newest first.
        string orderby = "order by ca.ClientAnnalID desc";

        #region 联系时间（周）
        string times = ddlDate.SelectedValue.Trim();
        if (!string.IsNullOrEmpty(times))
        {
            orderby = "order by ca.RelationTime desc";
        }
        #endregion

        #region 开始时间和结束时间
        string beginTime = txtBeginTime.Text.Trim();
        string endTime = txtEndTime.Text.Trim();
        if (!string.IsNullOrEmpty(beginTime) || !string.IsNullOrEmpty(endTime))
        {
            orderby = "order by ca.RelationTime desc";
        }
        #endregion

        return orderby;
    }

    /// <summary>
    /// 列表绑定
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // On hover the row's previous background colour is stored in the page-level script
            // variable c and restored on mouse-out.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

    /// <summary>
    /// 页面控件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The new index must be set before rebinding, since BindClientAnnal reads
        // gvManage.PageIndex when the query string has no pageindex.
        gvManage.PageIndex = e.NewPageIndex;
        BindClientAnnal();
    }
    #endregion

    #endregion

    #region 按钮事件
    /// <summary>
    /// 搜索页面
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        // Rebinds with the controls' current filter values, keeping the grid's current page index.
        BindClientAnnal();
    }
    #endregion
}
