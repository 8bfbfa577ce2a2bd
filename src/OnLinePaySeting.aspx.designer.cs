public partial class SeltaRa_Admin_OnLinePaySeting
{
    protected global::System.Web.UI.WebControls.FormView FormView1;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
