public partial class Member_ClientRelation_ContacterDetailInfo
{
    protected global::System.Web.UI.WebControls.Label lblAddress;

    protected global::System.Web.UI.WebControls.Label lblBirthday;

    protected global::System.Web.UI.WebControls.Label lblClient;

    protected global::System.Web.UI.WebControls.Label lblCountry;

    protected global::System.Web.UI.WebControls.Label lblDepartment;

    protected global::System.Web.UI.WebControls.Label lblEducation;

    protected global::System.Web.UI.WebControls.Label lblEmail;

    protected global::System.Web.UI.WebControls.Label lblFamily;

    protected global::System.Web.UI.WebControls.Label lblFax;

    protected global::System.Web.UI.WebControls.Label lblGraduateFrom;

    protected global::System.Web.UI.WebControls.Label lblHomepage;

    protected global::System.Web.UI.WebControls.Label lblHomePhone;

    protected global::System.Web.UI.WebControls.Label lblIDCard;

    protected global::System.Web.UI.WebControls.Label lblIncome;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfAmusement;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfCulture;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfLife;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfOther;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfSport;

    protected global::System.Web.UI.WebControls.Label lblMarriage;

    protected global::System.Web.UI.WebControls.Label lblMobile;

    protected global::System.Web.UI.WebControls.Label lblMSN;

    protected global::System.Web.UI.WebControls.Label lblNation;

    protected global::System.Web.UI.WebControls.Label lblNativePlace;

    protected global::System.Web.UI.WebControls.Label lblOfficePhone;

    protected global::System.Web.UI.WebControls.Label lblOperation;

    protected global::System.Web.UI.WebControls.Label lblPosition;

    protected global::System.Web.UI.WebControls.Label lblProvinceCity;

    protected global::System.Web.UI.WebControls.Label lblQQ;

    protected global::System.Web.UI.WebControls.Label lblSex;

    protected global::System.Web.UI.WebControls.Label lblTitle;

    protected global::System.Web.UI.WebControls.Label lblTrueName;

    protected global::System.Web.UI.WebControls.Label lblUC;

    protected global::System.Web.UI.WebControls.Label lblYahoo;

    protected global::System.Web.UI.WebControls.Label lblZipCode;
}
