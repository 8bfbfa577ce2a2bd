/*
 * Shows one client record of the signed-in member in read-only form, with a person layout or a
 * company layout picked from the query string. Page_Load checks the member's client-relation
 * right, then on the first request sets which panels show and calls InitPage. InitPage loads the
 * client only when its owner is the current user and fills the fields shared by both layouts. It
 * then fills either the person contact fields or the company fields, and for companies it binds
 * the contact list. Coded values are turned into display text through GetDictionaryTitle.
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
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

/// <summary>
///客户详细资料
/// </summary>
public partial class Member_ClientRelation_ClientDetailInfo : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// Backing value for ClientId; 0 means no client and makes InitPage skip all loading.
    /// </summary>
    private int clientId = 0;
    public int ClientId
    {
        get
        {
            // The query string wins over any value given through the setter whenever clientID is
            // present. Trimming lets " 42 " parse as 42, while a non-numeric value makes
            // Convert.ToInt32 throw a FormatException.
            if (Request.QueryString["clientID"] != null)
                clientId = Convert.ToInt32(Request.QueryString["clientID"].Trim());
            return clientId;
        }
        set
        {
            clientId = value;
        }
    }

    /// <summary>
    /// Backing value for KehuType; an empty string matches neither layout case below.
    /// </summary>
    private string kehuType = "";
    public string KehuType
    {
        get
        {
            // As with ClientId, a clientType in the query string replaces any value set earlier,
            // on every read.
            if (Request.QueryString["clientType"] != null)
                kehuType = Request.QueryString["clientType"].Trim();
            return kehuType;
        }
        set
        {
            kehuType = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Execution continues past this check inside this method, so any stop to the page is left
        // to WriteRightErrMsg.
        if (!OwnerPowerClientRelation(user.UserID))
        {
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            // Only the exact strings PersonType and CompanyType are handled. Any other value
            // leaves panel visibility as declared in the markup and the title empty, and InitPage
            // then fills only the shared client fields.
            switch (KehuType)
            {
                case "PersonType":
                    // The person layout hides the company table and the contact grid, since a
                    // person client has one contact shown inline.
                    tb_company.Visible = false;
                    gvContact.Visible = false;
                    tb_person.Visible = true;
                    ltrBiaoTi.Text = "个人客户";
                    break;
                case "CompanyType":
                    tb_company.Visible = true;
                    gvContact.Visible = true;
                    tb_person.Visible = false;
                    ltrBiaoTi.Text = "企业客户";
                    break;

            }

            // Data is loaded only on the first request, not on postbacks.
            InitPage();
        }
    }

    protected void InitPage()
    {
        // Ownership gate: if GetModel returns null, the null-conditional yields null, which never
        // equals the user ID, so a missing client or another member's client leaves the page
        // unfilled. An ID of 0 or below is rejected before any lookup.
        if (ClientId > 0 && MelneNex.Data.Bll.Client.instance.GetModel(ClientId)?.Owner == user.UserID)
        {

            // The model is fetched again here to fill the fields after the ownership test passed.
            MelneNex.Data.Model.Client clientModel = MelneNex.Data.Bll.Client.instance.GetModel(ClientId);
            if (clientModel != null)
            {
                lblClientName.Text = clientModel.ClientName;
                lblClientNum.Text = clientModel.ClientNum;
                lblShortedForm.Text = clientModel.ShortedForm;
                // Each coded field is shown as its dictionary text, and a code with no entry shows
                // as empty.
                ltrClientType.Text = GetDictionaryTitle(clientModel.ClientType);
                ltrArea.Text = GetDictionaryTitle(clientModel.Area);
                ltrClientField.Text = GetDictionaryTitle(clientModel.ClientField);
                ltrValueLevel.Text = GetDictionaryTitle(clientModel.ValueLevel);
                ltrCreditLevel.Text = GetDictionaryTitle(clientModel.CreditLevel);
                ltrImportance.Text = GetDictionaryTitle(clientModel.Importance);
                ltrConnectionLevel.Text = GetDictionaryTitle(clientModel.ConnectionLevel);
                ltrGroupID.Text = GetDictionaryTitle(clientModel.GroupID);
                ltrSourceType.Text = GetDictionaryTitle(clientModel.SourceType);
                ltrPeriodType.Text = GetDictionaryTitle(clientModel.PeriodType);
                lblRemark.Text = clientModel.Remark;
                ltrIsBusiness.Text = GetDictionaryTitle(clientModel.IsBusiness);
            }
            switch (KehuType)
            {
                case "PersonType":
                    // The contact is looked up by both client and current user, so it is also
                    // scoped to the owner.
                    MelneNex.Data.Model.ClientContacter contacterModel = MelneNex.Data.Bll.ClientContacter.instance.GetContacterByClientId(ClientId, user.UserID);
                    if (contacterModel != null)
                    {
                        ltrCountry.Text = contacterModel.Country;
                        // The separators are HTML non-breaking space entities placed straight into
                        // the text, so they render as spacing between province, city and district.
                        ltrProvinceCity.Text = contacterModel.Province + "&nbsp;" + contacterModel.City + "&nbsp;" + contacterModel.Districts;
                        lblAddress.Text = contacterModel.Address;
                        lblZipCode.Text = contacterModel.ZipCode;
                        lblHomePhone.Text = contacterModel.HomePhone;
                        lblFax.Text = contacterModel.Fax;

                        ltrUserType.Text = GetDictionaryTitle(contacterModel.UserType);
                        // Sex and Marriage are converted to strings before lookup, so the
                        // dictionary key is their text form, for example 1 becomes "1".
                        ltrSex.Text = GetDictionaryTitle(contacterModel.Sex.ToString());
                        lblTitle.Text = contacterModel.Title;
                        lblNativePlace.Text = contacterModel.NativePlace;
                        lblNation.Text = contacterModel.Nation;
                        lblBirthday.Text = contacterModel.Birthday.ToString();
                        lblIDCard.Text = contacterModel.IDCard;
                        ltrMarriage.Text = GetDictionaryTitle(contacterModel.Marriage.ToString());
                        lblFamily.Text = contacterModel.Family;
                        ltrIncome.Text = GetDictionaryTitle(contacterModel.Income);
                        ltrEducation.Text = GetDictionaryTitle(contacterModel.Education);
                        lblGraduateFrom.Text = contacterModel.GraduateFrom;
                        lblInterestsOfLife.Text = contacterModel.InterestsOfLife;
                        lblInterestsOfCulture.Text = contacterModel.InterestsOfCulture;
                        lblInterestsOfAmusement.Text = contacterModel.InterestsOfAmusement;
                        lblInterestsOfSport.Text = contacterModel.InterestsOfSport;
                        lblInterestsOfOther.Text = contacterModel.InterestsOfOther;
                        lblCompany.Text = contacterModel.Company;
                        lblDepartment.Text = contacterModel.Department;
                        lblPosition.Text = contacterModel.Position;

                        lblOperation.Text = contacterModel.Operation;
                        lblCompanyAddress.Text = contacterModel.CompanyAddress;
                        lblMobile.Text = contacterModel.Mobile;
                        lblOfficePhone.Text = contacterModel.OfficePhone;
                        lblEmail.Text = contacterModel.Email;
                        lblHomepage.Text = contacterModel.Homepage;
                        lblQQ.Text = contacterModel.QQ;
                        lblMSN.Text = contacterModel.MSN;
                        lblYahoo.Text = contacterModel.Yahoo;
                        lblUC.Text = contacterModel.UC;
                    }

                    break;
                case "CompanyType":
                    MelneNex.Data.Model.ClientCompany companyModel = MelneNex.Data.Bll.ClientCompany.instance.GetCompanyByClientID(ClientId);
                    if (companyModel != null)
                    {
                        ltrCountry.Text = companyModel.Country;
                        ltrProvinceCity.Text = companyModel.Province + "&nbsp;" + companyModel.City + "&nbsp;" + companyModel.Districts;
                        lblAddress.Text = companyModel.Address;
                        lblZipCode.Text = companyModel.ZipCode;
                        // The company phone goes into the same label the person layout uses for
                        // home phone, because both layouts share these address controls.
                        lblHomePhone.Text = companyModel.Phone;
                        lblFax.Text = companyModel.Fax;

                        lblCompanyName.Text = companyModel.CompanyName;

                        lblHomepage.Text = companyModel.Homepage;
                        lblBankOfDeposit.Text = companyModel.BankOfDeposit;
                        lblBankAccount.Text = companyModel.BankAccount;
                        lblTaxNum.Text = companyModel.TaxNum;
                        ltrStatusInField.Text = GetDictionaryTitle(companyModel.StatusInField);
                        ltrCompanySize.Text = GetDictionaryTitle(companyModel.CompanySize);
                        lblBusinessScope.Text = companyModel.BusinessScope;
                        lblAnnualSales.Text = companyModel.AnnualSales;
                        ltrManagementForms.Text = GetDictionaryTitle(companyModel.ManagementForms);
                        lblRegisteredCapital.Text = companyModel.RegisteredCapital;
                        lblCompanyIntro.Text = companyModel.CompanyIntro;
                        lblCompanyPic.Text = companyModel.CompanyPic;
                    }
                    // The filter is built from the integer ID, for example client 42 gives
                    // "ClientID=42". It runs even when no company row was found, so the contact
                    // list can still appear.
                    BindRepeater("ClientID=" + ClientId);
                    break;
            }

        }
    }
    /// <summary>
    /// 取得字典表的表头
    /// </summary>
    /// <param name="fieldValue"></param>
    /// <returns></returns>
    protected string GetDictionaryTitle(string fieldValue)
    {
        // Stays empty when the value has no dictionary entry.
        string strReturn = "";
        // A new lookup object is made on every call, so a page load does one dictionary query per
        // coded field.
        MelneNex.Data.Bll.Dictionary bll = new MelneNex.Data.Bll.Dictionary();
        MelneNex.Data.Model.Dictionary model = bll.GetDictionary(fieldValue);
        if (model != null)
        {
            strReturn = model.FieldText;
        }
        return strReturn;
    }
    protected void BindRepeater(string where)
    {
        // Only the first table of the returned set is bound to the grid.
        DataSet cList = MelneNex.Data.Bll.ClientContacter.instance.GetShortList(where);
        gvContact.DataSource = cList.Tables[0];
        gvContact.DataBind();
    }
}
