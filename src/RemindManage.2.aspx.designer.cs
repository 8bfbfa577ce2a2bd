public partial class Admin_Admin_Client_RemindManage
{
    protected global::System.Web.UI.WebControls.DropDownList ddlDate;

    protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.Label lblClientName;

    protected global::System.Web.UI.WebControls.Label lblCorrelativeContacter;

    protected global::System.Web.UI.WebControls.Label lblCreater;

    protected global::System.Web.UI.WebControls.Label lblCreateTime;

    protected global::System.Web.UI.WebControls.Label lblRelationType;

    protected global::System.Web.UI.WebControls.Label lblRemindContent;

    protected global::System.Web.UI.WebControls.Label lblRemindFashion;

    protected global::System.Web.UI.WebControls.Label lblRemindTime;

    protected global::System.Web.UI.WebControls.Label lblResult;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Panel pnlCheckInfo;

    protected global::System.Web.UI.WebControls.Panel pnlManage;

    protected global::System.Web.UI.WebControls.TextBox txtBeginTime;

    protected global::System.Web.UI.WebControls.TextBox txtEndTime;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;
}
