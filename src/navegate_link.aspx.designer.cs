public partial class Admin_navegate_link
{
    protected global::System.Web.UI.WebControls.GridView gv_navegate;

    protected global::System.Web.UI.WebControls.TextBox TextBoxTitle;

    protected global::System.Web.UI.WebControls.TextBox TextBoxLink;

    protected global::System.Web.UI.WebControls.TextBox TextBoxPosition;

    protected global::System.Web.UI.WebControls.TextBox TextBoxOrderNumber;
}
