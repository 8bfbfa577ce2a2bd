public partial class Admin_Admin_JXC_AccountSubject
{
    protected global::System.Web.UI.WebControls.Literal ltrTitle;

    protected global::System.Web.UI.HtmlControls.HtmlTable table_item;

    protected global::System.Web.UI.WebControls.PlaceHolder phManage;

    protected global::System.Web.UI.WebControls.TreeView TVAccountSubject;

    protected global::System.Web.UI.WebControls.PlaceHolder phAddOrEdit;

    protected global::System.Web.UI.WebControls.Label lblParentName;

    protected global::System.Web.UI.HtmlControls.HtmlInputButton updateParent;

    protected global::System.Web.UI.WebControls.HiddenField hfAccountSParentID;

    protected global::System.Web.UI.WebControls.HiddenField hfAccountSRootID;

    protected global::System.Web.UI.WebControls.HiddenField hfAccountSDepth;

    protected global::System.Web.UI.WebControls.TextBox txtAccountSNumber;

    protected global::System.Web.UI.WebControls.TextBox txtAccountSName;

    protected global::System.Web.UI.WebControls.TextBox txtAccountSSpell;

    protected global::System.Web.UI.WebControls.DropDownList ddlAccountSLend;

    protected global::System.Web.UI.WebControls.DropDownList ddlAccountSAuxiliaryCheck;

    protected global::System.Web.UI.WebControls.TextBox txtRemark;

    protected global::System.Web.UI.WebControls.Button btnAdd;

    protected global::System.Web.UI.WebControls.PlaceHolder phCheck;
}
