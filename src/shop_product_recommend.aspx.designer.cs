public partial class Shop_Manage_shop_product_recommend
{
    protected global::System.Web.UI.WebControls.DataList DataListEliteProduct;

    protected global::System.Web.UI.WebControls.ObjectDataSource EliteProductSource;

    protected global::System.Web.UI.WebControls.GridView GVProduct;

    protected global::System.Web.UI.WebControls.TextBox KeyWords;
}
