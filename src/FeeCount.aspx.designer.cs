public partial class SeltaRa_Admin_FeeCount
{
    protected global::System.Web.UI.WebControls.TextBox txtUserName;

    protected global::System.Web.UI.WebControls.DataList gvView;

    protected global::System.Web.UI.WebControls.Label lbCount;

    protected global::System.Web.UI.WebControls.Literal PagePanel;
}
