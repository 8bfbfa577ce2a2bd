public partial class UserControls_2012_ProductDetailTopUC
{
    protected global::System.Web.UI.WebControls.HiddenField HFSelectCity;

    protected global::System.Web.UI.WebControls.Literal ltrCurrentCity;

    protected global::System.Web.UI.WebControls.Literal ltraLLHotCity;

    protected global::System.Web.UI.WebControls.TextBox txtProductName1;

    protected global::System.Web.UI.WebControls.TextBox txtShopName1;
}
