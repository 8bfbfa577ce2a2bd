public partial class ShopOutStockLogAdd
{
    protected global::System.Web.UI.WebControls.Literal ltrProductname;

    protected global::System.Web.UI.WebControls.TextBox txtBookCount;

    protected global::System.Web.UI.WebControls.TextBox txtEmail;

    protected global::System.Web.UI.WebControls.TextBox txtMobilePhone;
}
