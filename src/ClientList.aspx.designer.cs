public partial class Member_ClientRelation_ClientList
{
    protected global::System.Web.UI.WebControls.Literal ltrPageTitle;

    protected global::System.Web.UI.WebControls.TextBox txtClientName;

    protected global::System.Web.UI.WebControls.Button SeachBut;

    protected global::System.Web.UI.WebControls.GridView gvClient;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;
}
