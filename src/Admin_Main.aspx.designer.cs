public partial class SeltaRa_Admin_Main
{
    protected global::System.Web.UI.WebControls.Label LoginName;

    protected global::System.Web.UI.WebControls.Label LoginAccess;

    protected global::System.Web.UI.WebControls.Label LastLoginIP;

    protected global::System.Web.UI.WebControls.Label LastLoginTime;

    protected global::System.Web.UI.WebControls.Label LoginTimes;

    protected global::System.Web.UI.WebControls.Label AdminGroupNames;
}
