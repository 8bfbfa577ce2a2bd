public partial class Credit_Identify_company
{
    protected global::System.Web.UI.WebControls.Label UserName;

    protected global::System.Web.UI.WebControls.TextBox CompanyName;

    protected global::System.Web.UI.WebControls.DropDownList CompanyType;

    protected global::System.Web.UI.WebControls.TextBox LienceName;

    protected global::System.Web.UI.WebControls.TextBox LienceNum;

    protected global::Shop_UserControls_MelnenexProvinceCity MelnenexProvinceCity1;

    protected global::System.Web.UI.WebControls.TextBox CompanyAddrss;

    protected global::System.Web.UI.WebControls.TextBox CompanyRange;

    protected global::System.Web.UI.WebControls.TextBox ContacterName;

    protected global::System.Web.UI.WebControls.TextBox ContacterIDNum;

    protected global::System.Web.UI.WebControls.TextBox ContacterPhone;

    protected global::System.Web.UI.WebControls.TextBox ContacterMobilePhone;

    protected global::System.Web.UI.WebControls.TextBox Email;

    protected global::System.Web.UI.WebControls.TextBox Fax;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

    protected global::System.Web.UI.WebControls.Button btnSavaImg;

    protected global::System.Web.UI.WebControls.Label UploadPicMsg;

    protected global::System.Web.UI.WebControls.HiddenField hfUploadPicPath;

    protected global::System.Web.UI.WebControls.Image IDPhoto;

    protected global::System.Web.UI.WebControls.Button SaveInfo;
}
