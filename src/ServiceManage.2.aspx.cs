/*
 * Admin page for client service records with two panels, chosen by the "action" query value on
 * first load. The default list panel takes filters from the query string on first load, or from
 * the search controls on postback. GetQuery turns the filters into a SQL condition and appends the
 * same values to linkHead, so page links repeat the search. BindClientServiceItem counts matching
 * rows, fetches one page through a ROW_NUMBER window, and builds the page links. With action
 * "checkinfo", one record is shown read-only, with its dictionary codes turned into display text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

public partial class Admin_Admin_Client_ServiceManage : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Filled only by GetQuery with "&amp;Name=value" pairs, which are then appended to beforeUrl
    /// to form the page links.
    /// </summary>
    private string linkHead = "";
    /// <summary>
    /// Base address for the page links; the filters in linkHead and "&amp;pageindex" are added
    /// after it.
    /// </summary>
    string beforeUrl = "Admin_Client_ServiceManage.aspx?MenuID=2&MenuName=客户管理&FileName=服务记录管理";
    private string actionTab = "";
    private int serviceItemID = 0;
    #region  执行页逻辑
    /// <summary>
    /// The getter re-reads the "action" query value each time and overwrites the field, so a value
    /// given to the setter does not survive the next get.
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
        set
        {
            actionTab = value;
        }
    }

    /// <summary>
    /// When "serviceItemID" is in the query string, it is parsed on every get, and a non-numeric
    /// value throws. Without it, the last set value is returned, which is 0 by default.
    /// </summary>
    public int ServiceItemID
    {
        get
        {
            if (Request.QueryString["serviceItemID"] != null)
            {
                serviceItemID = Convert.ToInt32(Request.QueryString["serviceItemID"].Trim());
            }
            return serviceItemID;
        }
        set
        {
            serviceItemID = value;
        }
    }
    #endregion 
    protected void Page_Load(object sender, EventArgs e)
    {
        // Permission 44 is required; otherwise an access entry is logged and the rights error
        // message is written.
        if (!admin.CheckAdminPower(44))
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_Client_ServiceManage");
            WriteRightErrMsg();
        }
        // The panel is chosen only on the first load; postbacks from the search button or the
        // pager rebind through their own handlers.
        if (!IsPostBack)
        {
            ShowPanelDisplay(ActionTab);
        }
    }

    protected void ShowPanelDisplay(string DisplayName)
    {
        switch (DisplayName)
        {
            // The detail panel is filled only for a positive ID; otherwise its labels keep their
            // markup defaults.
            case "checkinfo":
                #region 查看服务记录信息
                {
                    pnlManage.Visible = false;                    
                    pnlCheckInfo.Visible = true;

                    if (ServiceItemID > 0)
                    {
                        InitPage();
                    }
                }
                #endregion 

                break;
            // Any other action, the empty one included, shows the list.
            default:
                #region 服务记录列表
                {
                    pnlManage.Visible = true;                    
                    pnlCheckInfo.Visible = false;

                    // The drop-downs must be bound before BindClientServiceItem, because GetQuery
                    // selects items in them that match query-string values.
                    BindDropDownList();
                    BindClientServiceItem();
                }
                #endregion 
                break;
        }
    }

    protected void BindDropDownList()
    {
        //服务类型
        StaticFunApp.bindDataToDropDownList(ddlSearchServiceType, "HL_ClientServiceItem", "ServiceType", false, false);
        //服务方式
        StaticFunApp.bindDataToDropDownList(ddlSearchServiceMode, "HL_ClientServiceItem", "ServiceMode", false, false);
        //服务结果
        StaticFunApp.bindDataToDropDownList(ddlSearchServiceResult, "HL_ClientServiceItem", "Result", false, false);
    }

    /// <summary>
    /// 初始化页面，根据所访问的菜单，绑定不同数据
    /// </summary>
    protected void InitPage()
    {
        // When the record is missing, nothing is filled. Client and contacter are looked up by
        // Convert.ToInt32 of the stored IDs, and their labels stay unchanged if no match is found.
        ClientServiceItem model = BLLInstance.BllClientServiceItem.GetModel(ServiceItemID);
        if (model != null)
        {
            // 客户基本信息
            MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetModel(Convert.ToInt32(model.ClientID));
            if (client != null)
            {
                string cName = client.ClientName;
                lblClientName.Text = cName;
            }

            // 联系人基本信息
            MelneNex.Data.Model.ClientContacter contacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(Convert.ToInt32(model.ContacterID));
            if (contacter != null)
            {
                lblContacter.Text = contacter.TrueName;
            }
            //基本信息
            lblServiceTitle.Text = model.ServiceTitle;
            // Coded fields hold dictionary keys, shown here as their dictionary text.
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

    /// <summary>
    /// Returns the dictionary entry's FieldText for the given key, or "" when no entry is found.
    /// </summary>
    protected string GetDictionaryTitle(string fieldValue)
    {
        string fdText = "";

        MelneNex.Data.Model.Dictionary dic = MelneNex.Data.Bll.Dictionary.instance.GetDictionary(fieldValue);
        if (dic != null)
        {
            fdText = dic.FieldText;
        }

        return fdText;
    }

    /// <summary>
    /// 绑定服务记录分页
    /// </summary>
    protected void BindClientServiceItem()
    {
        //查询条件
        string query = GetQuery();
        //排序
        string orderby = GetQueryByOrder();
        //当前页
        int currPage = gvManage.PageIndex;
        // A "pageindex" query value overrides the grid's own index, and a value of 0 is treated as
        // page 1.
        if (Fetch.Get("pageindex") != null)
        {
            currPage = Fetch.GetID("pageindex");
            if (currPage == 0)
            {
                currPage = 1;
            }
        }

        // Shared FROM and join clause; every fragment from GetQuery starts with "and", so it can
        // be appended directly after it.
        string str = " from HL_Client as c,HL_ClientServiceItem as s where s.ClientID=c.ClientID ";

        //每页显示数
        int perpage = gvManage.PageSize;

        MelneNex.Data.Bll.ClientByPage bll = new MelneNex.Data.Bll.ClientByPage();
        // The total count uses the same filter as the page query and feeds the page links.
        string cnsql = "select count(*)" + str + query;
        int totalcount = bll.GetListCount(cnsql);

        // One-based row bounds: for page 3 with 10 rows per page, rows 21 to 30 are fetched.
        int startIndex = (currPage - 1) * perpage + 1;
        int endIndex = currPage * perpage;
        //查询条件
        string searchField = "ROW_NUMBER() OVER (" + orderby + ") as row,c.ClientName,s.* ";
        //查询所有数据
        string sql = "select " + searchField + str + query;

        // 自定义列表查询
        DataTable list = bll.GetListPage(sql, "row", startIndex, endIndex);
        gvManage.DataSource = list;
        gvManage.DataBind();

        //生成页码
        CurrPageLinks cpl = new CurrPageLinks();
        // Because the link base carries every filter, following a page link reloads the page and
        // GetQuery rebuilds the same condition from the query string.
        string nexturl = beforeUrl + linkHead + "&pageindex";
        ltrPagePanel.Text = cpl.CurrPageLink(currPage, perpage, totalcount, "条记录&nbsp;&nbsp;每页&nbsp;" + perpage + "&nbsp;条记录", nexturl);
    }

    /// <summary>
    /// Doubles single quotes so the value stays inside a SQL string literal, for example O'Brien
    /// becomes O''Brien; null gives "".
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }

    /// <summary>
    /// 查询条件
    /// </summary>
    /// <returns>查询条件sql字符串</returns>
    protected string GetQuery()
    {
        // Each filter follows the same pattern. On first load the value is read from the query
        // string and copied into its control; on postback the query string is ignored and the
        // control is read. A non-empty value adds a condition and a link pair.
        string strWhere = "";

        //服务时间

        string serviceTime = IsPostBack ? null : Fetch.Get("ServiceTime");
        if (!string.IsNullOrEmpty(serviceTime))
        {
            int currentIndex = 0;
            // Selects the drop-down item that matches the query value. If none matches, nothing is
            // selected, but the value is still used below.
            while (currentIndex < ddlDate.Items.Count)
            {
                if (ddlDate.Items[currentIndex].Value == serviceTime)
                {
                    ddlDate.Items[currentIndex].Selected = true;
                    break;
                }
                currentIndex++;
            }
        }
        else
        {
            serviceTime = ddlDate.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(serviceTime))
        {
            // "10" keeps records from 0 to 10 days before today. "30" keeps records from one month
            // before now to one month after. "month" keeps the current calendar month. Any other
            // value adds no condition, but it is still carried in the links.
            switch (serviceTime)
            {
                case "10":
                    //近10天记录
                    strWhere += " and (DATEDIFF(DD,ServiceTime,GETDATE())>=0 and DATEDIFF(DD,ServiceTime,GETDATE())<=10)";
                    break;
                case "30":
                    strWhere += " and (ServiceTime>=DATEADD(MM,-1,GETDATE()) and ServiceTime<=DATEADD(MM,1,getdate()))";
                    break;
                case "month":
                    strWhere += " and (DATEDIFF(MM,ServiceTime,GETDATE())=0)";
                    break;
            }
            linkHead += "&ServiceTime=" + HttpUtility.UrlEncode(serviceTime);
        }


        //服务类型
        string serviceType = IsPostBack ? null : Fetch.Get("ServiceType");
        if (!string.IsNullOrEmpty(serviceType))
        {
            int currentIndex = 0;
            while (currentIndex < ddlSearchServiceType.Items.Count)
            {
                if (ddlSearchServiceType.Items[currentIndex].Value == serviceType)
                {
                    ddlSearchServiceType.Items[currentIndex].Selected = true;
                    break;
                }
                currentIndex++;
            }
        }
        else
        {
            serviceType = ddlSearchServiceType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(serviceType))
        {
            // Type, mode and result are compared exactly against the chosen dictionary value.
            strWhere += " and ServiceType='" + SqlText(serviceType) + "'";
            linkHead += "&ServiceType=" + HttpUtility.UrlEncode(serviceType);
        }

        //服务方式
        string serviceMode = IsPostBack ? null : Fetch.Get("ServiceMode");
        if (!string.IsNullOrEmpty(serviceMode))
        {
            int currentIndex = 0;
            while (currentIndex < ddlSearchServiceMode.Items.Count)
            {
                if (ddlSearchServiceMode.Items[currentIndex].Value == serviceMode)
                {
                    ddlSearchServiceMode.Items[currentIndex].Selected = true;
                    break;
                }
                currentIndex++;
            }
        }
        else
        {
            serviceMode = ddlSearchServiceMode.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(serviceMode))
        {
            strWhere += " and ServiceMode='" + SqlText(serviceMode) + "'";
            linkHead += "&ServiceMode=" + HttpUtility.UrlEncode(serviceMode);
        }

        //服务结果
        string serviceResult = IsPostBack ? null : Fetch.Get("ServiceResult");
        if (!string.IsNullOrEmpty(serviceResult))
        {
            int currentIndex = 0;
            while (currentIndex < ddlSearchServiceResult.Items.Count)
            {
                if (ddlSearchServiceResult.Items[currentIndex].Value == serviceResult)
                {
                    ddlSearchServiceResult.Items[currentIndex].Selected = true;
                    break;
                }
                currentIndex++;
            }
        }
        else
        {
            serviceResult = ddlSearchServiceResult.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(serviceResult))
        {
            strWhere += " and ServiceResult='" + SqlText(serviceResult) + "'";
            linkHead += "&ServiceResult=" + HttpUtility.UrlEncode(serviceResult);
        }

        //服务时间区间
        //--开始时间
        string startTime = IsPostBack ? null : Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(startTime))
        {
            txtBeginTime.Text = startTime;
        }
        else
        {
            startTime = txtBeginTime.Text;
        }
        if (!string.IsNullOrEmpty(startTime))
        {
            // DATEDIFF(DD, ServiceTime, start) <= 0 keeps records whose day is on or after the
            // start day.
            strWhere += " and DATEDIFF(DD, ServiceTime,'" + SqlText(startTime) + "')<=0";
            linkHead += "&BeginTime=" + HttpUtility.UrlEncode(startTime);
        }
        //--结束时间
        string endTime = IsPostBack ? null : Fetch.Get("EndTime");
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
            if (!string.IsNullOrEmpty(startTime))
            {
                //从前端获得日期进行比较
                DateTime beginDate, endDate;
                // When both dates are given, an unparsable date or a start later than the end
                // produces the date error message.
                if (!DateTime.TryParse(startTime, out beginDate) || !DateTime.TryParse(endTime, out endDate) || beginDate > endDate)
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");//开始时间不能大于结束时间
                }
            }
            // DATEDIFF(DD, ServiceTime, end) >= 0 keeps records whose day is on or before the end
            // day.
            strWhere += "and DATEDIFF(DD, ServiceTime,'" + SqlText(endTime) + "')>=0";
            linkHead += "&EndTime=" + HttpUtility.UrlEncode(endTime);
        }

        //客户名
        string clientName = IsPostBack ? null : Fetch.Get("KeHuName");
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
            // Matches the name anywhere in the text; % and _ typed by the user act as LIKE
            // wildcards.
            strWhere += " and c.ClientName like '%" + SqlText(clientName) + "%'";
            linkHead += "&KeHuName=" + HttpUtility.UrlEncode(clientName);
        }
        //服务标题
        string serviceTitle = IsPostBack ? null : Fetch.Get("ServiceTitle");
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
            strWhere += " and ServiceTitle like '%" + SqlText(serviceTitle) + "%'";
            linkHead += "&ServiceTitle=" + HttpUtility.UrlEncode(serviceTitle);
        }

        return strWhere;
    }
    /// <summary>
    /// 排序
    /// </summary>
    /// <returns>排序sql字符串</returns>
    private string GetQueryByOrder()
    {
        // By default the newest item ID comes first. Any time filter switches to newest service
        // time first. Only the controls are read, so on a first load from a page link this depends
        // on GetQuery having already copied the query values into them.
        string strOrderby = "order by s.ItemID desc";

        string serviceTime = ddlDate.SelectedValue.Trim();
        if (!string.IsNullOrEmpty(serviceTime))
        {
            strOrderby = "order by s.ServiceTime desc";
        }
        string startTime = txtBeginTime.Text.Trim();
        string endTime = txtEndTime.Text.Trim();
        if (!string.IsNullOrEmpty(startTime) || !string.IsNullOrEmpty(endTime))
        {
            strOrderby = "order by s.ServiceTime desc";
        }

        return strOrderby;
    }

    /// <summary>
    /// 格式化dataGrid
    /// </summary>
    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the hover highlight; header and footer rows are skipped.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }
    /// <summary>
    /// The grid's index is stored before rebinding, so BindClientServiceItem reads the new page
    /// when "pageindex" is absent.
    /// </summary>
    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gvManage.PageIndex = e.NewPageIndex;
        BindClientServiceItem();
    }
    /// <summary>
    /// On this postback, all filters are read from the controls, not from the query string.
    /// </summary>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        BindClientServiceItem();
    }

}
