public partial class Member_test2
{
    protected global::System.Web.UI.WebControls.TextBox txtId;

    protected global::System.Web.UI.WebControls.HiddenField hfProductID;
}
