public partial class User_Alipay_return_url
{
    protected global::System.Web.UI.WebControls.Label lbTrade_no;

    protected global::System.Web.UI.WebControls.Label lbOut_trade_no;

    protected global::System.Web.UI.WebControls.Label lbTotal_fee;

    protected global::System.Web.UI.WebControls.Label lbSubject;

    protected global::System.Web.UI.WebControls.Label lbBody;

    protected global::System.Web.UI.WebControls.Label lbBuyer_email;

    protected global::System.Web.UI.WebControls.Label lbTrade_status;

    protected global::System.Web.UI.WebControls.Label lbVerify;
}
