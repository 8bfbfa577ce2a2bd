public partial class Member_ClientRelation_ClientManage
{
    protected global::Shop_UserControls_MelnenexProvinceCity MelneNexProvinceCity1;

    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder1;

    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder2;

    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolder3;

    protected global::System.Web.UI.WebControls.Repeater RepeaterContacter;

    protected global::System.Web.UI.WebControls.CheckBox chkIsBusiness;

    protected global::System.Web.UI.WebControls.DropDownList ddl_Area;

    protected global::System.Web.UI.WebControls.DropDownList ddl_Area1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_ClientField1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_ClientType;

    protected global::System.Web.UI.WebControls.DropDownList ddl_ClientType1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_CompanySize;

    protected global::System.Web.UI.WebControls.DropDownList ddl_ConnectionLevel1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_Country;

    protected global::System.Web.UI.WebControls.DropDownList ddl_CreditLevel1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_Education;

    protected global::System.Web.UI.WebControls.DropDownList ddl_GroupID;

    protected global::System.Web.UI.WebControls.DropDownList ddl_GroupID1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_Importance1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_Income;

    protected global::System.Web.UI.WebControls.DropDownList ddl_IsBusiness;

    protected global::System.Web.UI.WebControls.DropDownList ddl_ManagementForms;

    protected global::System.Web.UI.WebControls.DropDownList ddl_PeriodType;

    protected global::System.Web.UI.WebControls.DropDownList ddl_PeriodType1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_SourceType1;

    protected global::System.Web.UI.WebControls.DropDownList ddl_StatusInField;

    protected global::System.Web.UI.WebControls.DropDownList ddl_UserType;

    protected global::System.Web.UI.WebControls.DropDownList ddl_ValueLevel1;

    protected global::System.Web.UI.WebControls.GridView gvClient;

    protected global::System.Web.UI.WebControls.HiddenField h_ClientID;

    protected global::System.Web.UI.WebControls.HiddenField h_CompanyID;

    protected global::System.Web.UI.WebControls.HiddenField h_ContacterID;

    protected global::System.Web.UI.WebControls.HiddenField hfCiKehu;

    protected global::System.Web.UI.WebControls.HiddenField hfClientName;

    protected global::System.Web.UI.WebControls.HiddenField hfZhuKehu;

    protected global::System.Web.UI.WebControls.Label lblAddcmp;

    protected global::System.Web.UI.WebControls.Label lblAddpsn;

    protected global::System.Web.UI.WebControls.Label lblErr;

    protected global::System.Web.UI.WebControls.Label lblRepeatErr;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.RadioButtonList rblMarriage;

    protected global::System.Web.UI.WebControls.RadioButtonList rblSex;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton showCiClient;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton showZhuClient;

    protected global::System.Web.UI.HtmlControls.HtmlTable tb_company;

    protected global::System.Web.UI.HtmlControls.HtmlTable tb_company_contacter;

    protected global::System.Web.UI.HtmlControls.HtmlTable tb_person;

    protected global::System.Web.UI.WebControls.TextBox txtAddress;

    protected global::System.Web.UI.WebControls.TextBox txtAnnualSales;

    protected global::System.Web.UI.WebControls.TextBox txtBankAccount;

    protected global::System.Web.UI.WebControls.TextBox txtBankOfDeposit;

    protected global::System.Web.UI.WebControls.TextBox txtBirthday;

    protected global::System.Web.UI.WebControls.TextBox txtBusinessScope;

    protected global::System.Web.UI.WebControls.TextBox txtCiKehu;

    protected global::System.Web.UI.WebControls.TextBox txtClientName;

    protected global::System.Web.UI.WebControls.TextBox txtClientNum;

    protected global::System.Web.UI.WebControls.TextBox txtCompany;

    protected global::System.Web.UI.WebControls.TextBox txtCompanyAddress;

    protected global::System.Web.UI.WebControls.TextBox txtCompanyIntro;

    protected global::System.Web.UI.WebControls.TextBox txtCompanyName;

    protected global::System.Web.UI.WebControls.TextBox txtCompanyPic;

    protected global::System.Web.UI.WebControls.TextBox txtDepartment;

    protected global::System.Web.UI.WebControls.TextBox txtEmail;

    protected global::System.Web.UI.WebControls.TextBox txtFamily;

    protected global::System.Web.UI.WebControls.TextBox txtFax;

    protected global::System.Web.UI.WebControls.TextBox txtGraduateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtHomePhone;

    protected global::System.Web.UI.WebControls.TextBox txtHomepage;

    protected global::System.Web.UI.WebControls.TextBox txtIDCard;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfAmusement;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfCulture;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfLife;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfOther;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfSport;

    protected global::System.Web.UI.WebControls.TextBox txtMSN;

    protected global::System.Web.UI.WebControls.TextBox txtMobile;

    protected global::System.Web.UI.WebControls.TextBox txtNation;

    protected global::System.Web.UI.WebControls.TextBox txtNativePlace;

    protected global::System.Web.UI.WebControls.TextBox txtOfficePhone;

    protected global::System.Web.UI.WebControls.TextBox txtOperation;

    protected global::System.Web.UI.WebControls.TextBox txtPosition;

    protected global::System.Web.UI.WebControls.TextBox txtQQ;

    protected global::System.Web.UI.WebControls.TextBox txtRegisteredCapital;

    protected global::System.Web.UI.WebControls.TextBox txtRemark;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;

    protected global::System.Web.UI.WebControls.TextBox txtShortedForm;

    protected global::System.Web.UI.WebControls.TextBox txtTaxNum;

    protected global::System.Web.UI.WebControls.TextBox txtTitle;

    protected global::System.Web.UI.WebControls.TextBox txtUC;

    protected global::System.Web.UI.WebControls.TextBox txtYahoo;

    protected global::System.Web.UI.WebControls.TextBox txtZhuKehu;

    protected global::System.Web.UI.WebControls.TextBox txtZipCode;
}
