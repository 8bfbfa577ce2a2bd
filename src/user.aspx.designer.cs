public partial class Credit_Identify_user
{
    protected global::System.Web.UI.WebControls.Label UserName;

    protected global::System.Web.UI.WebControls.TextBox TxtU_TrueName;

    protected global::System.Web.UI.WebControls.TextBox TxtU_IDCard;

    protected global::System.Web.UI.WebControls.RadioButtonList RadioU_UserSex;

    protected global::System.Web.UI.WebControls.TextBox TxtU_MobilePhone;

    protected global::System.Web.UI.WebControls.TextBox Txt_HomePhone;

    protected global::System.Web.UI.WebControls.TextBox Email;

    protected global::System.Web.UI.WebControls.FileUpload fuIDCardImg;

    protected global::System.Web.UI.WebControls.HiddenField hfIDCardImg;

    protected global::System.Web.UI.HtmlControls.HtmlImage IDCardImg;

    protected global::System.Web.UI.WebControls.FileUpload fuIDCardImgBack;

    protected global::System.Web.UI.WebControls.HiddenField hfIDCardImgBack;

    protected global::System.Web.UI.HtmlControls.HtmlImage IDCardImgBack;

    protected global::System.Web.UI.WebControls.Label err_tips;

    protected global::System.Web.UI.WebControls.Button SaveInfo;
}
