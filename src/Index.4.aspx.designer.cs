public partial class Member_Index
{
    protected global::System.Web.UI.WebControls.HyperLink goMyShop;

    protected global::System.Web.UI.WebControls.HiddenField ExistShop;

    protected global::System.Web.UI.WebControls.HyperLink RepairMyShop;
}
