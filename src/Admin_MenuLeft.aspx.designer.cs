public partial class Admin_Admin_MenuLeft
{
    protected global::System.Web.UI.HtmlControls.HtmlTable company_right_tb;
}
