public partial class Search_Shop
{
    protected global::System.Web.UI.WebControls.Literal Literaltop_menu;

    protected global::System.Web.UI.WebControls.Literal ShowShopClassList_Literal;

    protected global::System.Web.UI.HtmlControls.HtmlInputText SearchShopName;

    protected global::System.Web.UI.HtmlControls.HtmlInputText SearchSalerName;

    protected global::System.Web.UI.WebControls.DropDownList ProvinceCity;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.Panel tError;

    protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
}
