public partial class SeltaRa_Help
{
    protected global::System.Web.UI.WebControls.Label LatName;

    protected global::System.Web.UI.WebControls.Label LabContent;
}
