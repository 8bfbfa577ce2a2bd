public partial class UserControls_index_ctrl2
{
    protected global::System.Web.UI.WebControls.Repeater Repeater_hot;
}
