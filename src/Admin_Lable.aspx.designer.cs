public partial class SeltaRa_Admin_Lable
{
    protected global::System.Web.UI.WebControls.Literal LableManage;

    protected global::System.Web.UI.WebControls.TextBox Txtkeyword;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.Button DeleteALL;
}
