public partial class Member_ProductManage
{
    protected global::System.Web.UI.WebControls.Literal ProductList;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Literal ltrProductType;

    protected global::System.Web.UI.WebControls.DropDownList ddlProdcutType;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.HiddenField hfProductList;

    protected global::System.Web.UI.WebControls.TextBox txtProductName;
}
