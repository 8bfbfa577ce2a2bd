public partial class SeltaRa_Admin_ShopIdentifyUser
{
    protected global::System.Web.UI.WebControls.Label UserIdentifyTitle;

    protected global::System.Web.UI.WebControls.HyperLink CompanyIdentify;

    protected global::System.Web.UI.WebControls.Label TxtUserName;

    protected global::System.Web.UI.WebControls.Label lblTrueName;

    protected global::System.Web.UI.WebControls.Label lblIDCardNum;

    protected global::System.Web.UI.WebControls.Label lblHomePhone;

    protected global::System.Web.UI.WebControls.Label lblMobilePhone;

    protected global::System.Web.UI.WebControls.Image IDPhoto;

    protected global::System.Web.UI.WebControls.Image imgIDCardImgBack;

    protected global::System.Web.UI.WebControls.RadioButtonList Status;

    protected global::System.Web.UI.WebControls.TextBox Remark;

    protected global::System.Web.UI.WebControls.Label Checker;

    protected global::System.Web.UI.WebControls.HiddenField H_IdentifyID;
}
