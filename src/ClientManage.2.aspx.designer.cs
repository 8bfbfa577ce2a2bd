public partial class Admin_Admin_Client_ClientManage
{
    protected global::System.Web.UI.WebControls.DropDownList ddl_ClientType;

    protected global::System.Web.UI.WebControls.DropDownList ddl_GroupID;

    protected global::System.Web.UI.WebControls.DropDownList ddl_PeriodType;

    protected global::System.Web.UI.WebControls.GridView gvClient;

    protected global::System.Web.UI.WebControls.GridView gvContact;

    protected global::System.Web.UI.WebControls.Label lblAddress;

    protected global::System.Web.UI.WebControls.Label lblAnnualSales;

    protected global::System.Web.UI.WebControls.Label lblBankAccount;

    protected global::System.Web.UI.WebControls.Label lblBankOfDeposit;

    protected global::System.Web.UI.WebControls.Label lblBirthday;

    protected global::System.Web.UI.WebControls.Label lblBusinessScope;

    protected global::System.Web.UI.WebControls.Label lblClientName;

    protected global::System.Web.UI.WebControls.Label lblClientNum;

    protected global::System.Web.UI.WebControls.Label lblCompany;

    protected global::System.Web.UI.WebControls.Label lblCompanyAddress;

    protected global::System.Web.UI.WebControls.Label lblCompanyIntro;

    protected global::System.Web.UI.WebControls.Label lblCompanyName;

    protected global::System.Web.UI.WebControls.Label lblCompanyPic;

    protected global::System.Web.UI.WebControls.Label lblDepartment;

    protected global::System.Web.UI.WebControls.Label lblEmail;

    protected global::System.Web.UI.WebControls.Label lblFamily;

    protected global::System.Web.UI.WebControls.Label lblFax;

    protected global::System.Web.UI.WebControls.Label lblGraduateFrom;

    protected global::System.Web.UI.WebControls.Label lblHomepage;

    protected global::System.Web.UI.WebControls.Label lblHomePhone;

    protected global::System.Web.UI.WebControls.Label lblIDCard;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfAmusement;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfCulture;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfLife;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfOther;

    protected global::System.Web.UI.WebControls.Label lblInterestsOfSport;

    protected global::System.Web.UI.WebControls.Label lblMobile;

    protected global::System.Web.UI.WebControls.Label lblMSN;

    protected global::System.Web.UI.WebControls.Label lblNation;

    protected global::System.Web.UI.WebControls.Label lblNativePlace;

    protected global::System.Web.UI.WebControls.Label lblOfficePhone;

    protected global::System.Web.UI.WebControls.Label lblOperation;

    protected global::System.Web.UI.WebControls.Label lblPosition;

    protected global::System.Web.UI.WebControls.Label lblQQ;

    protected global::System.Web.UI.WebControls.Label lblRegisteredCapital;

    protected global::System.Web.UI.WebControls.Label lblRemark;

    protected global::System.Web.UI.WebControls.Label lblShortedForm;

    protected global::System.Web.UI.WebControls.Label lblTaxNum;

    protected global::System.Web.UI.WebControls.Label lblTitle;

    protected global::System.Web.UI.WebControls.Label lblUC;

    protected global::System.Web.UI.WebControls.Label lblYahoo;

    protected global::System.Web.UI.WebControls.Label lblZipCode;

    protected global::System.Web.UI.WebControls.Literal ltrArea;

    protected global::System.Web.UI.WebControls.Literal ltrClientField;

    protected global::System.Web.UI.WebControls.Literal ltrClientType;

    protected global::System.Web.UI.WebControls.Literal ltrCompanySize;

    protected global::System.Web.UI.WebControls.Literal ltrConnectionLevel;

    protected global::System.Web.UI.WebControls.Literal ltrCountry;

    protected global::System.Web.UI.WebControls.Literal ltrCreditLevel;

    protected global::System.Web.UI.WebControls.Literal ltrEducation;

    protected global::System.Web.UI.WebControls.Literal ltrGroupID;

    protected global::System.Web.UI.WebControls.Literal ltrImportance;

    protected global::System.Web.UI.WebControls.Literal ltrIncome;

    protected global::System.Web.UI.WebControls.Literal ltrIsBusiness;

    protected global::System.Web.UI.WebControls.Literal ltrManagementForms;

    protected global::System.Web.UI.WebControls.Literal ltrMarriage;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Literal ltrPeriodType;

    protected global::System.Web.UI.WebControls.Literal ltrProvinceCity;

    protected global::System.Web.UI.WebControls.Literal ltrSex;

    protected global::System.Web.UI.WebControls.Literal ltrSourceType;

    protected global::System.Web.UI.WebControls.Literal ltrStatusInField;

    protected global::System.Web.UI.WebControls.Literal ltrUserType;

    protected global::System.Web.UI.WebControls.Literal ltrValueLevel;

    protected global::System.Web.UI.WebControls.Panel pnlCheckInfo;

    protected global::System.Web.UI.WebControls.Panel pnlManage;

    protected global::System.Web.UI.HtmlControls.HtmlTable tb_company;

    protected global::System.Web.UI.HtmlControls.HtmlTable tb_company_contacter;

    protected global::System.Web.UI.HtmlControls.HtmlTable tb_person;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;
}
