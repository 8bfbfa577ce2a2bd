public partial class Member_TORTAZO_BuyGiftCards
{
    protected global::System.Web.UI.WebControls.Repeater Repeater_Festival;
}
