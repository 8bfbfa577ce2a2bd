/*
 * Lets a signed-in member list, filter and page through their own clients, add or edit a personal
 * or company client, keep a company's contacts in an inline repeater, delete clients and merge two
 * clients into one. The TabMenu and action query values choose which placeholder is shown and
 * which branch of the save handler runs. Several values carry state between postbacks:
 * ViewState["ClientID"] and ViewState["ClientAddCom"] for a company client that is built up step
 * by step, a cookie holding the panel flag, and hidden fields h_ClientID, h_ContacterID and
 * h_CompanyID that InitPage fills when editing. A new company client must get at least one contact
 * through the repeater's add command, which inserts the client row through AddClientCom, before
 * the main save writes the company details.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security; 
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;
using Bll = MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Common;

public partial class Member_ClientRelation_ClientManage : MelneNex.Web.Shop.Member.Member,System.Web.SessionState.IRequiresSessionState
{
    //页面链接部分
    private string linkHead = "";

    //菜单
    private string tabMenu = "";
    /// <summary>
    /// Backing field for ActionTab; the getter overwrites it from the query string on every read.
    /// </summary>
    private string actionTab = "";
    /// <summary>
    /// Backing field for ClientId; stays 0 unless the query string carries clientID.
    /// </summary>
    private int clientId = 0;
    /// <summary>
    /// Panel code: "0" list, "1" personal form, "2" company form, "3" merge. ShowPanelDisplay sets
    /// it and saves it to a cookie, and Page_Load reads it back on postback because fields are
    /// rebuilt on every request. It is public, so the page markup can reach it.
    /// </summary>
    public string m_flag = "0";
    
    /// <summary>
    /// 菜单模块（#）
    /// </summary>
    public string TabMenu
    {
        get
        {
            // A TabMenu query value, trimmed, takes precedence over anything assigned through the
            // setter. With no such value, the last stored value is returned, which starts as "".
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
            // Unlike TabMenu, the getter returns "" whenever action is missing, so only "addinfo"
            // and "editinfo" from the URL switch the add and edit branches used across the page.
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

    public int ClientId
    {
        get
        {
            if (Request.QueryString["clientID"] != null)
            {
                // Convert.ToInt32 throws FormatException when clientID is not a whole number, for
                // example "abc". An absent clientID leaves 0, which InitPage takes to mean no
                // client to load.
                clientId = Convert.ToInt32(Request.QueryString["clientID"].Trim());
            }
            return clientId;
        }
        set { clientId = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        //权限检查
        if (!OwnerPowerClientRelation(user.UserID))
        {
            // The member's permission for client relations is checked on every request, postbacks
            // included, before any form setup happens.
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            // Panel visibility is set first. The lists are bound next so that InitPage, which runs
            // last, can select stored values in lists that already hold their items.
            ShowPanelDisplay(this.TabMenu);
            BindDropDownList();
            BindRadioButtonList();
            // The condition "1=2" matches no row, so the contact repeater starts empty. It is
            // rebound with a real ClientID filter by InitPage in company edit mode, or after a
            // contact is added.
            BindRepeater("1=2");
            if (ActionTab == "addinfo")
            {
                // A new client gets a number built from the current time. In edit mode InitPage
                // replaces it with the stored number. Either way the box is read-only, so the user
                // cannot type one.
                txtClientNum.Text = StaticFun.TimeString(DateTime.Now);
            }
            txtClientNum.ReadOnly = true;
            BindClient();
            InitPage();
        }
        else
        {
            // Restores the panel flag saved by ShowPanelDisplay on the first request, because
            // m_flag resets to "0" on each postback.
            m_flag = Cookie.GetCookie("ClientManage_m_flag");
        }
    }

    /// <summary>
    /// 绑定联系人repeater
    /// </summary>
    /// <param name="where">查询条件</param>
    protected void BindRepeater(string where)
    {
        // The where text is passed straight to GetShortList. The callers in this page build it
        // only from "1=2" or "ClientID=" followed by an integer.
        DataSet listShort = Bll.ClientContacter.instance.GetShortList(where);
        RepeaterContacter.DataSource = listShort.Tables[0];
        RepeaterContacter.DataBind();
    }
    /// <summary>
    /// Handles the two repeater commands. "del" removes one contact and rebinds the list for its
    /// client. "add" validates the footer boxes of the clicked item and inserts a short contact for
    /// the client held in ViewState["ClientID"].
    /// </summary>
    protected void RepeaterContacter_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        int clientid = 0;
        if (e.CommandName == "del")
        {
            // The command argument is the contact id. An empty argument does nothing and leaves
            // the repeater as it is.
            string item = e.CommandArgument.ToString();
            if (item != "")
            {
                int contacterid = Convert.ToInt32(item);
                ClientContacter model = Bll.ClientContacter.instance.GetModel(contacterid);
                if (model != null)
                {
                    // The owning client id is read before the delete so the repeater can be
                    // rebound to that client's remaining contacts. If the contact is not found,
                    // clientid stays 0 and the rebind uses "ClientID=0".
                    clientid = Convert.ToInt32(model.ClientID);
                    Bll.ClientContacter.instance.Delete(contacterid);
                }
                this.BindRepeater("ClientID=" + clientid + "");
            }
        }
        else if (e.CommandName == "add")
        {
            int tclientid = 0;
            if (ActionTab == "addinfo")
            {
                // In add mode, AddClientCom inserts the client on the first contact and updates
                // the same row on later contacts, so the contact always has a parent row. In edit
                // mode the id comes from the hidden field InitPage filled from the company record.
                tclientid = AddClientCom();
            }
            else if (ActionTab == "editinfo")
            {
                tclientid = Convert.ToInt32(h_ClientID.Value);
            }
            if (tclientid > 0)
            {
                // The contact is linked to ViewState["ClientID"], not to tclientid. That key is
                // set by AddClientCom in add mode and by InitPage in company edit mode. Without
                // it, the add does nothing.
                if (ViewState["ClientID"] != null)
                {
                    clientid = Convert.ToInt32(ViewState["ClientID"].ToString());
                    TextBox tboxTrueName = (TextBox)e.Item.FindControl("TextBoxTrueName");
                    TextBox tboxOfficePhone = (TextBox)e.Item.FindControl("TextBoxOfficePhone");
                    TextBox tboxMobile = (TextBox)e.Item.FindControl("TextBoxMobile");
                    TextBox tboxQQ = (TextBox)e.Item.FindControl("TextBoxQQ");
                    TextBox tboxEmail = (TextBox)e.Item.FindControl("TextBoxEmail");
                    bool isTrun = true;
                    // The label is cleared once here. Later messages append with +=, so a name
                    // error and a contact-method error can appear together.
                    lblRepeatErr.Text = "";
                    if (tboxTrueName != null)
                    {
                        string txtName = tboxTrueName.Text.Trim();
                        if (txtName == "")
                        {
                            tboxTrueName.Focus();
                            lblRepeatErr.Text = "该联系人不能为空！";
                            isTrun = false;
                        }
                        else
                        {
                            // Duplicate names are looked up by true name alone through
                            // GetContacterByTrueName. Any existing contact with the same trimmed
                            // name blocks the add.
                            ClientContacter ccModel = Bll.ClientContacter.instance.GetContacterByTrueName(txtName);
                            if (ccModel != null)
                            {
                                tboxTrueName.Focus();
                                lblRepeatErr.Text = "该联系人已经存在了！";
                                isTrun = false;
                            }
                        }
                    }
                    string txtOfficePhone = tboxOfficePhone.Text.Trim();
                    string txtMobile = tboxMobile.Text.Trim();
                    string txtQQ = tboxQQ.Text.Trim();
                    string txtEmail = tboxEmail.Text.Trim();
                    // At least one of office phone, mobile, QQ or email must be filled. When all
                    // four are blank, focus goes to the office phone box.
                    if (txtOfficePhone == "" && txtMobile == "" && txtQQ == "" && txtEmail == "")
                    {
                        tboxOfficePhone.Focus();
                        lblRepeatErr.Text += "联系方式至少填写一个！";
                        isTrun = false;
                    }
                    else
                    {
                        // Only the first filled field in the order office phone, mobile, email is
                        // format-checked. For example, with office phone "1234" valid and mobile
                        // "abc", no mobile check runs. The QQ box is never format-checked.
                        if (txtOfficePhone != "")
                        {
                            if (!PageValidate.CheckHomePhome(txtOfficePhone))
                            {
                                tboxOfficePhone.Focus();
                                lblRepeatErr.Text += "办公电话格式不正确！"; ;
                                isTrun = false;
                            }
                        }
                        else if (txtMobile != "")
                        {
                            if (!PageValidate.CheckMobile(txtMobile))
                            {
                                tboxMobile.Focus();
                                lblRepeatErr.Text += "移动电话格式不正确！"; ;
                                isTrun = false;
                            }
                        }
                        else if (txtEmail != "")
                        {
                            if (!PageValidate.IsEmail(txtEmail))
                            {
                                tboxEmail.Focus();
                                lblRepeatErr.Text += "Email地址格式不正确！"; ;
                                isTrun = false;
                            }
                        }
                    }
                    if (isTrun)
                    {
                        ClientContacter cmModel = new ClientContacter();
                        // Name, phones and QQ are stored as typed, without trimming. Only Email is
                        // trimmed here.
                        cmModel.TrueName = tboxTrueName.Text;
                        cmModel.OfficePhone = tboxOfficePhone.Text;
                        cmModel.Mobile = tboxMobile.Text;
                        cmModel.QQ = tboxQQ.Text;
                        cmModel.Email = tboxEmail.Text.Trim();
                        cmModel.ClientID = clientid;
                        cmModel.Owner = user.UserID;
                        Bll.ClientContacter.instance.AddShort(cmModel);
                        // Rebinds with the same client filter so the new contact appears as a
                        // repeater row. ButtonAdd_Click relies on that row count.
                        this.BindRepeater("ClientID=" + clientid + "");
                    }
                }
            }
        }
    }
    /// <summary>
    /// 添加企业客户基本信息
    /// </summary>
    /// <returns></returns>
    private int AddClientCom()
    {
        // Returns 0 when CheckInput fails. On the first successful call (no ViewState["ClientID"])
        // it inserts the client with LastRelationTime set to now. On later calls it updates that
        // same row and returns the id stored in ViewState["ClientAddCom"].
        int clientid = 0;
        if (CheckInput())
        {
            Client cModel = GetClient();
            if (ViewState["ClientID"] == null)
            {
                cModel.LastVisitTime = null;
                cModel.LastRelationTime = DateTime.Now;
                clientid = Bll.Client.instance.Add(cModel);
            }
            else
            {
                // If ClientID is in ViewState but ClientAddCom is not, no update runs and 0 is
                // returned.
                if (ViewState["ClientAddCom"] != null)
                {
                    clientid = Convert.ToInt32(ViewState["ClientAddCom"]);
                    Client clModel = GetClient();
                    clModel.ClientID = Convert.ToInt32(ViewState["ClientID"].ToString());
                    clModel.LastVisitTime = null;
                    // The update result is not used. The returned id comes from ViewState whether
                    // or not the update succeeded.
                    bool bll = Bll.Client.instance.Update(clModel);
                }
            }
            if (clientid > 0)
            {
                // Storing the id under both keys turns every later call into an update. For
                // example, the first contact add inserts client 57. A second contact add updates
                // 57 and returns 57. The final save calls again, updates 57, and links the company
                // row to 57.
                ViewState["ClientID"] = clientid;
                ViewState["ClientAddCom"] = clientid;
            }
        }
        return clientid;
    }
    /// <summary>
    /// 下拉列表框绑定数据
    /// </summary>
    protected void BindDropDownList()
    {
        // The unsuffixed lists are the filters above the client grid that GetQuery reads. The
        // lists ending in 1 belong to the edit form that GetClient reads and InitPage fills.
        StaticFunApp.bindDataToDropDownList(ddl_ClientType, "HL_Client", "ClientType", false, false);
        StaticFunApp.bindDataToDropDownList(ddl_GroupID, "HL_Client", "GroupID", false,false);
        StaticFunApp.bindDataToDropDownList(ddl_Area, "HL_Client", "Area", false,false);
        StaticFunApp.bindDataToDropDownList(ddl_PeriodType, "HL_Client", "PeriodType", false, false);
        StaticFunApp.bindDataToDropDownList(ddl_IsBusiness, "HL_Client", "IsBusiness", false,false);

        StaticFunApp.bindDataToDropDownList(ddl_ClientType1, "HL_Client", "ClientType", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_Area1, "HL_Client", "Area", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_ClientField1, "HL_Client", "ClientField", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_ValueLevel1, "HL_Client", "ValueLevel", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_CreditLevel1, "HL_Client", "CreditLevel", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_Importance1, "HL_Client", "Importance", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_ConnectionLevel1, "HL_Client", "ConnectionLevel", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_GroupID1, "HL_Client", "GroupID", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_SourceType1, "HL_Client", "SourceType", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_PeriodType1, "HL_Client", "PeriodType", true, false);

        // Contact and company detail lists draw on the HL_ClientContacter and HL_ClientCompany
        // dictionary entries. The two groups above draw on HL_Client.
        StaticFunApp.bindDataToDropDownList(ddl_UserType, "HL_ClientContacter", "UserType", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_Education, "HL_ClientContacter", "Education", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_StatusInField, "HL_ClientCompany", "StatusInField", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_CompanySize, "HL_ClientCompany", "CompanySize", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_ManagementForms, "HL_ClientCompany", "ManagementForms", true, false);
        StaticFunApp.bindDataToDropDownList(ddl_Income, "HL_ClientContacter", "Income", true, false);
    }

    /// <summary>
    /// 绑定单选框
    /// </summary>
    protected void BindRadioButtonList()
    {
        // Sex and marriage options come from contact dictionary entries. GetClientContacter
        // converts their selected values with Convert.ToInt32, so the stored values are expected
        // to be integer text.
        StaticFunApp.bindDataToRadioButtonList(rblSex, "HL_ClientContacter", "Sex", true);
        StaticFunApp.bindDataToRadioButtonList(rblMarriage, "HL_ClientContacter", "Marriage", true);
    }

    /// <summary>
    /// 显示模板
    /// </summary>
    /// <param name="DisplayName"></param>
    protected void ShowPanelDisplay(string DisplayName)
    {

        // A TabMenu matching none of the four cases changes no visibility and keeps m_flag at its
        // current value. That value is still written to the cookie below.
        switch (DisplayName)
        {         
            case "Myclient":
                m_flag = "0";
                this.PlaceHolder1.Visible = true;
                this.PlaceHolder2.Visible = false;
                this.PlaceHolder3.Visible = false;
                break;
            case "Addpsn":
          
                m_flag = "1";
                PlaceHolder1.Visible = false;
                PlaceHolder2.Visible = true;
                tb_company_contacter.Visible =tb_company.Visible= false;
                tb_person.Visible = true;
                ddl_ClientType1.Enabled = false;
                // The client type is fixed by looking up the dictionary value whose text is the
                // personal-client label, and the list is disabled so the form cannot switch type.
                // The company case below does the same with the company label.
                ddl_ClientType1.SelectedValue = Bll.Dictionary.instance.GetValueByText("个人客户");
                PlaceHolder3.Visible = false;
                if (ActionTab == "addinfo")
                {
                    lblAddpsn.Text = "添加个人";
                    // The client name can be typed only when adding. In edit mode the box is
                    // disabled and the name loaded by InitPage is kept.
                    txtClientName.Enabled = true;
                }
                else if(ActionTab=="editinfo")
                {
                    lblAddpsn.Text = "修改个人";
                    txtClientName.Enabled = false;
                }
                break;
            case "Addcmp":
               
                m_flag = "2";
                PlaceHolder1.Visible = false;
                PlaceHolder2.Visible = true;
                // The same PlaceHolder2 form serves both client types. The company tables are
                // shown and the person table is hidden here, the reverse of the personal case.
                tb_company_contacter.Visible = tb_company.Visible = true;
                tb_person.Visible = false;
                ddl_ClientType1.Enabled = false;
                ddl_ClientType1.SelectedValue = Bll.Dictionary.instance.GetValueByText("企业客户");
                PlaceHolder3.Visible = false;
                if (ActionTab == "addinfo")
                {
                    lblAddcmp.Text = "添加企业";
                    txtClientName.Enabled = true;
                }
                else if (ActionTab == "editinfo")
                {
                    lblAddcmp.Text = "修改企业";
                    txtClientName.Enabled = false;
                }

           
                break;
            case "Merge":
                m_flag = "3";
                PlaceHolder1.Visible = false;
                PlaceHolder2.Visible = false;
                PlaceHolder3.Visible = true;
                // Each merge picker button gets an onclick that passes the rendered id of its text
                // box to SelectZhu or SelectCi. The ids are taken from the controls at render
                // time, so they follow any naming container.
                showZhuClient.Attributes.Add("onclick", "SelectZhu('" + txtZhuKehu.ClientID + "');");
                showCiClient.Attributes.Add("onclick", "SelectCi('" + txtCiKehu.ClientID + "');");
                break;
        }
        // Saves the flag so later postbacks, which do not run this method, can restore it in
        // Page_Load.
        Cookie.SaveCookie("ClientManage_m_flag", m_flag, 0, "");
    }

    protected void ButtonAdd_Click(object sender, EventArgs e)
    {
        // Saving needs both the page validators and CheckInput to pass. Nothing is written or
        // reset otherwise.
        if (Page.IsValid)
        {
            if (CheckInput())
            {
                if (ActionTab == "addinfo")
                {
                    try
                    {
                        switch (TabMenu)
                        {
                            case "Addpsn":
                                // A personal client is two rows: the client is inserted first, and
                                // its new id links the contact row built from the person form. If
                                // the client insert returns 0, no contact row is attempted.
                                Client cModel = GetClient();
                                cModel.LastVisitTime = null;
                                cModel.LastRelationTime = DateTime.Now;
                                int clientID = Bll.Client.instance.Add(cModel);
                                if (clientID > 0)
                                {
                                    ClientContacter ccModel = GetClientContacter();
                                    ccModel.ClientID = clientID;
                                    int ctctID = Bll.ClientContacter.instance.Add(ccModel);
                                    if (ctctID > 0)
                                        WriteSuccessMsg("", "添加个人客户成功！", "ClientManage.aspx?TabMenu=Myclient");
                                    else
                                        WriteErrMsg("", "个人信息失败！", "");
                                }
                                else
                                    WriteErrMsg("", "添加客户失败！", "");
                                break;
                            case "Addcmp":
                                // Reuses the client row that contact adds already created through
                                // AddClientCom. When no contact was added yet, this call inserts
                                // the client before the repeater check below rejects the save.
                                int tclientid = AddClientCom();
                                if (tclientid > 0)
                                {
                                    // The count is the repeater rows bound in this request,
                                    // restored from view state, so at least one contact added
                                    // through the repeater is required.
                                    if (RepeaterContacter.Items.Count > 0)
                                    {
                                        ClientCompany comyModel = GetClientCompany();
                                        comyModel.ClientID = tclientid;
                                        int ccmID = Bll.ClientCompany.instance.Add(comyModel);
                                        if (ccmID > 0)
                                            WriteSuccessMsg("", "添加企业客户成功！", "ClientManage.aspx?TabMenu=Myclient");
                                        else
                                            WriteErrMsg("", "写入公司信息失败！", "");
                                    }
                                    else
                                    {
                                        MessageBox.Show(this, "请先执行联系人添加操作！");
                                        // Returning here skips the client number reset at the end
                                        // of the method, so the form keeps its values.
                                        return;
                                    }
                                }
                                else
                                    WriteErrMsg("", "添加客户失败！", "");
                                break;
                        }
                    }
                    catch (Exception E)
                    {
                        throw E;
                    }
                }
                else if (ActionTab == "editinfo")
                {
                    try
                    {
                        Client cModel = GetClient();
                        cModel.ClientID = ClientId;
                        cModel.LastVisitTime = null;
                        // The stored client must belong to the current user. If GetModel returns
                        // null, ?. yields null, the comparison is false, and && stops before
                        // Update is called.
                        bool upd = Bll.Client.instance.GetModel(ClientId)?.Owner == user.UserID && Bll.Client.instance.Update(cModel);
                        if (upd)
                        {
                            switch (TabMenu)
                            {
                                case "Addpsn":
                                    // h_ContacterID is filled by InitPage only when a contact
                                    // existed for this client and owner. An existing contact is
                                    // updated; otherwise a new contact is added for ClientId.
                                    if (h_ContacterID.Value != "")
                                    {
                                        ClientContacter ccModel = GetClientContacter();
                                        ccModel.ClientID = Convert.ToInt32(h_ClientID.Value);
                                        ccModel.ContacterID = Convert.ToInt32(h_ContacterID.Value);
                                        bool upd2 = Bll.ClientContacter.instance.Update(ccModel);
                                        if (upd2)
                                            WriteSuccessMsg("", "更新个人客户信息成功！", "ClientManage.aspx?TabMenu=Myclient");
                                        else
                                            WriteErrMsg("", "更新个人客户信息失败！", "");
                                    }
                                    else
                                    {
                                        ClientContacter ccModel = GetClientContacter();
                                        ccModel.ClientID = ClientId;
                                        int ctctID = Bll.ClientContacter.instance.Add(ccModel);
                                        if (ctctID > 0)
                                            WriteSuccessMsg("", "更新个人客户信息成功！", "ClientManage.aspx?TabMenu=Myclient");
                                        else
                                            WriteErrMsg("", "跟新个人信息失败！", "");
                                    }
                                    break;
                                case "Addcmp":
                                    // Sets the id the repeater's add command expects, in case
                                    // contacts are added in a later postback.
                                    ViewState["ClientID"] = ClientId;
                                    if (RepeaterContacter.Items.Count > 0)
                                    {
                                        // h_CompanyID is empty when InitPage found no company row.
                                        // In that case no company data is written, and success is
                                        // reported after the client update alone.
                                        if (!string.IsNullOrEmpty(h_CompanyID.Value))
                                        {
                                            ClientCompany comyModel = GetClientCompany();
                                            comyModel.ClientID = Convert.ToInt32(h_ClientID.Value);
                                            comyModel.CompanyID = Convert.ToInt32(h_CompanyID.Value);
                                            bool upd4 = Bll.ClientCompany.instance.Update(comyModel);
                                            if (upd4)
                                                WriteSuccessMsg("", "更新企业客户信息成功！", "ClientManage.aspx?TabMenu=Myclient");
                                            else
                                                WriteErrMsg("", "更新企业客户信息失败！", "");
                                        }
                                        else
                                        {
                                            WriteSuccessMsg("", "更新企业客户信息成功！", "ClientManage.aspx?TabMenu=Myclient");
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(this, "请先执行联系人添加操作！");
                                        return;
                                    }
                                    break;
                            }
                        }
                        else
                            WriteErrMsg("", "更新客户信息失败！", "");

                    }
                    catch (Exception E)
                    {
                        throw E;
                    }
                }
                // Puts a new time-based number in the box after either save branch finishes
                // without a redirect.
                txtClientNum.Text = StaticFun.TimeString(DateTime.Now);
                clearControls();
            }
        }
    }
    /// <summary>
    /// 客户客户基本信息
    /// </summary>
    /// <returns></returns>
    protected Client GetClient()
    {
        // Builds the client model from the edit form. ParentID and VisitTimes are 0, CreateTime
        // and UpdateTime are now, and Owner is the current user. Callers then set ClientID,
        // LastVisitTime or LastRelationTime as needed.
        string clientNum = txtClientNum.Text;
        string clientType = StaticFunApp.GetSelectValue(ddl_ClientType1);
        string clientName = txtClientName.Text;
        string shortedForm = txtShortedForm.Text;
        string area = StaticFunApp.GetSelectValue(ddl_Area1);
        string clientField = StaticFunApp.GetSelectValue(ddl_ClientField1);
        string valueLevel = StaticFunApp.GetSelectValue(ddl_ValueLevel1);
        string creditLevel = StaticFunApp.GetSelectValue(ddl_CreditLevel1);
        string importance = StaticFunApp.GetSelectValue(ddl_Importance1);
        string connectionLevel = StaticFunApp.GetSelectValue(ddl_ConnectionLevel1);
        string groupID = StaticFunApp.GetSelectValue(ddl_GroupID1);
        string sourceType = StaticFunApp.GetSelectValue(ddl_SourceType1);
        string periodType = StaticFunApp.GetSelectValue(ddl_PeriodType1);
        string remark = txtRemark.Text;
        
        int visitTimes =0;
        int owner = user.UserID;
        // The checkbox is stored as the code "IsBusiness_0" or "IsBusiness_1". InitPage checks for
        // the same "IsBusiness_1" text to tick the box again.
        string isBusiness="IsBusiness_0";
        if (chkIsBusiness.Checked)
        {
            isBusiness = "IsBusiness_1";
        }
        Client cModel = new Client();
        cModel.ParentID = 0;
        cModel.ClientNum = clientNum;
        cModel.ClientType = clientType;
        cModel.ClientName = clientName;
        cModel.ShortedForm = shortedForm;
        cModel.Area = area;

        cModel.ClientField = clientField;
        cModel.ValueLevel = valueLevel;
        cModel.CreditLevel = creditLevel;
        cModel.Importance = importance;
        cModel.ConnectionLevel = connectionLevel;
        cModel.GroupID = groupID;
        cModel.SourceType = sourceType;
        cModel.PeriodType = periodType;
        cModel.Remark = remark;
        cModel.VisitTimes = visitTimes;
        cModel.CreateTime = DateTime.Now;
        cModel.UpdateTime = DateTime.Now;
        cModel.Owner = owner;
        cModel.IsBusiness = isBusiness;
        return cModel;
    }

    /// <summary>
    /// 联系人信息
    /// </summary>
    /// <returns></returns>
    protected ClientContacter GetClientContacter()
    {
        // The address block (country, province, city, district, address, zip, phone, fax) reads
        // the same controls that GetClientCompany reads, so one set of boxes serves both client
        // types.
        ClientContacter conctModel = new ClientContacter();
        string country = ddl_Country.Text;
        string province = MelneNexProvinceCity1.SelectedProvince;
        string city = MelneNexProvinceCity1.SelectedCity;
        string districts = MelneNexProvinceCity1.SelectedArea;
        string address = txtAddress.Text;
        string zipCode = txtZipCode.Text;
        string homePhone = txtHomePhone.Text;
        string fax = txtFax.Text;

        conctModel.Country = country;
        conctModel.Province = province;
        conctModel.City = city;
        conctModel.Districts = districts;
        conctModel.Address = address;
        conctModel.ZipCode = zipCode;
        conctModel.HomePhone = homePhone;
        conctModel.Fax = fax;

        string title = txtTitle.Text;
        string userType = StaticFunApp.GetSelectValue(ddl_UserType);
        // The contact's true name is taken from the client short-name box. This is the box that
        // InitPage fills from the client's ShortedForm.
        string trueName=txtShortedForm.Text;
        string sex = rblSex.SelectedValue;
        string birthday = txtBirthday.Text.Trim();
        string nativePlace = txtNativePlace.Text;
        string nation = txtNation.Text;
        string iDCard = txtIDCard.Text;
        string marriage = rblMarriage.SelectedValue;
        string family = txtFamily.Text;
        string income = StaticFunApp.GetSelectValue(ddl_Income);
        string education = StaticFunApp.GetSelectValue(ddl_Education);
        string graduateFrom = txtGraduateFrom.Text;
        string interestsOfLife = txtInterestsOfLife.Text;
        string interestsOfCulture = txtInterestsOfCulture.Text;
        string interestsOfAmusement = txtInterestsOfAmusement.Text;
        string interestsOfSport = txtInterestsOfSport.Text;
        string interestsOfOther =txtInterestsOfOther.Text;
        string company = txtCompany.Text;
        string department = txtDepartment.Text;
        string position = txtPosition.Text;
        string operation = txtOperation.Text;
        string companyAddress = txtCompanyAddress.Text;
        string mobile = txtMobile.Text;
        string officePhone = txtOfficePhone.Text;
        string email = txtEmail.Text;
        string homepage = txtHomepage.Text;
        string qq = txtQQ.Text;
        string msn = txtMSN.Text;
        string yahoo = txtYahoo.Text;
        string uc = txtUC.Text;
        DateTime createTime = DateTime.Now;
        DateTime updateTime = DateTime.Now;

        conctModel.Title = title;
        conctModel.UserType = userType;
        conctModel.TrueName = trueName;
        // SelectedValue is "" when no radio button is chosen, and Convert.ToInt32("") throws
        // FormatException. A sex and a marriage option must therefore be selected before saving a
        // personal client.
        conctModel.Sex = Convert.ToInt32(sex);
        conctModel.NativePlace = nativePlace;
        conctModel.Nation = nation;
        // Birthday is assigned only when the box has text. DateTime.Parse uses the current culture
        // and throws on text it cannot read.
        if (!string.IsNullOrEmpty(birthday))
        {
            conctModel.Birthday = DateTime.Parse(birthday);
        }
        conctModel.IDCard = iDCard;
        conctModel.Marriage = Convert.ToInt32(marriage);
        conctModel.Family = family;
        conctModel.Income = income;
        conctModel.Education = education;
        conctModel.GraduateFrom = graduateFrom;
        conctModel.InterestsOfLife = interestsOfLife;
        conctModel.InterestsOfCulture = interestsOfCulture;
        conctModel.InterestsOfAmusement = interestsOfAmusement;
        conctModel.InterestsOfSport = interestsOfSport;
        conctModel.InterestsOfOther = interestsOfOther;
        conctModel.Company = company;
        conctModel.Department = department;
        conctModel.Position = position;
        conctModel.Operation = operation;
        conctModel.CompanyAddress = companyAddress;
        conctModel.Mobile = mobile;
        conctModel.OfficePhone = officePhone;
        conctModel.Email = email;
        conctModel.Homepage = homepage;
        conctModel.QQ = qq;
        conctModel.MSN = msn;
        conctModel.Yahoo = yahoo;
        conctModel.UC = uc;
        conctModel.CreateTime = createTime;
        conctModel.UpdateTime = updateTime;
        conctModel.Owner = user.UserID;
        return conctModel;
    }

    /// <summary>
    /// 客户公司信息
    /// </summary>
    /// <returns></returns>
    protected ClientCompany GetClientCompany()
    { 
        // Builds the company model from the shared address block plus the company-only fields.
        // ClientID and CompanyID are left for the caller to set.
        ClientCompany comyModel=new ClientCompany();
        string country = ddl_Country.Text;
        string province = MelneNexProvinceCity1.SelectedProvince;
        string city = MelneNexProvinceCity1.SelectedCity;
        string districts = MelneNexProvinceCity1.SelectedArea;
        string address = txtAddress.Text;
        string zipCode = txtZipCode.Text;
        // The company phone is read from the home phone box. InitPage writes the company's Phone
        // back into that same box.
        string phone = txtHomePhone.Text;
        string fax = txtFax.Text;

        comyModel.Country = country;
        comyModel.Province = province;
        comyModel.City = city;
        comyModel.Districts = districts;
        comyModel.Address = address;
        comyModel.ZipCode = zipCode;
        comyModel.Phone = phone;
        comyModel.Fax = fax;

        string companyName = txtCompanyName.Text;
        string homepage = txtHomepage.Text;
        string bankOfDeposit = txtBankOfDeposit.Text;
        string bankAccount = txtBankAccount.Text;
        string taxNum=txtTaxNum.Text;
        string statusInField = StaticFunApp.GetSelectValue(ddl_StatusInField);
        string companySize = StaticFunApp.GetSelectValue(ddl_CompanySize);
        string businessScope = txtBusinessScope.Text.Trim();
        string annualSales = txtAnnualSales.Text;
        string managementForms = StaticFunApp.GetSelectValue(ddl_ManagementForms);
        string registeredCapital = txtRegisteredCapital.Text;
        string companyIntro = txtCompanyIntro.Text;
        string companyPic =txtCompanyPic.Text;

        comyModel.CompanyName = companyName;
        comyModel.Homepage = homepage;
        comyModel.BankOfDeposit = bankOfDeposit;
        comyModel.BankAccount = bankAccount;
        comyModel.TaxNum = taxNum;
        comyModel.StatusInField = statusInField;
        comyModel.CompanySize = companySize;
        comyModel.BusinessScope = businessScope;
        comyModel.AnnualSales = annualSales;
        comyModel.ManagementForms = managementForms;
        comyModel.RegisteredCapital=registeredCapital;
        comyModel.CompanyIntro = companyIntro;
        comyModel.CompanyPic = companyPic;
        return comyModel;
    }
    /// <summary>
    /// 绑定Gridview
    /// </summary>
    protected void BindClient()
    {
        // GetQuery runs first because it builds both the SQL filter and the linkHead text that the
        // paging links below depend on.
        string query = GetQuery();
        int currPageIndex = gvClient.PageIndex;
        if (Fetch.Get("pageindex") != null)
        {
            // A pageindex in the URL overrides the grid's own index, and 0 is treated as page 1.
            currPageIndex = Fetch.GetID("pageindex");
            if (currPageIndex == 0)
            {
                currPageIndex = 1;
            }
        }
        // Every count and page query is limited to clients whose Owner is the current user. The
        // filter text from GetQuery is appended after this condition.
        string sql = " from HL_Client as c where c.Owner=" + user.UserID + " ";
        Bll.ClientByPage cbPage = new Bll.ClientByPage();
        int pageSize = gvClient.PageSize;//每页条数
        int recordcount = cbPage.GetListCount("select count(*)" + sql + query);//查询出来的所有记录条数
        // The bounds are 1-based row numbers. For example, pageSize 20 and page 3 give startIndex
        // 41 and endIndex 60, which cover 20 rows when both ends are counted.
        int startIndex = (currPageIndex - 1) * pageSize + 1;//此页开始记录行数  
        int endIndex = currPageIndex * pageSize;//此页结束记录行数  
        // Row numbers follow ClientID in descending order, so the highest ids fill page 1.
        string columNames = " ROW_NUMBER() OVER (order by c.ClientID desc) as row,c.* ";
        string strsql = "select " + columNames + sql + query;
        DataTable clientTable=cbPage.GetListPage(strsql,"row",startIndex,endIndex);
        gvClient.DataSource = clientTable;
        gvClient.DataBind();

        // The filters carried in linkHead are placed ahead of the page parameter, so moving
        // between pages keeps the current filter.
        string urlHead = "ClientManage.aspx?TabMenu=Myclient" + linkHead + "&pageindex";
        ltrPagePanel.Text = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(currPageIndex, pageSize, recordcount, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", urlHead);
    }

    /// <summary>
    /// For each filter, a value in the URL wins and is also selected in its dropdown; otherwise the
    /// dropdown's current value is used. Each non-empty value adds an AND clause and a matching URL
    /// parameter.
    /// </summary>
    protected string GetQuery()
    {
        string query = "";
        string clientType = Fetch.Get("ClientType");
        if (!string.IsNullOrEmpty(clientType))
        {
            StaticFunApp.ddlSelect(ddl_ClientType, clientType);
        }
        else
        {
            clientType = ddl_ClientType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(clientType))
        {
            // Single quotes are doubled before the value goes inside the quoted SQL literal. The
            // URL copy is encoded separately, so "Shang Hai" becomes "Shang+Hai" in linkHead.
            query += " and ClientType='" + clientType.Replace("'", "''") + "'";
            linkHead += "&ClientType=" + HttpUtility.UrlEncode(clientType);
        }
        string groupID = Fetch.Get("GroupID");
        if (!string.IsNullOrEmpty(groupID))
        {
            StaticFunApp.ddlSelect(ddl_GroupID, groupID);
        }
        else
        {
            groupID = ddl_GroupID.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(groupID))
        {
            query += " and GroupID='" + groupID.Replace("'", "''") + "'";
            linkHead += "&GroupID=" + HttpUtility.UrlEncode(groupID);
        }
        string area = Fetch.Get("Area");
        if (!string.IsNullOrEmpty(area))
        {
            StaticFunApp.ddlSelect(ddl_Area, area);
        }
        else
        {
            area = ddl_Area.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(area))
        {
            query += " and Area='" + area.Replace("'", "''") + "'";
            linkHead += "&Area=" + HttpUtility.UrlEncode(area);
        }
        string pType = Fetch.Get("PeriodType");
        if (!string.IsNullOrEmpty(pType))
        {
            StaticFunApp.ddlSelect(ddl_PeriodType, pType);
        }
        else
        {
            pType = ddl_PeriodType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(pType))
        {
            query += " and PeriodType='" + pType.Replace("'", "''") + "'";
            linkHead += "&PeriodType=" + HttpUtility.UrlEncode(pType);
        }
        string isBusiness = Fetch.Get("IsBusiness");
        if (!string.IsNullOrEmpty(isBusiness))
        {
            StaticFunApp.ddlSelect(ddl_IsBusiness, isBusiness);
        }
        else
        {
            isBusiness = ddl_IsBusiness.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(isBusiness))
        {
            query += " and IsBusiness='" + isBusiness.Replace("'", "''") + "'";
            linkHead += "&IsBusiness=" + HttpUtility.UrlEncode(isBusiness);
        }
        string kehuName=Fetch.Get("KeHuName");
        if (!string.IsNullOrEmpty(kehuName))
        {
            txtSearchClientName.Text = kehuName;
        }
        else
        {
            kehuName = txtSearchClientName.Text;
        }
        if (!string.IsNullOrEmpty(kehuName))
        {
            // The name filter is a substring match: "Tech" matches any client name containing
            // Tech. A % or _ typed by the user acts as a LIKE wildcard.
            query += " and c.ClientName like '%" + kehuName.Replace("'", "''") + "%'";
            linkHead += "&KeHuName=" + HttpUtility.UrlEncode(kehuName);
        }
        return query;
    }
    /// <summary>
    /// 根据dicValue值写中文
    /// </summary>
    /// <returns></returns>
    protected string GetDictionaryTitle(string fieldValue)
    {
        // Maps a stored dictionary value to its display text, or "" when no entry exists.
        // ButtonMerge_Click compares these texts with the client-type labels.
        string DicTitle = "";
        Dictionary dic = Bll.Dictionary.instance.GetDictionary(fieldValue);
        if (dic != null)
        {
            DicTitle = dic.FieldText;
        }
        return DicTitle;
    }

    protected void gvClient_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The row's current background colour is kept in the script variable c on mouse-over
            // and put back on mouse-out.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");//鼠标移开时变为原色 
        }
    }

    protected void gvClient_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // After the grid index changes, BindClient rebinds. A pageindex in the URL still takes
        // precedence inside BindClient.
        gvClient.PageIndex = e.NewPageIndex;
        BindClient();
    }
    /// <summary>
    /// Every command falls through to BindClient at the end, except those that end in a
    /// Response.Redirect, which stops the request.
    /// </summary>
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string cmdName = e.CommandName;
        string urlHead = "ClientManage.aspx?TabMenu=Myclient" + linkHead + "&pageindex";
        if (cmdName == "MoreDelete")
        {
            #region 批量删除
            // The posted IdSelect value is passed through Text.CheckNumList. An empty result is
            // treated as nothing selected.
            string allIds = MelneNex.Common.Text.CheckNumList(Fetch.GetOrPost("IdSelect"));
            string keHuIDs = "";
            if (allIds != "")
            {
                bool delOK = false;
                keHuIDs = allIds;
                string delClientID = keHuIDs;
                string[] delIDs = delClientID.Split(',');
                for (int i = 0; i < delIDs.Length; i++)
                {
                    Client delModel = Bll.Client.instance.GetModel(Convert.ToInt32(delIDs[i]));
                    // Ids that no longer exist or belong to another user are skipped. For the
                    // rest, contacts are deleted before the client row.
                    if (delModel == null || delModel.Owner != user.UserID) continue;
                    //批量删除客户联系人
                    DelClientContacter(delIDs[i]);
                    //批量删除信息
                    delOK = Bll.Client.instance.DeleteList(delIDs[i]);
                }
                // delOK holds the result for the last id that was processed. For ids "5,9" where 9
                // is skipped, it reflects the delete of 5.
                if (delOK)
                    WriteErrMsg("", "批量信息删除成功！", urlHead);
            }
            else
            {
                WriteErrMsg("", "请选您要删除的信息", "");
            }
            #endregion
        }
        else if (cmdName == "CheckInfo")
        {
            // The argument is expected as "type text,client id". For example, the company-client
            // label with 42 redirects to ClientDetailInfo.aspx?clientType=CompanyType&clientID=42.
            // Any other type text gives no redirect.
            string tmp = e.CommandArgument.ToString().Trim();
            if (!string.IsNullOrEmpty(tmp))
            {
                string[] pamrm = tmp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (pamrm.Length > 1)
                {
                    string urlParam = "&clientID=" + pamrm[1];
                    if (pamrm[0].Trim() == "个人客户")
                    {
                        Response.Redirect("ClientDetailInfo.aspx?clientType=PersonType" + urlParam);
                    }
                    else if (pamrm[0].Trim() == "企业客户")
                    {
                        Response.Redirect("ClientDetailInfo.aspx?clientType=CompanyType" + urlParam);
                    }
                }
            }
        }
        else if (cmdName == "EditInfo")
        {
            string tmp = e.CommandArgument.ToString().Trim();
            if (!string.IsNullOrEmpty(tmp))
            {
                string[] pamrm = tmp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (pamrm.Length > 1)
                {
                    // Edit returns to this page in edit mode. For example, the personal-client
                    // label with 42 opens
                    // ClientManage.aspx?TabMenu=Addpsn&action=editinfo&clientID=42, and InitPage
                    // then loads client 42.
                    string urlParam = "&action=editinfo&clientID=" + pamrm[1];
                    if (pamrm[0].Trim() == "个人客户")
                    {
                        Response.Redirect("ClientManage.aspx?TabMenu=Addpsn" + urlParam);
                    }
                    else if (pamrm[0].Trim() == "企业客户")
                    {
                        Response.Redirect("ClientManage.aspx?TabMenu=Addcmp" + urlParam);
                    }
                }
            }
        }
        else if (cmdName == "DelInfo")
        {
            string delClientID = e.CommandArgument.ToString();
            // Contacts are removed before the client row, the same order the bulk delete uses.
            DelClientContacter(delClientID);
            bool del = Bll.Client.instance.Delete(Convert.ToInt32(delClientID));
            if (del)
                WriteErrMsg("", "删除成功！", urlHead);
        }
        BindClient();
    }

    /// <summary>
    /// 删除联系人
    /// </summary>
    /// <param name="delClientID"></param>
    private static void DelClientContacter(string delClientID)
    {
        // Loads the client's contact list and deletes each contact by ContacterID, skipping any
        // that no longer load. Convert.ToInt32 throws when the id text is not numeric.
        DataTable dtContacter = Bll.ClientContacter.instance.GetContacterListByClientId(Convert.ToInt32(delClientID));
        for (int i = 0; i < dtContacter.Rows.Count; i++)
        {
            int delCtID = Convert.ToInt32(dtContacter.Rows[i]["ContacterID"].ToString());
            ClientContacter ctModel = Bll.ClientContacter.instance.GetModel(delCtID);
            if (ctModel != null)
            {
                bool t = Bll.ClientContacter.instance.Delete(delCtID);
            }
        }
    }

    protected void SeachBut_Click(object sender, EventArgs e)
    {
        // Returns the flag to the list panel and rebinds. GetQuery then reads the current
        // dropdowns and name box unless the URL carries filter values.
        m_flag = "0";
        BindClient();
    }

    /// <summary>
    /// 初始化页面
    /// </summary>
    protected void InitPage()
    {
        // The form is filled only for a positive id owned by the current user. Any other id leaves
        // the add-mode defaults in place.
        if (ClientId > 0 && Bll.Client.instance.GetModel(ClientId)?.Owner == user.UserID)
        {
            Client clientModel = Bll.Client.instance.GetModel(ClientId);
            if (clientModel != null)
            {
                hfClientName.Value=clientModel.ClientName;
                txtClientName.Text = clientModel.ClientName;
                txtClientNum.Text = clientModel.ClientNum;
                txtShortedForm.Text = clientModel.ShortedForm;
                // Stored dictionary values are selected in lists that BindDropDownList filled
                // earlier in Page_Load. That ordering is what lets the selection find its item.
                StaticFunApp.ddlSelect(ddl_ClientType1, clientModel.ClientType);
                StaticFunApp.ddlSelect(ddl_Area1, clientModel.Area);
                StaticFunApp.ddlSelect(ddl_ClientField1, clientModel.ClientField);
                StaticFunApp.ddlSelect(ddl_ValueLevel1, clientModel.ValueLevel);
                StaticFunApp.ddlSelect(ddl_CreditLevel1, clientModel.CreditLevel);
                StaticFunApp.ddlSelect(ddl_Importance1, clientModel.Importance);
                StaticFunApp.ddlSelect(ddl_ConnectionLevel1, clientModel.ConnectionLevel);
                StaticFunApp.ddlSelect(ddl_GroupID1, clientModel.GroupID);
                StaticFunApp.ddlSelect(ddl_SourceType1, clientModel.SourceType);
                StaticFunApp.ddlSelect(ddl_PeriodType1, clientModel.PeriodType);
                txtRemark.Text = clientModel.Remark;
                string isbusiness = clientModel.IsBusiness;
                if (isbusiness.Trim() == "IsBusiness_1")
                {
                    chkIsBusiness.Checked = true;
                }
                else
                {
                    chkIsBusiness.Checked = false;
                }
            }
            switch (TabMenu)
            {
                case "Addpsn":
                    // The contact is looked up by client and owner. Its ids go into the hidden
                    // fields that ButtonAdd_Click uses to choose between updating and adding a
                    // contact.
                    ClientContacter conctModel = Bll.ClientContacter.instance.GetContacterByClientId(ClientId,user.UserID);
                    if (conctModel != null)
                    {
                        h_ContacterID.Value = conctModel.ContacterID.ToString();
                        h_ClientID.Value = conctModel.ClientID.ToString();
                        StaticFunApp.ddlSelect(ddl_Country, conctModel.Country);
                        MelneNexProvinceCity1.SelectedProvince = conctModel.Province;
                        MelneNexProvinceCity1.SelectedCity = conctModel.City;
                        MelneNexProvinceCity1.SelectedArea = conctModel.Districts;
                        txtAddress.Text = conctModel.Address;
                        txtZipCode.Text = conctModel.ZipCode;
                        txtHomePhone.Text = conctModel.HomePhone;
                        txtFax.Text = conctModel.Fax;
                        StaticFunApp.ddlSelect(ddl_UserType, conctModel.UserType);
                        StaticFunApp.rblSelect(rblSex, conctModel.Sex.ToString());
                        txtTitle.Text = conctModel.Title;
                        txtNativePlace.Text = conctModel.NativePlace;
                        txtNation.Text = conctModel.Nation;
                        // The birthday is written as text and read back with DateTime.Parse when
                        // the form is saved.
                        txtBirthday.Text = conctModel.Birthday.ToString();
                        txtIDCard.Text = conctModel.IDCard;
                        StaticFunApp.rblSelect(rblMarriage, conctModel.Marriage.ToString());
                        txtFamily.Text = conctModel.Family;
                        StaticFunApp.ddlSelect(ddl_Income, conctModel.Income);
                        StaticFunApp.ddlSelect(ddl_Education, conctModel.Education);
                        txtGraduateFrom.Text = conctModel.GraduateFrom;
                        txtInterestsOfLife.Text = conctModel.InterestsOfLife;
                        txtInterestsOfCulture.Text = conctModel.InterestsOfCulture;
                        txtInterestsOfAmusement.Text = conctModel.InterestsOfAmusement;
                        txtInterestsOfSport.Text = conctModel.InterestsOfSport;
                        txtInterestsOfOther.Text = conctModel.InterestsOfOther;
                        txtCompany.Text = conctModel.Company;
                        txtDepartment.Text = conctModel.Department;
                        txtPosition.Text = conctModel.Position;
                        txtOperation.Text = conctModel.Operation;
                        txtCompanyAddress.Text = conctModel.CompanyAddress;
                        txtMobile.Text = conctModel.Mobile;
                        txtOfficePhone.Text = conctModel.OfficePhone;
                        txtEmail.Text = conctModel.Email;
                        txtHomepage.Text = conctModel.Homepage;
                        txtQQ.Text = conctModel.QQ;
                        txtMSN.Text = conctModel.MSN;
                        txtYahoo.Text = conctModel.Yahoo;
                        txtUC.Text = conctModel.UC;
                    }
                    break;
                case "Addcmp":
                    ClientCompany model = Bll.ClientCompany.instance.GetCompanyByClientID(ClientId);
                    // ViewState["ClientID"] is set before the company lookup, so contacts can be
                    // added through the repeater even when no company row exists yet.
                    ViewState["ClientID"] = ClientId;
                    if (model != null)
                    {
                        h_CompanyID.Value = model.CompanyID.ToString();
                        h_ClientID.Value = model.ClientID.ToString();
                        StaticFunApp.ddlSelect(ddl_Country, model.Country);
                        MelneNexProvinceCity1.SelectedProvince = model.Province;
                        MelneNexProvinceCity1.SelectedCity = model.City;
                        MelneNexProvinceCity1.SelectedArea = model.Districts;
                        txtAddress.Text = model.Address;
                        txtZipCode.Text = model.ZipCode;
                        txtHomePhone.Text = model.Phone;
                        txtFax.Text = model.Fax;
                        txtCompanyName.Text = model.CompanyName;
                        txtHomepage.Text = model.Homepage;
                        txtBankOfDeposit.Text = model.BankOfDeposit;
                        txtBankAccount.Text = model.BankAccount;
                        txtTaxNum.Text = model.TaxNum;
                        StaticFunApp.ddlSelect(ddl_StatusInField, model.StatusInField);
                        StaticFunApp.ddlSelect(ddl_CompanySize, model.CompanySize);
                        txtBusinessScope.Text = model.BusinessScope;
                        txtAnnualSales.Text = model.AnnualSales;
                        StaticFunApp.ddlSelect(ddl_ManagementForms, model.ManagementForms);
                        txtRegisteredCapital.Text = model.RegisteredCapital;
                        txtCompanyIntro.Text = model.CompanyIntro;
                        txtCompanyPic.Text = model.CompanyPic;
                    }
                    // Binding this client's contacts means the repeater count check in
                    // ButtonAdd_Click passes when the client already has contacts.
                    BindRepeater("ClientID=" + ClientId + "");
                    break;
            }


        }
    }

    protected void txtClientName_TextChanged(object sender, EventArgs e)
    {
        // Blank text leaves the error label unchanged. Otherwise the name is checked against the
        // current user's clients only.
        string txtLoginName = txtClientName.Text.Trim();
        if (txtLoginName != "")
        {
            Client clientModel = Bll.Client.instance.GetClientByClientName(txtLoginName, user.UserID);
            if (clientModel != null)
            {
                // hfClientName holds the name loaded by InitPage. Keeping an edited client's own
                // name is therefore not reported as a duplicate.
                if (hfClientName.Value != txtLoginName)
                {
                    lblErr.Text = "客户名称不能重复";
                }
                else
                {
                    lblErr.Text = "";
                }
            }
            else
            {
                lblErr.Text = "";
            }
        }
    }
    private void clearControls()
    {
        string flag = Cookie.GetCookie("ClientManage_m_flag");
        switch (flag)
        {
            case "0"://我的客户模块
                break;
            case "1":
                break;
            case "2":
                break;
            case "3":
                break;
        }
    }

    private bool CheckInput()
    {
        // Every check runs without stopping at the first failure, so several message boxes can be
        // raised in one save. Any TabMenu other than the two form tabs passes.
        bool isTru = true;
        string message = "";
        string clientNm = txtClientName.Text.Trim();
        switch (TabMenu)
        {
            case "Addpsn":
                // The duplicate-name check for a personal client applies only when adding, because
                // the name box is disabled in edit mode.
                if (ActionTab == "addinfo")
                {
                    if (clientNm != "")
                    {
                        Client clientModel = Bll.Client.instance.GetClientByClientName(clientNm, user.UserID);
                        if (clientModel != null)
                        {
                            MessageBox.Show(this, "客户名称不能重复！");
                            isTru = false;
                        }
                    }
                }
                // The ID card and email are checked only when filled in, so either may be left
                // blank.
                string idCard = txtIDCard.Text.Trim();
                if (idCard != "")
                {
                    if (!PageValidate.CheckIDCard(idCard))
                    {
                        txtIDCard.Focus();
                        MessageBox.Show(this, "证件号码格式不正确！");
                        isTru = false;
                    }
                }
                string email = txtEmail.Text.Trim();
                if (email != "")
                {
                    if (!PageValidate.IsEmail(email))
                    {
                        txtEmail.Focus();
                        MessageBox.Show(this, "Email地址格式不正确！");
                        isTru = false;
                    }
                }
                break;
            case "Addcmp":
                // A company client needs only a non-blank company name to pass. No duplicate
                // client-name check is made for this tab here.
                if (txtCompanyName.Text.Trim() == "")
                {
                    message += "公司名称不能为空！";
                    txtCompanyName.Focus();
                    MessageBox.Show(this, message);
                    isTru = false;
                }
                break;
        }
        return isTru;
    }

    /// <summary>
    /// 合并客户
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ButtonMerge_Click(object sender, EventArgs e)
    {
        // The hidden fields hold client names, not ids. Both are looked up among the current
        // user's clients, and nothing happens when either is blank.
        string zhuClient = hfZhuKehu.Value.Trim();
        string ciClient = hfCiKehu.Value.Trim();
        bool isOk=false;
        if (!string.IsNullOrEmpty(zhuClient) && !string.IsNullOrEmpty(ciClient))
        {  
            string zhuKType="";
            int zhuKID=0;
            Client zhuKModle = Bll.Client.instance.GetClientByClientName(zhuClient,user.UserID);
            if (zhuKModle != null)
            {
                zhuKType = GetDictionaryTitle(zhuKModle.ClientType);
                zhuKID = zhuKModle.ClientID;
            }
            string ciKType = "";
            int ciKID=0;
            Client ciKModle = Bll.Client.instance.GetClientByClientName(ciClient, user.UserID);
            if (ciKModle != null)
            {
                ciKType = GetDictionaryTitle(ciKModle.ClientType);
                ciKID = ciKModle.ClientID;
            }
            // A name that is not found leaves id 0 and type "". If neither name is found, both ids
            // are 0 and the same-client message is shown.
            if (zhuKID == ciKID)
            {
                MessageBox.Show(this, "主客户和从客户是同一客户，不允许合并。");
                return;
            }

            // A personal master accepts only a personal secondary. A company master accepts either
            // type. A master or secondary whose type text matches neither label leaves isOk false,
            // which reports failure.
            switch (zhuKType)
            { 
                case "个人客户":
                    if (ciKType == "个人客户")
                    {
                        isOk = MergeInfo(zhuKModle, ciKModle);
                    }
                    else if (ciKType == "企业客户")
                    {
                        MessageBox.Show(this, "主客户是个人客户，从客户是企业客户，不允许合并。");
                        return;
                    }
                    break;
                case "企业客户":
                    if (ciKType == "个人客户")
                    {
                        isOk = MergeInfo(zhuKModle, ciKModle);
                    }
                    else if (ciKType == "企业客户")
                    {
                        isOk = MergeInfo(zhuKModle, ciKModle);
                    }
                    break;
              
            }
            if (isOk)
            {
                WriteSuccessMsg("","客户合并成功!","ClientManage.aspx?TabMenu=Myclient");
            }
            else
            {
                WriteErrMsg("", "客户合并失败!","");
            }
        }
    }

    private bool MergeInfo(Client zhuClient,Client ciClient)
    {
        // Moves the secondary client's contacts, annal records and remind items to the master,
        // then deletes the secondary. Each step overwrites isOk, so the result is that of the
        // final Delete.
        bool isOk=false;
        DataTable dtContacter = Bll.ClientContacter.instance.GetContacterListByClientId(ciClient.ClientID);
        for (int i = 0; i < dtContacter.Rows.Count; i++)
        {
            int delCtID = Convert.ToInt32(dtContacter.Rows[i]["ContacterID"].ToString());
            ClientContacter ctModel = Bll.ClientContacter.instance.GetModel(delCtID);
            if (ctModel != null)
            {
                ctModel.ClientID = zhuClient.ClientID;
                isOk=Bll.ClientContacter.instance.Update(ctModel);
            }
        }

        Bll.ClientAnnal annalBll = new Bll.ClientAnnal();
        // Each pass fetches one record still pointing at the secondary client and repoints it. The
        // loop ends once the query finds none left.
        ClientAnnal annalModel = annalBll.GetAnnalItem(" ClientID=" + ciClient.ClientID + "");
        while (annalModel != null)
        {
            annalModel.ClientID = zhuClient.ClientID;
            isOk=annalBll.Update(annalModel);
            annalModel = annalBll.GetAnnalItem(" ClientID=" + ciClient.ClientID + "");
        }

        Bll.ClientRemindItem cmBll = new Bll.ClientRemindItem();
        ClientRemindItem cmModel = cmBll.GetRemindItem(" CorrelativeClient=" + ciClient.ClientID + "");
        while (cmModel != null)
        {
            cmModel.CorrelativeClient = zhuClient.ClientID;
            isOk=cmBll.Update(cmModel);
            cmModel = cmBll.GetRemindItem(" CorrelativeClient=" + ciClient.ClientID + "");
        }

        // The secondary client row is removed only after all its dependants have been repointed.
        isOk=Bll.Client.instance.Delete(ciClient.ClientID);
        return isOk;
    }
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // linkHead is filled only by GetQuery, so this URL carries filters only if GetQuery ran
        // earlier in the same request.
        string urlHead = "ClientManage.aspx?TabMenu=Myclient" + linkHead + "&pageindex";
        Response.Redirect(urlHead);
    }

    private void getClientByUser(string username)
    {
        if (username == user.UserName)
        {
            MessageBox.Show(this, "客户名称不能是当前用户");
            return;
        }
        string sql = "select *,u.Sex from HL_User u,HL_UserInfo ui where u.UserID=ui.UserID and u.UserName='" + (username ?? "").Replace("'", "''") + "'";
        DataTable userinfo = conn.GetDataTable(sql);
        if (userinfo != null && userinfo.Rows.Count > 0)
        {
            DataRow dr = userinfo.Rows[0];
            string truename = dr["TrueName"].ToString();
            int userid = Convert.ToInt32(dr["UserID"].ToString());
            switch (TabMenu)
            { 
                case "Addpsn":
                    txtShortedForm.Text = truename;
                    ClientContacterByUserInfo(dr);
                    break;
                case "Addcmp":
                    break;
            }
        }
    }


    private void ClientContacterByUserInfo(DataRow drUser)
    {
        txtShortedForm.Text = drUser["TrueName"].ToString();
        StaticFunApp.ddlSelect(ddl_Country, drUser["Country"].ToString());
        MelneNexProvinceCity1.SelectedProvince = drUser["Province"].ToString();
        MelneNexProvinceCity1.SelectedCity = drUser["City"].ToString();
        MelneNexProvinceCity1.SelectedArea = drUser["CMArea"].ToString();
        txtAddress.Text = drUser["Address"].ToString();
        if (drUser["ZipCode"].ToString() != "0")
        {
            txtZipCode.Text = drUser["ZipCode"].ToString();
        }
        txtHomePhone.Text = drUser["HomePhone"].ToString();
        txtFax.Text = drUser["Fax"].ToString();
        if (drUser["Sex"] != DBNull.Value)
        {
            StaticFunApp.rblSelect(rblSex, drUser["Sex"].ToString());
        }
        txtTitle.Text = drUser["NickName"].ToString();
        txtNativePlace.Text = drUser["ComeFrom"].ToString();
        txtNation.Text = drUser["Nation"].ToString();
        if (!string.IsNullOrEmpty(drUser["Birthday"].ToString()))
        {
            txtBirthday.Text = drUser["Birthday"].ToString();
        }
        txtIDCard.Text = drUser["IDCard"].ToString();
        if (drUser["Marriage"] != DBNull.Value)
        {
            StaticFunApp.rblSelect(rblMarriage, drUser["Marriage"].ToString());
        }
        txtFamily.Text = drUser["Family"].ToString();
        StaticFunApp.ddlSelect(ddl_Income, drUser["InCome"].ToString());
        StaticFunApp.ddlSelect(ddl_Education, drUser["Eductation"].ToString());
        txtGraduateFrom.Text = drUser["GraduteSchool"].ToString();
        txtInterestsOfOther.Text = drUser["Interests"].ToString();
        txtMobile.Text = drUser["MobilePhone"].ToString();
        txtOfficePhone.Text = "";
        txtEmail.Text = drUser["Email"].ToString();
        txtHomepage.Text = drUser["HomePage"].ToString();
        txtQQ.Text = drUser["OICQ"].ToString();
        txtMSN.Text = drUser["MSN"].ToString();
    }



    private void ApplicationInfo(int IdentifyType, int userid)
    {
        string sql = "select * from HLShop_Application where IdentifyType=" + IdentifyType + " and Status=1 and UserID=" + userid + "";
      DataTable dtApp =  conn.GetDataTable(sql);
      if (dtApp != null && dtApp.Rows.Count >= 1)
      {
          if (IdentifyType == 2)
          {
              string identifyDetail = dtApp.Rows[0]["IdentifyDetail"].ToString();
              string[] identifyDetailArrays = identifyDetail.Split('$');
              string advisory = MelneNex.Web.Shop_Application.GetContentByName("CompanylicenseUpload", identifyDetailArrays);
              MelneNexProvinceCity1.SelectedProvince = MelneNex.Web.Shop_Application.GetContentByName("CompanyProvince", identifyDetailArrays);
              MelneNexProvinceCity1.SelectedCity = MelneNex.Web.Shop_Application.GetContentByName("CompanyCity", identifyDetailArrays);
              txtAddress.Text = MelneNex.Web.Shop_Application.GetContentByName("CompanyAddress", identifyDetailArrays);
              txtFax.Text = MelneNex.Web.Shop_Application.GetContentByName("ContacterFax", identifyDetailArrays);
              txtCompanyName.Text=MelneNex.Web.Shop_Application.GetContentByName("CompanyName", identifyDetailArrays);
              #region 
              for (int i = 0; i < RepeaterContacter.Items.Count; i++)
              {
                  Label LabelTname = (Label)this.RepeaterContacter.Items[i].FindControl("LabelTrueName");
                  Label LabelOP = (Label)this.RepeaterContacter.Items[i].FindControl("LabelOfficePhone");
                  Label LabelM = (Label)this.RepeaterContacter.Items[i].FindControl("LabelMobile");
                  Label LabelQQ = (Label)this.RepeaterContacter.Items[i].FindControl("LabelQQ");
                  Label LabelE = (Label)this.RepeaterContacter.Items[i].FindControl("LabelEmail");
                  TextBox tboxTn = (TextBox)this.RepeaterContacter.Items[i].FindControl("TextBoxTrueName");
                  TextBox tboxOp = (TextBox)this.RepeaterContacter.Items[i].FindControl("TextBoxOfficePhone");
                  TextBox tboxM = (TextBox)this.RepeaterContacter.Items[i].FindControl("TextBoxMobile");
                  TextBox tboxQQ = (TextBox)this.RepeaterContacter.Items[i].FindControl("TextBoxQQ");
                  TextBox tboxE = (TextBox)this.RepeaterContacter.Items[i].FindControl("TextBoxEmail");
                  Button btnDel = (Button)this.RepeaterContacter.Items[i].FindControl("btnDelete");
              }
              #endregion
          }
      }
    }
}
