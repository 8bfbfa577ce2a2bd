public partial class Member_ProductRecycleManage
{
    protected global::System.Web.UI.WebControls.DropDownList ddlProdcutType;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.TextBox txtProductName;
}
