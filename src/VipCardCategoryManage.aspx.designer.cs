public partial class Admin_TORTAZO_VipCardCategoryManage
{
    protected global::System.Web.UI.WebControls.TextBox txtKeywords;

    protected global::System.Web.UI.WebControls.Repeater Repeater_CompareSet;
}
