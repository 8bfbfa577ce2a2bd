public partial class SeltaRa_Admin_CheckFile
{
    protected global::System.Web.UI.WebControls.Label execute_time;

    protected global::System.Web.UI.WebControls.Literal checkResult;
}
