public partial class UserControls_index_ctrl3
{
    protected global::System.Web.UI.WebControls.Repeater Repeater_F_b;

    protected global::System.Web.UI.WebControls.Repeater Repeater_F_cb;
}
