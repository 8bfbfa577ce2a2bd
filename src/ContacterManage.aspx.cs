/*
 * Lists, searches, adds, edits and deletes the current user's client contacts on one page with two
 * panels. The TabMenu query value picks the list panel or the add/edit form, and the action value
 * picks add or edit mode. That choice goes into m_flag and a cookie, so postbacks can restore it.
 * The list is built from SQL text: GetQuery turns the search filters into extra WHERE conditions
 * and a link suffix, and BindClientContacter pages the joined client and contact rows by row
 * number. Saving first validates with CheckInput, then builds the model with GetClientContacter.
 * Edit, single delete and batch delete each reload the stored contact and require its Owner to be
 * the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data;

public partial class Member_ClientRelation_ContacterManage : Member
{
    /// <summary>
    /// Panel flag: "0" for the list and "1" for the add/edit form. It is public so markup can read
    /// it, and it is restored from the Contacter_m_flag cookie on postback.
    /// </summary>
    public string m_flag = "0";
    /// <summary>
    /// Suffix built by GetQuery from the active filters, for example
    /// "&amp;ClientType=x&amp;TrueName=y". It is added to pager and redirect links so the filters
    /// survive paging, and GetQuery only ever appends to it.
    /// </summary>
    private string linkHead = "";
    private string tabMenu = "";
    private string actionTab = "";
    private int contacID = 0;
    /// <summary>
    /// Re-read from the query string on every get; when TabMenu is absent, the last stored value is
    /// returned, which starts empty.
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
    /// Unlike TabMenu, this returns "" when the action value is absent, so any value set through
    /// the setter is overwritten on the next read.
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
    /// Same rule as on the detail page: the query value wins on every read, and a non-numeric
    /// contacterID throws a FormatException.
    /// </summary>
    public int ContacID
    {
        get
        {
            if (Request.QueryString["contacterID"] != null)
            {
                contacID = Convert.ToInt32(Request.QueryString["contacterID"].Trim());
            }
            return contacID;
        }
        set { contacID = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // The permission check runs on every request, before the postback test.
        if (!OwnerPowerClientRelation(user.UserID))
        {
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            ShowPanelDisplay(TabMenu);
            // The radio lists and drop-downs must be bound before InitPage, because InitPage
            // selects stored values among their items.
            BindRadioButtonList();
            BindDropDownList();
            BindClientContacter();
            // Only edit links carry contacterID, so in add mode the form stays empty.
            if (ContacID > 0)
            {
                InitPage();
            }
        }
        else
        {
            // ShowPanelDisplay runs only on the first load, so a postback takes the panel flag
            // from the cookie saved then.
            m_flag = Cookie.GetCookie("Contacter_m_flag");
        }
    }
    /// <summary>
    /// Any TabMenu value other than the two cases leaves both panels at their markup visibility and
    /// m_flag at "0", which is still saved to the cookie.
    /// </summary>
    protected void ShowPanelDisplay(string DisplayName)
    {
        switch (DisplayName)
        {
            case "tabMnage":
                m_flag = "0";
                phContacterManage.Visible = true;
                phContacterAddOrEdit.Visible = false;
                break;
            case "tabAdd":
                m_flag = "1";
                phContacterManage.Visible = false;
                phContacterAddOrEdit.Visible = true;
                // The client picker button passes the rendered id of txtClient to the client-side
                // SelectClient function, so the chosen client can be written into that box.
                showClient.Attributes.Add("onclick", "SelectClient('" + txtClient.ClientID + "');");
                if (ActionTab == "addinfo")
                {
                    lblAddOrEditContacter.Text = "添加联系人";
                    // When an add link carries a client name, the client box is prefilled with it.
                    if (Request.QueryString["clientname"] != null)
                    {
                        txtClient.Text = Request.QueryString["clientname"].ToString();
                    }
                }
                else if (ActionTab == "editinfo")
                {
                    lblAddOrEditContacter.Text = "修改联系人";
                }
                break;
        }
        // Saved on every first load, so later postbacks of the same page restore this panel.
        Cookie.SaveCookie("Contacter_m_flag", m_flag, 0, "");
    }
    protected void BindRadioButtonList()
    {
        // Fills the Sex and Marriage radio lists, passing the HL_ClientContacter table and field
        // names to StaticFunApp.
        StaticFunApp.bindDataToRadioButtonList(rblSex, "HL_ClientContacter", "Sex", true);
        StaticFunApp.bindDataToRadioButtonList(rblMarriage, "HL_ClientContacter", "Marriage", true);
    }
    protected void BindDropDownList()
    {
        //绑定客户类型
        StaticFunApp.bindDataToDropDownList(ddl_ClientType, "HL_Client", "ClientType", false, false);
        //绑定学历
        StaticFunApp.bindDataToDropDownList(ddlEducation, "HL_ClientContacter", "Education", true, false);
        //绑定年收入
        StaticFunApp.bindDataToDropDownList(ddlIncome, "HL_ClientContacter", "Income", true, false);
    }
    /// <summary>
    /// Builds a new contact model from the form controls. It sets neither ClientID nor ContacterID;
    /// btnSave_Click fills those in. CreateTime and UpdateTime are both set to the current time,
    /// also when editing.
    /// </summary>
    protected MelneNex.Data.Model.ClientContacter GetClientContacter()
    {
        MelneNex.Data.Model.ClientContacter clientContacter = new MelneNex.Data.Model.ClientContacter();
        //客户信息
        string clientName = txtClient.Text.Trim();
        //基本信息
        string trueName = txtTrueName.Text;
        string title = txtTitle.Text;
        string department = txtDepartment.Text;
        string position = txtPosition.Text;
        string operation = txtOperation.Text;

        clientContacter.TrueName = trueName;
        clientContacter.Title = title;
        clientContacter.Department = department;
        clientContacter.Position = position;
        clientContacter.Operation = operation;

        //联系方式
        string country = ddlCountry.Text;
        string province = MelneNexProvinceCity1.SelectedProvince;
        string city = MelneNexProvinceCity1.SelectedCity;
        string districts = MelneNexProvinceCity1.SelectedArea;
        string address = txtAddress.Text;
        string zipCode = txtZipCode.Text;
        string officePhone = txtOfficePhone.Text;
        string homePhone = txtHomePhone.Text;
        string mobile = txtMobile.Text;
        string fax = txtFax.Text;
        string homepage = txtHomepage.Text;
        string email = txtEmail.Text;
        string qq = txtQQ.Text;
        string msn = txtMSN.Text;
        string yahoo = txtYahoo.Text;
        string uc = txtUC.Text;

        clientContacter.Country = country;
        clientContacter.Province = province;
        clientContacter.City = city;
        clientContacter.Districts = districts;
        clientContacter.Address = address;
        clientContacter.ZipCode = zipCode;
        clientContacter.OfficePhone = officePhone;
        clientContacter.HomePhone = homePhone;
        clientContacter.Mobile = mobile;
        clientContacter.Fax = fax;
        clientContacter.Homepage = homepage;
        clientContacter.Email = email;
        clientContacter.QQ = qq;
        clientContacter.MSN = msn;
        clientContacter.Yahoo = yahoo;
        clientContacter.UC = uc;

        //个人爱好等信息
        string birthday = txtBirthday.Text.Trim();
        string idCard = txtIDCard.Text;
        string nativePlace = txtNativePlace.Text;
        string nation = txtNation.Text;
        string sex = rblSex.SelectedValue;
        string marriage = rblMarriage.SelectedValue;
        string education = StaticFunApp.GetSelectValue(ddlEducation);
        string graduateFrom = txtGraduateFrom.Text;
        string interestsOfLife = txtInterestsOfLife.Text;
        string interestsOfCulture = txtInterestsOfCulture.Text;
        string interestsOfAmusement = txtInterestsOfAmusement.Text;
        string interestsOfSport = txtInterestsOfSport.Text;
        string interestsOfOther = txtInterestsOfOther.Text;
        string income = StaticFunApp.GetSelectValue(ddlIncome);
        string family = txtFamily.Text;
        //系统字段
        DateTime ctime = DateTime.Now;
        DateTime utime = DateTime.Now;

        // Birthday is set only when the box has text; DateTime.Parse then reads it with the
        // current culture and throws on text it cannot read.
        if (!string.IsNullOrEmpty(birthday))
        {
            clientContacter.Birthday = DateTime.Parse(birthday);
        }
        clientContacter.IDCard = idCard;
        clientContacter.NativePlace = nativePlace;
        clientContacter.Nation = nation;
        // SelectedValue is empty when no radio item is chosen, and Convert.ToInt32 throws a
        // FormatException on an empty string.
        clientContacter.Sex = Convert.ToInt32(sex);
        clientContacter.Marriage = Convert.ToInt32(marriage);
        clientContacter.Education = education;
        clientContacter.GraduateFrom = graduateFrom;
        clientContacter.InterestsOfLife = interestsOfLife;
        clientContacter.InterestsOfCulture = interestsOfCulture;
        clientContacter.InterestsOfAmusement = interestsOfAmusement;
        clientContacter.InterestsOfSport = interestsOfSport;
        clientContacter.InterestsOfOther = interestsOfOther;
        clientContacter.Income = income;
        clientContacter.Family = family;
        clientContacter.CreateTime = ctime;
        clientContacter.UpdateTime = utime;
        clientContacter.Owner = user.UserID;

        return clientContacter;
    }
    /// <summary>
    /// Checks the optional fields independently: empty ones pass, and each malformed one focuses
    /// its box and shows a message. With several failures, several messages are queued and the last
    /// failing box keeps focus; the result is false if any check failed.
    /// </summary>
    private bool CheckInput()
    {
        bool flag = true;
        //办公电话
        string officePhone = txtOfficePhone.Text.Trim();
        if (officePhone != "")
        {
            if (!PageValidate.CheckHomePhome(officePhone))
            {
                txtOfficePhone.Focus();
                MessageBox.Show(this, "办公电话格式不对");
                flag = false;
            }
        }

        //住宅电话
        string houmePhone = txtHomePhone.Text.Trim();
        if (houmePhone != "")
        {
            if (!PageValidate.CheckHomePhome(houmePhone))
            {
                txtHomePhone.Focus();
                MessageBox.Show(this, "住宅电话格式不对");
                flag = false;
            }
        }

        //移动电话
        string mobile = txtMobile.Text.Trim();
        if (mobile != "")
        {
            if (!PageValidate.CheckMobile(mobile))
            {
                txtMobile.Focus();
                MessageBox.Show(this, "移动电话格式不对");
                flag = false;
            }
        }

        //邮箱
        string email = txtEmail.Text.Trim();
        if (email != "")
        {
            if (!PageValidate.IsEmail(email))
            {
                txtEmail.Focus();
                MessageBox.Show(this, "Email地址格式不对");
                flag = false;
            }
        }

        //证件号码
        string idCard = txtIDCard.Text.Trim();
        if (idCard != "")
        {
            if (!PageValidate.CheckIDCard(idCard))
            {
                txtIDCard.Focus();
                MessageBox.Show(this, "证件号码格式不对");
                flag = false;
            }
        }

        return flag;
    }
    /// <summary>
    /// Fills the form for editing only when the contact exists and belongs to the current user. The
    /// hidden fields then carry the contact ID and client name to btnSave_Click.
    /// </summary>
    protected void InitPage()
    { 
        MelneNex.Data.Model.ClientContacter clientContacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(ContacID);
        if(clientContacter!=null && clientContacter.Owner == user.UserID)
        {
            hfContacterID.Value = ContacID.ToString();
            MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetModel(clientContacter.ClientID);
            if (client != null)
            {
                txtClient.Text = client.ClientName;
                // btnSave_Click resolves the client from this hidden value, not from the txtClient
                // box.
                hfDuiYingKeHu.Value = client.ClientName;
            }
            txtTrueName.Text = clientContacter.TrueName;
            txtTitle.Text = clientContacter.Title;
            txtDepartment.Text = clientContacter.Department;
            txtPosition.Text = clientContacter.Position;
            txtOperation.Text = clientContacter.Operation;
            StaticFunApp.ddlSelect(ddlCountry, clientContacter.Country);
            MelneNexProvinceCity1.SelectedProvince = clientContacter.Province;
            MelneNexProvinceCity1.SelectedCity = clientContacter.City;
            MelneNexProvinceCity1.SelectedArea = clientContacter.Districts;
            txtAddress.Text = clientContacter.Address;
            txtZipCode.Text = clientContacter.ZipCode;
            txtOfficePhone.Text = clientContacter.OfficePhone;
            txtHomePhone.Text = clientContacter.HomePhone;
            txtMobile.Text = clientContacter.Mobile;
            txtFax.Text = clientContacter.Fax;
            txtHomepage.Text = clientContacter.Homepage;
            txtEmail.Text = clientContacter.Email;
            txtQQ.Text = clientContacter.QQ;
            txtMSN.Text = clientContacter.MSN;
            txtYahoo.Text = clientContacter.Yahoo;
            txtUC.Text = clientContacter.UC;
            txtBirthday.Text = "";
            if (clientContacter.Birthday != null)
            {
                txtBirthday.Text = clientContacter.Birthday.ToString();
            }
            // The stored values are selected in lists bound earlier in Page_Load; Sex and Marriage
            // are converted to strings to match the radio item values.
            txtBirthday.Text = clientContacter.Birthday.ToString();           
            txtIDCard.Text = clientContacter.IDCard;
            txtNativePlace.Text = clientContacter.NativePlace;
            txtNation.Text = clientContacter.Nation;          
            StaticFunApp.rblSelect(rblSex, clientContacter.Sex.ToString());
            StaticFunApp.rblSelect(rblMarriage,clientContacter.Marriage.ToString());
            StaticFunApp.ddlSelect(ddlEducation,clientContacter.Education);
            txtGraduateFrom.Text = clientContacter.GraduateFrom;
            txtInterestsOfLife.Text = clientContacter.InterestsOfLife;
            txtInterestsOfCulture.Text = clientContacter.InterestsOfCulture;
            txtInterestsOfAmusement.Text = clientContacter.InterestsOfAmusement;
            txtInterestsOfSport.Text = clientContacter.InterestsOfSport;
            txtInterestsOfOther.Text = clientContacter.InterestsOfOther;
            StaticFunApp.ddlSelect(ddlIncome,clientContacter.Income);
            txtFamily.Text = clientContacter.Family;
        }
    }
    /// <summary>
    /// Finds the client by name among the current user's clients and returns its ID. It returns 0
    /// when there is no match, and btnSave_Click then does nothing.
    /// </summary>
    protected int GetClientId(string clientName)
    {
        int cleintId = 0;
        MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetClientByClientName(clientName, user.UserID);
        if (client != null)
        {
            cleintId = client.ClientID;
        }
        return cleintId;
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // Page.IsValid covers the page validators; CheckInput adds the phone, mobile, email and ID
        // card format checks.
        if (Page.IsValid && CheckInput())
        {
            int clientID=GetClientId(hfDuiYingKeHu.Value.Trim());
            // If the client name matches none of the user's clients, the save ends here with no
            // message.
            if (clientID > 0)
            {
                MelneNex.Data.Model.ClientContacter clientContacter = GetClientContacter();
                clientContacter.ClientID = clientID;           
                // Any action value other than addinfo or editinfo skips both branches, so nothing
                // is stored.
                if (ActionTab == "addinfo")
                {
                    int intResult = MelneNex.Data.Bll.ClientContacter.instance.Add(clientContacter);
                    if (intResult > 0)
                    {
                        WriteSuccessMsg("", "添加联系人信息成功！", "ContacterManage.aspx?TabMenu=tabMnage");
                    }
                    else
                    {
                        WriteErrMsg("", "添加联系人信息失败！", "");
                    }
                    
                }
                else if (ActionTab == "editinfo")
                {
                    // The ID comes from the hidden field set by InitPage, so an empty field makes
                    // Convert.ToInt32 throw.
                    clientContacter.ContacterID = Convert.ToInt32(hfContacterID.Value);
                    MelneNex.Data.Model.ClientContacter storedContacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(clientContacter.ContacterID);
                    // The stored record is reloaded and its owner compared before Update runs;
                    // because && short-circuits, a missing record or one owned by another user
                    // never reaches Update and reports failure.
                    bool boolResult = storedContacter != null && storedContacter.Owner == user.UserID && MelneNex.Data.Bll.ClientContacter.instance.Update(clientContacter);
                    if (boolResult)
                    {
                        WriteSuccessMsg("", "更新联系人信息成功！", "ContacterManage.aspx?TabMenu=tabMnage");
                    }
                    else
                    {
                        WriteErrMsg("", "更新联系人信息失败！", "");
                    }                    
                }                
            }
        }
    }
    /// <summary>
    /// Binds one page of the user's contacts. The page index comes from the pageindex request value
    /// when present, with 0 mapped to 1. The row window follows from it, for example page 3 with
    /// page size 10 gives rows 21 to 30. Otherwise the grid's own PageIndex is used.
    /// </summary>
    protected void BindClientContacter()
    {
        string queryStr = GetQuery();
        //当前页数
        int pageIndex = gvContacterManage.PageIndex;
        //页数
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            pageIndex = MelneNex.Common.Fetch.GetID("pageindex");
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
        }
        // Shared FROM clause joining clients to contacts on ClientID and limiting rows to the
        // current user; the count query and the page query both use it with the same filters, so
        // the pager total matches the rows shown.
        string tableName = " from HL_Client as c,HL_ClientContacter as cc where cc.ClientID=c.ClientID and cc.Owner=" + user.UserID + " ";

        //每页总记录
        int pageSize = gvContacterManage.PageSize;
        int totalRecord = MelneNex.Data.Bll.ClientContacter.instance.GetListCount("select count(*)" + tableName + queryStr);//总记录
        int startIndex = (pageIndex - 1) * pageSize + 1;
        int endIndex = pageIndex * pageSize;
        // ROW_NUMBER over ContacterID descending numbers the newest contacts first; the paging
        // call selects by the "row" column between startIndex and endIndex.
        string selectRow = "c.GroupID,c.ClientType,c.ClientName,ROW_NUMBER() OVER (order by cc.ContacterID desc) as row,cc.* ";
        string selectStr = "select " + selectRow + tableName + queryStr; 
        DataTable dt = MelneNex.Data.Bll.ClientContacter.instance.GetContacterListByPage(selectStr, "row", startIndex, endIndex);
        gvContacterManage.DataSource = dt;
        gvContacterManage.DataBind();

        //Pager母板
        string showPagerLink = "ContacterManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex";
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(pageIndex, pageSize, totalRecord, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", showPagerLink);
    }
    /// <summary>
    /// Builds the extra WHERE conditions for three filters: client type, client name and contact
    /// name. For each, a request value fetched by the same name that pager links add takes
    /// precedence and is copied into the search control; otherwise the control's value is used.
    /// Single quotes are doubled before the text goes into SQL, so O'Neil becomes O''Neil. Each
    /// filter applied is also appended URL-encoded to linkHead.
    /// </summary>
    protected string GetQuery()
    {
        string whereSql = "";
        //客户类型
        string clientType = Fetch.Get("ClientType");
        if (!string.IsNullOrEmpty(clientType))
        {
            StaticFunApp.ddlSelect(ddl_ClientType, clientType);
        }
        else
        {
            clientType = ddl_ClientType.SelectedValue.Trim();
        }
        // An empty client type means no type filter.
        if (!string.IsNullOrEmpty(clientType))
        {
            whereSql += " and ClientType='" + clientType.Replace("'", "''") + "'";
            linkHead += "&ClientType=" + HttpUtility.UrlEncode(clientType);
        }
        //客户名称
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
            // Name filters match substrings through LIKE with % on both sides.
            whereSql += " and c.ClientName like '%" + clientName.Replace("'", "''") + "%'";
            linkHead += "&KeHuName=" + HttpUtility.UrlEncode(clientName);
        }
        //姓名
        string selectTrueName = MelneNex.Common.Fetch.Get("TrueName");
        if (!string.IsNullOrEmpty(selectTrueName))
        {
            txtSearchTrueName.Text = selectTrueName;
        }
        else
        {
            selectTrueName = txtSearchTrueName.Text;
        }
        if (!string.IsNullOrEmpty(selectTrueName))
        {
            whereSql += " and cc.TrueName like '%" + selectTrueName.Replace("'", "''") + "%'";
            linkHead += "&TrueName=" + HttpUtility.UrlEncode(selectTrueName);
        }
        return whereSql;
    }
    /// <summary>
    /// 获取字典名称
    /// </summary> 
    protected string GetDictionaryTitle(string fieldValue)
    {
        string dicName = "";
        MelneNex.Data.Model.Dictionary dic = MelneNex.Data.Bll.Dictionary.instance.GetDictionary(fieldValue);
        if (dic != null)
        {
            dicName = dic.FieldText;
        }
        return dicName;
    }
    /// <summary>
    /// 客户联系电话
    /// </summary>
    protected string GetContacPhone(string officePhone, string homephome, string mobile)
    {
        string phone = "";
        if (!String.IsNullOrEmpty(officePhone))
        {
            phone = phone + "办公：" + officePhone + "<br>";
        }
        if (!String.IsNullOrEmpty(homephome))
        {
            phone = phone + "住宅：" + homephome + "<br>";
        }
        if (!String.IsNullOrEmpty(mobile))
        {
            phone = phone + "手机：" + mobile;
        }
        return phone;
    }
    /// <summary>
    /// 列表绑定事件
    /// </summary> 
    protected void gvContacterManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Mouseover stores the row's current background in the JavaScript variable c and
            // highlights the row; mouseout restores the stored colour from c.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    } 
    protected void gvContacterManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // BindClientContacter uses this index only when the request carries no pageindex value.
        gvContacterManage.PageIndex = e.NewPageIndex;
        //绑定客户列表
        BindClientContacter();
    }
    /// <summary>
    /// 添加列表按钮按钮事件
    /// </summary>
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        switch (e.CommandName)
        {
            case "MoreDelete":
                // The checked IDs are split on commas. Non-numeric pieces are skipped, and only
                // contacts owned by the current user are deleted, one call per ID.
                string contacteridstr = MelneNex.Common.Text.CheckNumList(MelneNex.Common.Fetch.GetOrPost("contacterSelect"));
                string strid = "";
                if (contacteridstr != "")
                {
                    bool intresult = false;
                    strid = contacteridstr;
                    foreach (string myid in strid.Split(','))
                    {
                        int listId;
                        if (!int.TryParse(myid, out listId))
                        {
                            continue;
                        }
                        MelneNex.Data.Model.ClientContacter listContacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(listId);
                        if (listContacter != null && listContacter.Owner == user.UserID)
                        {
                            intresult=MelneNex.Data.Bll.ClientContacter.instance.DeleteList(myid);
                        }
                    }
                    // intresult holds only the result of the last delete attempted, so the success
                    // message depends on that one call.
                    if (intresult)
                    {
                        WriteErrMsg("", "批量信息删除成功！", "ContacterManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex");
                    }
                }
                else
                {
                    WriteErrMsg("", "请选您要删除的信息", "");
                }
                break;
            case "CheckInfo"://查看详细
                string _infoid1=e.CommandArgument.ToString();
                if (!string.IsNullOrEmpty(_infoid1))
                {
                    // Opens the read-only detail page for the contact in the command argument.
                    Response.Redirect("ContacterDetailInfo.aspx?contacterID=" + _infoid1);
                }
                break;
            case "EditInfo":
                string _infoid2 = e.CommandArgument.ToString();
                if (!string.IsNullOrEmpty(_infoid2))
                {
                    // Reopens this page in edit mode, and InitPage then loads the contact into the
                    // form.
                    Response.Redirect("ContacterManage.aspx?TabMenu=tabAdd&action=editinfo&contacterID=" + _infoid2);
                }  
                break;
            case "DelInfo"://删除
                string _infoid = e.CommandArgument.ToString();
                // The command argument is converted with Convert.ToInt32, and the contact is
                // deleted only when it exists and belongs to the current user.
                MelneNex.Data.Model.ClientContacter tempClientContacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(Convert.ToInt32(_infoid));
                bool _result = false;
                if (tempClientContacter != null && tempClientContacter.Owner == user.UserID)
                {
                    _result=MelneNex.Data.Bll.ClientContacter.instance.Delete(Convert.ToInt32(_infoid));
                    if (_result)
                    {
                        WriteErrMsg("", "删除成功！", "ContacterManage.aspx?TabMenu=tabMnage" + linkHead + "&pageindex"); 
                    }
                }
                break;
        }
        BindClientContacter();
    }
    /// <summary>
    /// Switches the flag to the list panel and rebinds with the search box values; GetQuery still
    /// prefers filter values carried in the request.
    /// </summary>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        m_flag = "0";
        BindClientContacter();
    }   
}
