public partial class Admin_Admin_Stock_DepotListTotal
{
    protected global::System.Web.UI.WebControls.Literal ltrTitle;

    protected global::System.Web.UI.WebControls.TextBox txtSearchBeginDate;

    protected global::System.Web.UI.WebControls.TextBox txtSearchEndDate;

    protected global::System.Web.UI.WebControls.TextBox txtSearchInfoNumber;

    protected global::System.Web.UI.WebControls.Panel pnlManage;

    protected global::System.Web.UI.WebControls.Repeater rptList;

    protected global::System.Web.UI.WebControls.Panel pnlDetail;

    protected global::System.Web.UI.WebControls.Repeater rptItemInfo;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;
}
