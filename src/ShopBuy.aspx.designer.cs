public partial class Web_ShopBuy
{
    protected global::System.Web.UI.WebControls.TextBox Address;

    protected global::System.Web.UI.WebControls.TextBox ContacterName;

    protected global::System.Web.UI.WebControls.TextBox Email;

    protected global::System.Web.UI.WebControls.TextBox homePhone;

    protected global::System.Web.UI.WebControls.TextBox mobilePhone;

    protected global::System.Web.UI.WebControls.TextBox zipCode;

    protected global::System.Web.UI.WebControls.TextBox Remark;

    protected global::System.Web.UI.WebControls.TextBox Amount;

    protected global::System.Web.UI.WebControls.TextBox txtInvoiceHead;

    protected global::System.Web.UI.WebControls.TextBox txtInvoiceMonery;

    protected global::System.Web.UI.WebControls.TextBox txtInvoiceName;

    protected global::System.Web.UI.WebControls.TextBox TxtStardPrice;

    protected global::System.Web.UI.WebControls.TextBox TextBox_Promote;

    protected global::System.Web.UI.WebControls.TextBox AuctionEndPrice;

    protected global::System.Web.UI.WebControls.Label AuctionCurrentPrice;

    protected global::System.Web.UI.WebControls.Label AuctionCurrentPrice2;

    protected global::System.Web.UI.WebControls.Label CanBuy;

    protected global::System.Web.UI.WebControls.Label ProductPrice;

    protected global::System.Web.UI.WebControls.Label DroDeliverPayType;

    protected global::System.Web.UI.WebControls.Label lblNeedPresentExp;

    protected global::System.Web.UI.WebControls.Image ProductImage;

    protected global::System.Web.UI.WebControls.HyperLink ProductName;

    protected global::System.Web.UI.WebControls.Panel ShowPrice;

    protected global::System.Web.UI.WebControls.Panel ShowAuction;

    protected global::System.Web.UI.WebControls.Panel TeamBuyPanel;

    protected global::System.Web.UI.WebControls.Panel ShowPromote;

    protected global::System.Web.UI.WebControls.Panel ShowNeedPresentExp;

    protected global::System.Web.UI.WebControls.Panel Product_Need_Invoice;

    protected global::System.Web.UI.WebControls.Panel confirDeliver;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Product_Need_Coupon;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl manage_address_tr;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl show_new_address;

    protected global::System.Web.UI.WebControls.CheckBox Invoice_Need;

    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList_InvoiceType;

    protected global::System.Web.UI.WebControls.RadioButtonList my_receive_address;

    protected global::System.Web.UI.WebControls.RadioButtonList deliverType;

    protected global::System.Web.UI.WebControls.RadioButtonList rblDeliverFashion;

    protected global::System.Web.UI.WebControls.RadioButtonList otherChoice;

    protected global::System.Web.UI.WebControls.Repeater PayType;

    protected global::System.Web.UI.WebControls.Repeater repotherBus;

    protected global::System.Web.UI.WebControls.HiddenField hfSelectPayType;

    protected global::System.Web.UI.WebControls.HiddenField hfTotalMoney;

    protected global::System.Web.UI.WebControls.HiddenField hfdeliverPayType;

    protected global::System.Web.UI.WebControls.HiddenField HiddenField1;

    protected global::System.Web.UI.WebControls.HiddenField HiddenField2;

    protected global::System.Web.UI.WebControls.DropDownList ddlProvince;

    protected global::System.Web.UI.WebControls.DropDownList ddlCity;

    protected global::System.Web.UI.WebControls.DropDownList ddlArea;

    protected global::System.Web.UI.WebControls.DropDownList ddlCoupon;

    protected global::System.Web.UI.WebControls.Button CmdNewAddress;
}
