public partial class controls_shop_NewGoodsList
{
    protected global::System.Web.UI.WebControls.Repeater RepeaterBestGoods;
}
