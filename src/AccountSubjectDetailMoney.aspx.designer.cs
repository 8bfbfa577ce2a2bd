public partial class Admin_Admin_JXC_AccountSubjectDetailMoney
{
    protected global::System.Web.UI.WebControls.DropDownList ddlYear;

    protected global::System.Web.UI.WebControls.DropDownList ddlBeginMonth;

    protected global::System.Web.UI.WebControls.DropDownList ddlEndMonth;

    protected global::System.Web.UI.WebControls.DropDownList ddlSubject;

    protected global::System.Web.UI.WebControls.TextBox txtSearchSalerName;

    protected global::System.Web.UI.WebControls.Repeater rptList;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;
}
