/*
 * Runs the client administration page, which shows either a filtered, paged list of clients or the
 * full details of one client. On the first load the privilege check runs, and then
 * ShowPanelDisplay picks one of the two panels. For the list, BindDropDownList fills the three
 * filters and BindClient asks GetQuery for a WHERE fragment. GetQuery also appends the same
 * filters to linkHead, so BindClient must call it before building its page links. For the details,
 * the ClientId and KehuType getters read the query string, and InitPage fills labels through
 * GetDictionaryTitle. Button_Command turns a list row's command into a redirect to that detail
 * URL.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using MelneNex.Common;
using MelneNex.Web.Admin;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;

public partial class Admin_Admin_Client_ClientManage : Admin
{
    /// <summary>
    /// Filled by GetQuery with URL-encoded filter pairs, then read by BindClient so that each page
    /// link repeats the active filters.
    /// </summary>
    private string linkHead = "";
    //客户管理的URL信息
    private string beforeUrl = "Admin_Client_ClientManage.aspx?MenuID=2&MenuName=客户管理&FileName=客户信息管理";
    private int clientId = 0;		//客户主键ID
    private string kehuType = "";	//客户类型
    /// <summary>
    /// The getter re-reads "clientID" from the query string on every access, so a present URL value
    /// replaces anything assigned through the setter. Convert.ToInt32 throws FormatException when
    /// the value is not numeric.
    /// </summary>
    public int ClientId
    {
        set { clientId = value; }
        get
        {
            if (Request.QueryString["clientID"] != null)
            {
                clientId = Convert.ToInt32(Request.QueryString["clientID"].Trim());
            }
            return clientId;
        }
    }
    /// <summary>
    /// Like ClientId, a "clientType" query value overrides the setter. Only "PersonType" and
    /// "CompanyType" change what the detail view shows.
    /// </summary>
    public string KehuType
    {
        set { kehuType = value; }
        get
        {
            if (Request.QueryString["clientType"] != null)
            {
                kehuType = Request.QueryString["clientType"].Trim();
            }
            return kehuType;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without numeric privilege 44, the request is logged as an access failure before the
        // error message is written.
        if (!admin.CheckAdminPower(44))
        {
            WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Admin_Client_ClientManage");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            // The page only renders when WriteRightErrMsg does not end the response; binding below
            // still runs otherwise.
            // ActionTabInfo selects the panel: "checkinfo" shows one client's details, any other
            // value shows the filtered list.
            ShowPanelDisplay(ActionTabInfo);
        }
    }

    /// <summary>
    /// 决定显示哪部分
    /// </summary>
    /// <param name="DisplayName"></param>
    protected void ShowPanelDisplay(string DisplayName)
    {
        switch (DisplayName)
        {
            // Detail view. When KehuType matches neither type, the three tables keep the
            // visibility set in the page markup, and InitPage still fills the common fields.
            case "checkinfo":
                pnlManage.Visible = false;
                pnlCheckInfo.Visible = true;
                //加载基本内容
                if (KehuType == "PersonType")	//个人客户
                {
                    tb_company.Visible = false;
                    tb_company_contacter.Visible = false;
                    tb_person.Visible = true;
                }
                if (KehuType == "CompanyType") //企业客户
                {
                    tb_company.Visible = true;
                    tb_company_contacter.Visible = true;
                    tb_person.Visible = false;
                }
                InitPage();
                break;
            default:
                pnlManage.Visible = true;
                pnlCheckInfo.Visible = false;
                BindDropDownList();
                BindClient();
                break;
        }
    }

    protected void InitPage()
    {
        // A missing or zero clientID leaves every detail label empty.
        if (ClientId > 0) //客户信息
        {
            MelneNex.Data.Model.Client cmodel = MelneNex.Data.Bll.Client.instance.GetModel(ClientId);
            if (cmodel != null)
            {
                lblClientName.Text = cmodel.ClientName;
                lblClientNum.Text = cmodel.ClientNum;
                lblShortedForm.Text = cmodel.ShortedForm;
                ltrClientType.Text = GetDictionaryTitle(cmodel.ClientType);
                ltrArea.Text = GetDictionaryTitle(cmodel.Area);
                ltrClientField.Text = GetDictionaryTitle(cmodel.ClientField);
                ltrValueLevel.Text = GetDictionaryTitle(cmodel.ValueLevel);
                ltrCreditLevel.Text = GetDictionaryTitle(cmodel.CreditLevel);
                ltrImportance.Text = GetDictionaryTitle(cmodel.Importance);
                ltrConnectionLevel.Text = GetDictionaryTitle(cmodel.ConnectionLevel);
                ltrGroupID.Text = GetDictionaryTitle(cmodel.GroupID);
                ltrSourceType.Text = GetDictionaryTitle(cmodel.SourceType);
                ltrPeriodType.Text = GetDictionaryTitle(cmodel.PeriodType);
                lblRemark.Text = cmodel.Remark;
                ltrIsBusiness.Text = GetDictionaryTitle(cmodel.IsBusiness);
            }
            // This switch runs even when cmodel is null; the PersonType branch then leaves
            // pcmodel null and shows no contacter details.
            switch (KehuType)
            {
                case "PersonType": //个人客户
                    // The contacter is looked up by both client id and the client's Owner.
                    // Convert.ToInt32 turns Owner into the number that lookup needs.
                    MelneNex.Data.Model.ClientContacter pcmodel = cmodel == null ? null : MelneNex.Data.Bll.ClientContacter.instance.GetContacterByClientId(ClientId,Convert.ToInt32(cmodel.Owner));
                    if (pcmodel != null)
                    {
                        ltrCountry.Text = pcmodel.Country;
                        // Parts are joined with &nbsp; because the Literal renders the text as
                        // HTML; a missing part just leaves an extra space.
                        ltrProvinceCity.Text = pcmodel.Province + "&nbsp;" + pcmodel.City + "&nbsp;" + pcmodel.Districts;
                        lblAddress.Text = pcmodel.Address;
                        lblZipCode.Text = pcmodel.ZipCode;
                        lblHomePhone.Text = pcmodel.HomePhone;
                        lblFax.Text = pcmodel.Fax;
                        ltrUserType.Text = GetDictionaryTitle(pcmodel.UserType);
                        ltrSex.Text = GetDictionaryTitle(pcmodel.Sex.ToString());
                        lblTitle.Text = pcmodel.Title;
                        lblNativePlace.Text = pcmodel.NativePlace;
                        lblNation.Text = pcmodel.Nation;
                        lblBirthday.Text = pcmodel.Birthday.ToString();
                        lblIDCard.Text = pcmodel.IDCard;
                        ltrMarriage.Text = GetDictionaryTitle(pcmodel.Marriage.ToString());
                        lblFamily.Text = pcmodel.Family;
                        ltrIncome.Text = GetDictionaryTitle(pcmodel.Income);
                        ltrEducation.Text = GetDictionaryTitle(pcmodel.Education);
                        lblGraduateFrom.Text = pcmodel.GraduateFrom;
                        lblInterestsOfLife.Text = pcmodel.InterestsOfLife;
                        lblInterestsOfCulture.Text = pcmodel.InterestsOfCulture;
                        lblInterestsOfAmusement.Text = pcmodel.InterestsOfAmusement;
                        lblInterestsOfSport.Text = pcmodel.InterestsOfSport;
                        lblInterestsOfOther.Text = pcmodel.InterestsOfOther;
                        lblCompany.Text = pcmodel.Company;
                        lblDepartment.Text = pcmodel.Department;
                        lblPosition.Text = pcmodel.Position;
                        lblOperation.Text = pcmodel.Operation;
                        lblCompanyAddress.Text = pcmodel.CompanyAddress;
                        lblMobile.Text = pcmodel.Mobile;
                        lblOfficePhone.Text = pcmodel.OfficePhone;
                        lblEmail.Text = pcmodel.Email;
                        lblHomepage.Text = pcmodel.Homepage;
                        lblQQ.Text = pcmodel.QQ;
                        lblMSN.Text = pcmodel.MSN;
                        lblYahoo.Text = pcmodel.Yahoo;
                        lblUC.Text = pcmodel.UC;
                    }
                    break;
                case "CompanyType": //企业客户
                    // The company record is looked up by client id alone, so this branch does not
                    // depend on cmodel having been found.
                    MelneNex.Data.Model.ClientCompany ccmodel = MelneNex.Data.Bll.ClientCompany.instance.GetCompanyByClientID(ClientId);
                    if (ccmodel != null)
                    {
                        ltrCountry.Text = ccmodel.Country;
                        ltrProvinceCity.Text = ccmodel.Province + "&nbsp;" + ccmodel.City + "&nbsp;" + ccmodel.Districts;
                        lblAddress.Text = ccmodel.Address;
                        lblZipCode.Text = ccmodel.ZipCode;
                        lblHomePhone.Text = ccmodel.Phone;
                        lblFax.Text = ccmodel.Fax;
                        lblCompanyName.Text = ccmodel.CompanyName;
                        lblHomepage.Text = ccmodel.Homepage;
                        lblBankOfDeposit.Text = ccmodel.BankOfDeposit;
                        lblBankAccount.Text = ccmodel.BankAccount;
                        lblTaxNum.Text = ccmodel.TaxNum;
                        ltrStatusInField.Text = GetDictionaryTitle(ccmodel.StatusInField);
                        ltrCompanySize.Text = GetDictionaryTitle(ccmodel.CompanySize);
                        lblBusinessScope.Text = ccmodel.BusinessScope;
                        lblAnnualSales.Text = ccmodel.AnnualSales;
                        ltrManagementForms.Text = GetDictionaryTitle(ccmodel.ManagementForms);
                        lblRegisteredCapital.Text = ccmodel.RegisteredCapital;
                        lblCompanyIntro.Text = ccmodel.CompanyIntro;
                        lblCompanyPic.Text = ccmodel.CompanyPic;
                    }
                    // Only company clients get the contacts grid. For example, client 12 binds the
                    // rows matching "ClientID=12".
                    BindRepeater("ClientID=" + ClientId);
                    break;
            }
        }
    }

    /// <summary>
    /// 绑定联系人
    /// </summary>
    private void BindRepeater(string where)
    {
        // The where text goes straight to GetShortList, and only the first table of the returned
        // DataSet is bound.
        DataSet ds = MelneNex.Data.Bll.ClientContacter.instance.GetShortList(where);
        gvContact.DataSource = ds.Tables[0];
        gvContact.DataBind();
    }

    /// <summary>
    /// 绑定字典表
    /// </summary>
    protected void BindDropDownList()
    {
        //客户类型
        StaticFunApp.bindDataToDropDownList(ddl_ClientType, "HL_Client", "ClientType", false, false);
        //客户群组
        StaticFunApp.bindDataToDropDownList(ddl_GroupID, "HL_Client", "GroupID", false, false);
        //周期类型
        StaticFunApp.bindDataToDropDownList(ddl_PeriodType, "HL_Client", "PeriodType", false, false);
        
    }

    /// <summary>
    /// 绑定客户信息
    /// </summary>
    protected void BindClient()
    {
        // GetQuery must run first, because it both returns the WHERE fragment and fills linkHead
        // for the page links built below.
        string strWhere = GetQuery();
        int rowIndex;
        rowIndex = gvClient.PageIndex;
        // A "pageindex" URL value replaces the grid's PageIndex. A value of 0, which includes one
        // GetID could not parse, is treated as page 1.
        if (MelneNex.Common.Fetch.Get("pageindex") != null)
        {
            rowIndex = MelneNex.Common.Fetch.GetID("pageindex");
            if (rowIndex == 0)
            {
                rowIndex = 1;
            }
        }
        //查询语句
        string strFrom = " from HL_Client where 1=1";

        //生成Sql分页语句
        ClientByPage po = new ClientByPage();
        int pageSize = gvClient.PageSize;
        // The count uses the same FROM and WHERE as the page query, so the total in the page panel
        // matches the filtered rows.
        int rowCount = po.GetListCount("select count(*)" + strFrom + strWhere);	//返回总记录条数
        // Page numbers start at 1. For example, page 3 with a page size of 20 gives rows 41
        // through 60.
        int intStart = (rowIndex - 1) * pageSize + 1;	//这页开始     --返回这一页的所有记录
        int intEnd = rowIndex * pageSize;		//这页结束
        // Row numbers follow ClientID descending, so the highest ids come first. The owner's user
        // name is fetched by a correlated subquery on Owner.
        string strColumn = " ROW_NUMBER() OVER (order by ClientID desc) as row,(select UserName from HL_User where UserID=HL_Client.Owner) as UserName,* ";
        //查询现在这一页语句
        string page_sql = "select " + strColumn + strFrom + strWhere;
        // GetListPage receives the numbered query together with the "row" column and the start and
        // end bounds, and returns just this page's rows.
        DataTable ds = po.GetListPage(page_sql, "row", intStart, intEnd);

        gvClient.DataSource = ds;
        gvClient.DataBind();

        //取得当前页链接
        CurrPageLinks cp = new CurrPageLinks();
        // The link tail combines the page URL, the filters and a trailing "&pageindex", so moving
        // between pages keeps the same filters.
        string linkTail = beforeUrl + linkHead + "&pageindex";
        ltrPagePanel.Text = cp.CurrPageLink(rowIndex, pageSize, rowCount, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", linkTail);
    }

    /// <summary>
    /// Every filter follows one rule. A non-empty URL value wins and is pushed back into its
    /// control so the form shows it. Otherwise the control's current value is used. Each non-empty
    /// value adds one AND clause, with single quotes doubled, plus one linkHead pair. For example,
    /// ClientTypeS=A gives " and ClientType='A'" and "&amp;ClientTypeS=A".
    /// </summary>
    protected string GetQuery()
    {
        string strWhere = "";
        //客户类型
        string clientTypeS = MelneNex.Common.Fetch.Get("ClientTypeS");
        // Because the URL value takes precedence, a filter already carried in the URL overrides a
        // different choice made in the dropdown on postback.
        if (!string.IsNullOrEmpty(clientTypeS))
        {
            StaticFunApp.ddlSelect(ddl_ClientType, clientTypeS);
        }
        else
        {
            clientTypeS = ddl_ClientType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(clientTypeS))
        {
            strWhere = strWhere + " and ClientType='" + clientTypeS.Replace("'", "''") + "'";
            linkHead = linkHead + "&ClientTypeS=" + Server.UrlEncode(clientTypeS);
        }

        //客户群组
        string groupID = MelneNex.Common.Fetch.Get("GroupID");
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
            strWhere = strWhere + " and GroupID='" + groupID.Replace("'", "''") + "'";
            linkHead = linkHead + "&GroupID=" + Server.UrlEncode(groupID);
        }

        //周期类型
        string periodType = MelneNex.Common.Fetch.Get("PeriodType");
        if (!string.IsNullOrEmpty(periodType))
        {
            StaticFunApp.ddlSelect(ddl_PeriodType, periodType);
        }
        else
        {
            periodType = ddl_PeriodType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(periodType))
        {
            strWhere = strWhere + " and PeriodType='" + periodType.Replace("'", "''") + "'";
            linkHead = linkHead + "&PeriodType=" + Server.UrlEncode(periodType);
        }

        //客户名称
        string kehuName = MelneNex.Common.Fetch.Get("KeHuName");

        // The search text box is the only source here that is not a dropdown. Its text is used
        // untrimmed when the URL has no KeHuName.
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
            // The name filter is a substring match; linkHead receives the URL-encoded name.
            strWhere = strWhere + " and ClientName like '%" + kehuName.Replace("'", "''") + "%'";
            linkHead = linkHead + "&KeHuName=" + Server.UrlEncode(kehuName);
        }
        return strWhere;
    }

    /// <summary>
    /// 字典表ID值转换成title值
    /// </summary>
    /// <param name="fieldValue"></param>
    /// <returns></returns>
    protected string GetDictionaryTitle(string fieldValue)
    {
        // Returns an empty string when the dictionary has no entry for the value, so unknown codes
        // show as blank rather than failing.
        string returnStr = "";
        // A new Dictionary BLL object is created for every call, and InitPage makes one call per
        // dictionary-coded field.
        MelneNex.Data.Bll.Dictionary bll = new MelneNex.Data.Bll.Dictionary();
        MelneNex.Data.Model.Dictionary bll2 = bll.GetDictionary(fieldValue);
        if (bll2 != null)
        {
            returnStr = bll2.FieldText;
        }
        return returnStr;
    }

    /// <summary>
    /// 鼠标划过
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvClient_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the hover script, so header, footer and pager rows are left alone.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The previous background colour is saved in the browser-global variable c, which the
            // onmouseout handler reads to restore the row.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

    /// <summary>
    /// 换页处理事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gvClient_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // BindClient reads this PageIndex only when the URL has no "pageindex" value.
        gvClient.PageIndex = e.NewPageIndex;
        BindClient();
    }

    /// <summary>
    /// The CommandArgument is expected to hold "typeLabel,clientId". For example, the company label
    /// with 12 redirects with clientType=CompanyType&amp;action=checkinfo&amp;clientID=12, values
    /// the ClientId and KehuType getters read back.
    /// </summary>
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string action = e.CommandName;
        string linkTail=linkHead+"&pageindex";
        switch (action)
        {
            case "CheckInfo":
                string clientInfo=e.CommandArgument.ToString().Trim();
                if(!string.IsNullOrEmpty(clientInfo))
                {
                    string[] strs=clientInfo.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
                    // With fewer than two parts, or a first part matching neither type label, no
                    // redirect happens and the page simply renders again.
                    if(strs.Length>1)
                    {
                        string strabc="&action=checkinfo&clientID="+strs[1];
                        if(strs[0].Trim()=="个人客户")//个人客户
                        {
                            Response.Redirect(beforeUrl+"&clientType=PersonType"+strabc);
                        }
                        else if(strs[0].Trim()=="企业客户")//企业客户
                        {
                            Response.Redirect(beforeUrl+"&clientType=CompanyType"+strabc);
                        }
                    }

                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebinding runs GetQuery again, so the current control values apply except where the URL
    /// already carries a filter.
    /// </summary>
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        BindClient();
    }
}
