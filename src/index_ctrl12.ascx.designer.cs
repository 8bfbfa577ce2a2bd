public partial class UserControls_index_ctrl12
{
    protected global::System.Web.UI.WebControls.Repeater Repeater_Data;
}
