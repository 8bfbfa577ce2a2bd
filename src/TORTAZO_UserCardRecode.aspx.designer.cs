public partial class Member_TORTAZO_UserCardRecode
{
    protected global::System.Web.UI.WebControls.DropDownList DropType;

    protected global::System.Web.UI.WebControls.TextBox txtCardNumber;

    protected global::System.Web.UI.WebControls.TextBox begindate;

    protected global::System.Web.UI.WebControls.TextBox EndDate;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
