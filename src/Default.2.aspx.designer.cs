public partial class Tuan_Default
{
    protected global::System.Web.UI.WebControls.TextBox KeyBox;

    protected global::System.Web.UI.WebControls.DataList DataList1;

    protected global::System.Web.UI.WebControls.Label LbPage;
}
