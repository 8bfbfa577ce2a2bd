public partial class controls_shop_ShopHot
{
    protected global::System.Web.UI.WebControls.Repeater RepeaterHotPic;
}
