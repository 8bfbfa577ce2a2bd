public partial class Admin_TORTAZO_UserGiftCardFaceValueSet
{
    protected global::System.Web.UI.WebControls.TextBox txtKeywords;

    protected global::System.Web.UI.WebControls.Repeater Repeater_Festival;

    protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
}
