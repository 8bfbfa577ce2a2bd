public partial class Shop_Manage_Shop_ViewProductByShopProductClassID
{
    protected global::System.Web.UI.WebControls.TextBox TxtSreachClassName;

    protected global::System.Web.UI.WebControls.GridView GVProduct;

    protected global::System.Web.UI.WebControls.DropDownList DropNewClass;
}
