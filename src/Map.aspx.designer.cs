public partial class Map
{
    protected global::System.Web.UI.WebControls.Literal ltrIsCommandProduct;

    protected global::System.Web.UI.WebControls.TextBox txtSearchCity;
}
