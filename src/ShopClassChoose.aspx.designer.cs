public partial class Shop_Auction_ShopClassChoose
{
    protected global::System.Web.UI.WebControls.Image SellProductPic;

    protected global::System.Web.UI.WebControls.HiddenField h_Request;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_auction_price;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_changeclass;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_city;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_desc;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_name;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_province;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_standprice;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_stocks;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_teamprice1;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_teamprice2;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_teamprice3;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_teamprice4;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_teamprice5;

    protected global::System.Web.UI.WebControls.HiddenField h_c_p_type;

    protected global::System.Web.UI.WebControls.HiddenField h_productID;
}
