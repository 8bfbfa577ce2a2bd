public partial class AllCity
{
    protected global::System.Web.UI.WebControls.Repeater Repeater_Province;
}
