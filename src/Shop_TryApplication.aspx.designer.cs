public partial class Member_Shop_TryApplication
{
    protected global::System.Web.UI.WebControls.DropDownList DropProduct;

    protected global::System.Web.UI.WebControls.DropDownList DropStatus;

    protected global::System.Web.UI.WebControls.TextBox NicknameBox;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.Label lbPage;
}
