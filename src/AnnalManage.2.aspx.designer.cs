public partial class Admin_Admin_Client_AnnalManage
{
    protected global::System.Web.UI.WebControls.DropDownList ddlDate;

    protected global::System.Web.UI.WebControls.DropDownList ddlSearchRelationType;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.Label lblAnnalContent;

    protected global::System.Web.UI.WebControls.Label lblClientName;

    protected global::System.Web.UI.WebControls.Label lblContacter;

    protected global::System.Web.UI.WebControls.Label lblInputer;

    protected global::System.Web.UI.WebControls.Label lblRelationTime;

    protected global::System.Web.UI.WebControls.Label lblRelationType;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Panel pnlCheckInfo;

    protected global::System.Web.UI.WebControls.Panel pnlManage;

    protected global::System.Web.UI.WebControls.TextBox txtBeginTime;

    protected global::System.Web.UI.WebControls.TextBox txtEndTime;

    protected global::System.Web.UI.WebControls.TextBox txtSearchClientName;
}
