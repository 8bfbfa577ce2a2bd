public partial class Admin_Admin_Stock_StockNumber
{
    protected global::System.Web.UI.WebControls.DropDownList ddlProdcutType;

    protected global::System.Web.UI.WebControls.DropDownList ddlDetailSearchType;

    protected global::System.Web.UI.WebControls.TextBox DetailSearchName;

    protected global::System.Web.UI.WebControls.Repeater rptList;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;
}
