public partial class SeltaRa_Admin_PageLabel
{
    protected global::System.Web.UI.WebControls.Literal LableManage;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
