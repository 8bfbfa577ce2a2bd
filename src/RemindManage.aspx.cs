/*
 * A member page for the signed-in user's client reminder records: it lists them in a filtered,
 * paged grid and shows one in detail, and it adds, edits, deletes and marks them as handled.
 * Page_Load checks the client-relation right first. On the first request it picks the panel from
 * the TabMenu query value, binds the lists, and fills the form when RemindId is given. GetQuery
 * builds the SQL filter and also adds each active filter to linkHead, so BindClientItem calls it
 * before it builds the pager link. Saving reads the form through GetClientRemindItem, which may
 * also send email or SMS, and then adds or updates according to the action query value.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls; 
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;


public partial class Member_ClientRelation_RemindManage : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Tab flag: "0" for the list tab and "1" for the add/edit tab. ShowPanelDisplay sets it and
    /// saves it in the Contacter_m_flag cookie, and Page_Load reads it back from there on postback.
    /// </summary>
    public string m_flag = "0";

    /// <summary>
    /// Query-string fragment of the active filters, for example "&amp;RemindTime=10&amp;Status=0".
    /// It is empty until GetQuery runs in the current request, and paging, return and redirect
    /// links add it so they keep the filters.
    /// </summary>
    private string linkHead = "";
    private string tabMenu = "";
    private string actionTab = "";
    private int remindId = 0;

    #region 属性
    /// <summary>
    /// Returns the trimmed TabMenu query value when there is one, otherwise the last stored value,
    /// which starts empty. An empty value matches no case in ShowPanelDisplay.
    /// </summary>
    public string TabMenu
    {
        get
        {
            if (Request.QueryString["TabMenu"] != null)
            {
                tabMenu = Request.QueryString["TabMenu"].Trim();
            }
            return tabMenu;
        }
        set { tabMenu = value; }
    }

    /// <summary>
    /// Unlike TabMenu, this getter resets the field to empty when the action key is absent, so a
    /// value assigned through the setter does not survive the next read.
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
    /// Returns 0 when the key is absent, and Page_Load treats 0 as "no record to load". Non-numeric
    /// or empty text makes Convert.ToInt32 throw FormatException.
    /// </summary>
    public int RemindId
    {
        get
        {
            if (Request.QueryString["RemindId"] != null)
            {
                remindId = Convert.ToInt32(Request.QueryString["RemindId"].Trim());
            }
            return remindId;
        }
        set { remindId = value; }
    }
    #endregion



    #region Page_load

    protected void Page_Load(object sender, EventArgs e)
    {

        // Users without client-relation rights get the inherited rights error message.
        if (!OwnerPowerClientRelation(user.UserID))
        {
            WriteRightErrMsg();
        }
        // Binding runs only on the first request. On postback the controls keep their posted and
        // view-state values, and binding again here would replace what the user entered.
        if (!IsPostBack)
        {
            ShowPanelDisplay(TabMenu);
            BindDropDownList();
            BindClientItem();

            // A positive id comes from the view or edit links that Button_Command builds. InitPage
            // fills both the edit controls and the read-only labels.
            if (RemindId > 0)
            {
                InitPage();            
            }           

        }
        else
        {
            // Restores the tab flag that ShowPanelDisplay saved on the first request.
            m_flag = MelneNex.Common.Cookie.GetCookie("Contacter_m_flag");
        }
    }

    #endregion

    #region 显示所对应的选项卡
    /// <summary>
    /// "tabMnage" shows the list, or the detail panel when the action is checkinfo. "tabAdd" shows
    /// the add/edit form and sets its heading from the action. Any other name leaves the panels as
    /// declared and m_flag at "0", and the flag is saved to the cookie in every case.
    /// </summary>
    protected void ShowPanelDisplay(string DisplayName)
    {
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
                // The picker button passes the rendered ClientID of the text box to the
                // client-side SelectKehu, so the script can find that box.
                showClient.Attributes.Add("onclick", "SelectKehu('" + txtClientName.ClientID + "');");
                
                if (ActionTab == "addinfo")
                {
                    lblAddOrEdit.Text = "添加预约提醒记录";                
                }
                else if (ActionTab == "editinfo") 
                { 
                    lblAddOrEdit.Text = "修改预约提醒记录"; 
                }
                break;
        }
        MelneNex.Common.Cookie.SaveCookie("Contacter_m_flag", m_flag, 0, "");

    }

    #endregion

    #region 绑定下拉条件菜单

    protected void BindDropDownList()  
    {
        // Fills the relation-type list from dictionary entries keyed by table HL_ClientAnnal and
        // field RelationType.
        StaticFunApp.bindDataToDropDownList(ddlRelationType, "HL_ClientAnnal", "RelationType", true, false);  //客户关系类型
    }

    //绑定数据字典表
    protected string GetDictionaryTitle(string fieldValue)
    {
        // Maps a stored dictionary value to its display text and returns "" when no entry matches.
        // InitPage uses it for the relation-type label.
        string fieldTitle = "";
        MelneNex.Data.Model.Dictionary model = MelneNex.Data.Bll.Dictionary.instance.GetDictionary(fieldValue);
        if (model != null) 
        {
            fieldTitle = model.FieldText;
        }
        return fieldTitle;
    }
    #endregion

    #region 信息获取区
    //生成客户联系人提醒项信息
    protected MelneNex.Data.Model.ClientRemindItem GetClientRemindItem()
    {
        // Builds a reminder from the form. It returns null when the client name in hfClientName
        // matches none of this user's clients, and btnSave_Click then does nothing. When a
        // contacter is chosen, the notification is sent right away according to the check boxes.
        // RemindByTips is always false here.
        MelneNex.Data.Model.ClientRemindItem model = null;
  
        string clientName = hfClientName.Value.Trim();
        string relationType = ddlRelationType.SelectedValue;
        string correlativeContacter = hfContacterID.Value;
        string remindContent = txtRemindContent.Text;
        string remindTime = txtRemindTime.Text;
        MelneNex.Data.Model.Client customer = MelneNex.Data.Bll.Client.instance.GetClientByClientName(clientName, user.UserID);
        model = new MelneNex.Data.Model.ClientRemindItem();
        // The delivery flags start false and are set only inside the contacter branch. If no
        // contacter resolves, the record is saved without delivery methods even when the boxes are
        // checked.
        model.RemindByEmail = false;
        model.RemindBySms = false;
        model.RemindByTips = false;

        if (customer != null) 
        {
            MelneNex.Data.Model.ClientContacter contacter = getContacter(correlativeContacter);
            if (contacter != null)
            {
                model.CorrelativeContacter = contacter.TrueName;
 

                // Reading the mail settings and sending both happen inside this try, so a failure
                // is logged and the record is still built and saved.
                try 
                {
                     string smtpserver = config["MailSmtpServer"].ToString();
                     string username = config["MailServerUserName"].ToString();
                     string password = config["MailServerPassWord"].ToString();
                     string mailsystem = config["MailServerFrom"].ToString();

                     string subject = "联系" + contacter.TrueName + "!提醒我见客户";
                     if (ckbRemindByEmail.Checked)
                     {
                         // The flag is set before sending, so if SendEmail throws, the saved
                         // record still says email delivery was chosen.
                         model.RemindByEmail = true;
                         MelneNex.Common.Email email = new MelneNex.Common.Email();
                         string toEmail = contacter.Email;
                         string remindInfo = contacter.TrueName + "的预约提醒信息";
                         email.SendEmail(smtpserver, username, password, mailsystem, subject, toEmail, remindInfo);
                     }
                     if (ckbRemindBySms.Checked)
                     {
                         string mobilePhone = contacter.Mobile;
                         // The SMS flag is set even when the contacter has no mobile number; in
                         // that case only the send is skipped.
                         model.RemindBySms = true;
                         if (!string.IsNullOrEmpty(mobilePhone)) 
                         {
                             MelneNex.Common.MobileMessage mobile = new MelneNex.Common.MobileMessage();
                             mobile.Send(mobilePhone, subject, contacter.TrueName);
                         }
                     }
                }
                catch (Exception ex) 
                {
                    StaticFun.WriteErrorLog(ex);  
                }
            }

            // These assignments run outside the try block. An empty or unparsable reminder time
            // makes Convert.ToDateTime throw and aborts the save.
            model.CorrelativeClient = customer.ClientID;
            model.Creater = user.UserName;
            model.CreateTime = DateTime.Now;
            model.RemindTime = Convert.ToDateTime(remindTime);
            model.RelationType = relationType;
            model.RemindContent = remindContent;
            // Status false means unhandled. Edits also go through this method, so saving an edit
            // sets a handled record back to unhandled.
            model.Status = false;

        }
        else model = null;
      
        return model;
    }
    #endregion

    #region CheckInput
    private bool CheckInput() 
    {
        // Returns true in every case, so btnSave_Click depends on Page.IsValid alone.
        bool checkOk = true;


        return checkOk;
    }
    #endregion 

    #region 修改信息 初始化页面

    protected void InitPage()
    {
        // Fills the form only when the record exists and its creator is the current user;
        // otherwise every control keeps its default.
        MelneNex.Data.Model.ClientRemindItem model = BLLInstance.BllClientRemindItem.GetModel(RemindId);
        if (model != null && model.Creater == user.UserName)
        {
            hfRemindID.Value = RemindId.ToString();
            // CorrelativeClient holds the client id, which GetClientRemindItem sets from
            // customer.ClientID.
            int clientID = Convert.ToInt32(model.CorrelativeClient);
            MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetModel(clientID);
            string clientName = "";
            if (client != null)
            {
                clientName = client.ClientName;
                // The hidden field carries the client name that GetClientRemindItem looks up on
                // save, so an edit keeps the client when the text box is not changed.
                hfClientName.Value = clientName;
                txtClientName.Text = clientName;
                lblClientName.Text = clientName;
            }

            // The record stores the contacter's true name rather than an id, so the contacter is
            // found again by that name.
            MelneNex.Data.Model.ClientContacter contacter = MelneNex.Data.Bll.ClientContacter.instance.GetContacterByTrueName(model.CorrelativeContacter);
            if (contacter != null) 
            {
                lblCorrelativeContacter.Text = model.CorrelativeContacter;  //CorrelativeContacter就是关联的联系人真实的名称
                // Keeps the contacter id so that getContacter can resolve it again on save.
                hfContacterID.Value = contacter.ContacterID.ToString();
                StaticFunApp.ddlSelect(ddlCorrelativeContacter, contacter.ContacterID.ToString());
            }
           
            StaticFunApp.ddlSelect(ddlRelationType, model.RelationType);
            txtRemindContent.Text = model.RemindContent;
            // ToString uses the current culture, and the save path parses the text back with
            // Convert.ToDateTime under the same culture.
            txtRemindTime.Text = model.RemindTime.ToString();

            if (model.RemindByEmail)
            {
                ckbRemindByEmail.Checked = true;
            }
            if (model.RemindBySms)
            {
                ckbRemindBySms.Checked = true;
            }

            StaticFunApp.ddlSelect(ddlRelationType, model.RelationType);
            txtRemindContent.Text = model.RemindContent;
            txtRemindTime.Text = model.RemindTime.ToString();

            //查看状态
            lblRelationType.Text = GetDictionaryTitle(model.RelationType);
            lblRemindContent.Text = model.RemindContent;
            lblCreateTime.Text = model.CreateTime.ToString();
            lblRemindTime.Text = model.RemindTime.ToString();
            lblCreater.Text = model.Creater;
            // Status.ToString() gives "True" or "False", and GetResult turns that into the handled
            // or unhandled label.
            lblResult.Text = GetResult(model.Status.ToString());

            if (model.RemindByEmail)
            {
                // The first flag assigns and the later ones append, so the label lists every
                // chosen method in the order email, SMS, tips.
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

    #endregion


    #region 根据联系人编号获取联系人信息
    protected MelneNex.Data.Model.ClientContacter getContacter(string ccValue) 
    {
        MelneNex.Data.Model.ClientContacter contacter = null;
        // Returns null for an empty id. Non-numeric text makes Convert.ToInt32 throw.
        if (!string.IsNullOrEmpty(ccValue)) 
        {
            contacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(Convert.ToInt32(ccValue));
        }
        return contacter;
 
    }
    #endregion

    #region 修改信息 保存
    /// <summary>
    /// A null model means the client name did not resolve, and no message is shown then. Action
    /// values other than addinfo and editinfo also do nothing.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        //Page.IsValid是否验证通过，CheckInput是否验证通过
        if (Page.IsValid && CheckInput())
        {
            MelneNex.Data.Model.ClientRemindItem model = GetClientRemindItem();

            if (model != null)
            {
                if (ActionTab == "addinfo")
                {
                    int ret = BLLInstance.BllClientRemindItem.Add(model);
                    if (ret > 0)
                    {
                        WriteSuccessMsg("", "添加预约提醒记录信息成功！", "RemindManage.aspx?TabMenu=tabMnage");
                    }
                    else
                    {
                        WriteErrMsg("", "添加预约提醒记录信息失败！", "");
                    }
                }
                else if (ActionTab == "editinfo")
                {
                    // The id comes from the hidden field that InitPage filled, not from the query
                    // string. An empty field makes Convert.ToInt32 throw.
                    model.RemindId = Convert.ToInt32(hfRemindID.Value);
                    MelneNex.Data.Model.ClientRemindItem oldModel = BLLInstance.BllClientRemindItem.GetModel(model.RemindId);
                    // The stored record's creator is checked again before updating, so a record is
                    // updated only when it belongs to the current user.
                    if (oldModel == null || oldModel.Creater != user.UserName)
                    {
                        WriteErrMsg("", "更新预约提醒记录信息失败！", "");
                        return;
                    }

                    bool ret = BLLInstance.BllClientRemindItem.Update(model);
                    if (ret)
                    {
                        WriteSuccessMsg("", "更新预约提醒记录信息成功！", "RemindManage.aspx?TabMenu=tabMnage");
                    }
                    else
                    {
                        WriteErrMsg("", "更新预约提醒记录信息失败！", "");
                    }
                }
            }
       }
 }

    #endregion

    #region 修改信息 返回
    /// <summary>
    /// In this handler linkHead is still empty because GetQuery has not run in this postback. The
    /// trailing "pageindex" key carries no value.
    /// </summary>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        //返回查询表单信息的状态
        string backLink = "RemindManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex";
        Response.Redirect(backLink);
    }
    #endregion

    #region 客户信息 管理数据列表
    /// <summary>
    /// Gets the filter and sort order, counts the matching rows, fetches one page of them, binds
    /// the grid and the pager text, and then adjusts the icons and status buttons on each row.
    /// </summary>
    protected void BindClientItem()
    {
        string query = GetQuery();
        string queryOrder = GetQueryByOrder();
        int current_page = gvManage.PageIndex;

        // A pageindex query value overrides the grid's own index, and 0 becomes 1. Example:
        // pageSize 10 and page 3 give startRow 21 and endRow 30.
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            current_page = Convert.ToInt32(MelneNex.Common.Fetch.GetID("pageindex"));
            if (current_page == 0)
            {
                current_page = 1;
            }
        }

        // Joins clients to reminders and keeps only rows created by the current user. Single
        // quotes in the name are doubled for the SQL literal.
        string pageFrom = " from HL_Client as c,HL_ClientRemindItem as cri where cri.CorrelativeClient=c.ClientID and cri.Creater='" + user.UserName.Replace("'", "''") + @"' ";
        int pageSize = gvManage.PageSize;
        ClientByPage query_byPage = new ClientByPage();
        // The count uses the same FROM clause and filter, so the pager's total matches the listed
        // rows.
        int record_num = query_byPage.GetListCount("select count(*)" + pageFrom + query);
        int startRow = (current_page - 1) * pageSize + 1;
        int endRow = current_page * pageSize;

        // ROW_NUMBER, ordered by GetQueryByOrder, produces the "row" column that GetListPage uses
        // to select startRow through endRow. GetQueryByOrder reads controls that GetQuery may have
        // just filled from the query string, so GetQuery has to run first.
        string selectColumn = "ROW_NUMBER() OVER (" + queryOrder +") as row,c.ClientName,cri.* ";
        string sql = "select " + selectColumn + pageFrom + query;

        DataTable dt = query_byPage.GetListPage(sql, "row", startRow, endRow);

        gvManage.DataSource = dt;
        gvManage.DataBind();

        string backLink = "RemindManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex";
        ltrPagePanel.Text = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(current_page, pageSize, record_num, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", backLink);


        // A row shows the mail or phone icon when its hidden flag text is "true", compared without
        // case. hfMobile is checked only when hfEmail exists.
        for (int i = 0; i < gvManage.Rows.Count; i++) 
        {
            HiddenField hfEmail = (HiddenField)gvManage.Rows[i].FindControl("hfEmail");
            HiddenField hfMobile = (HiddenField)gvManage.Rows[i].FindControl("hfMobile");
            Image imgEmail = (Image)gvManage.Rows[i].FindControl("imgEmail");
            Image imgMobile = (Image)gvManage.Rows[i].FindControl("imgMobile");

            if(hfEmail != null)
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

            //绑定状态
            Label lblStatus = (Label) gvManage.Rows[i].FindControl("lblStatus");
            LinkButton lbtnStatus = (LinkButton)gvManage.Rows[i].FindControl("lbtnUPStatus");
            // The status action is enabled for unhandled rows and disabled for handled ones. Any
            // other label text leaves the button as declared.
            if (lblStatus != null) 
            {
                if (lblStatus.Text == "未处理") {
                    lbtnStatus.Enabled = true;
                }
                else if (lblStatus.Text == "已处理")
                {
                    lbtnStatus.Enabled = false;
                }          
            }
        }
    }

    /// <summary>
    /// For each filter, a query-string value wins and is copied into its control; otherwise the
    /// control's value is used. A non-empty value adds an SQL condition and a matching linkHead
    /// parameter.
    /// </summary>
    protected string GetQuery()  //GetQuery获取查询语句，而queryOrder表示查询命令
    {
        string query = "";

        string remindTaime = MelneNex.Common.Fetch.Get("RemindTime");
        if (!string.IsNullOrEmpty(remindTaime))
        {
            StaticFunApp.ddlSelect(ddlDate, remindTaime);
        }
        else
        {
            remindTaime = ddlDate.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(remindTaime))
        {
            // "10" keeps reminders dated from today back to ten days ago. Example: three days ago
            // gives DATEDIFF 3, which is kept; tomorrow gives -1, which is dropped. "30" keeps
            // reminders within one month either side of now. Any other value adds no condition but
            // still goes into linkHead.
            switch (remindTaime) { 
            case "10":
                query += " and (DATEDIFF(DD,RemindTime,GETDATE())>=0 and DATEDIFF(DD,RemindTime,GETDATE())<=10)";
                break;
            case "30":
                query += " and (RemindTime>=DATEADD(MM,-1,GETDATE()) and RemindTime<=DATEADD(MM,1,getdate()))";
                break;
            }

            linkHead = linkHead + "&RemindTime=" + HttpUtility.UrlEncode(remindTaime);
        }

        string status =MelneNex.Common.Fetch.Get("Status");
        if (!string.IsNullOrEmpty(status))
        {
            StaticFunApp.ddlSelect(ddlStatus, status);
        }
        else
        {
            status = ddlStatus.SelectedValue.Trim();
        }
        int statusValue;
        // Only an integer status is written into SQL, so text such as "abc" adds no condition and
        // no link parameter.
        if (!string.IsNullOrEmpty(status) && int.TryParse(status, out statusValue))
        {
            query = query + " and Status=" + statusValue;
            linkHead = linkHead + "&Status=" + status;
        }

        string beginTime =MelneNex.Common.Fetch.Get("BeginTime");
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
            // DATEDIFF(DD, RemindTime, begin) <= 0 keeps reminders on or after the begin day,
            // whatever the time of day.
            query = query + " and DATEDIFF(DD, RemindTime,'" + beginTime.Replace("'", "''") + "')<=0";
            linkHead = linkHead + "&BeginTime=" + HttpUtility.UrlEncode(beginTime);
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
                // The message is written when begin is later than end, and the end condition is
                // still appended. Unparsable dates make Convert.ToDateTime throw.
                if (Convert.ToDateTime(beginTime) > Convert.ToDateTime(endTime))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            query = query + " and DATEDIFF(DD, RemindTime,'" + endTime.Replace("'", "''") + "')>=0";
            linkHead = linkHead + "&EndTime=" + HttpUtility.UrlEncode(endTime);
        }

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
            // Quotes are doubled, then "[" becomes "[[]" before "%" and "_" are bracketed, so
            // brackets added later are not escaped again. Example: "a_b" becomes "a[_]b" and
            // matches a literal underscore.
            query = query + " and c.ClientName like '%" + clientName.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%'";
            linkHead = linkHead + "&KeHuName=" + HttpUtility.UrlEncode(clientName);
        }
     return query;
    }   

    //根据ddlDate选项及时间条件决定排序方式
    private string GetQueryByOrder() 
    {
        // Newest id first by default. Any date-range choice or begin/end date switches to the
        // latest reminder time first.
        string defaultOrder = "order by cri.RemindId desc";
        string remindTaime = ddlDate.SelectedValue.Trim();
        if (!string.IsNullOrEmpty(remindTaime)) 
        {
            defaultOrder = "order by cri.RemindTime desc"; 
        }
        string beginTime = txtBeginTime.Text.Trim();
        string endTime = txtEndTime.Text.Trim();

        if (!string.IsNullOrEmpty(beginTime) || !string.IsNullOrEmpty(endTime)) 
        {
            defaultOrder = "order by cri.RemindTime desc"; 
        }
        return defaultOrder;
    }

    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The row's previous background is saved in the page-level script variable c, and
            // mouseout restores it.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // BindClientItem takes this PageIndex as its page unless the query string carries
        // pageindex.
        gvManage.PageIndex = e.NewPageIndex;
        BindClientItem();
    }
    #endregion
   
    #region Button 按钮变化功能

    protected void Button_Command(Object sender, CommandEventArgs e)
    {
        // One handler serves all grid and toolbar commands, chosen by CommandName. Commands that
        // do not redirect fall through to the rebind at the end.
        string cmdName = e.CommandName;
        if (cmdName == "MoreDelete")            
        {
            string remindSelect = MelneNex.Common.Fetch.GetOrPost("RemindIdSelect");
            // The posted checkbox ids pass through Text.CheckNumList and are split on commas. Each
            // id is deleted on its own, and only when its creator is the current user.
            string idValue = Text.CheckNumList(remindSelect);
            string strID = "";

            if (idValue != "")
            {
                bool returnValue = false;
                strID = idValue;
                string[] strIDList = strID.Split(',');
                for (int i = 0; i < strIDList.Length; i++)
                {
                    MelneNex.Data.Model.ClientRemindItem item = BLLInstance.BllClientRemindItem.GetModel(Convert.ToInt32(strIDList[i]));
                    if (item != null && item.Creater == user.UserName)
                    {
                        returnValue = BLLInstance.BllClientRemindItem.DeleteList(strIDList[i]);
                    }
                }
                // returnValue holds the result of the last delete attempted, so the success
                // message depends on the last matching id.
                if (returnValue)
                {
                    WriteErrMsg("", "批量信息删除成功！", "RemindManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex");
                }
            }
            else
            {
                WriteErrMsg("", "请选您要删除的信息", "");
            }
        }

        #region CheckInfo
        if (cmdName == "CheckInfo")         //查看
        {
            string getID = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(getID))
            {
                // Response.Redirect(string) ends the response, so the rebind at the end of this
                // method does not run.
                Response.Redirect("RemindManage.aspx?TabMenu=tabMnage&action=checkinfo&RemindId=" + getID);               
            }   

        }
        #endregion

        #region EditInfo
        if (cmdName == "EditInfo")          //修改
        {
            string getID = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(getID))
            {
                Response.Redirect("RemindManage.aspx?TabMenu=tabAdd&action=editinfo&RemindId=" + getID);
            }
        }
        #endregion

        #region DelInfo
        if (cmdName == "DelInfo")           //删除
        {
            // An empty or non-numeric argument makes Convert.ToInt32 throw. The message is shown
            // only after a successful delete.
            string getID = e.CommandArgument.ToString();
            MelneNex.Data.Model.ClientRemindItem model = BLLInstance.BllClientRemindItem.GetModel(Convert.ToInt32(getID));
            bool returnValue = false;
            if (model != null)
            {
                returnValue = BLLInstance.BllClientRemindItem.Delete(Convert.ToInt32(getID));
                if (returnValue)
                {
                    WriteErrMsg("", "删除成功！", "RemindManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex");
                }
            }   
        }
         #endregion

        #region EditInfoStatus
        if (cmdName == "EditInfoStatus")    //状态更新
        {
            string getID = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(getID))
            {
                MelneNex.Data.Model.ClientRemindItem model = BLLInstance.BllClientRemindItem.GetModel(Convert.ToInt32(getID));
                if (model != null)
                {
                    // Marks the record handled. No message is shown, and the rebind below shows
                    // the new status.
                    model.Status = true;
                    model.RemindId = Convert.ToInt32(getID);                    
                    BLLInstance.BllClientRemindItem.UpdateStatus(model);
                }
            }
        }
        #endregion

        //重新绑定数据信息
        BindClientItem(); 
    }

    #endregion

    #region 查询按钮 
 
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        // GetQuery still prefers query-string filters, so a search on a URL that carries filters
        // keeps those filters rather than the edited controls.
        m_flag = "0";
        BindClientItem();
    }

    #endregion

    #region 处理结果
    //true和false
    protected string GetResult(string value) 
    {
        // Compares without case, so "True" and "False" from bool.ToString() map to their labels.
        // Any other value is returned unchanged.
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
    #endregion 
}
