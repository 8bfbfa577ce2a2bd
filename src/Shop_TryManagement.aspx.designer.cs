public partial class Member_Shop_TryManagement
{
    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.Label lbPage;
}
