public partial class Member_Shop_BuyOrder
{
    protected global::System.Web.UI.WebControls.HiddenField Hidden1;

    protected global::System.Web.UI.WebControls.HiddenField lblTime;

    protected global::System.Web.UI.WebControls.HiddenField hfEditItemID;

    protected global::System.Web.UI.WebControls.Panel BuyerControl;

    protected global::System.Web.UI.WebControls.Panel SalerControl;

    protected global::System.Web.UI.WebControls.Panel pnlRptHead;

    protected global::System.Web.UI.WebControls.Button ButConfirm;

    protected global::System.Web.UI.WebControls.Button Butdel;

    protected global::System.Web.UI.WebControls.Button ButAgreedReturn;

    protected global::System.Web.UI.WebControls.Button ButOpenInvoice;

    protected global::System.Web.UI.WebControls.Button ButSend;

    protected global::System.Web.UI.WebControls.Button ButReturn;

    protected global::System.Web.UI.WebControls.Button ButCusReceive;

    protected global::System.Web.UI.WebControls.Button Pay_Money;

    protected global::System.Web.UI.WebControls.Button Re_Money;

    protected global::System.Web.UI.WebControls.LinkButton LbtBuyer;

    protected global::System.Web.UI.WebControls.LinkButton LbtSaler;

    protected global::System.Web.UI.WebControls.Label TxtOrderFormNum;

    protected global::System.Web.UI.WebControls.Label Order_InputTime;

    protected global::System.Web.UI.WebControls.Label InvoiceType;

    protected global::System.Web.UI.WebControls.Label OrderStatus;

    protected global::System.Web.UI.WebControls.Label PayStatus;

    protected global::System.Web.UI.WebControls.Label DeliverStatus;

    protected global::System.Web.UI.WebControls.Label LilSaler;

    protected global::System.Web.UI.WebControls.Label LilSalers;

    protected global::System.Web.UI.WebControls.Label Contacter_Name;

    protected global::System.Web.UI.WebControls.Label Contacter_Phone;

    protected global::System.Web.UI.WebControls.Label Contacter_Address;

    protected global::System.Web.UI.WebControls.Label Contacter_ZipCode;

    protected global::System.Web.UI.WebControls.Label Contacter_Email;

    protected global::System.Web.UI.WebControls.Label Contacter_Mobile;

    protected global::System.Web.UI.WebControls.Label Order_Remark;

    protected global::System.Web.UI.WebControls.Label Need_Invoiced;

    protected global::System.Web.UI.WebControls.Label Deliver_ChargePaymentType;

    protected global::System.Web.UI.WebControls.Label lbPayName;

    protected global::System.Web.UI.WebControls.Label Pd_ReceiveMoney;

    protected global::System.Web.UI.WebControls.Label Pd_OwnMoney;

    protected global::System.Web.UI.WebControls.Label LabTotalPrice;

    protected global::System.Web.UI.WebControls.Label LabDeliver_TotalPrice;

    protected global::System.Web.UI.WebControls.Label LabMoneyGoods;

    protected global::System.Web.UI.WebControls.Label LabInvoice_TotalPrice;

    protected global::System.Web.UI.WebControls.Label CountMoneyTotal;

    protected global::System.Web.UI.WebControls.Label LabMoneyTotal;

    protected global::System.Web.UI.WebControls.Literal ltrListTitle2;

    protected global::System.Web.UI.WebControls.Literal ltrCoupon;

    protected global::System.Web.UI.WebControls.CheckBox CheckInvoied;

    protected global::System.Web.UI.WebControls.CheckBox CheckNeedInvoice;

    protected global::System.Web.UI.WebControls.CheckBox CheckSendMobileMesToCus;

    protected global::System.Web.UI.WebControls.CheckBox CheckSendMesMesToCus;

    protected global::System.Web.UI.WebControls.CheckBox CheckSendEmailMesToCus;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.Repeater PayInfo;

    protected global::System.Web.UI.WebControls.Repeater InvoiceItem;

    protected global::System.Web.UI.WebControls.Repeater DeliverItem;

    protected global::System.Web.UI.WebControls.TextBox txtEditPrice;

    protected global::System.Web.UI.WebControls.TextBox txtExplain;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEditPrice;
}
