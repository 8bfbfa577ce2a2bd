public partial class Member_TORTAZO_PayVipCards
{
    protected global::System.Web.UI.WebControls.Literal ltr_notice;

    protected global::System.Web.UI.WebControls.HiddenField h_extra_common_param;

    protected global::System.Web.UI.WebControls.TextBox TxtMoney;

    protected global::System.Web.UI.WebControls.RadioButtonList PayType;
}
