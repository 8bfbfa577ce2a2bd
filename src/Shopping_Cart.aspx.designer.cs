public partial class _ShoppingCart
{
    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Button btn_next;

    protected global::System.Web.UI.WebControls.Button btn_delete;

    protected global::System.Web.UI.WebControls.Button btn_changeNum;
}
