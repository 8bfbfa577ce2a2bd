public partial class Member_JXC_StockInfoOrderSelect
{
    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Literal ltrProType;
}
