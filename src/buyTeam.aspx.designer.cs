public partial class Member_Shop_buyTeam
{
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Label Label3;

    protected global::System.Web.UI.WebControls.TextBox TxtSalerName;

    protected global::System.Web.UI.WebControls.TextBox TxtProductName;
}
