public partial class SeltaRa_Admin_ShopIndexArticle
{
    protected global::System.Web.UI.WebControls.HyperLink AddNew;

    protected global::System.Web.UI.WebControls.DropDownList QuickSearch;

    protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxList1;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Literal pagePanel;
}
