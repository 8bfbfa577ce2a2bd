/*
 * Serves a member page for managing the current user's client service records: a filterable, paged
 * list, an add/edit form and a read-only detail view. Which of these is shown depends on the
 * TabMenu and action query values, and the shown panel's flag is kept in a cookie across
 * postbacks. Search filters are read from the query string first and from the search controls
 * otherwise. They are turned into a SQL WHERE fragment for paging and echoed into linkHead so that
 * paging links carry them. Ownership is checked through IsOwnItem before a record is loaded,
 * edited or bulk-deleted.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;
using MelneNex.Common;

public partial class Member_ClientRelation_ServiceManage : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Panel flag: "0" for the list or detail panel, "1" for the add/edit form; it is restored from
    /// a cookie on postback.
    /// </summary>
    public string m_flag = "0";
    /// <summary>
    /// Query-string tail rebuilt by GetQuery in each request; it stays empty in a request where
    /// GetQuery has not run, so links built from it then carry no filters.
    /// </summary>
    string linkHead = "";
    string tabMenu = ""; //标签参数(tabMnage-服务管理｜tabAdd-新增编辑)
    string actionTab = "";//(addinfo-新增)
    int serviceItemID = 0;
    #region 属性
    public string TabMenu
    {
        get
        {
            // When TabMenu is absent the getter returns whatever the field already holds, so a
            // value set through the setter survives.
            if (Request.QueryString["TabMenu"] != null)
            {
                tabMenu = Request.QueryString["TabMenu"].Trim();
            }
            return tabMenu;
        }
        set { tabMenu = value; }
    }
    public string ActionTab
    {
        get
        {
            // Unlike TabMenu, a missing action resets the field to empty, so the setter's value
            // never outlives a read.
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
    public int ServiceItemID
    {
        get { 
            if(Request.QueryString["serviceItemID"] !=null)
            {
                // Convert.ToInt32 throws FormatException on non-numeric text; a missing parameter
                // leaves the field at its last value, 0 by default.
                serviceItemID = Convert.ToInt32(Request.QueryString["serviceItemID"].Trim());
            }
            return serviceItemID; 
        }
        set { serviceItemID = value; }
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        // Checked on every request, postbacks included, before any panel or data binding.
        if (!OwnerPowerClientRelation(user.UserID))//验证菜单权限
        {
            WriteRightErrMsg();
        }
        // On first load, the panels, lists and grid are set up and the service time defaults to
        // now; an existing record is loaded only when serviceItemID is positive.
        if (!IsPostBack)
        {
            ShowPanelDisplay(TabMenu);//显示面板
            BindDropDownList();
            BindClientServiceItem();
            txtServiceTime.Text = DateTime.Now.ToString();

            if (ServiceItemID > 0)
                InitPage();
        }
        else
        {
            // Postbacks do not run ShowPanelDisplay, so the flag saved there is read back from the
            // cookie instead.
            m_flag = MelneNex.Common.Cookie.GetCookie("Contacter_m_flag");
        }
    }
    /// <summary>
    /// 显示面板
    /// </summary>
    protected void ShowPanelDisplay(string DisplayName)
    {
        // "tabMnage" shows the list, or the detail panel when action is checkinfo; "tabAdd" shows
        // the form titled by action; any other value leaves visibility alone but still saves the
        // current flag.
        switch (DisplayName)
        {
            case "tabMnage":
                m_flag = "0";
                phManage.Visible = true;
                phAddOrEdit.Visible = false;
                phCheck.Visible = false;
                if (ActionTab == "checkinfo")
                {
                    phManage.Visible = false;
                    phCheck.Visible = true;
                }
                break;
            case "tabAdd":
                m_flag = "1";
                phManage.Visible = false;
                phAddOrEdit.Visible = true;
                // The client picker script receives the text box's rendered client ID so it can
                // write the chosen client name into that box.
                showClient.Attributes.Add("onclick", "SelectKehu('" + txtClientName.ClientID + "');");
                if (ActionTab == "addinfo")
                {
                    lblAddOrEdit.Text = "添加服务记录";
                }
                else if (ActionTab == "editinfo")
                {
                    lblAddOrEdit.Text = "修改服务记录";
                }
                break;
            default:
                break;
        }
        MelneNex.Common.Cookie.SaveCookie("Contacter_m_flag", m_flag, 0, "");
    }
    #region 绑定列表
    /// <summary>
    /// 绑定下拉列表
    /// </summary>
    protected void BindDropDownList()
    {
        // The form lists and the search lists below read the same HL_ClientServiceItem fields and
        // differ only in the first flag passed.
        StaticFunApp.bindDataToDropDownList(ddlServiceType, "HL_ClientServiceItem", "ServiceType", true, false);
        StaticFunApp.bindDataToDropDownList(ddlServiceMode, "HL_ClientServiceItem", "ServiceMode", true, false);
        StaticFunApp.bindDataToDropDownList(ddlServiceResult, "HL_ClientServiceItem", "Result", true, false);
        StaticFunApp.bindDataToDropDownList(ddlTakeTime, "HL_ClientServiceItem", "TakeTime", true, false);  

        //查询
        StaticFunApp.bindDataToDropDownList(ddlSearchServiceType, "HL_ClientServiceItem", "ServiceType", false, false);
        StaticFunApp.bindDataToDropDownList(ddlSearchServiceMode, "HL_ClientServiceItem", "ServiceMode", false, false);
        StaticFunApp.bindDataToDropDownList(ddlSearchServiceResult, "HL_ClientServiceItem", "Result", false, false); 
    }
    /// <summary>
    /// 获得客户 服务信息
    /// </summary>
    protected ClientServiceItem GetClientServiceItem()
    {
        ClientServiceItem model = new ClientServiceItem();

        string serviceTitle = txtServiceTitle.Text;
        string clientName = hfClientName.Value;
        string contacterID = hfContacterID.Value;
        string serviceType = ddlServiceType.SelectedValue;
        string serviceMode = ddlServiceMode.SelectedValue;
        string serviceTime = txtServiceTime.Text;
        string takeTime = ddlTakeTime.SelectedValue;
        string serviceContent = txtServiceContent.Text;
        string result = ddlServiceResult.SelectedValue;
        string remark = txtRemark.Text;

        // The client is matched by name within the current user's clients; when no match is found,
        // ClientID keeps the model's default.
        MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetClientByClientName(clientName,user.UserID);

        if (client != null)
        {
            model.ClientID = client.ClientID;
        }
        model.ContacterID = 0;
        if (!string.IsNullOrEmpty(contacterID))
        {
            // An empty hidden contacter value leaves ContacterID at 0; non-numeric text makes
            // Convert.ToInt32 throw.
            model.ContacterID = Convert.ToInt32(contacterID);
        }
        model.ServiceTitle = serviceTitle;
        model.ServiceType = serviceType;
        model.ServiceMode = serviceMode;
        // Throws FormatException if the service time text cannot be parsed as a date.
        model.ServiceTime = Convert.ToDateTime(serviceTime);
        model.TakeTime = takeTime;
        model.ServiceContent = serviceContent;
        if(string.IsNullOrEmpty(result)) 
        {
            // An empty result selection is stored as "Result_no" rather than an empty string.
            result = "Result_no";
        }
        model.ServiceResult = result;
        model.Remark = remark;
        model.ServicePoint = 0;//积分
        model.Processor =user.UserName;//处理人 
        model.Inputer = user.UserName;//录入人

        return model;
    }
    private bool CheckInput()
    {
        // Returns true in every case; the parsed dates are not compared, so a value that fails to
        // parse throws instead of returning false.
        bool result = true;
        if (!string.IsNullOrEmpty(txtServiceTime.Text.Trim()))//服务时间
        {
            DateTime time = DateTime.Now;
            DateTime beginTime = Convert.ToDateTime(time.ToString("yyyy-MM-dd"));
            DateTime inputTime = Convert.ToDateTime(txtServiceTime.Text.Trim());
        }
        return result;
    }
    #endregion
    #region 修改 详细 绑定
    /// <summary>
    /// 初始化服务记录
    /// </summary>
    protected void InitPage()
    {
        ClientServiceItem model = MelneNex.Data.Bll.BLLInstance.BllClientServiceItem.GetModel(ServiceItemID);
        // Loading happens only when the record exists and belongs to one of the current user's
        // clients; otherwise every control keeps its default.
        if (model != null && IsOwnItem(ServiceItemID))
        {
            MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetModel(Convert.ToInt32(model.ClientID));
            if(client!=null)
            {
                // The name goes to the hidden field read by GetClientServiceItem, the form text
                // box and the detail label, so a save without changes keeps the same client.
                string name = client.ClientName;
                hfClientName.Value = name;
                txtClientName.Text = name;
                lblClientName.Text = name;
            }
            
            MelneNex.Data.Model.ClientContacter ContacterModel = MelneNex.Data.Bll.ClientContacter.instance.GetModel(Convert.ToInt32(model.ContacterID));
            // A contacter ID of 0 means none, so the label is filled only for a real contacter.
            if(model.ContacterID != 0 && ContacterModel != null)
            {
                lblContacter.Text = ContacterModel.TrueName;
            }
            hfContacterID.Value = model.ContacterID.ToString();
            StaticFunApp.ddlSelect(ddlContacter,model.ContacterID.ToString());

            // The form controls are filled for editing and the labels below for the detail view,
            // so one call serves both panels.
            txtServiceTitle.Text = model.ServiceTitle;
            StaticFunApp.ddlSelect(ddlServiceType, model.ServiceType);
            StaticFunApp.ddlSelect(ddlServiceMode, model.ServiceMode);
            txtServiceTime.Text = model.ServiceTime.ToString();
            StaticFunApp.ddlSelect(ddlTakeTime, model.TakeTime);
            txtServiceContent.Text = model.ServiceContent;
            StaticFunApp.ddlSelect(ddlServiceResult, model.ServiceResult);
            txtRemark.Text = model.Remark;

            lblServiceTitle.Text = model.ServiceTitle;
            // Stored values are dictionary keys; the labels show their display text through
            // GetDictionaryTitle.
            lblServiceType.Text = GetDictionaryTitle(model.ServiceType);
            lblServiceMode.Text = GetDictionaryTitle(model.ServiceMode);
            lblServiceTime.Text = model.ServiceTime.ToString();
            lblTakeTime.Text = GetDictionaryTitle(model.TakeTime);
            lblServiceContent.Text = model.ServiceContent;
            lblServiceResult.Text = GetDictionaryTitle(model.ServiceResult);
            lblRemark.Text = model.Remark;
            lblInputer.Text = model.Inputer;
            
        }
    }
    #endregion
    #region 数据保存
    /// <summary>
    /// 添加客户 服务信息
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (Page.IsValid)
        {
            // CheckInput returns true whenever it returns at all, so in practice only Page.IsValid
            // gates the save.
            if (CheckInput() == true)
            {
                string url = "ServiceManage.aspx?TabMenu=tabMnage";
                MelneNex.Data.Model.ClientServiceItem model = GetClientServiceItem();
                // Add or update is decided by the action query value; any other value builds the
                // model and then does nothing.
                if (ActionTab == "addinfo")
                {
                    int itemID = MelneNex.Data.Bll.BLLInstance.BllClientServiceItem.Add(model);
                    if (itemID > 0)
                    {
                        WriteSuccessMsg("", "添加服务记录信息成功！", url);
                    }
                    else
                    {
                        WriteErrMsg("", "添加服务记录信息失败！", "");
                        return;
                    }
                }
                else if (ActionTab == "editinfo")
                {
                    // The record ID comes from the query string, so the ownership check is needed
                    // before Update can touch another user's record.
                    model.ItemID = Convert.ToInt32(ServiceItemID);
                    if (!IsOwnItem(model.ItemID))
                    {
                        WriteErrMsg("", "更新服务记录信息失败！", "");
                        return;
                    }
                    bool result = MelneNex.Data.Bll.BLLInstance.BllClientServiceItem.Update(model);
                    if (result)
                    {
                        WriteSuccessMsg("", "更新服务记录信息成功！", url);
                    }
                    else
                    {
                        WriteErrMsg("", "更新服务记录信息失败！", "");
                        return;
                    }

                }
            }
        }
    }

    #endregion
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // linkHead is filled only by GetQuery within the same request, so this back link carries
        // the filters only if GetQuery ran earlier in the request.
        string Url = "ServiceManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex";
        Response.Redirect(Url);
    }

    protected string GetDictionaryTitle(string fieldValue)
    { 
        // An unknown key gives an empty title rather than null.
        string title = "";
        MelneNex.Data.Model.Dictionary model = MelneNex.Data.Bll.Dictionary.instance.GetDictionary(fieldValue);
        if (model != null) {
            title = model.FieldText;  
        }
        return title;
    }

    #region 服务记录 列表
    /// <summary>
    /// 获取客户服务记录 
    /// </summary>
    protected void BindClientServiceItem()
    {
        // GetQuery must run before GetQueryByOrder because it copies query-string filters into
        // ddlDate and the time boxes, which GetQueryByOrder then reads.
        string strWhere = GetQuery();
        string byOrder = GetQueryByOrder();
        
        int PageIndex = gvManage.PageIndex;
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            // A pageindex of 0 is raised to 1, so paging from the query string is 1-based.
            PageIndex = MelneNex.Common.Fetch.GetID("pageindex");
            if (PageIndex == 0) PageIndex = 1;
        }
        // The join limits rows to clients owned by the current user; the filters from GetQuery
        // begin with "and" so they can be appended straight after this clause.
        string strFrom = " from HL_Client as c,HL_ClientServiceItem as s where s.ClientID=c.ClientID and c.Owner=" + user.UserID + " ";
        int PageSize = gvManage.PageSize;
        MelneNex.Data.Bll.ClientByPage clientByPage = new MelneNex.Data.Bll.ClientByPage();

        // The count uses the same FROM and WHERE as the page query, so the pager total matches the
        // rows being paged.
        int RecordCount = clientByPage.GetListCount("select count(*)" + strFrom + strWhere); ;//总记录数
        // Row range of the requested page, inclusive: with PageIndex 3 and PageSize 20, start is
        // 41 and end is 60.
        int start = (PageIndex - 1) * PageSize + 1;
        int end = PageIndex * PageSize;
        // Row numbers follow the chosen sort order, so the start..end window on column "row" picks
        // one page in that order.
        string orderby = "ROW_NUMBER() OVER ("+byOrder+") as row,c.ClientName,s.* ";

        string sq = "select " + orderby + strFrom + strWhere;

        DataTable dt = clientByPage.GetListPage(sq,"row", start, end);

        gvManage.DataSource = dt;
        gvManage.DataBind();

        // The pager appends page numbers to this URL, which ends in "&pageindex" and carries the
        // filters gathered in linkHead.
        string strUrl="ServiceManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex";
        ltrPagePanel.Text = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(PageIndex, PageSize, RecordCount, "条记录&nbsp;&nbsp;每页&nbsp;" + PageSize + "&nbsp;条记录", strUrl);

    }
    /// <summary>
    /// SQL 字符串转义
    /// </summary>
    private static string SqlSafe(string value)
    {
        // Doubles each single quote so the value stays inside the quoted SQL literal it is put
        // into; null is returned unchanged.
        return value == null ? value : value.Replace("'", "''");
    }
    /// <summary>
    /// 服务记录是否属于当前用户的客户
    /// </summary>
    private bool IsOwnItem(int itemID)
    {
        MelneNex.Data.Bll.ClientByPage clientByPage = new MelneNex.Data.Bll.ClientByPage();
        // Returns true only when the item joins to a client owned by the current user; a
        // nonexistent ID counts 0 and gives false.
        return clientByPage.GetListCount("select count(*) from HL_Client as c,HL_ClientServiceItem as s where s.ClientID=c.ClientID and c.Owner=" + user.UserID + " and s.ItemID=" + itemID) > 0;
    }
    /// <summary>
    /// 管理列表 查询条件
    /// </summary>
    protected string GetQuery()
    {
        string queryString = "";
        #region 服务时间
        // Each filter below follows the same pattern: a query-string value wins and is copied back
        // into its control, otherwise the control's value is used. A non-empty result then adds a
        // SQL condition and a matching linkHead parameter.
        string cautionTime = MelneNex.Common.Fetch.Get("ServiceTime");
        if (!string.IsNullOrEmpty(cautionTime))
        {
            StaticFunApp.ddlSelect(ddlDate, cautionTime);
        }
        else
        {
            cautionTime = ddlDate.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(cautionTime))
        {
            switch(cautionTime)
            {
                case "10":
                    // Keeps records whose service date falls from ten days before today up to
                    // today, counting calendar-day boundaries.
                    queryString += " and (DATEDIFF(DD,ServiceTime,GETDATE())>=0 and DATEDIFF(DD,ServiceTime,GETDATE())<=10)";
                    break;
                case "30":
                    // Spans one month back to one month ahead of now; a record dated next week
                    // matches as well as one from three weeks ago.
                    queryString += " and (ServiceTime>=DATEADD(MM,-1,GETDATE()) and ServiceTime<=DATEADD(MM,1,getdate()))";
                    break;
                case "month":
                    // A month difference of 0 means the same calendar month and year as today.
                    queryString += " and (DATEDIFF(MM,ServiceTime,GETDATE())=0)";
                    break;
            }
            // The value is echoed into linkHead even when it matches none of the cases above and
            // adds no condition.
            linkHead += "&ServiceTime=" + cautionTime;
        }
        #endregion
        #region 服务类型
        string serviceType = MelneNex.Common.Fetch.Get("ServiceType");
        if (!string.IsNullOrEmpty(serviceType))
        {
            StaticFunApp.ddlSelect(ddlSearchServiceType, serviceType);
        }
        else
        {
            serviceType = ddlSearchServiceType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(serviceType))
        {
            queryString = queryString + " and ServiceType='" + SqlSafe(serviceType) + "'";
            linkHead += "&ServiceType=" + serviceType;
        }
        #endregion
        #region 服务方式
        string serviceMode = MelneNex.Common.Fetch.Get("ServiceMode");
        if (!string.IsNullOrEmpty(serviceMode))
        {
            StaticFunApp.ddlSelect(ddlSearchServiceMode, serviceMode);
        }
        else
        {
            serviceMode = ddlSearchServiceMode.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(serviceMode))
        {
            queryString = queryString + " and ServiceMode='" + SqlSafe(serviceMode) + "'";
            linkHead += "&ServiceMode=" + serviceMode;
        }
        #endregion
        #region 服务结果
        string serviceResult = MelneNex.Common.Fetch.Get("ServiceResult");
        if (!string.IsNullOrEmpty(serviceResult))
        {
            StaticFunApp.ddlSelect(ddlSearchServiceResult, serviceResult);
        }
        else
        {
            serviceResult = ddlSearchServiceResult.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(serviceResult))
        {
            queryString = queryString + " and ServiceResult='" + SqlSafe(serviceResult) + "'";
            linkHead += "&ServiceResult=" + serviceResult;
        }
        #endregion
        #region 服务时间值
        string beginTime = MelneNex.Common.Fetch.Get("BeginTime");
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
            // A difference of 0 or less from the service date to the begin date keeps records on
            // or after the begin date, compared by day.
            queryString = queryString + " and DATEDIFF(DD, ServiceTime,'" + SqlSafe(beginTime) + "')<=0";
            linkHead += "&BeginTime=" + beginTime;
        }

        string endTime = MelneNex.Common.Fetch.Get("EndTime");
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
                // Both texts are parsed here, so an unparsable date throws before the condition is
                // added.
                if (Convert.ToDateTime(beginTime) > Convert.ToDateTime(endTime))
                {
                    WriteErrMsg("", MelneNex.Common.Language.Get("Common/DateTimeErr"),"");
                }
            }
            // Keeps records on or before the end date by day.
            queryString = queryString + "and DATEDIFF(DD, ServiceTime,'" + SqlSafe(endTime) + "')>=0";
            linkHead += "&EndTime=" + endTime;
        }
        #endregion
        #region 客户
        string clientName = MelneNex.Common.Fetch.Get("KeHuName");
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
            // A substring match on the client name; the % wildcards wrap the escaped text.
            queryString = queryString + " and c.ClientName like '%" + SqlSafe(clientName) + "%'";
            linkHead += "&KeHuName=" + clientName;
        }
        #endregion
        #region 服务标题
        string serviceTitle = MelneNex.Common.Fetch.Get("ServiceTitle");
        if (!string.IsNullOrEmpty(serviceTitle))
        {
            txtSearchServiceTitle.Text = serviceTitle;
        }
        else
        {
            serviceTitle = txtSearchServiceTitle.Text;
        }
        if (!string.IsNullOrEmpty(serviceTitle))
        {
            queryString = queryString + " and ServiceTitle like '%" + SqlSafe(serviceTitle) + "%'";
            linkHead += "&ServiceTitle=" + serviceTitle;
        }
        #endregion

        return queryString;
    }
    private string GetQueryByOrder()
    {
        // Newest records first by default; any date filter switches the sort to service time,
        // newest first.
        string orderBy = "order by s.ItemID desc";
        string cautionTime = ddlDate.SelectedValue.Trim();
        if (!string.IsNullOrEmpty(cautionTime))
        {
            orderBy = "order by s.ServiceTime desc"; 
        }
        string beginTime = txtBeginTime.Text.Trim();
        string endTime = txtEndTime.Text.Trim();
        if (!string.IsNullOrEmpty(beginTime) || !string.IsNullOrEmpty(endTime))
        {
            orderBy = "order by s.ServiceTime desc"; 
        }

        return orderBy;
    }
    /// <summary>
    /// 鼠标
    /// </summary>
    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The row's current background is kept in the page-level script variable c on hover so
            // the mouse-out handler can restore it.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }
    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gvManage.PageIndex = e.NewPageIndex;
        // The new page index is used as PageIndex in BindClientServiceItem unless a pageindex
        // query value overrides it.
        BindClientServiceItem();
    }
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string cmdName = e.CommandName;
        if (cmdName == "MoreDelete")
        {
            // The selected IDs arrive as a comma-separated list from the IdSelect form or query
            // value.
            string deleteString = MelneNex.Common.Text.CheckNumList(MelneNex.Common.Fetch.GetOrPost("IdSelect"));
            string Gid = "";
            if (deleteString != "")
            {
                bool isOk = false;
                Gid = deleteString;
                foreach (string id in Gid.Split(','))
                {
                    int ownID;
                    // Each ID is parsed and checked for ownership on its own, so IDs that belong
                    // to other users' clients are skipped.
                    if (int.TryParse(id, out ownID) && IsOwnItem(ownID))
                    {
                        // isOk ends up holding only the result of the last ID that passed the
                        // checks.
                        isOk = MelneNex.Data.Bll.BLLInstance.BllClientServiceItem.DeleteList(id);
                    }
                }
                if (isOk)
                {
                    WriteErrMsg("", "批量信息删除成功！", "ServiceManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex");
                }
            }
            else
            {
                WriteErrMsg("", "请选您要删除的信息", "");
            }
        }
        else if (cmdName == "CheckInfo")
        {
            string itemID = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(itemID))
            {
                // Detail and edit both reload the page with the record ID in the query string, so
                // InitPage fills the controls on the fresh load.
                Response.Redirect("ServiceManage.aspx?TabMenu=tabMnage&action=checkinfo&serviceItemID=" + itemID);
            }
        }
        else if (cmdName == "EditInfo")
        {
            string itemID = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(itemID))
            {
                Response.Redirect("ServiceManage.aspx?TabMenu=tabAdd&action=editinfo&serviceItemID=" + itemID);
            }
        }
        else if (cmdName == "DelInfo")
        {
            string itemID = e.CommandArgument.ToString();
            // The record is deleted only if GetModel finds it; Convert.ToInt32 throws on a
            // non-numeric argument.
            MelneNex.Data.Model.ClientServiceItem model = MelneNex.Data.Bll.BLLInstance.BllClientServiceItem.GetModel(Convert.ToInt32(itemID));
            bool result = false;
            if (model != null)
            {
                
                 result = MelneNex.Data.Bll.BLLInstance.BllClientServiceItem.Delete(Convert.ToInt32(itemID));
                 if (result)
                 {
                     WriteErrMsg("", "删除成功！", "ServiceManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex");
                 }
            }
        }
        // Runs after every command, so the grid is rebound even when no redirect happened.
        BindClientServiceItem();
    }
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        // Resets the flag to the list panel, then rebinds with the current search controls;
        // query-string filters still take precedence inside GetQuery.
        m_flag = "0";
        BindClientServiceItem();
    }
    #endregion
}
