public partial class SeltaRa_Admin_ProductAttributes
{
    protected global::System.Web.UI.WebControls.TextBox TextBox_Type;

    protected global::System.Web.UI.WebControls.GridView GridView_Type;
}
