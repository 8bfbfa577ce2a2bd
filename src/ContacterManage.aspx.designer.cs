public partial class Member_ClientRelation_ContacterManage
{
    protected global::System.Web.UI.WebControls.DropDownList ddl_ClientType;

    protected global::System.Web.UI.WebControls.DropDownList ddlCountry;

    protected global::System.Web.UI.WebControls.DropDownList ddlEducation;

    protected global::System.Web.UI.WebControls.DropDownList ddlIncome;

    protected global::System.Web.UI.WebControls.GridView gvContacterManage;

    protected global::System.Web.UI.WebControls.HiddenField hfContacterID;

    protected global::System.Web.UI.WebControls.HiddenField hfDuiYingKeHu;

    protected global::System.Web.UI.WebControls.Label lblAddOrEditContacter;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::Shop_UserControls_MelnenexProvinceCity MelneNexProvinceCity1;

    protected global::System.Web.UI.WebControls.PlaceHolder phContacterAddOrEdit;

    protected global::System.Web.UI.WebControls.PlaceHolder phContacterManage;

    protected global::System.Web.UI.WebControls.RadioButtonList rblMarriage;

    protected global::System.Web.UI.WebControls.RadioButtonList rblSex;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton showClient;

    protected global::System.Web.UI.WebControls.TextBox txtAddress;

    protected global::System.Web.UI.WebControls.TextBox txtBirthday;

    protected global::System.Web.UI.WebControls.TextBox txtClient;

    protected global::System.Web.UI.WebControls.TextBox txtDepartment;

    protected global::System.Web.UI.WebControls.TextBox txtEmail;

    protected global::System.Web.UI.WebControls.TextBox txtFamily;

    protected global::System.Web.UI.WebControls.TextBox txtFax;

    protected global::System.Web.UI.WebControls.TextBox txtGraduateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtHomepage;

    protected global::System.Web.UI.WebControls.TextBox txtHomePhone;

    protected global::System.Web.UI.WebControls.TextBox txtIDCard;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfAmusement;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfCulture;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfLife;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfOther;

    protected global::System.Web.UI.WebControls.TextBox txtInterestsOfSport;

    protected global::System.Web.UI.WebControls.TextBox txtMobile;

    protected global::System.Web.UI.WebControls.TextBox txtMSN;

    protected global::System.Web.UI.WebControls.TextBox txtNation;

    protected global::System.Web.UI.WebControls.TextBox txtNativePlace;

    protected global::System.Web.UI.WebControls.TextBox txtOfficePhone;

    protected global::System.Web.UI.WebControls.TextBox txtOperation;

    protected global::System.Web.UI.WebControls.TextBox txtPosition;

    protected global::System.Web.UI.WebControls.TextBox txtQQ;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;

    protected global::System.Web.UI.WebControls.TextBox txtSearchTrueName;

    protected global::System.Web.UI.WebControls.TextBox txtTitle;

    protected global::System.Web.UI.WebControls.TextBox txtTrueName;

    protected global::System.Web.UI.WebControls.TextBox txtUC;

    protected global::System.Web.UI.WebControls.TextBox txtYahoo;

    protected global::System.Web.UI.WebControls.TextBox txtZipCode;
}
