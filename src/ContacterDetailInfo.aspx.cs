/*
 * Shows a read-only detail view of one client contact, chosen by the contacterID query value.
 * Page_Load runs the member's client-relation permission check on every request, then, on the
 * first load only and only for a positive ID, fills the labels through InitPage. InitPage loads
 * the contact and shows it only when its Owner equals the current user. It looks up the owning
 * client's name and turns the coded sex, marriage, education and income values into display text
 * through GetDictionaryTitle.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;

public partial class Member_ClientRelation_ContacterDetailInfo : Member
{
    /// <summary>
    /// Backing field for ContacID; it stays 0 when the request has no contacterID, and Page_Load
    /// then skips InitPage.
    /// </summary>
    private int contacID = 0;
    public int ContacID
    {
        get
        {
            // The query string is read on every get, so it overrides any value given through the
            // setter; a non-numeric contacterID makes Convert.ToInt32 throw a FormatException.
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
        if (!OwnerPowerClientRelation(user.UserID))
        {
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            if (ContacID > 0)
            {
                InitPage();
            }
        }
    }
    protected void InitPage()
    {
        MelneNex.Data.Model.ClientContacter clientContacter = MelneNex.Data.Bll.ClientContacter.instance.GetModel(ContacID);
        // When the contact belongs to another user or is not found, every label keeps its markup
        // default.
        if (clientContacter != null && clientContacter.Owner == user.UserID)
        {
            MelneNex.Data.Model.Client client = MelneNex.Data.Bll.Client.instance.GetModel(clientContacter.ClientID);
            if (client != null)
            {
                lblClient.Text = client.ClientName;
            }
            lblTrueName.Text = clientContacter.TrueName;
            lblTitle.Text = clientContacter.Title;
            lblDepartment.Text = clientContacter.Department;
            lblPosition.Text = clientContacter.Position;
            lblOperation.Text = clientContacter.Operation;
            lblCountry.Text = clientContacter.Country;
            // Province, city and district are joined with non-breaking-space entities, so "A",
            // "B", "C" renders as "A B C" in the label.
            lblProvinceCity.Text = clientContacter.Province + "&nbsp;" + clientContacter.City + "&nbsp;" + clientContacter.Districts;
            lblAddress.Text = clientContacter.Address;
            lblZipCode.Text = clientContacter.ZipCode;
            lblOfficePhone.Text = clientContacter.OfficePhone;
            lblHomePhone.Text = clientContacter.HomePhone;
            lblMobile.Text = clientContacter.Mobile;
            lblFax.Text = clientContacter.Fax;
            lblHomepage.Text = clientContacter.Homepage;
            lblEmail.Text = clientContacter.Email;
            lblQQ.Text = clientContacter.QQ;
            lblMSN.Text = clientContacter.MSN;
            lblYahoo.Text = clientContacter.Yahoo;
            lblUC.Text = clientContacter.UC;
            lblBirthday.Text = "";
            if (clientContacter.Birthday != null)
            {
                lblBirthday.Text = clientContacter.Birthday.ToString();
            }
            lblBirthday.Text = clientContacter.Birthday.ToString();
            lblIDCard.Text = clientContacter.IDCard;
            lblNativePlace.Text = clientContacter.NativePlace;
            lblNation.Text = clientContacter.Nation;
            // Sex and Marriage are numeric in the model, so they are converted to strings to serve
            // as dictionary keys; Education and Income are already strings.
            lblSex.Text = GetDictionaryTitle(Convert.ToString(clientContacter.Sex));
            lblMarriage.Text = GetDictionaryTitle(Convert.ToString(clientContacter.Marriage));
            lblEducation.Text = GetDictionaryTitle(clientContacter.Education);
            lblGraduateFrom.Text = clientContacter.GraduateFrom;
            lblInterestsOfLife.Text = clientContacter.InterestsOfLife;
            lblInterestsOfCulture.Text = clientContacter.InterestsOfCulture;
            lblInterestsOfAmusement.Text = clientContacter.InterestsOfAmusement;
            lblInterestsOfSport.Text = clientContacter.InterestsOfSport;
            lblInterestsOfOther.Text = clientContacter.InterestsOfOther;
            lblIncome.Text = GetDictionaryTitle(clientContacter.Income);
            lblFamily.Text = clientContacter.Family;
        }
    }
    /// <summary>
    /// Looks up the dictionary entry keyed by fieldValue and returns its FieldText, or an empty
    /// string when no entry is found.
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
}
