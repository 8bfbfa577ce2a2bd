namespace MelneNex.Web.Shop.Member
{
    public partial class Member_JXC_StockOrderSale
    {
        protected global::System.Web.UI.WebControls.Literal ltrTitle;

        protected global::System.Web.UI.WebControls.TextBox txtStockNumber;

        protected global::System.Web.UI.WebControls.TextBox txtInputTime;

        protected global::System.Web.UI.WebControls.TextBox txtReceiptEndDate;

        protected global::System.Web.UI.WebControls.TextBox txtInputer;

        protected global::System.Web.UI.WebControls.TextBox txtRemarks;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.HiddenField hfOrderID;

        protected global::System.Web.UI.WebControls.HiddenField hfFee;

        protected global::System.Web.UI.WebControls.HiddenField hfMoney;

        protected global::System.Web.UI.WebControls.HiddenField hfAlreadyMoney;

        protected global::System.Web.UI.WebControls.HiddenField hfTime;

        protected global::System.Web.UI.WebControls.HiddenField hfDeliverStatus;

        protected global::System.Web.UI.WebControls.HiddenField hfMoneyGoods;

        protected global::System.Web.UI.WebControls.HiddenField hfDeliver_TotalPrice;

        protected global::System.Web.UI.WebControls.HiddenField hfInvoice_TotalPrice;

        protected global::System.Web.UI.WebControls.HiddenField hfProductStr;
    }
}
