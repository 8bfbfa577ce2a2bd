public partial class controls_news_ShopTop
{
    protected global::System.Web.UI.WebControls.Repeater RepeaterBestGoods;
}
