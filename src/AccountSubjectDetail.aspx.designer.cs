public partial class Member_JXC_AccountSubjectDetail
{
    protected global::System.Web.UI.WebControls.TextBox txtSearchBeginDate;

    protected global::System.Web.UI.WebControls.TextBox txtSearchEndDate;

    protected global::System.Web.UI.WebControls.DropDownList ddlSubject;

    protected global::System.Web.UI.WebControls.Repeater rptList;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;
}
