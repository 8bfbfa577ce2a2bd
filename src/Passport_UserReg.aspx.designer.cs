public partial class Passport_UserReg
{
    protected global::System.Web.UI.WebControls.PlaceHolder tabMember;

    protected global::System.Web.UI.WebControls.RadioButtonList RadioMemberList;

    protected global::System.Web.UI.WebControls.HiddenField H_ComeUrl;

    protected global::System.Web.UI.WebControls.PlaceHolder EnableRegCheckCode;

    protected global::System.Web.UI.WebControls.DropDownList H_UserQuestion;

    protected global::System.Web.UI.WebControls.PlaceHolder RegProtected;

    protected global::System.Web.UI.WebControls.Label RegCheckQuestion;

    protected global::System.Web.UI.WebControls.PlaceHolder ShowPasswordCheck;

    protected global::System.Web.UI.WebControls.TextBox RePassword;
}
