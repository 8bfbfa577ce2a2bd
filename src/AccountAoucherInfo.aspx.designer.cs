public partial class Member_JXC_AccountAoucherInfo
{
    protected global::System.Web.UI.WebControls.Literal ltrTitle;

    protected global::System.Web.UI.WebControls.TextBox txtAccountANumber;

    protected global::System.Web.UI.WebControls.TextBox txtCreateTime;

    protected global::System.Web.UI.WebControls.TextBox txtInputer;

    protected global::System.Web.UI.WebControls.TextBox txtAccountACountAdd;

    protected global::System.Web.UI.WebControls.TextBox txtAccountAExplainAdd;

    protected global::System.Web.UI.WebControls.Button btnSave;

    protected global::System.Web.UI.WebControls.Button btnCancle;

    protected global::System.Web.UI.WebControls.Button btnDelInfo;

    protected global::System.Web.UI.WebControls.Button btnCashierOK;

    protected global::System.Web.UI.WebControls.Button btnCashierCancle;

    protected global::System.Web.UI.WebControls.HiddenField hfInfoID;

    protected global::System.Web.UI.WebControls.HiddenField hfStockOrderID;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_IsCaudit;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_IsAccount;

    protected global::System.Web.UI.WebControls.Label lblCauditName;

    protected global::System.Web.UI.WebControls.Label lblCauditDate;

    protected global::System.Web.UI.WebControls.Label lblAccountName;

    protected global::System.Web.UI.WebControls.Label lblAccountDate;
}
