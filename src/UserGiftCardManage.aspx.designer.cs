public partial class Admin_TORTAZO_UserGiftCardManage
{
    protected global::System.Web.UI.WebControls.TextBox txtPurchaseUserNameQuery;

    protected global::System.Web.UI.WebControls.DropDownList DropType;

    protected global::System.Web.UI.WebControls.TextBox txtFaceValueQuery;

    protected global::System.Web.UI.WebControls.TextBox begindate;

    protected global::System.Web.UI.WebControls.TextBox EndDate;

    protected global::System.Web.UI.WebControls.DropDownList ddl_state;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
}
