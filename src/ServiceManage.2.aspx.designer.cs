public partial class Admin_Admin_Client_ServiceManage
{
    protected global::System.Web.UI.WebControls.DropDownList ddlDate;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchServiceMode;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchServiceResult;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchServiceType;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.Label lblClientName;

    protected global::System.Web.UI.WebControls.Label lblContacter;

    protected global::System.Web.UI.WebControls.Label lblInputer;

    protected global::System.Web.UI.WebControls.Label lblRemark;

    protected global::System.Web.UI.WebControls.Label lblServiceContent;

    protected global::System.Web.UI.WebControls.Label lblServiceMode;

    protected global::System.Web.UI.WebControls.Label lblServiceResult;

    protected global::System.Web.UI.WebControls.Label lblServiceTime;

    protected global::System.Web.UI.WebControls.Label lblServiceTitle;

    protected global::System.Web.UI.WebControls.Label lblServiceType;

    protected global::System.Web.UI.WebControls.Label lblTakeTime;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Panel pnlCheckInfo;

    protected global::System.Web.UI.WebControls.Panel pnlManage;

    protected global::System.Web.UI.WebControls.TextBox txtBeginTime;

    protected global::System.Web.UI.WebControls.TextBox txtEndTime;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;

    protected global::System.Web.UI.WebControls.TextBox txtSearchServiceTitle;
}
