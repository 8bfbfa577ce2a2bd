public partial class Admin_Admin_Dictionary
{
    protected global::System.Web.UI.WebControls.Panel pnlManage;

    protected global::System.Web.UI.WebControls.TextBox txtSearchTitle;

    protected global::System.Web.UI.WebControls.GridView gvManage;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Panel pnlAddOrEditInfo;

    protected global::System.Web.UI.WebControls.Label lblAddOrEditTitle;

    protected global::System.Web.UI.WebControls.DropDownList ddlTableName;

    protected global::System.Web.UI.WebControls.DropDownList ddlFieldName;

    protected global::System.Web.UI.WebControls.TextBox txtTitle;

    protected global::System.Web.UI.WebControls.TextBox txtFieldText;

    protected global::System.Web.UI.WebControls.TextBox txtFieldValue;
}
