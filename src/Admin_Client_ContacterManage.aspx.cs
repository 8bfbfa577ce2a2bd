/*
 * Admin page for client contacts with two panels, chosen by the action query value: a paged,
 * filterable contact list and a read-only detail view of one contact. On a first load
 * ShowPanelDisplay either fills the detail labels from the contacter and its client, or binds the
 * client-type list and the grid. BindClientContacter gets SQL conditions from GetQuery, which also
 * fills linkHead with the matching query-string parameters. It then counts rows, fetches one page
 * through ROW_NUMBER bounds and renders pager links that carry the filters forward. The view
 * button redirects back to this page with action=checkinfo and the contact ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Web;

public class Admin_Admin_Client_ContacterManage : MelneNex.Web.Admin.Admin
{
    protected ScriptManager ScriptManager1;
    protected Literal ltrTitle;
    protected HtmlTable table_item;
    protected DropDownList ddl_ClientType;
    protected TextBox txtSearchClientName;
    protected TextBox txtSearchTrueName;
    protected Button SeachBut;
    protected GridView gvContacterManage;
    protected UpdatePanel UpdatePanel1;
    protected Literal ltrPagePanel;
    protected Panel pnlManage;
    protected Label lblClient;
    protected Label Label1;
    protected Label lblTrueName;
    protected Label lblTitle;
    protected Label lblDepartment;
    protected Label lblPosition;
    protected Label lblOperation;
    protected Label lblCountry;
    protected Label lblProvinceCity;
    protected Label lblAddress;
    protected Label lblZipCode;
    protected Label lblOfficePhone;
    protected Label lblHomePhone;
    protected Label lblMobile;
    protected Label lblFax;
    protected Label lblHomepage;
    protected Label lblEmail;
    protected Label lblQQ;
    protected Label lblMSN;
    protected Label lblYahoo;
    protected Label lblUC;
    protected Label lblBirthday;
    protected Label lblIDCard;
    protected Label lblNativePlace;
    protected Label lblNation;
    protected Label lblSex;
    protected Label lblMarriage;
    protected Label lblEducation;
    protected Label lblGraduateFrom;
    protected Label lblInterestsOfLife;
    protected Label lblInterestsOfCulture;
    protected Label lblInterestsOfAmusement;
    protected Label lblInterestsOfSport;
    protected Label lblInterestsOfOther;
    protected Label lblIncome;
    protected Label lblFamily;
    protected HtmlInputButton Button1;
    protected Panel pnlCheckInfo;

    /// <summary>
    /// GetQuery fills this with URL-encoded filter parameters. It starts empty on each request
    /// because the page object is created anew.
    /// </summary>
    private string linkHead = "";
    /// <summary>
    /// Base address for the pager links and the detail redirect; each appends its own parameters to
    /// it.
    /// </summary>
    private string beforeUrl = "Admin_Client_ContacterManage.aspx?MenuID=2&MenuName=客户管理&FileName=联系人管理";



    private string actionTab = "";
    /// <summary>
    /// The getter re-reads the action query value on every call, trimmed, or "" when absent, and
    /// overwrites the backing field each time.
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
    private int contacID = 0;
    /// <summary>
    /// Reads contacterID from the query string when present; Convert.ToInt32 throws a
    /// FormatException on non-numeric text. Without the parameter, the backing field is returned, 0
    /// by default.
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
        set
        {
            contacID = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The right is checked on every request, postbacks included, and the denied access is
        // logged first.
        if (!this.admin.CheckAdminPower((int)AdminPurview.客户联系人管理))
        {
            this.WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_Client_ContacterManage");
            this.WriteRightErrMsg();
        }
        if (!Page.IsPostBack)
        {
            ShowPanelDisplay(ActionTab);
        }
    }

    /// <summary>
    /// 显示不同panel
    /// </summary>
    protected void ShowPanelDisplay(string DisplayName)
    {

        // "checkinfo" shows the detail panel and returns before any list binding. Any other value,
        // including "", falls through to the list panel.
        switch (DisplayName)
        {
            case "checkinfo":

                pnlManage.Visible = false;

                pnlCheckInfo.Visible = true;

                // An ID of 0 or less leaves the detail labels as the markup defines them.
                if (ContacID > 0)
                {
                   
                    InitPage();
                }
                return;
        }
 
     
        pnlManage.Visible = true;

        pnlCheckInfo.Visible = false;

        //绑定 客户类型
        StaticFunApp.bindDataToDropDownList(ddl_ClientType, "HL_Client","ClientType", false, false);
        
             //绑定gridview
        BindClientContacter();
    }

    /// <summary>
    /// 初始化信息
    /// </summary>
    protected void InitPage()
    {
        // A missing contacter skips every label. A missing client only leaves lblClient unchanged.
        MelneNex.Data.Model.ClientContacter model = MelneNex.Data.Bll.ClientContacter.instance.GetModel(ContacID);
        if (model != null)
        {
            MelneNex.Data.Model.Client contacClient = MelneNex.Data.Bll.Client.instance.GetModel(model.ClientID);
            if (contacClient != null)
            {
                lblClient.Text = contacClient.ClientName; 
            }
            lblTrueName.Text = model.TrueName;
            lblTitle.Text = model.Title;
            lblDepartment.Text = model.Department;
            lblPosition.Text = model.Position;
            lblOperation.Text = model.Operation;
            lblCountry.Text = model.Country;
            // Labels render their text as HTML, so the &nbsp; entities show as spaces between
            // province, city and district.
            lblProvinceCity.Text = model.Province + "&nbsp;" + model.City +"&nbsp;"+ model.Districts;
            lblAddress.Text = model.Address;
            lblZipCode.Text = model.ZipCode;
            lblOfficePhone.Text = model.OfficePhone;
            lblHomePhone.Text = model.HomePhone;
            lblMobile.Text = model.Mobile;
            lblFax.Text = model.Fax;
            lblHomepage.Text = model.Homepage;
            lblEmail.Text = model.Email;
            lblQQ.Text = model.QQ;
            lblMSN.Text = model.MSN;
            lblYahoo.Text = model.Yahoo;
            lblUC.Text = model.UC;
            // Birthday is nullable; a null value converts to an empty string.
            lblBirthday.Text = "";
            if (model.Birthday.HasValue)
            {
                lblBirthday.Text = model.Birthday.ToString();
            }

            lblBirthday.Text = model.Birthday.ToString();
            lblIDCard.Text = model.IDCard;
            lblNativePlace.Text = model.NativePlace;
            lblNation.Text = model.Nation;            
            // Sex, marriage, education and income are stored as dictionary values and shown
            // through their dictionary titles.
            lblSex.Text = GetDictionaryTitle(model.Sex.ToString());
            lblMarriage.Text = GetDictionaryTitle(model.Marriage.ToString());
            lblEducation.Text = GetDictionaryTitle(model.Education);
            lblGraduateFrom.Text = model.GraduateFrom;
            lblInterestsOfLife.Text = model.InterestsOfLife;
            lblInterestsOfCulture.Text = model.InterestsOfCulture;
            lblInterestsOfAmusement.Text = model.InterestsOfAmusement;
            lblInterestsOfSport.Text = model.InterestsOfSport;
            lblInterestsOfOther.Text = model.InterestsOfOther;
            lblIncome.Text = GetDictionaryTitle(model.Income);
            lblFamily.Text = model.Family;
        }

      
    }

    /// <summary>
    /// Returns the FieldText of the dictionary entry matching fieldValue, or "" when there is no
    /// match. Each call creates its own Dictionary object for the lookup.
    /// </summary>
    protected string GetDictionaryTitle(string fieldValue)
    {
        string fieldText = "";
        MelneNex.Data.Bll.Dictionary dictionary = new MelneNex.Data.Bll.Dictionary();
        MelneNex.Data.Model.Dictionary dictModel = dictionary.GetDictionary(fieldValue);
        if (dictModel != null)
        {
            fieldText = dictModel.FieldText;
        }
        
       
        return fieldText;
    }

    protected void BindClientContacter()
    {
        string whereVal =GetQuery();

        // The pageindex query value wins over the grid's own index. A value of 0 is raised to 1,
        // because the bounds below assume a one-based page.
        int TempPageIndex = gvContacterManage.PageIndex;
        if (Fetch.Get("pageindex") != null)
        {
            TempPageIndex = Fetch.GetID("pageindex");
            
            if (TempPageIndex == 0)
            {
                 TempPageIndex = 1;
            }
        }

     

        // This FROM clause joins clients and contacters and already has a WHERE, which is why
        // every condition from GetQuery starts with " and". The count and the page query share it,
        // so the total matches the rows being paged.
        string sqlCountString = " from HL_Client as c,HL_ClientContacter as cc where cc.ClientID=c.ClientID  ";
        

        int PageSize = gvContacterManage.PageSize;
        int countRows = MelneNex.Data.Bll.ClientContacter.instance.GetListCount("select count(*)" + sqlCountString + whereVal);
        // Example: page 3 with a PageSize of 10 gives rows 21 to 30 of the ROW_NUMBER sequence.
        int lowpageBound = (TempPageIndex - 1) * PageSize + 1;
        int upperpageBound = TempPageIndex * PageSize;

        // Rows are numbered newest contacter first, and a subquery on HL_User supplies each row's
        // owner name.
        string fileds = "(select UserName from HL_User where UserID=c.Owner) as ownerName,c.GroupID,c.ClientType,c.ClientName,ROW_NUMBER() OVER (order by cc.ContacterID desc) as row,cc.* ";
        string selectString = "select " + fileds + sqlCountString + whereVal;
        DataTable contacterDt = MelneNex.Data.Bll.ClientContacter.instance.GetContacterListByPage(selectString, "row", lowpageBound, upperpageBound);
        gvContacterManage.DataSource = contacterDt;

        gvContacterManage.DataBind();

        CurrPageLinks page = new CurrPageLinks();
        // The link base carries the filters that GetQuery collected in linkHead, so following a
        // pager link restores them on the next first load.
        string JsLink = beforeUrl + linkHead + "&pageindex";
        ltrPagePanel.Text = page.CurrPageLink(TempPageIndex, PageSize, countRows, "条记录&nbsp;&nbsp;每页&nbsp;" + PageSize + "&nbsp;条记录", JsLink);
    }

    /// <summary>
    /// 查询条件
    /// </summary>
    protected string GetQuery()
    {
        string whereVal = "";

        // On a first load the query string's values fill the filters, so paging links restore them;
        // a postback uses the posted controls.
        string FiledTypeVal = Page.IsPostBack ? "" : Fetch.Get("ClientType");
        //是否查询详细
        if (!string.IsNullOrEmpty(FiledTypeVal))
        {
            // The query value is also pushed into the control, so the list shows the active
            // filter.
            StaticFunApp.ddlSelect(ddl_ClientType, FiledTypeVal);
        }
        else
        {
            FiledTypeVal = ddl_ClientType.SelectedValue.Trim();
        }
        if (!string.IsNullOrEmpty(FiledTypeVal))
        {
            // Apostrophes are doubled for the SQL literal, while the link copy is URL-encoded. The
            // client-name and true-name filters below follow the same pattern, using a LIKE match
            // open on both sides.
            whereVal += " and ClientType='" + FiledTypeVal.Replace("'", "''") + "'";
            linkHead += "&ClientType=" + HttpUtility.UrlEncode(FiledTypeVal);
        }

        string KehuName = Page.IsPostBack ? "" : Fetch.Get("KeHuName");
        if (!string.IsNullOrEmpty(KehuName))
        {
            txtSearchClientName.Text = KehuName;
        }
        else
        {
            KehuName = txtSearchClientName.Text;
        }
        if (!string.IsNullOrEmpty(KehuName))
        {
            whereVal += " and c.ClientName like '%" + KehuName.Replace("'", "''") + "%'";
            linkHead += "&KeHuName=" + HttpUtility.UrlEncode(KehuName);
        }


        string strTrueName = Page.IsPostBack ? "" : Fetch.Get("TrueName");
        if (!string.IsNullOrEmpty(strTrueName))
        {
            txtSearchTrueName.Text = strTrueName;
        }
        else
        {
            strTrueName = txtSearchTrueName.Text;
        }
        if (!string.IsNullOrEmpty(strTrueName))
        {
            whereVal += " and cc.TrueName like '%" + strTrueName.Replace("'", "''") + "%'";
            linkHead += "&TrueName=" + HttpUtility.UrlEncode(strTrueName);
        }

        return whereVal;
    }

    /// <summary>
    /// 联系人电话
    /// </summary>
    protected string GetContacPhone(string officePhone, string homephome, string mobile)
    {
        // Builds one HTML fragment with a labelled line for each non-empty number. Office "1" and
        // mobile "2" give "办公：1<br>手机：2"; all empty gives "".
        string contacPhone = "";
        if (!string.IsNullOrEmpty(officePhone))
        {
            contacPhone += "办公：" + officePhone + "<br>";
        }
        if (!string.IsNullOrEmpty(homephome))
        {
            contacPhone += "住宅：" + homephome + "<br>";
        }
        if (!string.IsNullOrEmpty(mobile))
        {
            contacPhone += "手机：" + mobile;
        }
        return contacPhone;
    }
    protected void gvContacterManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the hover handlers. The previous background is kept in the
        // page-global script variable c and restored on mouseout.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

  

    protected void gvContacterManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Stores the new index before rebinding; BindClientContacter uses it when no pageindex
        // query value is present.
        gvContacterManage.PageIndex = e.NewPageIndex;


        BindClientContacter();
    }

    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string commanName = e.CommandName;
        switch (commanName)
        {
            case "CheckInfo":

                // The row's CommandArgument carries the contacter ID; an empty argument causes no
                // redirect.
                string contacID = e.CommandArgument.ToString();
                if (!string.IsNullOrEmpty(contacID))
                {
                    Response.Redirect(beforeUrl + "&action=checkinfo&contacterID=" + contacID);
                }
                
              
                break;
            
        }
    }
 
    protected void SeachBut_Click(object sender, EventArgs e)
    {
        // Rebinds the grid with the filter values just entered.
        BindClientContacter();
    }
}
