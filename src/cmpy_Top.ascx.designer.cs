public partial class UserControls_cmpy_Top
{
    protected global::System.Web.UI.WebControls.Literal ltraLLHotCity;

    protected global::System.Web.UI.WebControls.HiddenField HFSelectCity;

    protected global::System.Web.UI.WebControls.Literal ltrCurrentCity;

    protected global::System.Web.UI.WebControls.TextBox txtProductName;

    protected global::System.Web.UI.WebControls.TextBox txtShopName;

    protected global::System.Web.UI.HtmlControls.HtmlAnchor toPay;

    protected global::System.Web.UI.WebControls.Label LabelShopCarNum;

    protected global::System.Web.UI.WebControls.Repeater Repeater_Navegate;

    protected global::System.Web.UI.WebControls.Repeater Repeater_product_class;

    protected global::System.Web.UI.WebControls.Repeater Repeater_product_ElseClass;
}
