public partial class Shop_Browse_browse_offer
{
    protected global::System.Web.UI.WebControls.TextBox TxtClassID;

    protected global::System.Web.UI.WebControls.TextBox TxtClassName;

    protected global::System.Web.UI.WebControls.TextBox TxtRequestTitle;

    protected global::System.Web.UI.WebControls.DropDownList F_ProductPlace;

    protected global::System.Web.UI.WebControls.Label ProductCount;

    protected global::System.Web.UI.WebControls.Literal Reuqest_Class;

    protected global::System.Web.UI.WebControls.TreeView TreeView1;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
