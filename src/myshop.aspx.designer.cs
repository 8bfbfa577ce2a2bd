public partial class Member_myshop
{
    protected global::System.Web.UI.WebControls.Literal LoginUserName;

    protected global::System.Web.UI.WebControls.Literal lastloginip;

    protected global::System.Web.UI.WebControls.Literal lastlogintime;

    protected global::System.Web.UI.WebControls.Literal LitMemerType;

    protected global::System.Web.UI.WebControls.Literal Balance;

    protected global::System.Web.UI.WebControls.Literal UserEp;

    protected global::System.Web.UI.WebControls.Literal FreezeMoney;

    protected global::System.Web.UI.WebControls.Literal ShowSalerCredit;

    protected global::System.Web.UI.WebControls.Literal ShowBuyerCredit;

    protected global::System.Web.UI.WebControls.Literal Buyer_Order;

    protected global::System.Web.UI.WebControls.Literal Buer_Review;

    protected global::System.Web.UI.WebControls.Literal Saler_OnSale;

    protected global::System.Web.UI.WebControls.Literal Saler_Order;

    protected global::System.Web.UI.WebControls.Literal Saler_Deliver;

    protected global::System.Web.UI.WebControls.Literal Saler_SoldOut;

    protected global::System.Web.UI.WebControls.Literal Saler_Dule;

    protected global::System.Web.UI.WebControls.Literal Saler_Cash;

    protected global::System.Web.UI.WebControls.Panel Panelsaler_credit;

    protected global::System.Web.UI.WebControls.Panel Panelbuyer_credit;

    protected global::System.Web.UI.WebControls.Panel Lbuyer;

    protected global::System.Web.UI.WebControls.Panel Lsaler;
}
