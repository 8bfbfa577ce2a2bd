public partial class SeltaRa_Admin_Login
{
    protected global::System.Web.UI.WebControls.TextBox TxtAdminName;

    protected global::System.Web.UI.WebControls.TextBox TxtPassword;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow CheckCodeRow;

    protected global::System.Web.UI.WebControls.TextBox TxtCheckCode;
}
