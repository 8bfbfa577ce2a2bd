public partial class Admin_Admin_JXC_OverdueReceiptMoney
{
    protected global::System.Web.UI.WebControls.TextBox txtSearchBuyerName;

    protected global::System.Web.UI.WebControls.TextBox txtSearchBeginDate;

    protected global::System.Web.UI.WebControls.TextBox txtSearchEndDate;

    protected global::System.Web.UI.WebControls.Repeater rptList;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;
}
