public partial class Member_JXC_StockOrderSaleSelect
{
    protected global::System.Web.UI.WebControls.HiddenField hfProductList;

    protected global::System.Web.UI.WebControls.Label ProductList;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Literal ltrProType;
}
