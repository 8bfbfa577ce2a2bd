public partial class index
{
    protected global::System.Web.UI.WebControls.Repeater Repeater_new_10;

    protected global::System.Web.UI.WebControls.Repeater Repeater_new_11;

    protected global::System.Web.UI.WebControls.Repeater Repeater_new_12;
}
