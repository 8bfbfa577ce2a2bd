public partial class Admin_Admin_JXC_AccountSubjectTV
{
    protected global::System.Web.UI.WebControls.HiddenField hfParentID;

    protected global::System.Web.UI.WebControls.TreeView TVAccountSubject;
}
