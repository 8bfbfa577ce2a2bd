/*
 * Runs a member page where the current user lists, searches, views, adds, edits and deletes
 * contact records for clients they own. On the first request Page_Load checks the client-relation
 * permission and picks a panel from the TabMenu and action query values. It then fills the
 * relation-type lists, binds the paged grid and, when an annalID is given, loads that record into
 * both the form and the view labels. GetQuery turns request values or search controls into SQL
 * conditions and copies the same values into linkHead for the pager links. Saving reads the form
 * into a model, inserts or updates it, moves the client's last contact time and may add a
 * reminder. Edits and batch deletes check ownership through IsOwnAnnal.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data.Bll;
using MelneNex.Data;
using MelneNex.Data.Model;

public partial class Member_ClientRelation_AnnalManage : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Panel marker: "0" for the list panel and "1" for the add/edit panel. ShowPanelDisplay saves
    /// it to a cookie and postbacks read it back, because this field resets on every request.
    /// </summary>
    public string m_flag = "0";
    /// <summary>
    /// Holds the active filters as query-string pairs, e.g.
    /// "&amp;RelationTime=week&amp;KeHuName=abc", so pager links keep the same search. It starts
    /// empty on each request and only GetQuery appends to it.
    /// </summary>
    private String linkHead = "";
    public String nowTime = DateTime.Now.ToString();

    //tabMenu
    private string tabMenu = "";
    /// <summary>
    /// Each get re-reads and trims the TabMenu query value. When the value is absent it returns the
    /// last stored value, so the setter only matters on requests without it.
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
        set
        {
            tabMenu = value;
        }
    }

    //ActionTab
    private string actionTab = "";
    /// <summary>
    /// Unlike TabMenu, a missing action value resets the field to empty, so a value set earlier in
    /// the request is lost on the next read.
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
    //annalID
    private int annalID = 0;
    /// <summary>
    /// Parses the annalID query value on every read, and a non-numeric value makes Convert.ToInt32
    /// throw. Without the value it returns the stored field, initially 0, which Page_Load treats as
    /// no record to load.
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
        set
        {
            annalID = value;
        }
    }

    private MelneNex.Data.Bll.ClientAnnal annalBll;
    /// <summary>
    /// Created on first use and reused for the rest of the request.
    /// </summary>
    public MelneNex.Data.Bll.ClientAnnal AnnalBll
    {
        get {
            if (annalBll == null)
            {
                annalBll = new MelneNex.Data.Bll.ClientAnnal();
            }
            return annalBll;
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        // The permission check comes before any panel or data binding.
        if (!OwnerPowerClientRelation(this.user.UserID))
        {
            WriteRightErrMsg();
        }
        // Panel choice, list binding and record loading happen only on the first request. On
        // postback only the panel marker is restored from the cookie, and the event handlers
        // rebind the grid.
        if (!IsPostBack)
        {
            ShowPanelDisplay(TabMenu);

            BindDropDownList();
            BindClientAnnal();
            // A positive ID means a view or edit link was followed. InitPage fills the edit
            // controls and the read-only labels together, so either panel can show the record.
            if (AnnalID > 0)
            {
                InitPage();
            }
        }
        else
        {
            m_flag = Cookie.GetCookie("Contacter_m_flag");
        }
       
    }

    //显示panel
    protected void ShowPanelDisplay(string DisplayName)
    {
        // tabMnage shows the list, or the read-only view when action is checkinfo. tabAdd shows
        // the form and titles it as add or edit by action. Any other value leaves panel visibility
        // as declared and keeps m_flag unchanged.
        switch (DisplayName)
        {
            case "tabMnage":
                m_flag = "0";
                phManage.Visible = true;
                phAddOrEdit.Visible = false;
                phCheck.Visible = false;

                if (ActionTab == "checkinfo")// 查看
                {
                    phManage.Visible = false;
                    phCheck.Visible = true;
                }
                break;
            case "tabAdd":
                m_flag = "1";
                phManage.Visible = false;
                phAddOrEdit.Visible = true;
                // The picker script receives the rendered ID of the client name textbox so the
                // chosen client can be written back into it.
                showClient.Attributes.Add("onclick", "SelectKehu('" + txtClientName.ClientID + "');");                               
                if (ActionTab == "addinfo")
                {
                    lblAddOrEdit.Text = "添加联系记录";
                }
                else if (ActionTab == "editinfo")
                {
                    lblAddOrEdit.Text = "修改联系记录";
                }
                break;          
            default:
                break;
        }
        // Runs after every branch, including default, so a later postback in Page_Load can restore
        // the marker.
        Cookie.SaveCookie("Contacter_m_flag", m_flag, 0, "");
    }

    //绑定控件
    protected void BindDropDownList()
    {
        //联系方式
        StaticFunApp.bindDataToDropDownList(ddlRelationType, "HL_ClientAnnal", "RelationType", true, false);
        // Both form lists and the search list are bound from the RelationType field of
        // HL_ClientAnnal. The search list passes false as the first flag where the form lists pass
        // true.
        StaticFunApp.bindDataToDropDownList(ddlRemindRelationType, "HL_ClientAnnal", "RelationType", true, false);
        StaticFunApp.bindDataToDropDownList(ddlSearchRelationType, "HL_ClientAnnal", "RelationType", false, false);
    }
    //获取提醒时间
    private DateTime GetRemindTime()
    {
        // Maps the reminder choice to an offset from now, e.g. "week" at Monday 10:00 gives the
        // next Monday 10:00. "detail" and unknown values return now unchanged, and
        // GetClientRemindItem replaces the detail case with the typed date.
        DateTime now = DateTime.Now;
        DateTime remindtime = now;
        switch (ddlRemindTime.SelectedValue)
        {
            case "tomorrow":
                remindtime = now.AddDays(1);
                break;
            case "aftertomorrow":
                remindtime = now.AddDays(2);
                break;
            case "threeday":
                remindtime = now.AddDays(3);
                break;
            case "week":
                remindtime = now.AddDays(7);
                break;
            case "onemonth":
                // AddMonths keeps the day of month when it exists and otherwise clamps to the last
                // day, so 31 January plus one month gives 28 or 29 February.
                remindtime = now.AddMonths(1);
                break;
            case "twomonth":
                remindtime = now.AddMonths(2);
                break;
            case "threemonth":
                remindtime = now.AddMonths(3);
                break;
            case "detail":
                break;
        }
        return remindtime;
    }
    //通用获取联系人
    protected MelneNex.Data.Model.ClientContacter getContacter(string ccValue)
    {
        // An empty ID returns null without a lookup, and a non-numeric ID makes Convert.ToInt32
        // throw.
        MelneNex.Data.Model.ClientContacter contacter = null;
        if (!string.IsNullOrEmpty(ccValue))
        {
            contacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(Convert.ToInt32(ccValue));
        }       
        return contacter;
    }

    //****************提醒***********
    protected MelneNex.Data.Model.ClientRemindItem GetClientRemindItem()
    {
        // Besides building the reminder, this sends the email and SMS straight away when those
        // boxes are checked, before the reminder itself is saved by the caller.
        MelneNex.Data.Model.ClientRemindItem model = new MelneNex.Data.Model.ClientRemindItem();
        String clientName = hfClientName.Value.Trim();
        String remindRelationType = ddlRemindRelationType.SelectedValue;
        String contacterId = hfContacterID.Value;
        String remindContent = txtRemindContent.Text;
        DateTime remindTime = GetRemindTime();
        // A typed date overrides the computed one. CheckInput only checks that it is non-empty, so
        // a date Convert.ToDateTime cannot parse throws here.
        if (ddlRemindTime.SelectedValue == "detail")//详细日期
        {
            remindTime = Convert.ToDateTime(txtRemindTime.Text);
        }
        // The client is matched by name among the current user's clients. With no match, the
        // client and contacter fields stay unset and no message is sent, but the rest of the
        // reminder is still filled.
        MelneNex.Data.Model.Client myclient = MelneNex.Data.Bll.Client.instance.GetClientByClientName(clientName, this.user.UserID);
        // The three delivery flags start false and only the branches below set them, so a reminder
        // without a client or contacter carries no delivery flags.
        model.RemindByEmail = false;
        model.RemindBySms = false;
        model.RemindByTips = false;
        if (myclient != null)
        {
            MelneNex.Data.Model.ClientContacter contacter = getContacter(contacterId);
            if (contacter != null)
            {
                model.CorrelativeContacter = contacter.TrueName;

                // Reading the mail settings and both sends share one try block. A missing config
                // key or a send failure is only logged, and the reminder is still returned.
                try
                {
                    string smtpSever = config["MailSmtpServer"].ToString();
                    string userName = config["MailServerUserName"].ToString();
                    string passWord = config["MailServerPassWord"].ToString();
                    string mailFrom = config["MailServerFrom"].ToString();
                    string subject = "联系" + contacter.TrueName + "!提醒我见客户";

                    //邮件提醒
                    if (ckbRemindByEmail.Checked)
                    {
                        // The flag is set before sending, so it stays true even when SendEmail
                        // throws.
                        model.RemindByEmail = true;
                        MelneNex.Common.Email sendEmail = new MelneNex.Common.Email();
                        string mailTo = contacter.Email;
                        string body = contacter.TrueName+"的预约提醒信息";
                        sendEmail.SendEmail(smtpSever, userName, passWord, mailFrom, subject, mailTo, body);
                    }
                    //短信提醒
                    if (ckbRemindBySms.Checked)
                    {
                        string Mobile = contacter.Mobile;
                        // The SMS flag is set even when the contacter has no mobile number and
                        // nothing is sent.
                        model.RemindBySms = true;
                        if (!string.IsNullOrEmpty(Mobile))
                        {
                            MobileMessage sendSms = new MobileMessage();
                            sendSms.Send(Mobile, subject, contacter.TrueName);
                        }
                    }
                }
                catch (Exception exp)
                {
                    StaticFun.WriteErrorLog(exp);
                }

            }
            model.CorrelativeClient = myclient.ClientID;
        }
        model.Creater = this.user.UserName;
        model.CreateTime = DateTime.Now;
        model.RemindTime = remindTime;
        model.RelationType = remindRelationType;
        model.RemindContent = remindContent;
        // New reminders start with Status false.
        model.Status = false;
        return model;
    }
    //***************获取对应数据模型******************
    protected MelneNex.Data.Model.ClientAnnal GetClientAnnal()
    {
        // Reads the add/edit form into a new record; the caller supplies ClientAnnalID for
        // updates.
        MelneNex.Data.Model.ClientAnnal model = new MelneNex.Data.Model.ClientAnnal();
        String clientName = hfClientName.Value.Trim();
        String relationType = ddlRelationType.SelectedValue;
        String contacterId = hfContacterID.Value;
        String relationTime = txtRelationTime.Text;
        String annalContent = txtAnnalContent.Text;
        
        // The client is matched by name among the current user's clients. With no match, ClientID
        // keeps its default and hfClientID keeps its previous value.
        MelneNex.Data.Model.Client myclient = MelneNex.Data.Bll.Client.instance.GetClientByClientName(clientName, this.user.UserID);
        if (myclient != null)
        {
            MelneNex.Data.Model.ClientContacter contacter = getContacter(contacterId);
            if (contacter != null)
            {
                model.Contacter = contacter.TrueName;
            }
            model.ClientID = myclient.ClientID;
            // UpdateClientRelationTime runs after the save and reads the client ID back from this
            // hidden field.
            hfClientID.Value = myclient.ClientID.ToString();
        }
        model.RelationType = relationType;
        // An empty or unparseable contact time makes Convert.ToDateTime throw, because CheckInput
        // only validates the field when it has text.
        model.RelationTime = Convert.ToDateTime(relationTime);
        // AnnalTime records when the entry was written, while RelationTime is when the contact
        // took place.
        model.AnnalTime = DateTime.Now;
        model.AnnalContent = annalContent;
        model.Inputer = this.user.UserName;
        return model;
    }
    //***************输入检查****************
    private bool CheckInput()
    {
        // Every check runs and each failure shows its own message, so one pass can report both
        // problems. A false result makes btnSave_Click skip the save.
        bool result = true;

        if (!string.IsNullOrEmpty(txtRelationTime.Text))
        {
            DateTime now = DateTime.Now;
            DateTime myendTime = Convert.ToDateTime(txtRelationTime.Text.Trim());
            // A contact time later than the server clock is rejected, e.g. tomorrow's date fails
            // while an earlier hour today passes.
            if (myendTime > now)
            {
                MessageBox.Show(this, "联系时间不能大于当前时间！");
                result = false;
            }
        }
        //下次提醒时间
        if (ckbNextAnnal.Checked)
        {
            // Only the detail choice needs a typed date, because the preset choices are computed
            // from now.
            if (ddlRemindTime.SelectedValue == "detail")
            {
                if (string.IsNullOrEmpty(txtRemindTime.Text.Trim()))
                {
                    MessageBox.Show(this, "提醒时间不能为空！");
                    result = false;
                }
            }
        }
        return result;
    }

    private bool IsOwnAnnal(MelneNex.Data.Model.ClientAnnal model)
    {
        // A record counts as the user's only when its client exists and that client's Owner equals
        // the current user ID. A null record or missing client gives false.
        if (model == null) return false;
        MelneNex.Data.Model.Client clientModel = MelneNex.Data.Bll.Client.instance.GetModel(model.ClientID);
        return clientModel != null && clientModel.Owner == this.user.UserID;
    }

    protected void InitPage()
    {
        // The record is shown only if it belongs to the current user; otherwise every control
        // keeps its default.
        MelneNex.Data.Model.ClientAnnal model = AnnalBll.GetModel(AnnalID);
        if (model != null && IsOwnAnnal(model))
        {
            MelneNex.Data.Model.Client clientModel = MelneNex.Data.Bll.Client.instance.GetModel(model.ClientID);
            if (clientModel != null)
            {
                String clientName = clientModel.ClientName;
                hfClientName.Value = clientName;
                txtClientName.Text = clientName;
                lblClientName.Text = clientName;
            }

            // The record stores the contacter's true name rather than an ID, so the ID for the
            // hidden field and dropdown is recovered by a lookup on that name.
            MelneNex.Data.Model.ClientContacter contacterModel = MelneNex.Data.Bll.ClientContacter.instance.GetContacterByTrueName(model.Contacter);
            if (contacterModel != null)
            {
                lblContacter.Text = model.Contacter;
                hfContacterID.Value = contacterModel.ContacterID.ToString();
                StaticFunApp.ddlSelect(ddlContacter, contacterModel.ContacterID.ToString());
            }

            StaticFunApp.ddlSelect(ddlRelationType, model.RelationType);            
            // The time is written with the default DateTime format, which GetClientAnnal parses
            // back with Convert.ToDateTime on save.
            txtRelationTime.Text = model.RelationTime.ToString();          
            txtAnnalContent.Text = model.AnnalContent;
           

            // Shows the dictionary text for the stored relation type, or empty text when no entry
            // matches.
            lblRelationType.Text = GetDictionaryTitle(model.RelationType);
            lblRelationTime.Text = model.RelationTime.ToString();
            lblAnnalContent.Text = model.AnnalContent;           
            lblInputer.Text = model.Inputer;
           
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        // Validators and CheckInput must both pass. The action query value then chooses insert or
        // update, and any other action does nothing.
        if (Page.IsValid && CheckInput())
        {
            MelneNex.Data.Model.ClientAnnal model = GetClientAnnal();
            if (ActionTab == "addinfo")
            {
                int iRes = AnnalBll.Add(model);

                // A value above 0 from Add is taken as success. Only then are the client's last
                // contact time and the optional reminder written.
                if (iRes > 0)
                {
                    UpdateClientRelationTime();
                    if (ckbNextAnnal.Checked)
                    {
                        // The reminder is built after the record insert, so its messages are sent
                        // only once the record exists.
                        MelneNex.Data.Bll.ClientRemindItem clientRemindBll = new MelneNex.Data.Bll.ClientRemindItem();
                        MelneNex.Data.Model.ClientRemindItem remindModel = GetClientRemindItem();
                        iRes = clientRemindBll.Add(remindModel);
                    }
                    this.WriteSuccessMsg("", "添加联系记录信息成功！", "AnnalManage.aspx?TabMenu=tabMnage");
                }
                else
                {
                    this.WriteErrMsg("", "添加联系记录信息失败！", "");
                }
            }
            else if (ActionTab == "editinfo")
            {
                // The stored record's ownership is checked again on save, because the ID is taken
                // from the query string.
                if (!IsOwnAnnal(AnnalBll.GetModel(AnnalID)))
                {
                    this.WriteErrMsg("", "更新联系记录信息失败！", "");
                    return;
                }
                // The form model carries no ID, so the query ID selects the row to update.
                model.ClientAnnalID = AnnalID;
                bool iRes = AnnalBll.Update(model);
                if (iRes)
                {
                    UpdateClientRelationTime();
                    this.WriteSuccessMsg("", "更新联系记录信息成功！", "AnnalManage.aspx?TabMenu=tabMnage");
                }
                else
                {
                    this.WriteErrMsg("", "更新联系记录信息失败！", "");
                }
            }
        }
    }

    //修改客户关系中的最近联系时间
    private void UpdateClientRelationTime()
    {
        // Relies on hfClientID being set by GetClientAnnal in the same request. When the field is
        // empty nothing is updated.
        if (!string.IsNullOrEmpty(hfClientID.Value))
        {
            MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetModel(Convert.ToInt32(hfClientID.Value));
            if (client != null)
            {
                // Takes the entered contact time as is, so editing a record to an older date also
                // moves the client's last contact time back.
                client.LastRelationTime = Convert.ToDateTime(txtRelationTime.Text);
                client.ClientID = Convert.ToInt32(hfClientID.Value);
                MelneNex.Data.Bll.Client.instance.Update(client);
            }
        }
    }

    //返回
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // On this postback GetQuery has not run, so linkHead is still empty and the redirect
        // returns to the list without filters.
        String url = "AnnalManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex";
        Response.Redirect(url);
    }

    //获取字典表对应的值
    protected string GetDictionaryTitle(string fieldValue)
    {
        // Returns empty text when the value has no dictionary entry.
        string result = "";
        MelneNex.Data.Bll.Dictionary dicBll = MelneNex.Data.Bll.Dictionary.instance;
        MelneNex.Data.Model.Dictionary dicModel = dicBll.GetDictionary(fieldValue);
        if (dicModel != null)
        {
            result = dicModel.FieldText;
        }
        return result;
    }

    //==================联系记录管理======================
    //绑定联系记录
    protected void BindClientAnnal()
    {
        // GetQuery runs first because it also fills linkHead and copies request filters into the
        // controls that GetQueryByOrder reads next.
        String strSql = GetQuery();
        string order = GetQueryByOrder();

        //分页控件
        int page = gvManage.PageIndex;
        int pagesize = gvManage.PageSize;

        //直接"pageindex"，跳页用（勿删）
        if (Fetch.Get("pageindex") != null)
        {
            // A pageindex request value overrides the grid's own index, and a value of 0 becomes
            // page 1.
            page = Fetch.GetID("pageindex");
            if (page == 0) page = 1;
        }
        // The join keeps only records whose client has the current user as Owner, and the
        // conditions from GetQuery are appended after it.
        string from = " from HL_Client as c,HL_ClientAnnal as ca where ca.ClientID=c.ClientID and c.Owner=" + this.user.UserID + " ";
        int recordCount = 0;
        ClientByPage myPage = new ClientByPage();
        // The count uses the same FROM and filter as the page query, so the pager total matches
        // the rows being paged.
        recordCount = myPage.GetListCount("select count(*)" + from + strSql);

        // Row bounds are 1-based and inclusive, e.g. page 3 with 10 per page gives rows 21 to 30.
        int start = (page - 1) * pagesize + 1;
        int end = page * pagesize;

        // ROW_NUMBER numbers the filtered rows in the chosen order, and GetListPage receives that
        // column name with start and end to select the page.
        string orderby = "ROW_NUMBER() OVER (" + order + ") as row,c.ClientName,ca.* ";

        string sqls = "select " + orderby + from + strSql;

        DataTable dt = myPage.GetListPage(sqls, "row", start, end);

        gvManage.DataSource = dt;
        gvManage.DataBind();
        // The pager appends a page number after "&pageindex", keeping the current filters from
        // linkHead.
        string qry = "AnnalManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex";//分页增加条件链接
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(page, pagesize, recordCount, "条记录&nbsp;&nbsp;每页&nbsp;" + pagesize + "&nbsp;条记录", qry);

    }

    //绑定前躺控件查询条件
    private string GetQuery()
    {
        // For each filter, a request value is copied into its control; otherwise the control's
        // value is used. Either way the value reaches the SQL and linkHead, so a filter survives
        // both pager links and postbacks.
        String strSql = "";

        string chosetime = Fetch.Get("RelationTime");
        if (!string.IsNullOrEmpty(chosetime))
        {
            StaticFunApp.ddlSelect(ddlDate, chosetime);
        }
        else
        {
            chosetime = ddlDate.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(chosetime))
        {
            //获得本周的7天,本周一到本周日
            DateTime now = DateTime.Now;
            // DayOfWeek numbers Sunday as 0, and mapping it to 7 makes Monday the week start. E.g.
            // on a Wednesday dayOfWeek is 3, nowTime is the Monday two days back and lastTime is
            // the following Sunday.
            int dayOfWeek = Convert.ToInt32(now.DayOfWeek.ToString("d"));
            if (dayOfWeek == 0) dayOfWeek = 7;
            DateTime nowTime = now.AddDays(1 - dayOfWeek);
            DateTime lastTime = nowTime.AddDays(6);

            switch (chosetime)
            {
                case "today":
                    strSql += " and (DATEDIFF(DD,RelationTime,GETDATE())=0)";
                    break;
                case "week":
                    // The bounds are plain dates, so the upper bound compares as Sunday at 00:00.
                    strSql += " and (RelationTime>='" + nowTime.ToString("yyyy-MM-dd") + "' and RelationTime<='" + lastTime.ToString("yyyy-MM-dd") + "')";
                    break;
                case "weeklast":
                    // The same Monday-to-Sunday window, moved back seven days.
                    strSql += " and (RelationTime>='" + nowTime.AddDays(-7).ToString("yyyy-MM-dd") + "' and RelationTime<='" + lastTime.AddDays(-7).ToString("yyyy-MM-dd") + "')";
                    break;
                case "month":
                    // DATEDIFF in months counts month boundaries crossed, so 0 is the current
                    // calendar month and 1 the month before.
                    strSql += " and (DATEDIFF(MM,RelationTime,GETDATE())=0)";
                    break;
                case "monthlast":
                    strSql += " and (DATEDIFF(MM,RelationTime,GETDATE())=1)";
                    break;
            }

            // Values matching no case add no condition but are still carried in linkHead.
            linkHead += "&RelationTime=" + chosetime;
        }

        //开始时间与结束时间
        string strBeginTime = Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(strBeginTime))
        {
            txtBeginTime.Text = strBeginTime;
        }
        else
        {
            strBeginTime = txtBeginTime.Text;
        }
        if (!string.IsNullOrEmpty(strBeginTime))
        {
            // A DATEDIFF of at most 0 keeps records on or after the begin day. Quotes are doubled
            // inside the SQL literal.
            strSql += " and DATEDIFF(DD, RelationTime,'" + strBeginTime.Replace("'", "''") + "')<=0";
            linkHead += "&BeginTime=" + strBeginTime;
        }

        string strEndTime = Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(strEndTime))
        {
            txtEndTime.Text = strEndTime;
        }
        else
        {
            strEndTime = txtEndTime.Text;
        }
        if (!string.IsNullOrEmpty(strEndTime))
        {
            if (!string.IsNullOrEmpty(strBeginTime))
            {
                // A begin date after the end date shows the date error message, and the end
                // condition is still appended after it.
                if (Convert.ToDateTime(strBeginTime) > Convert.ToDateTime(strEndTime))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // A DATEDIFF of at least 0 keeps records on or before the end day.
            strSql += "and DATEDIFF(DD, RelationTime,'" + strEndTime.Replace("'", "''") + "')>=0";

            linkHead += "&EndTime=" + strEndTime;
        }

        //客户名称
        string txtValue = Fetch.Get("KeHuName");
        if (!string.IsNullOrEmpty(txtValue))
        {
            txtSearchClientName.Text = txtValue;
        }
        else
        {
            txtValue = txtSearchClientName.Text;
        }
        if (!string.IsNullOrEmpty(txtValue))
        {
            // Substring match on the client name.
            strSql += " and c.ClientName like '%" + txtValue.Replace("'", "''") + "%'";
            linkHead += "&KeHuName=" + txtValue;
        }


        //联系方式
        string relationType = Fetch.Get("RelationType");
        if (!string.IsNullOrEmpty(relationType))
        {
            StaticFunApp.ddlSelect(ddlSearchRelationType, relationType);
        }
        else
        {
            relationType = ddlSearchRelationType.SelectedValue.Trim();
        }

        if (!string.IsNullOrEmpty(relationType))
        {
            // Exact match on the stored relation type.
            strSql += " and RelationType='" + relationType.Replace("'", "''") + "'";
            linkHead += "&RelationType=" + relationType;
        }
        return strSql;
    }

    //绑定前躺控件排序查询条件
    private string GetQueryByOrder()
    {
        // Newest entries come first by default, and any date filter switches to newest contact
        // time first. Only the controls are read, which is enough because GetQuery has already
        // copied request filters into them.
        String order = "order by ca.ClientAnnalID desc";

        string chosetime = ddlDate.SelectedValue.Trim();
        if (!string.IsNullOrEmpty(chosetime))
        {
            order = "order by ca.RelationTime desc";
        }
        string strBeginTime = txtBeginTime.Text.Trim();
        string strEndTime = txtEndTime.Text.Trim();
        if ((!string.IsNullOrEmpty(strBeginTime)) || (!string.IsNullOrEmpty(strEndTime)))
        {
            order = "order by ca.RelationTime desc";
        }
        return order;
    }

    //GridView事件
    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the hover colour; the previous colour is kept in the script variable
        // c between the two events.
        if (e.Row.RowType == DataControlRowType.DataRow)//行事件参数
        {
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");//当滚动时改变行的颜色
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");//鼠标滑开后恢复行原来的颜色
        }
    }

    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Stores the new page index and rebinds, since the grid is bound by hand.
        gvManage.PageIndex = e.NewPageIndex;
        BindClientAnnal();
    }

    //gvManage按钮事件
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string commandName = e.CommandName;
        if (commandName == "MoreDelete")
        {
            // The posted IDs from the row checkboxes pass through CheckNumList, and an empty
            // result means nothing was selected.
            String delChk = MelneNex.Common.Text.CheckNumList(Fetch.GetOrPost("annalIdSelect"));
            String ids = "";
            if (delChk != "")
            {
                bool flag = false;
                ids = delChk;
                // IndexOf above 0 means there is a comma after the first ID. Each ID is then
                // deleted on its own, and only after its ownership check passes.
                if (ids.IndexOf(",") > 0)
                {
                    string[] temp_str = ids.Split(new Char[] { ',' });
                    for (int i = 0; i < temp_str.Length; i++)
                    {
                        if (IsOwnAnnal(AnnalBll.GetModel(Convert.ToInt32(temp_str[i]))))
                            flag = AnnalBll.DeleteList(temp_str[i]);
                    }
                }
                else
                {
                    if (IsOwnAnnal(AnnalBll.GetModel(Convert.ToInt32(ids))))
                        flag = AnnalBll.DeleteList(ids);
                }
                // flag holds the result of the last delete attempted, so the message depends on
                // that one alone.
                if (flag)
                {
                    this.WriteErrMsg("", "批量信息删除成功！", "AnnalManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex");
                }
            }
            else
            {
                this.WriteErrMsg("", "请选您要删除的信息", "");
            }
        }
        else if (commandName == "CheckInfo")
        {
            string strId = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(strId))
            {
                // Viewing reloads the page so Page_Load shows the read-only panel for that ID.
                Response.Redirect("AnnalManage.aspx?TabMenu=tabMnage&action=checkinfo&annalID=" + strId);
            }
        }
        else if (commandName == "EditInfo")
        {
            string strId = e.CommandArgument.ToString();
            if (!string.IsNullOrEmpty(strId))
            {
                // Editing reloads the page so Page_Load opens the form with the record filled in.
                Response.Redirect("AnnalManage.aspx?TabMenu=tabAdd&action=editinfo&annalID=" + strId);
            }
        }
        else if (commandName == "DelInfo")
        {
            string strId = e.CommandArgument.ToString();
            // The record is deleted when GetModel finds it, and a non-numeric argument makes
            // Convert.ToInt32 throw.
            MelneNex.Data.Model.ClientAnnal model = AnnalBll.GetModel(Convert.ToInt32(strId));
            bool result = false;
            if (model != null)
            {
                result = AnnalBll.Delete(Convert.ToInt32(strId));
                if (result)
                {
                    this.WriteErrMsg("", "删除成功！", "AnnalManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex");
                }
            }
        }
        // Rebinds after every command, which also reruns GetQuery and rebuilds linkHead.
        BindClientAnnal();
    }
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        // Search returns the marker to the list panel and rebinds with the current search
        // controls.
        m_flag = "0";
        BindClientAnnal();
    }
}
