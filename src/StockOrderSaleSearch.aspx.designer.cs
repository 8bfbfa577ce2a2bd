public partial class Member_JXC_StockOrderSaleSearch
{
    protected global::System.Web.UI.WebControls.Literal ltrTitle;

    protected global::System.Web.UI.WebControls.Panel pnlManage;

    protected global::System.Web.UI.WebControls.TextBox txtSearchBeginDate;

    protected global::System.Web.UI.WebControls.TextBox txtSearchEndDate;

    protected global::System.Web.UI.WebControls.TextBox txtSearchInfoNumber;

    protected global::System.Web.UI.WebControls.Repeater rptList;

    protected global::System.Web.UI.WebControls.Literal ltrPagePanel;

    protected global::System.Web.UI.WebControls.Panel pnlDetail;

    protected global::System.Web.UI.WebControls.Label lblStockNumber;

    protected global::System.Web.UI.WebControls.Label lblInputTime;

    protected global::System.Web.UI.WebControls.Label lblBuyerName;

    protected global::System.Web.UI.WebControls.Label lblInputer;

    protected global::System.Web.UI.WebControls.TextBox txtInputer;

    protected global::System.Web.UI.WebControls.Label lblReceiptEndDate;

    protected global::System.Web.UI.WebControls.TextBox txtReceiptEndDate;

    protected global::System.Web.UI.WebControls.Label lblMoneyGoods;

    protected global::System.Web.UI.WebControls.Label lblDeliver_TotalPrice;

    protected global::System.Web.UI.WebControls.Label lblInvoice_TotalPrice;

    protected global::System.Web.UI.WebControls.Label lblFee;

    protected global::System.Web.UI.WebControls.Label lblReceiptMoney;

    protected global::System.Web.UI.WebControls.Label lblAreadyReceiptMoney;

    protected global::System.Web.UI.WebControls.Label lblPayTime;

    protected global::System.Web.UI.WebControls.Label lblRemarks;

    protected global::System.Web.UI.WebControls.TextBox txtRemarks;

    protected global::System.Web.UI.WebControls.Repeater rptItemInfo;

    protected global::System.Web.UI.WebControls.Button btnSave;
}
