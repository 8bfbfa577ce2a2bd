public partial class SeltaRa_Admin_ManageAd
{
    protected global::System.Web.UI.WebControls.SqlDataSource AdDatasource;

    protected global::System.Web.UI.WebControls.GridView GridView1;
}
