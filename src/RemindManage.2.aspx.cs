/*
 * Serves an admin page for client appointment reminders. It lists them page by page with filters,
 * or shows one reminder's details when action is "checkinfo". Each filter comes from the query
 * string first, otherwise from its form control. GetQuery turns the filters into a SQL condition
 * and records the same values in linkHead, so page links repeat the filter. BindClientItem counts
 * matching rows, fetches one page numbered with ROW_NUMBER, binds the grid, renders the page links
 * and sets the mail and phone icons.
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

using MelneNex.Web.Admin;
using MelneNex.Common;
using MelneNex.Data;
using System.Data.SqlClient;
using MelneNex.Web;

public partial class Admin_Admin_Client_RemindManage : Admin
{
    /// <summary>
    /// Collects "&amp;name=value" pairs while GetQuery runs. It is only complete after GetQuery,
    /// which BindClientItem calls before it builds the page link URL.
    /// </summary>
    private string linkHead = "";
    /// <summary>
    /// Base URL for the page links; linkHead and "&amp;pageindex" are appended to it.
    /// </summary>
    private string beforeUrl = "Admin_Client_RemindManage.aspx?MenuID=2&MenuName=客户管理&FileName=预约提醒管理";
    public string ActionTab
    {
        get
        {
            // Every read recomputes the value from the query string, with "" when action is
            // absent. A value assigned through the setter is therefore never returned.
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
    private string actionTab = "";

    public int RemindId
    {
        get
        {
            if (Request.QueryString["RemindId"] != null)
            {
                // Convert.ToInt32 throws on non-numeric text. Without the query value, the last
                // stored value is returned, which starts at 0.
                remindId = Convert.ToInt32(Request.QueryString["RemindId"].Trim());
            }
            return remindId;
        }
        set { remindId = value; }
    }
    private int remindId = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without power 44, an access log entry is written before the rights error output.
        if (!admin.CheckAdminPower(44))
        {
            
             WriteLog("Modidy",MelneNex.Common.Language.GetAdminMsg("Log/Access","0"),"Admin_Client_RemindManage");
            WriteRightErrMsg();    
        }
        if (!IsPostBack)
        {
           
            // The panel is chosen only on the first load; postbacks are handled by the search and
            // paging handlers.
            ShowPanelDisplay(ActionTab);
        }
    }

    /// <summary>
    /// 显示哪个面板
    /// </summary>
    /// <param name="DisplayName"></param>
    protected void ShowPanelDisplay(string DisplayName)
    {
        // "checkinfo" shows the detail panel and loads data only for a positive RemindId. Any
        // other value, including "", shows the filtered list.
        switch (DisplayName)
        {
            case "checkinfo":
                pnlManage.Visible = false;
                pnlCheckInfo.Visible = true;
                if (RemindId > 0)
                {
                    InitPage();
                }
                break;
            default:
                pnlManage.Visible = true;
                pnlCheckInfo.Visible = false;
                BindClientItem();
                break;

        }

    }

    /// <summary>
    /// 预约提醒详细信息显示
    /// </summary>
    protected void InitPage()
    {
        MelneNex.Data.Model.ClientRemindItem model = MelneNex.Data.Bll.BLLInstance.BllClientRemindItem.GetModel(RemindId);
        if (model != null)
        {
            // CorrelativeClient is converted to an int client id. The contact is looked up by its
            // true name, and its label is filled only when that lookup finds a match.
            int clientId = Convert.ToInt32(model.CorrelativeClient);
           
            MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetModel(clientId);
            if (client != null)
            {
                string clientName = client.ClientName;
                lblClientName.Text = clientName;
            }
            
            MelneNex.Data.Model.ClientContacter contacter = MelneNex.Data.Bll.ClientContacter.instance.GetContacterByTrueName(model.CorrelativeContacter);
            if (contacter != null)
            {
                lblCorrelativeContacter.Text = model.CorrelativeContacter;
            }
            // The relation type is shown as its dictionary text, and the status as its processed
            // or unprocessed text.
            lblRelationType.Text = GetDictionaryTitle(model.RelationType);
            lblRemindContent.Text = model.RemindContent;
            lblCreateTime.Text = model.CreateTime.ToString();
            lblRemindTime.Text = model.RemindTime.ToString();
            lblCreater.Text = model.Creater;

            lblResult.Text = GetResult(model.Status.ToString());

            // The first method assigns the label and the later ones append to it. With only SMS
            // set, the label holds just the SMS text. With none set, it keeps its markup text.
            if (model.RemindByEmail)
            {
                lblRemindFashion.Text = "邮件提醒&nbsp;";
            }
            if (model.RemindBySms)
            {
                lblRemindFashion.Text += "手机短信提醒&nbsp;";
            }
            if (model.RemindByTips)
            {
                lblRemindFashion.Text += "冒泡提示提醒";
            }
        }
    }

    protected string GetDictionaryTitle(string fieldValue)
    {
        string strDictionaryTitle = "";
        // Returns the entry's FieldText, or "" when no dictionary entry matches the value.
        MelneNex.Data.Model.Dictionary model = MelneNex.Data.Bll.Dictionary.instance.GetDictionary(fieldValue);
        if (model != null)
        {
            strDictionaryTitle = model.FieldText;
        }
        return strDictionaryTitle;
    }

    /// <summary>
    /// 绑定预约提醒项
    /// </summary>
    protected void BindClientItem()
    {
        // GetQuery must run first. It writes query-string filters into the controls that
        // GetQueryByOrder then reads, and it fills linkHead.
        string strQuery = GetQuery();
        string strOrder = GetQueryByOrder();
        int pageIndex = gvManage.PageIndex;
        // A pageindex in the query string overrides the grid's page index, and a value of 0 is
        // treated as page 1.
        if (Fetch.Get("pageindex") != null)
        {
            pageIndex = Fetch.GetID("pageindex");
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
        }
        // The FROM clause already ends with the join condition, so every filter that GetQuery adds
        // begins with "and".
        string fieldsKh = " from HL_Client as c,HL_ClientRemindItem as cri where cri.CorrelativeClient=c.ClientID ";
        int pageSize = gvManage.PageSize;

        MelneNex.Data.Bll.ClientByPage clientBypage = new MelneNex.Data.Bll.ClientByPage();
        // The count uses the same FROM clause and filters as the page query, so the total matches
        // the rows being paged.
        int recordCount = clientBypage.GetListCount("select count(*)" + fieldsKh + strQuery);

        // For example, page 3 with a page size of 20 gives rows 41 to 60.
        int startIndex = (pageIndex - 1) * pageSize + 1;
        int endIndex = (pageIndex) * pageSize;

        // Rows are numbered in the chosen sort order, and GetListPage keeps those whose "row"
        // value lies between startIndex and endIndex.
        string queryFields = "ROW_NUMBER() OVER (" + strOrder + ") as row,c.ClientName,cri.* ";

        string strSql = "select " + queryFields + fieldsKh + strQuery;
        DataTable dtManage = clientBypage.GetListPage(strSql, "row", startIndex, endIndex);

        gvManage.DataSource = dtManage;
        gvManage.DataBind();

        CurrPageLinks page = new CurrPageLinks();
        string currUrl = beforeUrl + linkHead + "&pageindex";

        ltrPagePanel.Text = page.CurrPageLink(pageIndex, pageSize, recordCount, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", currUrl);

        #region 短信邮件图片显示
        // The hidden fields hold the row's flags as "true" or "false" text, and an icon image is
        // set only when its flag is true.
        for (int i = 0; i < gvManage.Rows.Count; i++)
        {
            HiddenField hfEmail = (HiddenField)gvManage.Rows[i].FindControl("hfEmail");
            HiddenField hfMobile = (HiddenField)gvManage.Rows[i].FindControl("hfMobile");
            Image imgEmail = (Image)gvManage.Rows[i].FindControl("imgEmail");
            Image imgMobile = (Image)gvManage.Rows[i].FindControl("imgMobile");
            if (hfEmail != null)
            {
                if (hfEmail.Value.ToLower() == "true")
                {
                    imgEmail.ImageUrl = "~/Images/Client/mail.gif";
                }
                if (hfMobile.Value.ToLower() == "true")
                {
                    imgMobile.ImageUrl = "~/Images/Client/phone.gif";
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 预约提醒查询语句
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        string query = "";

        #region 按照时间查询
        // The query-string value wins and is selected in the dropdown so the form shows it.
        // Otherwise the dropdown's current value is used.
        string selectDate = Fetch.Get("RemindTime");
        if (!string.IsNullOrEmpty(selectDate))
        {
            for (int i = 0; i < ddlDate.Items.Count; i++)
            {
                if (ddlDate.Items[i].Value == selectDate)
                {
                    ddlDate.Items[i].Selected = true;
                    break;
                }
            }
        }
        else
        {
            selectDate = ddlDate.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(selectDate))
        {
            switch (selectDate)
            {
                // "10" keeps reminders dated from 10 days ago up to today. DATEDIFF by day from
                // RemindTime to now must be between 0 and 10, so a reminder dated tomorrow gives
                // -1 and is left out.
                case "10":
                    query += " and (DATEDIFF(DD,RemindTime,GETDATE())>=0 and DATEDIFF(DD,RemindTime,GETDATE())<=10)";
                    break;
                // "30" keeps reminders from one month before now to one month after now. Other
                // non-empty values add no condition but are still carried in linkHead.
                case "30":
                    query += " and (RemindTime>=DATEADD(MM,-1,GETDATE()) and RemindTime<=DATEADD(MM,1,getdate()))";
                    break;
            }
            linkHead += "&RemindTime=" + HttpUtility.UrlEncode(selectDate);
        }
        #endregion

        #region 按照状态查询
        string status = Fetch.Get("Status");
        if (!string.IsNullOrEmpty(status))
        {
            for (int i = 0; i < ddlStatus.Items.Count; i++)
            {
                if (ddlStatus.Items[i].Value == status)
                {
                    ddlStatus.Items[i].Selected = true;
                    break;
                }
            }
        }
        else
        {
            status = ddlStatus.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(status))
        {
            int statusValue;
            // Status enters the SQL only as a parsed integer. A non-numeric status adds no
            // condition but is still carried in the page links.
            if (int.TryParse(status, out statusValue))
            {
                query += " and Status=" + statusValue;
            }
            linkHead += "&Status=" + HttpUtility.UrlEncode(status);
        }
        #endregion

        #region 按照时间区间查询
        string beginTime = Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(beginTime))
        {
            txtBeginTime.Text = beginTime;
        }
        else
        {
            beginTime = txtBeginTime.Text;
        }
        if (!string.IsNullOrEmpty(beginTime))
        {
            // A day difference of 0 or less means RemindTime falls on or after the begin day.
            // Single quotes are doubled so the text stays inside the SQL literal.
            query += " and DATEDIFF(DD, RemindTime,'" + beginTime.Replace("'", "''") + "')<=0";
            linkHead += "&BeginTime=" + HttpUtility.UrlEncode(beginTime);
        }
        string endTime = Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(endTime))
        {
            txtEndTime.Text = endTime;
        }
        else
        {
            endTime = txtEndTime.Text;
        }
        if (!string.IsNullOrEmpty(endTime))
        {
            if (!string.IsNullOrEmpty(beginTime))
            {
                // Convert.ToDateTime throws on text it cannot parse. A begin date later than the
                // end date triggers the date error message.
                if (Convert.ToDateTime(beginTime) > Convert.ToDateTime(endTime))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // A day difference of 0 or more means RemindTime falls on or before the end day.
            query += "and DATEDIFF(DD, RemindTime,'" + endTime.Replace("'", "''") + "')>=0";
            linkHead += "&EndTime=" + HttpUtility.UrlEncode(endTime);
        }
        #endregion

        #region 按照客户名称进行查询
        string clientName = Fetch.Get("KeHuName");
        if (!string.IsNullOrEmpty(clientName))
        {
            txtSearchClientName.Text = clientName;
        }
        else
        {
            clientName = txtSearchClientName.Text;
        }
        if (!string.IsNullOrEmpty(clientName))
        {
            // Wildcards on both sides match any client name that contains the text.
            query += " and c.ClientName like '%" + clientName.Replace("'", "''") + "%'";
            linkHead += "&KeHuName=" + HttpUtility.UrlEncode(clientName);
        }
        #endregion
        return query;
    }

    /// <summary>
    /// 预约提示查询排序语句
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {
        // Newest reminder id comes first by default. A date preset or either end of a date range
        // switches the order to newest remind time first. Only controls are read here, so
        // query-string filters count only after GetQuery has copied them into the controls.
        string query = "order by cri.RemindId desc";

        string selectDate = ddlDate.SelectedValue.Trim();
        if (!string.IsNullOrEmpty(selectDate))
        {
            query = "order by cri.RemindTime desc";
        }

        string beginTime = txtBeginTime.Text.Trim();
        string endTime = txtEndTime.Text.Trim();
        if (!string.IsNullOrEmpty(beginTime) || !string.IsNullOrEmpty(endTime))
        {
            query = "order by cri.RemindTime desc";
        }
        return query;
    }

    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The row's previous background is kept in the script variable c so mouseout can
            // restore it.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Stores the new index before rebinding, because BindClientItem reads it when there is no
        // pageindex in the query string.
        gvManage.PageIndex = e.NewPageIndex;
        BindClientItem();
    }

    /// <summary>
    /// 搜索按钮事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        BindClientItem();
    }

    /// <summary>
    /// 预约提醒是否处理返回前台显示
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected string GetResult(string value)
    {
        // "false" and "true" are matched without regard to case, so a boolean's "False" or "True"
        // is translated. Any other value is returned unchanged.
        string result = value;
        if (value.ToString().ToLower() == "false")
        {
            result = "未处理";
        }
        else if (value.ToString().ToLower() == "true")
        {
            result = "已处理";
        }
        return result;
    }
}
