public partial class SeltaRa_Admin_ManageJs
{
    protected global::System.Web.UI.WebControls.Panel Panel1;

    protected global::System.Web.UI.WebControls.Panel Panel2;

    protected global::System.Web.UI.WebControls.TextBox TxtCode;

    protected global::System.Web.UI.WebControls.Button Button2;
}
